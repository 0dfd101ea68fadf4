/*
 * Internal enum with three values: non, preparingJump and preparingThrowStone.
 */
using UnityEngine;
using Game.InputControl;

namespace Game.Player {
    internal enum PlayerState {
        non,
        preparingJump,
        preparingThrowStone,
    }
}
