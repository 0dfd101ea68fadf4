/*
 * Attaches the move behaviours for the stone kind named by stoneName in the Inspector. Awake
 * builds a StoneFactory for that name. Each Prepar method adds a new component through it, hands
 * over the matching object list, and returns the component for the caller to start with Put or
 * Shot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Stone
{
    /// <summary>
    /// ここにそれぞれの石の挙動を入れていく、
    /// インスペクタ上から選んだものでそのまま生成することが可能
    /// </summary>
    class StoneBehaviour : MonoBehaviour
    {
        [SerializeField] string stoneName;

        [SerializeField] List<GameObject> throwUseGameObject;
        [SerializeField] List<GameObject> putUseGameObject;

        StoneFactory StoneFactory { get; set; }

        private void Awake()
        {
            // An unrecognised name makes the factory throw here, in Awake.
            StoneFactory = new StoneFactory(stoneName);
        }

        /// <summary>
        /// 発射する石の挙動を選択します
        /// </summary>
        /// <returns></returns>
        public ThrowStonesBehaviour PreparThrowStone()
        {
            var behaviour = StoneFactory.AddThrowClass(this.gameObject);
            behaviour.SetProperty(throwUseGameObject);
            return behaviour;
        }

        /// <summary>
        /// 拾われるべき石の挙動を決めます
        /// </summary>
        /// <returns></returns>
        public PutStoneBehaviour PreparStonePut()
        {
            var behaviour = StoneFactory.AddPutClass(this.gameObject);
            behaviour.SetProperty(putUseGameObject);
            return behaviour;
        }

        public override string ToString()
        {
            return stoneName;
        }
    }
}
