/*
 * A straight thrown stone: one impulse along the throw angle with gravity off, a trail, and
 * removal after 5 seconds or at the first non-player contact. Enemies get a visual effect and 1
 * normal damage; other objects take the same damage without the effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Stone
{
    public class ThrowStraightStone : ThrowStonesBehaviour
    {
        [SerializeField] GameObject trail;
        [SerializeField] GameObject hitEffect;

        GameObject InstantiateTrail { get; set; }

        protected override void InitShot(float angle, float speed, GameObject objLockedOn)
        {
            this.Rb.useGravity = false;
            // The angle is in degrees from the +x axis, in the x-y plane. For example, angle 90
            // and speed 10 give an impulse of (0, 10, 0).
            this.Rb.AddForce(Mathf.Cos(angle * Mathf.Deg2Rad) * speed,
                                    Mathf.Sin(angle * Mathf.Deg2Rad) * speed, 0, ForceMode.Impulse);
            InstantiateTrail = Instantiate(trail, this.transform);
            StartCoroutine(Destry(5f));
        }

        protected override IEnumerator Fling()
        {
            // Does nothing and ends after one frame; the path comes only from the initial impulse.
            yield return null;
        }

        protected override void HitedEnemy(GameObject enemy)
        {
            DisActive();
            GameObject obj = Instantiate(hitEffect);

            obj.transform.position = this.transform.position;
            // The hitEffect object must carry a VisualEffect component.
            obj.GetComponent<UnityEngine.Experimental.VFX.VisualEffect>().Play();
            Destroy(obj, 1);

            AddDamage(enemy, 1, GameSystem.DamageType.normal);
        }

        protected override void HitedObstacle(GameObject obstacle)
        {
            DisActive();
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

        IEnumerator Destry(float time)
        {
            yield return new WaitForSeconds(time);
            DisActive();
        }

        void DisActive()
        {
            InstantiateTrail.transform.parent = null;
            Destroy(InstantiateTrail, 1);
            Destroy(this.gameObject);
        }

        public override void SetProperty(List<GameObject> useObject)
        {
            // Index 0 is the trail and index 1 the hit effect, so the list needs both entries.
            trail = useObject[0];
            hitEffect = useObject[1];
        }
    }
}
