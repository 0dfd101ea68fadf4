using UnityEngine;

namespace Game.GameSystem
{
    public class GoalControler : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        private void OnTriggerEnter(Collider other)
        {
            // Only objects tagged Player finish the stage.
            if(other.tag=="Player")
            {
                GameDate.GameMaster.DidGoal = true;
            }
        }
    }
}
