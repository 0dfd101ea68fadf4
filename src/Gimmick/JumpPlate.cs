/*
 * Launches a Player-tagged body that collides with this object and plays a short press animation
 * on the first blend shape of the plate's SkinnedMeshRenderer.
 */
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
            if (collision.transform.tag == "Player") {
                // VelocityChange adds jumpVec to the velocity at once, regardless of mass, so the
                // player must carry a Rigidbody.
                collision.gameObject.GetComponent<Rigidbody>().AddForce(jumpVec, ForceMode.VelocityChange);
                StartCoroutine(BlendShape());
            }
        }

        IEnumerator BlendShape() {
            // 100まで押し込み、10フレームかけて0に戻す
            for (var frame = 0; frame < 10; frame++) {
                // Weights run 100, 90, ..., 10 over ten frames and then 0; repeated hits start
                // coroutines that run side by side.
                MeshRenderer.SetBlendShapeWeight(0, 100 - 10 * frame);

                yield return null;
            }

            MeshRenderer.SetBlendShapeWeight(0, 0);
        }

    }
}
