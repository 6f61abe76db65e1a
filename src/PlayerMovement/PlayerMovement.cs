using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class PlayerMovement : MonoBehaviour
{
    public float walkSpeed = 3f;
    public float runSpeed = 6f;
    public float gravity = -9.81f;


    [Header("Camera Settings")]
    public Transform cameraTransform; // если пусто — берём главную камеру

    private CharacterController _cc;
    private float _velocityY;

    // Доступны анимациям
    public float CurrentSpeed { get; private set; }
    public bool IsRunning { get; private set; }

    public float HorizontalInput { get; private set; }

    void Start()
    {
        _cc = GetComponent<CharacterController>();

        if (cameraTransform == null)
        {
            var cam = Camera.main;
            if (cam != null)
                cameraTransform = cam.transform;
        }
    }

    void Update()
    {
        // Ввод
        float h = Input.GetAxis("Horizontal");
        float v = Input.GetAxis("Vertical");

        HorizontalInput = h;
        IsRunning = Input.GetKey(KeyCode.LeftShift);
        float speed = IsRunning ? runSpeed : walkSpeed;

        // Normalizing keeps diagonal input from being faster than straight input, e.g. (1,0,1)
        // becomes length 1 instead of about 1.41.
        var direction = new Vector3(h, 0f, v).normalized;
        
        // Поворот персонажа
        if (direction.magnitude >= 0.1f)
        {
            // Считаем направление от камеры и в плоскости XZ
            if (cameraTransform != null)
            {
                direction = GetDesiredMoveDirection(direction).normalized;
            }

            // Rotation only happens above a small input threshold, because LookRotation of a zero
            // vector has no defined facing.
            transform.rotation = Quaternion.LookRotation(direction);
        }
        
        // Гравитация
        if (_cc.isGrounded && _velocityY < 0f)
        {
            // Держим персонажа чуть-чуть притягнутым к земле
            _velocityY = -2f;
        }

        // Gravity accumulates while airborne; on the ground it restarts from -2 each frame so
        // isGrounded stays reliable without building speed.
        _velocityY += gravity * Time.deltaTime;

        // Движение
        var move = direction * speed;
        move.y = _velocityY;

        _cc.Move(move * Time.deltaTime);

        // Текущая горизонтальная скорость (для анимаций)
        var horizontal = new Vector3(_cc.velocity.x, 0f, _cc.velocity.z);
        // Read from the controller's actual velocity after Move, so a wall block reads as a lower
        // speed than requested.
        CurrentSpeed = horizontal.magnitude;
    }

    Vector3 GetDesiredMoveDirection(Vector3 moveDirection)
    {
        // Берём направления от камеры
        var camForward = cameraTransform.forward;
        var camRight = cameraTransform.right;

        // Убираем вертикальные компоненты, чтобы всё шло по XZ
        camForward.y = 0f;
        camRight.y = 0f;
        // Normalizing after flattening keeps full speed when the camera pitches down, e.g. forward
        // (0,-0.6,0.8) becomes (0,0,1).
        camForward.Normalize();
        camRight.Normalize();

        // Комбинируем по входу WASD
        return camForward * moveDirection.z + camRight * moveDirection.x;
    }
}
