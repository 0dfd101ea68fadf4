/*
 * Tracks a registered set of keyboard keys through a four-state press cycle and exposes each key's
 * state and timer by KeyCode or by an alias name. Awake creates the collections and publishes the
 * instance as GameDate.ButtonControler, so keys can be registered only after that. Each Update
 * runs KeyCheck, which hands every checked key to the handler for its current state; the handler
 * reads Input.GetKey and advances the state and elapsed time. CheckKeys, KeysState and KeysTime
 * change together, while KeysName maps aliases onto those keys and may hold several names for one
 * key.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.GameSystem;

namespace Game.InputControl {
    /// <summary>
    /// pushed and released each last a single frame and mark the press and release edges; pushing
    /// and releasing persist while the key stays down or up.
    /// </summary>
    public enum KeyState {
        pushing,
        pushed,
        releasing,
        released
    }

    /// <summary>
    /// Copy of one key's state and timer, taken when an indexer is read; it does not change
    /// afterwards.
    /// </summary>
    public struct KeyInfo {
        public KeyCode KeyCode { get; private set; }
        public KeyState KeyState { get; private set; }
        public float Time { get; private set; }

        public KeyInfo(KeyCode keyCode, KeyState KeyState, float time) {
            this.KeyCode = keyCode;
            this.KeyState = KeyState;
            this.Time = time;
        }

    }

    public class ButtonControler : MonoBehaviour {
        /// <summary>
        /// Maps aliases to keys. Several names may point at one key, and a name can outlive its
        /// key's removal from CheckKeys.
        /// </summary>
        Dictionary<string, KeyCode> KeysName { get; set; }

        /// <summary>
        /// Keys polled every frame; KeysState and KeysTime hold an entry for exactly these keys.
        /// </summary>
        List<KeyCode> CheckKeys { get; set; }
        Dictionary<KeyCode, KeyState> KeysState { get; set; }
        /// <summary>
        /// Seconds spent in the current state, counted in unscaled time so the count goes on when
        /// Time.timeScale is zero.
        /// </summary>
        Dictionary<KeyCode, float> KeysTime { get; set; }

        public KeyInfo this[string keyName] {
            get {
                // Throws IndexOutOfRangeException when the name is unknown or its key is no longer
                // checked, e.g. after DeleteCheckKey(KeyCode) has left the name behind.
                if (KeysName.ContainsKey(keyName) && CheckKeys.Contains(KeysName[keyName])) {
                    return new KeyInfo(KeysName[keyName], KeysState[KeysName[keyName]], KeysTime[KeysName[keyName]]);
                }
                else { throw new System.IndexOutOfRangeException(); }
            }
        }

        public KeyInfo this[KeyCode keyCode] {
            get {
                if (CheckKeys.Contains(keyCode)) {
                    return new KeyInfo(keyCode, KeysState[keyCode], KeysTime[keyCode]);
                }
                else { throw new System.IndexOutOfRangeException(); }
            }
        }


        /// <summary>
        /// チェックするキーに追加を行う
        /// </summary>
        /// <param name="keyName">呼び出しに使うキーの名前</param>
        /// <param name="keyCode">チェックしたいキーコード</param>
        public void AddCheckKey(string keyName, KeyCode keyCode) {
            // A name that already exists is left as it is even when keyCode differs, so rebinding
            // a name needs a delete first.
            if (!KeysName.ContainsKey(keyName)) {
                KeysName.Add(keyName, keyCode);
                // The overload skips keys that are already checked, so a second name shares the
                // existing state and timer.
                AddCheckKey(keyCode);
            }
        }

        /// <summary>
        /// チェックするキーに追加を行う
        /// </summary>
        /// <param name="keyCode">チェックしたいキーコード</param>
        public void AddCheckKey(KeyCode keyCode) {
            if (!CheckKeys.Contains(keyCode)) {
                CheckKeys.Add(keyCode);
                // A new key starts as releasing with zero time, i.e. treated as up; a key held at
                // registration turns pushed on the next Update.
                KeysState.Add(keyCode, KeyState.releasing);
                KeysTime.Add(keyCode, 0f);
            }
        }

        /// <summary>
        /// チェックするキーを削除
        /// </summary>
        /// <param name="keyCode">Keys code.</param>
        public void DeleteCheckKey(KeyCode keyCode) {
            if (CheckKeys.Contains(keyCode)) {
                // Names that point at this key stay in KeysName, and the string indexer then
                // throws for them.
                CheckKeys.Remove(keyCode);
                KeysState.Remove(keyCode);
                KeysTime.Remove(keyCode);
            }
        }

        /// <summary>
        /// チェックするキーを削除
        /// </summary>
        /// <param name="keyName">キーの名前</param>
        public void DeleteCheckKey(string keyName) {
            if (KeysName.ContainsKey(keyName)) {
                // The key is removed even when other names still use it; AutoDeleateCheckKey keeps
                // it in that case.
                DeleteCheckKey(KeysName[keyName]);
                KeysName.Remove(keyName);
            }
        }

        /// <summary>
        /// KeyCodeの削除は行わない（他の場所でも使ってる可能性があるから、その場合消すと挙動がおかしくなる）
        /// </summary>
        /// <param name="keyName">Key name.</param>
        public void DeleteCheckKeyWithoutKeyCode(string keyName) {
            if (KeysName.ContainsKey(keyName)) {
                // Only the alias goes; the key is still polled even when no name refers to it any
                // more.
                KeysName.Remove(keyName);
            }
        }

        /// <summary>
        /// 自動的にKeyCodeの削除を行い名前の登録を解除
        /// </summary>
        /// <param name="keyName"></param>
        public void AutoDeleateCheckKey(string keyName) {
            // Uses the dictionary indexer, so an unregistered name throws KeyNotFoundException
            // before anything is removed.
            KeyCode keyCode = KeysName[keyName];

            KeysName.Remove(keyName);

            // The count starts at 1 for the removed name. E.g. with Jump and Ok both on Space,
            // removing Jump finds Ok, useCount becomes 2, and Space stays checked.
            int useCount = 1;
            foreach (var m in KeysName) {
                if (m.Value == keyCode) {
                    useCount++;
                }
            }

            if (useCount == 1) {
                DeleteCheckKey(keyCode);
            }
        }


        /// <summary>
        /// 登録しているチェックキーの削除（意図しない削除が起こる可能性あり）
        /// </summary>
        public void DeleteAll() {
            KeysName.Clear();

            CheckKeys.Clear();
            KeysState.Clear();
            KeysTime.Clear();
        }





        /// <summary>
        /// チェックされているキーのチェックを行う
        /// </summary>
        private void KeyCheck() {
            foreach (var m in CheckKeys) {
                // Trace for a key held in frames 1 to 3: releasing, then frame 1 pushed with time
                // 0, frame 2 pushing with dt, frame 3 pushing with 2dt, frame 4 released with 0,
                // frame 5 releasing with dt.
                switch (KeysState[m]) {
                    case KeyState.pushed:
                        PushedKeyCheck(m);
                        break;
                    case KeyState.pushing:
                        PushingKeyCheck(m);
                        break;
                    case KeyState.released:
                        ReleasedKeyCheck(m);
                        break;
                    case KeyState.releasing:
                        ReleasingKeyCheck(m);
                        break;

                }
            }
        }


        /// <summary>
        /// key の　Pushing状態の確認
        /// </summary>
        /// <param name="key">Key.</param>
        private void PushingKeyCheck(KeyCode key) {
            // While held the hold time grows; on letting go the key takes the one-frame released
            // edge with its time reset.
            if (Input.GetKey(key)) {
                KeysTime[key] += Time.unscaledDeltaTime;
            }
            else {
                KeysState[key] = KeyState.released;
                KeysTime[key] = 0f;
            }
        }

        /// <summary>
        /// key の　Pushed状態の確認
        /// </summary>
        /// <param name="key">Key.</param>
        private void PushedKeyCheck(KeyCode key) {
            if (Input.GetKey(key)) {
                // The second frame of a hold becomes pushing, with time set to this frame's delta
                // because pushed started at 0.
                KeysState[key] = KeyState.pushing;
                KeysTime[key] = Time.unscaledDeltaTime;
            }
            else {
                KeysState[key] = KeyState.released;
                KeysTime[key] = 0f;
            }
        }

        /// <summary>
        /// key の　Releasing状態の確認
        /// </summary>
        /// <param name="key">Key.</param>
        private void ReleasingKeyCheck(KeyCode key) {
            if (Input.GetKey(key)) {
                // Press edge: pushed for this frame only, with the idle time reset.
                KeysState[key] = KeyState.pushed;
                KeysTime[key] = 0f;
            }
            else {
                KeysTime[key] += Time.unscaledDeltaTime;
            }
        }
        /// <summary>
        /// key の　Releasd状態の確認
        /// </summary>
        /// <param name="key">Key.</param>
        private void ReleasedKeyCheck(KeyCode key) {
            if (Input.GetKey(key)) {
                // A press right after the release frame goes straight back to pushed; otherwise
                // the key settles into releasing with one frame's time.
                KeysState[key] = KeyState.pushed;
                KeysTime[key] = 0f;
            }
            else {
                KeysState[key] = KeyState.releasing;
                KeysTime[key] = Time.unscaledDeltaTime;
            }
        }


        // Use this for initialization
        void Awake() {
            // Awake runs before any Start, so other components can register keys in Start; a
            // registration made in another Awake may find the collections still null.
            GameDate.ButtonControler = this;

            CheckKeys = new List<KeyCode>();
            KeysName = new Dictionary<string, KeyCode>();

            KeysState = new Dictionary<KeyCode, KeyState>();
            KeysTime = new Dictionary<KeyCode, float>();
        }

        // Use this for initialization
        void Start() {
        }

        // Update is called once per frame
        void Update() {
            // States move once per rendered frame, so a script whose Update runs before this one
            // sees the previous frame's states.
            KeyCheck();
        }
    }
}
