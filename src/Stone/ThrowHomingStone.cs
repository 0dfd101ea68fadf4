/*
 * A homing thrown stone. InitShot gives an impulse along the throw angle, attaches a trail and
 * starts a timer. Fling then steers the stone each physics step so it would reach ObjLockedOn as
 * lifeTime runs out. The first non-player trigger contact removes it, plays particles and deals 1
 * normal damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Stone
{
    class ThrowHomingStone : ThrowStonesBehaviour
    {
        [SerializeField] float lifeTime = 1f;

        [SerializeField] GameObject trail;
        [SerializeField] GameObject hitEffect;

        GameObject InstantiateTrail { get; set; }

        protected override IEnumerator Fling()
        {
            while (true)
            {
                // A missing or destroyed target ends steering, and the stone keeps its velocity
                // until the timer removes it.
                if (this.ObjLockedOn == null)
                {
                    break;
                }

                Vector3 velocity = Vector3.zero;
                Vector3 sa = (this.ObjLockedOn.transform.position - this.transform.position);

                // This is the acceleration that covers displacement s in the remaining time t from
                // the current velocity v: a = 2(s - v·t)/t². With the target 2 units ahead, v zero
                // and t 1, a is 4.
                velocity += (sa - this.Rb.velocity * lifeTime) * 2 / (lifeTime * lifeTime);
                lifeTime -= Time.fixedDeltaTime;

                if (lifeTime < 0)
                {
                    DisActive();
                    break;
                }

                // An impulse of a·Δt changes velocity by a·Δt per unit mass. At a 0.02 s step, the
                // example above adds 0.08.
                velocity *= Time.fixedDeltaTime;

                this.Rb.AddForce(velocity, ForceMode.Impulse);
                yield return new WaitForFixedUpdate();
            }
        }

        protected override void HitedEnemy(GameObject enemy)
        {
            DisActive();
            ShowEffect();
            AddDamage(enemy, 1, GameSystem.DamageType.normal);
        }

        protected override void HitedObstacle(GameObject obstacle)
        {
            DisActive();
            ShowEffect();
            AddDamage(obstacle, 1, GameSystem.DamageType.normal);
        }

        void AddDamage(GameObject gameObject, int quantity, GameSystem.DamageType type)
        {
            GameSystem.IDamage iDamag = gameObject.GetComponent<GameSystem.IDamage>();
            if (iDamag != null)
            {
                iDamag.AddDamage(new GameSystem.DamageSendere(quantity, type), this.gameObject);
            }
        }

        void ShowEffect()
        {
            GameObject obj = Instantiate(hitEffect);
            obj.transform.position = this.transform.position;
            obj.GetComponent<ParticleSystem>().Play();
            Destroy(obj, 1);
        }

        protected override void InitShot(float angle, float speed, GameObject objLockedOn)
        {
            this.Rb.useGravity = false;
            this.Rb.AddForce(Mathf.Cos(angle * Mathf.Deg2Rad) * speed + UnityEngine.Random.Range(0, 1),
                                        Mathf.Sin(angle * Mathf.Deg2Rad) * speed + UnityEngine.Random.Range(0, 1), 0, ForceMode.Impulse);
            // Takes lifeTime's value now, before Fling starts counting the field down, so the
            // timer gets the full lifetime.
            StartCoroutine(Destry(lifeTime));

            InstantiateTrail = Instantiate(trail, this.transform);
        }

        public override void SetProperty(List<GameObject> useObject)
        {
            // Index 0 is the trail and index 1 the hit effect. StoneBehaviour calls this before
            // Shot, and InitShot needs both.
            trail = useObject[0];
            hitEffect = useObject[1];
        }

        IEnumerator Destry(float time)
        {
            yield return new WaitForSeconds(time);
            DisActive();
        }

        void DisActive()
        {
            Debug.Log("Destroy");
            // The trail is unparented so it outlives the stone by one second instead of vanishing
            // with it.
            InstantiateTrail.transform.parent = null;
            Destroy(InstantiateTrail, 1);
            Destroy(this.gameObject);
        }
    }
}
