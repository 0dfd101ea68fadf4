/*
 * Exercises the key-state component through the Engine helper. Each test builds a fresh scene that
 * holds only an "Input" object carrying the component, and registers names bound to key codes. It
 * then holds keys, releases them and runs frames, and reads the state back by name or by key code.
 * Looking up a name or key that is not registered throws IndexOutOfRangeException, and several
 * tests use that to prove a binding is gone.
 */
using System;
using Game.InputControl;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ButtonControlerTests
    {
        /// <summary>
        /// The scene's build action assigns the local. Engine.Load steps frames until the load
        /// reports done, so the component exists by the time it is returned. This Load overload
        /// keeps saved data.
        /// </summary>
        static ButtonControler Buttons()
        {
            ButtonControler buttons = null;
            Engine.Load("Buttons", () => buttons = new GameObject("Input").AddComponent<ButtonControler>());
            return buttons;
        }

        [Fact]
        public void HeldKeyGoesPushedPushingReleasedReleasing()
        {
            var buttons = Buttons();
            buttons.AddCheckKey("Jump", KeyCode.Mouse0);
            Engine.Run(Engine.Frame);
            // With no key held, one frame is enough for a newly bound key to read as releasing,
            // its resting state.
            Assert.Equal(KeyState.releasing, buttons["Jump"].KeyState);

            Engine.Hold(KeyCode.Mouse0);
            // Engine.Hold adds the key and runs one frame. So pushed is the state on the first
            // frame the key is down, and pushing is the state on the frames after it.
            Assert.Equal(KeyState.pushed, buttons["Jump"].KeyState);
            Engine.Run(0.5f);
            Assert.Equal(KeyState.pushing, buttons["Jump"].KeyState);
            // Time counts how long the key has been held. At 1/60 s a frame, 0.5 s is 30 frames,
            // and the range allows for that rounding.
            Assert.InRange(buttons["Jump"].Time, 0.45f, 0.55f);

            Engine.Release(KeyCode.Mouse0);
            Assert.Equal(KeyState.released, buttons["Jump"].KeyState);
            Engine.Run(Engine.Frame);
            Assert.Equal(KeyState.releasing, buttons["Jump"].KeyState);
        }

        [Fact]
        public void NamesSharingAKeySeeTheSameStateAndTheFirstBindingStays()
        {
            var buttons = Buttons();
            buttons.AddCheckKey("Submit", KeyCode.Mouse0);
            // "Submit" already has Mouse0. The lookup below shows that this second key is not
            // registered at all.
            buttons.AddCheckKey("Submit", KeyCode.KeypadEnter);
            buttons.AddCheckKey("Jump", KeyCode.Mouse0);

            Engine.Hold(KeyCode.Mouse0);
            Assert.Equal(KeyState.pushed, buttons["Submit"].KeyState);
            Assert.Equal(KeyState.pushed, buttons["Jump"].KeyState);
            Assert.Throws<IndexOutOfRangeException>(() => buttons[KeyCode.KeypadEnter]);
        }

        [Fact]
        public void DeletingByNameByNameOnlyAndAutomatically()
        {
            var buttons = Buttons();
            buttons.AddCheckKey("A", KeyCode.Mouse0);
            buttons.AddCheckKey("B", KeyCode.Mouse0);
            // Deleting by name also removes the key code and every other name bound to it, so both
            // "B" and Mouse0 throw.
            buttons.DeleteCheckKey("A");
            Assert.Throws<IndexOutOfRangeException>(() => buttons["B"]);
            Assert.Throws<IndexOutOfRangeException>(() => buttons[KeyCode.Mouse0]);

            buttons.AddCheckKey("C", KeyCode.Mouse1);
            // Only the name goes; the Mouse1 entry is still found by key code.
            buttons.DeleteCheckKeyWithoutKeyCode("C");
            Assert.Throws<IndexOutOfRangeException>(() => buttons["C"]);
            Assert.Equal(KeyCode.Mouse1, buttons[KeyCode.Mouse1].KeyCode);

            buttons.AddCheckKey("D", KeyCode.R);
            buttons.AddCheckKey("E", KeyCode.R);
            // The key outlives "D" because "E" still uses it. After "E" is removed too, R is gone.
            buttons.AutoDeleateCheckKey("D");
            Assert.Equal(KeyCode.R, buttons["E"].KeyCode);
            buttons.AutoDeleateCheckKey("E");
            Assert.Throws<IndexOutOfRangeException>(() => buttons[KeyCode.R]);
        }

        [Fact]
        public void AnUnknownNameThrows()
        {
            var buttons = Buttons();
            Assert.Throws<IndexOutOfRangeException>(() => buttons["Nothing"]);
        }
    }
}
