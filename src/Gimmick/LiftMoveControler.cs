/*
 * Moves a Rigidbody along the straight line between two transforms over a set duration.
 * FixedUpdate advances ElapsedTime by the physics step while IsMove is true and the GameMaster
 * reports IsGameing, and Move then places the body at the matching point on the line. At either
 * end the lift holds its position. The direction changes only when Reverse is called, and StopMove
 * and StartMove pause and resume the motion.
 */
using UnityEngine;
using Game.GameSystem;


namespace Game.Gimmick {
    public class LiftMoveControler : MonoBehaviour {
        [SerializeField] UnityEngine.Transform start;
        [SerializeField] UnityEngine.Transform end;
        [SerializeField] float time;

        float _elapsedTime;
        public  float ElapsedTime {
            get { return _elapsedTime; }
            // Clamped to 0..time, so a Reverse after reaching an end moves the lift back on the
            // very next step, with no overshoot to burn off first.
            protected set {
                if (value < 0) { _elapsedTime = 0; }
                else if (time < value) { _elapsedTime = time; }
                else { _elapsedTime = value; }
            }
        }
        /// <summary>
        /// Fraction of the trip: e.g. time 4 and ElapsedTime 1 give 0.25, a quarter of the way from
        /// start to end.
        /// </summary>
        public float TimeRate { get { return ElapsedTime / time; } }
        public bool IsReverse { get; protected set; }



        [SerializeField] GameMaster gameMaster;
        public bool IsMove { get; protected set; } = true;
        Rigidbody Rb;



        // Start is called before the first frame update
        void Start() {
            Rb = GetComponent<Rigidbody>();
            // Adds a Rigidbody when none is present, so MovePosition always has a body to drive.
            if (Rb == null) {
                Rb = gameObject.AddComponent<Rigidbody>();
            }
        }

        // Update is called once per frame
        void Update() {

        }

        private void FixedUpdate() {
            if (IsMove && gameMaster.IsGameing) {
                Move();
            }
        }

        void Move() {
            if (IsReverse) {
                ElapsedTime -= Time.fixedDeltaTime;
            }
            else {
                ElapsedTime += Time.fixedDeltaTime;
            }

            // Both positions are read on every step, so moving the start or end transform reshapes
            // the path while the lift runs.
            Rb.MovePosition(Vector3.Lerp(start.position, end.position, TimeRate));
        }




        public void StartMove() {
            IsMove = true;
        }

        public void StopMove() {
            IsMove = false;
        }

        public void Reverse() {
            this.IsReverse = !this.IsReverse;
        }
    }
}
