using System.Collections.Generic;
using UnityEngine;
using Game.Stone;

namespace Game.GameSystem
{
    class StageDate : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> stageGround;

        [SerializeField]
        private List<GameObject> useStone;//使う石

        /// <summary>
        /// Each entry is a placement point (X) and an index into useStone (Y).
        /// </summary>
        public List<Pair<Vector3,int>> UseStonePoint { get; private set; }//石を原点,いくつ使うか

        public int HighScore { get; private set; }

        public ElapsedTime FastestTime { get; set; }//メニューからのアクセス専用

        public int HighestScore { get; set; }//メニューからのアクセス専用

        // Start is called before the first frame update
        void Start()
        {
            // UseStonePoint has no setter call in this class, so it must be filled before Start or
            // the loop fails on null.
            foreach (var x in UseStonePoint)// ステージの設計図から合った石を召喚
            {
                // Y must be a valid index into useStone; each stone is parented to this stage
                // object.
                Instantiate(useStone[x.Y], gameObject.transform).GetComponent<StoneBehaviour>().PreparStonePut().Put(x.X, Quaternion.identity);
            }
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
