/*
 * Shows an angle as up to three coloured ring meshes, green, yellow and red, one for each full
 * 360-degree turn. Start takes a DonutMesh from each configured object, so ChangeDispAngle cannot
 * be used before Start has run.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.MeshMaker
{
    public class DeltaDisplay : MonoBehaviour
    {

        public List<DonutMesh> Meshes { get; private set; }
        [SerializeField]
        private GameObject[] deltaObj;
        // Start is called before the first frame update
        void Start()
        {
            Meshes = new List<DonutMesh>(3);

            foreach (var x in deltaObj)
            {
                Meshes.Add(x.GetComponent<DonutMesh>());
            }
            Meshes[0].SetColor(Color.green);
            Meshes[1].SetColor(Color.yellow);
            Meshes[2].SetColor(Color.red);
        }

        public void ChangeDispAngle(float angle)
        {
            foreach (var x in Meshes)
            {
                x.MakeMesh(0);
            }
            // Counts whole turns, so 450 or -450 gives 1, and 1080 or more is capped as a full red
            // ring.
            var meshRapIndex = (int)(Mathf.Abs(angle) / 360);

            if (meshRapIndex >= 3)
            {
                Meshes[2].MakeMesh(360);
                return;
            }
            if (meshRapIndex <= 0)
            {
                Meshes[0].MakeMesh(angle);
            }
            else
            {
                if (Mathf.Sign(angle) > 0)
                {
                    // For 450, val is 90, so ring 1 gets 90 and ring 0 gets -270.
                    var val = angle % 360;
                    Meshes[meshRapIndex].MakeMesh(val);
                    Meshes[meshRapIndex - 1].MakeMesh(val - 360);
                }
                else
                {
                    // For -450, val is -90, so ring 1 gets -90 and ring 0 gets 270.
                    var val = -(-angle % 360);
                    Meshes[meshRapIndex].MakeMesh(val);
                    Meshes[meshRapIndex - 1].MakeMesh(360 + val);
                }
            }
        }

    }
}
