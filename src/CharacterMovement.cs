/*
 * Moves a Rigidbody2D from the Move input. OnMove stores the raw vector. Each FixedUpdate eases a
 * smoothed copy toward it and sets velocity from that copy, unless a short raycast finds a wall
 * ahead. It then turns the body toward the input.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class CharacterMovement : MonoBehaviour
{ 
    [SerializeField]
    private float _speed;

    [SerializeField]
    private float _rotationSpeed;

    [SerializeField]
    private LayerMask wallLayer;

    private Rigidbody2D _rigidbody;
    private Vector2 _movementInput;
    private Vector2 _smoothedMovementInput;
    private Vector2 _movementInputSmoothVelocity;

    private void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        SetPlayerVelocity();
        RotateInDirectionOfInput();
    }

    private void SetPlayerVelocity()
    {
        // The 0.1 s smoothing makes starts and stops ease in. _movementInputSmoothVelocity carries
        // SmoothDamp's state between calls.
        _smoothedMovementInput = Vector2.SmoothDamp(
            _smoothedMovementInput,
            _movementInput,
            ref _movementInputSmoothVelocity,
            0.1f);

        if (!IsMovingTowardsWall())
        {
            _rigidbody.velocity = _smoothedMovementInput * _speed;
        }
        else
        {
            _rigidbody.velocity = Vector2.zero;
        }
    }

    private bool IsMovingTowardsWall()
    {
        // A zero direction gives no ray to cast, so standing still never counts as facing a wall.
        if (_smoothedMovementInput == Vector2.zero)
        {
            return false;
        }

        // Only colliders on wallLayer within 0.5 units of the object's position in the movement
        // direction stop it.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, _smoothedMovementInput, 0.5f, wallLayer);

        return hit.collider != null;
    }

    private void RotateInDirectionOfInput()
    {
        // This checks the raw input, so turning stops as soon as input is released, even while the
        // smoothed velocity is still easing out.
        if (_movementInput != Vector2.zero)
        {
            // Turning around the forward axis points the object's up vector along the input
            // direction.
            Quaternion targetRotation = Quaternion.LookRotation(Vector3.forward, _smoothedMovementInput);
            Quaternion rotation = Quaternion.RotateTowards(
                transform.rotation,
                targetRotation,
                _rotationSpeed * Time.deltaTime);
            
            _rigidbody.MoveRotation(rotation.eulerAngles.z);
        }
    }

    private void OnMove(InputValue inputValue)
    {
        _movementInput = inputValue.Get<Vector2>();
    }
}
