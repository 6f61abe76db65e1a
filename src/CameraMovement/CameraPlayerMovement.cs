/*
 * Keeps a camera over a target on the horizontal plane at the camera's own fixed height, and turns
 * it about the vertical axis with two keys. Each LateUpdate first eases the yaw toward an
 * accumulated goal angle, then moves toward the target.
 */
using UnityEngine;

public class CameraPlayerMovement : MonoBehaviour
{
    [SerializeField] private Transform target;
    [SerializeField] private float smoothSpeed = 5f;
    [SerializeField] private float teleportDistance = 10f;
    
    [Header("Rotation Settings")]
    [SerializeField] private float rotationSpeed = 100f;
    [SerializeField] private float rotationSmoothSpeed = 5f;
    [SerializeField] private KeyCode rotateLeftKey = KeyCode.Q;
    [SerializeField] private KeyCode rotateRightKey = KeyCode.E;
    
    /// <summary>
    /// Desired yaw in degrees. It is never wrapped, because SmoothDampAngle handles the wraparound.
    /// </summary>
    private float targetRotationY;
    /// <summary>
    /// Velocity state for SmoothDampAngle. It must persist between frames.
    /// </summary>
    private float currentRotationVelocity;

    private void Start()
    {
        if (target != null)
        {
            // Seeds the goal from the current yaw so the camera doesn't swing to zero on the first
            // frame.
            targetRotationY = transform.eulerAngles.y;
        }
    }

    private void LateUpdate()
    {
        if (target == null)
        {
            return;
        }

        HandleRotation();
        HandleMovement();
    }
    
    private void HandleRotation()
    {
        if (Input.GetKey(rotateRightKey))
        {
            // At 100 degrees per second and 60 fps, this is about 1.67 degrees per frame.
            targetRotationY -= rotationSpeed * Time.deltaTime;
        }

        if (Input.GetKey(rotateLeftKey))
        {
            targetRotationY += rotationSpeed * Time.deltaTime;
        }

        float currentYRotation = Mathf.SmoothDampAngle(
            transform.eulerAngles.y, 
            targetRotationY, 
            ref currentRotationVelocity, 
            1f / rotationSmoothSpeed
        );
        
        transform.rotation = Quaternion.Euler(
            transform.eulerAngles.x, 
            currentYRotation, 
            transform.eulerAngles.z
        );
    }
    
    private void HandleMovement()
    {
        var targetPosition = new Vector3(target.position.x, transform.position.y, target.position.z);

        // Gaps beyond the threshold snap at once instead of easing.
        if (Vector3.Distance(transform.position, targetPosition) > teleportDistance)
        {
            transform.position = targetPosition;
        }
        else
        {
            // Closes a fixed fraction of the gap each frame: 5 × 0.016 ≈ 0.08. Lerp clamps the
            // fraction at 1.
            transform.position = Vector3.Lerp(transform.position, targetPosition, smoothSpeed * Time.deltaTime);
        }
    }
}
