using UnityEngine;

namespace Game.Stone
{
    public class ObjectSpawn : MonoBehaviour
    {
        [SerializeField] GameObject stone;
        [SerializeField] int num;
        [SerializeField] bool isInfinit;

        bool IsFinish { get; set; }

        // Start is called before the first frame update
        void Start()
        {
            // Start spawns one stone itself, so that spawn is taken off the count first; num = 3
            // gives three stones in total.
            this.num--;
            Spawn();

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// A new stone is spawned only once this object has gone off camera and its previous stone
        /// has left it.
        /// </summary>
        void OnBecameInvisible()
        {
            if (this.gameObject.transform.childCount <= 0)
            {
                if (this.isInfinit == true)
                {
                    Spawn();
                }
                else if (this.num > 0)
                {
                    Spawn();
                    this.num--;
                }
            }
        }

        private void OnApplicationQuit()
        {
            // Spawning is stopped while the application quits, so no stone is created during
            // teardown.
            IsFinish = true;
        }

        protected void Spawn()
        {
            if (IsFinish) return;

            GameObject obj = Instantiate(stone);
            // The new stone is set up as a pick-up and placed at the spawner's position.
            obj.GetComponent<StoneBehaviour>().PreparStonePut().Put(this.transform.position, Quaternion.identity);
            // Parented after PutStoneBehaviour's Awake detaches it, so it counts as a child until
            // it is picked up.
            obj.transform.SetParent(this.gameObject.transform);
        }
    }
}
