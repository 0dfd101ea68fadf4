using System.Collections;
using UnityEngine;
using Game.GameSystem;

namespace Game.Gimmick {
    class JumpPlate : MonoBehaviour {

        [SerializeField] Vector3 jumpVec;

        SkinnedMeshRenderer MeshRenderer { get; set; }


        void Start() {
            MeshRenderer = GetComponent<SkinnedMeshRenderer>();
        }


        void OnCollisionEnter(Collision collision) {
            // The Player-tagged object needs a Rigidbody on the same GameObject.
            if (collision.transform.tag == "Player") {
                // VelocityChange ignores mass: jumpVec is added straight to velocity in world
                // space.
                collision.gameObject.GetComponent<Rigidbody>().AddForce(jumpVec, ForceMode.VelocityChange);
                StartCoroutine(BlendShape());
            }
        }

        IEnumerator BlendShape() {
            yield return null;
        }

    }
}
