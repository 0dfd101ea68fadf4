/*
 * Gives every enemy a hit-point counter that IDamage hits lower. Once it is zero or below, Update
 * destroys the enemy and spawns desroyEffect at its position, and that effect is removed one
 * second later.
 */
using Game.GameSystem;
using UnityEngine;

namespace Game.Enemy
{
    /// <summary>
    /// 全ての敵キャラクターに継承して使いたい共通の機能を入れる
    /// </summary>
    class EnemyBase : MonoBehaviour, IDamage
    {
        [SerializeField] protected int _damagePoint;
        [SerializeField] protected GameObject desroyEffect;

        /// <summary>
        /// キャラクターの体力
        /// </summary>
        public int DamagePoint
        {
            get => _damagePoint;
            set { _damagePoint = value; }
        }

        public void AddDamage(DamageSendere damage, GameObject from)
        {
            // Quantity is subtracted without clamping, so the value can go negative. Update reacts
            // on its next run.
            DamagePoint -= damage.Quantity;
        }

        protected void Update()
        {
            if (DamagePoint <= 0)
            {
                Destroy(this.gameObject);
                Destroy(Instantiate(desroyEffect, this.transform.position, Quaternion.identity), 1);
            }
        }
    }
}
