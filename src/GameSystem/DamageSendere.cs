/*
 * Carries one hit's damage amount and its DamageType, both set only by the constructor and
 * read-only outside.
 */
using UnityEngine;

namespace Game.GameSystem
{
    public class DamageSendere
    {
        //ダメージ量とダメージの種類を渡す
        public DamageSendere(int quantity,DamageType type)
        {
            Quantity = quantity;
            Type = type;
        }

        //ダメージ
        public int Quantity { get; private set; }

        //ダメージの種類
        public DamageType Type { get; private set; }
    }
}
