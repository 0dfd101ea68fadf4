/*
 * Works out each physics step whether the object touches ground and the slope angle under it.
 * OnTriggerStay collects Ground-tagged objects. FixedUpdate turns that list into OnGround, probes
 * around with rays for the nearest ground surface and its angle, then clears the list for the next
 * step.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 足の判定や接地面の地面の傾斜角を取得する
/// </summary>
namespace Game.Player
{
    public class PlayerTriggerControler : MonoBehaviour
    {
        private bool _onGround;
        private float _normalDirection;
        private List<GameObject> _objs = new List<GameObject>();

        /// <summary>
        /// Four axes and four diagonals. Ray normalizes its direction, so all eight probe the same
        /// 2-unit range.
        /// </summary>
        private readonly List<Vector2> _vectorSet = new List<Vector2>()
        {
            new Vector2(0,-1),
            new Vector2(1,-1),
            new Vector2(1,0),
            new Vector2(1,1),
            new Vector2(0,1),
            new Vector2(-1,1),
            new Vector2(-1,0),
            new Vector2(-1,-1),
        };

        /// <summary>
        /// 接地判定
        /// </summary>
        public bool OnGround
        {
            get => _onGround;
            private set => _onGround = value;
        }

        /// <summary>
        /// 地面の傾斜角
        /// </summary>
        public float NormalDirection
        {
            get => _normalDirection;
            private set => _normalDirection = value;
        }

        List<GameObject> Objs
        {
            get => _objs;
            set => _objs = value;
        }

        private void Start()
        {

        }

        private void FixedUpdate()
        {
            float minimumDistance = float.MaxValue;

            // 1つも接地していないのなら
            if (Objs.Count == 0)
            {
                this.OnGround = false;
            }
            else
            {
                this.OnGround = true;
            }

            foreach (var vector in _vectorSet)
            {
                // Layer mask 2^17 hits only layer 17. A hit counts only if its object is also in
                // the trigger list, so ground that is in range but not touched is ignored.
                if (Physics.Raycast(new Ray(this.transform.position, vector), out RaycastHit hit, 2, (int)Mathf.Pow(2, 17)))
                {
                    if (Objs.Contains(hit.collider.gameObject))
                    {

                        if (minimumDistance > hit.distance)
                        {
                            // Signed slope in degrees from the nearest qualifying hit. A normal of
                            // (-0.5, 0.866) gives 30, (0.5, 0.866) gives -30, and flat ground
                            // gives 0. With no qualifying hit, the previous value stays.
                            NormalDirection = Vector2.Angle(Vector2.up, hit.normal) * Mathf.Sign(-hit.normal.x);
                            minimumDistance = hit.distance;
                        }
                    }
                }
            }

            Objs.Clear();
        }

        void OnTriggerStay(Collider other)
        {
            if (other.tag == "Ground")
            {
                Objs.Add(other.gameObject);
            }
        }
    }
}
