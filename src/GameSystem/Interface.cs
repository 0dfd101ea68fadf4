/*
 * Declares internal contracts: lists of stone names or stone GameObjects, and IDamage for objects
 * that accept a DamageSendere with its source object and report their remaining damage points.
 */
using UnityEngine;
using Game.GameSystem;
using System.Collections.Generic;


namespace Game.GameSystem {
    internal interface IUseStone {
        List<string> UseStones { get; set; }
    }


    internal interface IStoneRecommender {
        List<GameObject> RecommendStone { get; set; }
    }

    internal interface IDamage {
        /// <param name="damage">Damage.</param>
        void AddDamage(DamageSendere damage, GameObject from);

        /// <summary>
        /// 残るダメージ値
        /// </summary>
        int DamagePoint { get; }
    }
}
