/*
 * Maps a stone name to a StoneCreater and keeps that creator's two methods as delegates, so
 * callers can add behaviours without knowing the creator type.
 */
using System;
using UnityEngine;

namespace Game.Stone
{
    /// <summary>
    /// 石の挙動クラスの生成のためのクラス
    /// 名前を入力するとそれが来る
    /// </summary>
    class StoneFactory
    {
        Func<GameObject, ThrowStonesBehaviour> AddThrow { get; set; }
        Func<GameObject, PutStoneBehaviour> AddPut { get; set; }

        public StoneFactory(string stoneName)
        {
            StoneCreater creater;

            // Matching is exact and case-sensitive. Any other name, null included, reaches the
            // default branch and throws NullReferenceException.
            switch (stoneName)
            {
                case "StraightStone":
                    creater = new StraightStone();
                    break;
                case "HomingStone":
                    creater = new HomingStone();
                    break;
                default:
                    throw new NullReferenceException();
            }
            AddThrow = creater.GetThrow;
            AddPut = creater.GetPut;
        }

        public ThrowStonesBehaviour AddThrowClass(GameObject gameObject)
        {
            return AddThrow(gameObject);
        }

        public PutStoneBehaviour AddPutClass(GameObject gameObject)
        {
            return AddPut(gameObject);
        }
    }
}
