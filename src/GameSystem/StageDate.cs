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

        [SerializeField]
        private List<Vector3> stonePoint;//石を置く位置

        [SerializeField]
        private List<int> stoneIndex;//置く石のuseStoneでの番号

        /// <summary>
        /// Each entry is a placement point (X) and an index into useStone (Y).
        /// </summary>
        public List<Pair<Vector3,int>> UseStonePoint { get; private set; }//石を原点,いくつ使うか

        public int HighScore { get; private set; }

        public ElapsedTime FastestTime { get; set; }//メニューからのアクセス専用

        public int HighestScore { get; set; }//メニューからのアクセス専用

        void Awake()
        {
            // 設計図(stonePoint, stoneIndex)からUseStonePointを作る
            UseStonePoint = new List<Pair<Vector3, int>>();
            for (int i = 0; i < stonePoint.Count; i++)
            {
                UseStonePoint.Add(new Pair<Vector3, int>(stonePoint[i], stoneIndex[i]));
            }
        }

        // Start is called before the first frame update
        void Start()
        {
            // UseStonePoint is built from the blueprint in Awake.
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
