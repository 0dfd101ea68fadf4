/*
 * Exposes mouse position, mouse movement and the scroll wheel from Unity's legacy Input, read
 * afresh on every property access, and registers the instance as GameDate.AxisControler in Awake.
 */
using UnityEngine;
using Game.GameSystem;

namespace Game.InputControl {
    class AxisControler : MonoBehaviour {
        public Vector2 MousePosition { get { return Input.mousePosition; } }

        public Vector2 MouseMoveVectory { get { return new Vector2(Input.GetAxis("MouseX"), Input.GetAxis("MouseY")); } }

        public float MouseWheel { get { return Input.GetAxis("Mouse ScrollWheel"); } }


        /// <summary>
        /// AxisControler初期化処理
        /// 基本的にこの処理が終わったら他プログラムからリファレンスする。
        /// </summary>
        // Use this for initialization
        void Awake() {
            GameDate.AxisControler = this;
        }
    }
}
