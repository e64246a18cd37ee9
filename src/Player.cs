/*
 * Each physics step, sphere-casts down for ground and tilts the body toward the ground normal.
 * While grounded, it sets the velocity to forward × currentMoveSpeed and adds a jump impulse if
 * one was requested. On the first step after leaving the ground without jumping, it bends the
 * velocity along a nearby surface to hold slopes. The jump request is cleared every step, and
 * jumping resets on landing.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    [SerializeField]
    private Rigidbody rig;

    [SerializeField]
    private Transform meshTransform;

    [Header("Movement")]
    [SerializeField]
    [Tooltip("Movement speed of the player.")]
    private float moveSpeed;

    [SerializeField]
    [Tooltip("Rigidbody rotation of the player.")]
    private float rotationSpeed;

    [SerializeField]
    [Tooltip("Jump force of the player.")]
    private float jumpForce;

    [SerializeField]
    [Tooltip("For alternated gravity.")]
    private float downForce;

    [SerializeField]
    private float visualRotationSpeed;

    [Header("Ground and Step")]
    [SerializeField]
    [Tooltip("")]
    private float stepRadius;

    [SerializeField]
    [Tooltip("Lenght of the ground check.")]
    private float groundCheckLength;

    [SerializeField]
    [Tooltip("Maximum distance that enables the stick to ground feature.")]
    private float stickDistance;

    [SerializeField]
    [Tooltip("Physical mask to determine every layer this character can step on.")]
    private LayerMask stepMask;

    private bool jump;
    private bool jumping;
    private bool isGrounded;
    private bool prevGrounded;

    private float currentMoveSpeed;

    private Quaternion targetRotation;

    void Start()
    {
        currentMoveSpeed = moveSpeed;
    }

    private void FixedUpdate()
    {
        GroundCheck();

        if (isGrounded)
        {
            // Velocity is overwritten rather than added to, so grounded speed never builds up,
            // while the jump impulse added next still applies this step.
            rig.velocity = transform.forward * currentMoveSpeed;

            if (jump)
            {
                rig.AddForce(transform.up * jumpForce, ForceMode.Impulse);

                jumping = true;                
            }
        }
        else
        {
            // Only the first airborne step qualifies, because prevGrounded is false on later ones.
            if(prevGrounded && !jumping)
            {
                StickToGround();
            }
        }

        jump = false;        
    }

    void GroundCheck()
    {
        prevGrounded = isGrounded;

        if (Physics.SphereCast(transform.position, stepRadius, -transform.up, out RaycastHit hit,
                                    groundCheckLength, stepMask))
        {
            isGrounded = true;

            // Crossing the right axis with the ground normal gives a forward direction lying along
            // the surface. For example, right (1,0,0) with normal (0,1,0) gives (0,0,1).
            targetRotation = Quaternion.LookRotation(Vector3.Cross(transform.right, hit.normal));

            rig.MoveRotation(Quaternion.Lerp(rig.rotation, 
                    targetRotation, Time.deltaTime * rotationSpeed));
        }
        else
        {
            isGrounded = false;
        }

        if (!prevGrounded && isGrounded)
        {
            if (jumping)
            {
                jumping = false;               
            }
        }
    }

    void StickToGround()
    {
        if (Physics.Raycast(transform.position, -transform.up, out RaycastHit hit, stickDistance, stepMask))
        {
            // Surfaces steeper than 85 degrees, such as walls, are not stuck to.
            if (Mathf.Abs(Vector3.Angle(hit.normal, Vector3.up)) < 85f)
            {
                rig.velocity = Vector3.ProjectOnPlane(rig.velocity, hit.normal);
            }
        }
    }

    void Update()
    {
    }
}
