/*
 * Each frame, casts a ray forward from this object and stretches the laser beam to the hit
 * distance, or to 10000 units if nothing is hit or a hit CurvedUI canvas shows no rendered graphic
 * under the pointer.
 */
using UnityEngine;

namespace CurvedUI {
    public class CUI_ViveLaserBeam : MonoBehaviour {

        [SerializeField]
        private Transform LaserBeamTransform;

        [SerializeField]
        private Transform LaserBeamDot;

        protected void Update() {
            Ray ray = new Ray(transform.position, transform.forward);
            // Both references must be assigned; otherwise the beam is left unchanged.
            if(LaserBeamTransform &&LaserBeamDot ) {
                float length = 10000f;
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, length)) {
                    length = Vector3.Distance(hit.point, transform.position);
                    if( hit.transform.GetComponent<CurvedUIRaycaster>() != null) {
                        int count = hit.transform.GetComponent<CurvedUIRaycaster>().GetObjectsUnderPointer().FindAll(x => x.GetComponent<UnityEngine.UI.Graphic>() != null && x.GetComponent<UnityEngine.UI.Graphic>().depth != -1).Count;
                        // With zero pointed-at graphics of depth other than -1, the canvas does
                        // not stop the beam.
                        length = count == 0 ? 10000f : Vector3.Distance(hit.point, transform.position);
                    }
                }

                LaserBeamTransform.localScale = CalculationMethods.ModifyZ(LaserBeamTransform.localScale, length);
            }
        }

    }
}
