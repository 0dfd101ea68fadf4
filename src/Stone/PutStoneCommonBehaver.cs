/*
 * The simplest pick-up stone: no setup and no extra objects, a waiting coroutine that ends after
 * one frame, and removal of the stone as soon as the player touches it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Stone
{
    class PutStoneCommonBehaver : PutStoneBehaviour
    {
        protected override IEnumerator BeforGetting()
        {
            yield return null;
        }

        protected override void ChatchedByPlayer()
        {
            Destroy(this.gameObject);
        }

        protected override void InitPut()
        {

        }

        public override void SetProperty(List<GameObject> useObject)
        {
            // なし
        }
    }
}
