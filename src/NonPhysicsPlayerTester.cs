/*
 * Keyboard test driver for a CharacterController2D. Each frame it reads the controller's velocity,
 * sets direction and animation from the arrow keys, and adds a jump when grounded. It then smooths
 * horizontal speed, applies gravity and passes the frame's displacement to the controller's move.
 * The listeners attached in Awake only log or return.
 */
using UnityEngine;

public class NonPhysicsPlayerTester : MonoBehaviour
{
    public float gravity = -25f;

    public float runSpeed = 8f;

    public float groundDamping = 20f; // how fast do we change direction? higher means faster
    public float inAirDamping = 5f;
    public float jumpHeight = 3f;
	[HideInInspector]
	private float normalizedHorizontalSpeed;
	
    private CharacterController2D _controller;
    private Animator _animator;
    private RaycastHit2D _lastControllerColliderHit;
    private Vector3 _velocity;



    void Awake()
    {
        _animator = GetComponent<Animator>();
        _controller = GetComponent<CharacterController2D>();


        _controller.onControllerCollidedEvent += onControllerCollider;
        _controller.onTriggerEnterEvent += onTriggerEnterEvent;
        _controller.onTriggerExitEvent += onTriggerExitEvent;
    }


    #region Event Listeners

    void onControllerCollider(RaycastHit2D hit)
    {
        
        // bail out on plain old ground hits cause they arent very interesting
        if (hit.normal.y == 1f)
            return;
    }


    void onTriggerEnterEvent(Collider2D col)
    {
        BPDebug.LogMessage("onTriggerEnterEvent: " + col.gameObject.name);
    }


    void onTriggerExitEvent(Collider2D col)
    {
        Debug.Log("onTriggerExitEvent: " + col.gameObject.name);
    }

    #endregion


    // the Update loop contains a very simple example of moving the character around and controlling the animation
    void Update()
    {
        // Starts from the controller's current velocity; on the ground the vertical part is zeroed
        // so gravity does not build up across grounded frames.
        _velocity = _controller.velocity;

        if (_controller.isGrounded)
            _velocity.y = 0;
        if (Input.GetKey(KeyCode.RightArrow))
        {
            normalizedHorizontalSpeed = 1;
            // Flips facing by negating scale.x, and only when it points the wrong way.
            if (transform.localScale.x < 0f)
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);

            if (_controller.isGrounded)
                _animator.Play(Animator.StringToHash("Run"));
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
            normalizedHorizontalSpeed = -1;
            if (transform.localScale.x > 0f)
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);

            if (_controller.isGrounded)
                _animator.Play(Animator.StringToHash("Run"));
        }
        else
        {
            normalizedHorizontalSpeed = 0;

            if (_controller.isGrounded)
                _animator.Play(Animator.StringToHash("Idle"));
        }


        // we can only jump whilst grounded
        if (_controller.isGrounded && Input.GetKeyDown(KeyCode.UpArrow))
        {
            // Launch speed from v² = 2gh, so the peak is jumpHeight; with 3 and −25 that is √150 ≈
            // 12.25. gravity must be negative.
            _velocity.y = Mathf.Sqrt(2f * jumpHeight * -gravity);
            _animator.Play(Animator.StringToHash("Jump"));
        }


        // apply horizontal speed smoothing it
        var smoothedMovementFactor = _controller.isGrounded ? groundDamping : inAirDamping; // how fast do we change direction?
        // Covers deltaTime·damping of the gap to the target each frame; at 60 fps on the ground
        // that is 20/60 ≈ 0.33 of the gap, and in the air 5/60 ≈ 0.08.
        _velocity.x = Mathf.Lerp(_velocity.x, normalizedHorizontalSpeed * runSpeed, Time.deltaTime * smoothedMovementFactor);

        // apply gravity before moving
        _velocity.y += gravity * Time.deltaTime;

        // move takes a displacement, hence the multiplication by deltaTime.
        _controller.move(_velocity * Time.deltaTime);
    }

}
