/*
 * Block with a pool of points that destroys its GameObject once damage from Stone-tagged objects
 * brings the pool to zero or below.
 */
using UnityEngine;
using Game.GameSystem;

namespace Game.Gimmick {
    class ObstacleBlock : MonoBehaviour, IDamage {

        /// <summary>
        /// Initial points set in the inspector and copied into DamagePoint at Start; a value of 0
        /// or less destroys the block at once.
        /// </summary>
        [SerializeField] int damagePoint;

        int _damagePoint;
        public int DamagePoint {
            get {
                return _damagePoint;
            }
            private set {
                // A non-positive value is never stored: e.g. 3 points hit for 2 leaves 1, a second
                // hit of 2 calls Destroy, and DamagePoint still reads 1.
                if (value <= 0) {
                    DestryBehaver();
                }
                else {
                    _damagePoint = value;
                }
            }
        }

        public void AddDamage(DamageSendere damage, GameObject from) {
            if (from.tag == "Stone") {
                // Only normal damage subtracts Quantity; other types and sources leave the points
                // unchanged.
                switch (damage.Type) {
                    case DamageType.normal:
                        this.DamagePoint -= damage.Quantity;
                        break;
                    default:
                        break;
                }
            }
        }


        // Start is called before the first frame update
        void Start() {
            DamagePoint = damagePoint;
        }

        void DestryBehaver() {
            Destroy(this.gameObject);
        }

    }
}
