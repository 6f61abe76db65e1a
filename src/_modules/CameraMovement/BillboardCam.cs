/*
 * Each frame, turns this object to face the main camera's horizontal heading, then tilts it by a
 * fixed 45 degrees about its own x axis.
 */
using UnityEngine;

namespace _modules.CameraMovement
{
    public class BillboardCam : MonoBehaviour
    {
        private Camera _cam;
        private Vector3 customTilt = new Vector3(45f, 0f, 0f);

        private void Start()
        {
            _cam = Camera.main;
        }

        private void LateUpdate()
        {
            var targetRotation = _cam.transform.forward;
            targetRotation.y = 0f;
            // A camera looking straight down flattens to zero, which LookRotation can't use.
            if (targetRotation != Vector3.zero) {
                var yRotation = Quaternion.LookRotation(targetRotation);
                var tilt = Quaternion.Euler(customTilt);
                transform.rotation = yRotation * tilt;
            }
        }
    }
}
