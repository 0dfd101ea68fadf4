/*
 * Base for a stone lying in the level, waiting to be picked up. Awake detaches it, makes sure it
 * has a Rigidbody and caches its Collider. Put places it, runs the subclass setup, starts its
 * waiting coroutine and makes the collider solid. A collision with a Player-tagged object then
 * hands over to ChatchedByPlayer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 拾った石の挙動を決める
/// </summary>
namespace Game.Stone
{
    abstract class PutStoneBehaviour : MonoBehaviour
    {
        protected Rigidbody Rb;

        /// <summary>
        /// 使うオブジェクトなどをセットするよ！
        /// </summary>
        /// <param name="useObject"></param>
        public abstract void SetProperty(List<GameObject> useObject);

        protected abstract void InitPut();
        protected abstract IEnumerator BeforGetting();
        protected abstract void ChatchedByPlayer();

        Collider Collider { get; set; }
        IEnumerator BeforGettingCoroutine { get; set; }

        private void Awake()
        {
            // The stone is detached at once, so a parent set before PreparStonePut does not stay
            // in effect.
            this.transform.parent = null;
            this.Rb = this.GetComponent<Rigidbody>();
            if (this.Rb == null)
            {
                this.Rb = this.gameObject.AddComponent<Rigidbody>();
            }
            this.Collider = this.gameObject.GetComponent<Collider>();
        }

        private void OnCollisionEnter(Collision collision)
        {
            if (collision.gameObject.tag == "Player")
            {
                ChatchedByPlayer();
            }
        }

        public void Put(Vector3 position, Quaternion rotation)
        {
            this.transform.position = position;
            this.transform.rotation = rotation;

            InitPut();

            this.BeforGettingCoroutine = BeforGetting();
            StartCoroutine(BeforGettingCoroutine);

            // A solid collider is what delivers OnCollisionEnter; ThrowStonesBehaviour.Shot sets
            // the same flag the other way. The object must already have a Collider.
            Collider.isTrigger = false;
        }
    }
}
