/*
 * Base for a thrown stone. Awake detaches it, makes sure it has a Rigidbody and caches its
 * Collider. Shot records the target, runs the subclass launch, starts Fling and turns the collider
 * into a trigger. The first contact with anything not tagged Player stops Fling and goes to
 * HitedEnemy or HitedObstacle, chosen by tag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 石の飛んでいるときの挙動を決める
/// </summary>
namespace Game.Stone
{
    public abstract class ThrowStonesBehaviour : MonoBehaviour
    {
        protected Rigidbody Rb;

        public GameObject ObjLockedOn { get; protected set; }

        public string StoneType => this.ToString();


        /// <summary>
        /// 使うオブジェクトをセットするよ
        /// </summary>
        /// <param name="useObject"></param>
        public abstract void SetProperty(List<GameObject> useObject);

        protected abstract void InitShot(float angle, float speed, GameObject objLockedOn);
        protected abstract IEnumerator Fling();

        protected abstract void HitedEnemy(GameObject enemy);

        protected abstract void HitedObstacle(GameObject obstacle);

        Collider Collider { get; set; }
        IEnumerator FlingCoroutine { get; set; }
        IEnumerator BeforGettingCoroutine { get; set; }

        private void Awake()
        {
            this.transform.parent = null;
            this.Rb = this.GetComponent<Rigidbody>();
            if (this.Rb == null)
            {
                this.Rb = this.gameObject.AddComponent<Rigidbody>();
            }
            this.Collider = this.gameObject.GetComponent<Collider>();
        }

        void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.tag == "Player")
            {
                return;
            }

            // Requires Shot to have run, since FlingCoroutine is set only there. Stopping Fling
            // first keeps steering from running after the hit handler.
            StopCoroutine(FlingCoroutine);

            if (other.gameObject.tag == "Enemy")
            {
                HitedEnemy(other.gameObject);
            }
            else
            {
                HitedObstacle(other.gameObject);
            }
        }

        public void Shot(float angle, float speed, GameObject objLockedOn)
        {
            this.ObjLockedOn = objLockedOn;
            InitShot(angle, speed, objLockedOn);
            FlingCoroutine = Fling();
            StartCoroutine(FlingCoroutine);

            // As a trigger, the stone passes through colliders and reports them in OnTriggerEnter
            // instead of bouncing off.
            Collider.isTrigger = true;
        }
    }
}
