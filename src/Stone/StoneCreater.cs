/*
 * Pairs each stone kind with its two behaviours: GetThrow adds the flying behaviour and GetPut the
 * pick-up behaviour to a given GameObject. Both kinds share PutStoneCommonBehaver and differ only
 * in flight, straight or homing.
 */
using UnityEngine;

/// <summary>
/// 石の生成、拾うべき時、発射時の挙動を定める
/// </summary>
namespace Game.Stone
{
    abstract class StoneCreater
    {
        protected StoneCreater()
        {

        }

        /// <summary>
        /// Each call adds a new component, so calling twice leaves two on the object.
        /// </summary>
        public abstract ThrowStonesBehaviour GetThrow(GameObject gameObject);
        public abstract PutStoneBehaviour GetPut(GameObject gameObject);
    }

    class StraightStone : StoneCreater
    {
        /// <summary>
        /// 打たれたときの挙動を決定する
        /// </summary>
        /// <returns></returns>
        public override PutStoneBehaviour GetPut(GameObject gameObject)
        {
            return gameObject.AddComponent<PutStoneCommonBehaver>();
        }

        /// <summary>
        /// 投げられたときの挙動を決定する
        /// </summary>
        /// <returns></returns>
        public override ThrowStonesBehaviour GetThrow(GameObject gameObject)
        {
            return gameObject.AddComponent<ThrowStraightStone>();
        }
    }

    class HomingStone : StoneCreater
    {
        public override PutStoneBehaviour GetPut(GameObject gameObject)
        {
            return gameObject.AddComponent<PutStoneCommonBehaver>();
        }

        public override ThrowStonesBehaviour GetThrow(GameObject gameObject)
        {
            return gameObject.AddComponent<ThrowHomingStone>();
        }
    }
}
