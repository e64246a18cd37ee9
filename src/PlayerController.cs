/*
 * Controls an auto-running player body. Update works only while the GameManager is Playing and the
 * player is alive; it ticks the power-up timers, checks for stalling, reads taps and tracks the
 * dash target. Input in Update only sets flags (flagJumpFixed, isDashing), and FixedUpdate turns
 * them into forces, so physics stays on the physics step. Forward speed is moveSpeed times the
 * GameManager's speed factor. OnAccelerate briefly raises that speed and switches to a loop mode
 * that follows the body's own forward axis. Die hands control to the GameManager's revive panel or
 * info screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour {

	[SerializeField, Tooltip("Movement speed of the player.")]
	float moveSpeed;
    [SerializeField, Tooltip("Jump force of the player.")]
    float jumpForce;
    [SerializeField, Tooltip("Gravity force of the world into the player.")]
    float gravityForce;

	[Header("Ground and Step")]
	[SerializeField, Tooltip("")]
	float stepRadius;
	[SerializeField, Tooltip("Lenght of the ground check.")]
	float groundCheckLength;
	[SerializeField, Tooltip("Physical mask to determine every layer this character can step on.")]
	LayerMask stepMask;

    [SerializeField]
    float dashForce;

    public Transform enemyTarget;

    /// <summary>
    /// OnAccelerate multiplies currentMoveSpeed by this and divides it back afterwards; e.g. a
    /// speed of 10 becomes 18, then returns to 10.
    /// </summary>
    [SerializeField]
    float accelerateFactor = 1.8f;

    /// <summary>
    /// A tap starts a dash only when enemyDistance is at or below this and the enemy is not behind
    /// the player.
    /// </summary>
    public float dashDistance = 3f;
    
    Rigidbody _rig; //RigidBody
    Animator _anim;
    GameManager gm;
    AudioSource _audio;
    /// <summary>
    /// Speed actually used for forward motion; it starts at moveSpeed and changes only inside
    /// OnAccelerate.
    /// </summary>
    float currentMoveSpeed;

    /// <summary>
    /// Seconds that forward (z) speed has stayed within ±0.1; once this passes 0.2, IsDead calls
    /// Die.
    /// </summary>
    float _timeToBeDead;
    float currentDistance;
    float lastTimeJumped;
    /// <summary>
    /// Power-up timers in scaled seconds; each resets to 0 when its power expires.
    /// </summary>
    float botasTimer;
    float slowTimer;
    float x2Timer;

    public bool isDead;
    public bool isSwiping;
    public bool jumping;
    public bool isDashing;
    public bool isLooping;

	/// <summary>
	/// HaveEnemy compares this with dashDistance; nothing in this class assigns it.
	/// </summary>
	[HideInInspector]public float enemyDistance;
	/// <summary>
	/// Dash target; HaveEnemy drops it when it is out of range or behind, and FixedUpdate aims the
	/// dash impulse at it.
	/// </summary>
	[HideInInspector]public Transform enemyTransform;
    public Vector3 playerFowardVector;
    public Transform eyes;

    [SerializeField]
    GameObject groundParticle;

    //sfx
    public AudioClip dashSFX;
    public AudioClip deathSFX;
    public AudioClip jumpSFX;
    public AudioClip landingSFX;
    public AudioClip walkSFX;
    public AudioClip accelerateSFX;
    public AudioClip loseShieldSFX;

    public ParticleSystem particleTrail;

    public GameObject shieldGO;
    public GameObject botaGO;
    public GameObject slowGO;

    /// <summary>
    /// Set by UpdateInput and consumed once by FixedUpdate, so the jump impulse is applied on the
    /// physics step.
    /// </summary>
    bool flagJumpFixed = false;
    /// <summary>
    /// True from entering until leaving a collider tagged Ground; isGrounded also returns true
    /// while this is set.
    /// </summary>
    bool isground;
    Quaternion targetRotation;

	/// <summary>
	/// Caches the components and the GameManager, which is found by object name. It then shows the
	/// visual object of each power-up that the GameManager reports as active at spawn.
	/// </summary>
	private void Start () {
        _rig = GetComponent<Rigidbody>();
        // The Animator is taken from the first child of eyes, so eyes must be assigned and have at
        // least one child.
        _anim = eyes.GetChild(0).GetComponent<Animator>();
        _audio = GetComponent<AudioSource>();
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        currentMoveSpeed = moveSpeed;
        playerFowardVector = Vector3.forward;

        // if gm.with <power>
        // do the corresponding thing
        if (gm.withShield)
        {
            shieldGO.SetActive(true);
        }
        if (gm.withBota)
        {
            botaGO.SetActive(true);
        }
        if (gm.withSlow)
        {
            slowGO.SetActive(true);
        }
        if (gm.withx2)
        {
            slowGO.SetActive(true);
        }
    }

    IEnumerator StopSwipe()
    {
        yield return new WaitForSeconds(0.3f);
        isSwiping = false;
    }

	private void OnEnable() {

    }

    private void OnDisable() {
        
    }

	private void Update () {

        // Die sets the state to Dead, so this check alone stops all per-frame logic after a death.
        if (gm.state != GameManager.State.Playing)
            return;

        if (isDead)
            return;

        // if player has bota, start the timer
        if (gm.withBota)
        {
            // Boots last 14 seconds; when they expire, the camera's audio source switches back to
            // the game music.
            botasTimer += Time.deltaTime;
            if (botasTimer > 14)
            {
                botasTimer = 0;
                gm.withBota = false;
                botaGO.SetActive(false);
                gm._cam.GetComponent<AudioSource>().clip = gm.gameMusic;
                gm._cam.GetComponent<AudioSource>().Play();
            }
        }

        // if player has slow, starts the timer, and does stuff
        if (gm.withSlow)
        {
            // Time scale is forced to 0.7 every frame while slow is active. Because deltaTime is
            // scaled, the 14-second timer lasts about 20 real seconds (14 / 0.7).
            Time.timeScale = 0.7f;
            slowTimer += Time.deltaTime;
            if (slowTimer > 14)
            {
                slowTimer = 0;
                gm.withSlow = false;
                slowGO.SetActive(false);
                Time.timeScale = 1;
            }
        }

        if (gm.withx2)
        {
            // The x2 power lasts 19 scaled seconds.
            x2Timer += Time.deltaTime;
            if (x2Timer > 19)
            {
                x2Timer = 0;
                gm.withx2 = false;
                slowGO.SetActive(false);
            }
        }

        // If IsDead calls Die here, the rest of this frame still runs; the isDead check at the top
        // stops Update from the next frame on.
        IsDead();
        UpdateAnimator();

        // Input is ignored while the acceleration loop runs.
        if (!isLooping)
            UpdateInput();

        HaveEnemy();

        // effects
        if (eyes && !isLooping){
            // Outside the loop, the eyes object is held at a fixed 25° yaw, 1.59 units below the
            // body.
            eyes.eulerAngles = new Vector3(0, 25, 0);
			eyes.position = transform.position + new Vector3(0, -1.59f,0);
		}
	}

    private void FixedUpdate() {
        if (isDead)
            return;

        if (gm.state != GameManager.State.Playing)
            return;

        // A jump queued by UpdateInput is applied exactly once here.
        if (flagJumpFixed)
        {
            Jump();
            flagJumpFixed = false;
        }

        // While a jump is in progress, a steady push along -z is added each step; with jumpForce
        // 10 and a speed factor of 1, that is a force of 20.
        if (jumping)
        {
            _rig.AddForce(Vector3.back * jumpForce * gm.GetSpeedAcr() * 2    , ForceMode.Force);
        }
        
        // A dash adds a fresh impulse toward enemyTransform on every physics step until isGrounded
        // or an obstacle hit clears isDashing. The heading is divided by its length, so each
        // impulse has exactly dashForce magnitude, and enemyTransform must still be set.
        if (isDashing)
        {
            _anim.SetBool("Jump", false);
            _anim.SetBool("Dash", true);
            _anim.Play("Dash Start");
            var heading = enemyTransform.transform.position - transform.position;
            var distance = heading.magnitude;
            var direction = heading / distance;
            _rig.AddForce(direction * dashForce, ForceMode.Impulse);
        }
        else
        {
            if (!isLooping)
            {
                _anim.SetBool("Dash", false);
                playerFowardVector = Vector3.forward;
                if (!gm.withBota)
                {
                    // Lerps velocity toward +z at currentMoveSpeed times the speed factor while
                    // keeping vertical speed. At a 0.02 s step the lerp factor is 0.4, so each
                    // step covers 40% of the gap.
                    _rig.velocity = Vector3.Lerp(_rig.velocity, new Vector3(0, _rig.velocity.y, 0) + playerFowardVector * currentMoveSpeed * gm.GetSpeedAcr(), Time.deltaTime * 20);
                }
                else
                {
                    // With boots, the target forward speed is 1.5 times higher.
                    _rig.velocity = Vector3.Lerp(_rig.velocity, new Vector3(0, _rig.velocity.y, 0) + playerFowardVector * currentMoveSpeed * gm.GetSpeedAcr() * 1.5f, Time.deltaTime * 20);
                }
            }
            else
            {
                _anim.SetBool("Dash", false);
                // Loop mode moves along the body's forward axis, which isGrounded tilts to the
                // surface. The speed factor is not applied here.
                playerFowardVector = transform.forward;

                _rig.velocity = playerFowardVector * currentMoveSpeed;
            }
            
        }


        // isGrounded is evaluated first and may clear isDashing and jumping. Extra gravity applies
        // only while airborne and not dashing. The trail emits 6 particles per unit of distance
        // otherwise, and none in the air.
        if (!isGrounded() && !isDashing)
        {
			var emmision = particleTrail.emission;
			emmision.rateOverDistance = 0;
			_rig.AddForce(Vector3.down * gravityForce, ForceMode.Acceleration);
        }else{
			var emmision = particleTrail.emission;
			emmision.rateOverDistance = 6;
		}
    }

	private void UpdateAnimator(){

		// Any vertical speed under 0.1, including standing and falling, clears the Jump animation
		// flag.
		if(_rig.velocity.y < 0.1f)
        {
            _anim.SetBool("Jump", false);
        }
	}

	private void IsDead()
    {
		// Counts the player as stuck when forward speed stays within ±0.1, for example when
		// blocked head-on. Loop mode never counts as stuck.
		if (_rig.velocity.z > 0.1f || _rig.velocity.z < -0.1f  || isLooping)
		{
			_timeToBeDead = 0f;
			isDead = false;
		}
		else
		{
            _timeToBeDead += Time.deltaTime;
            if (_timeToBeDead > 0.2f)
            {
                Die();
            }

		}
	}

    public Animator GetAnimator()
    {
        return _anim;
    }

    public void Ressurect()
    {
        // Zeroes motion and clears the death flags so the stall timer starts fresh. It leaves the
        // GameManager state, which Update checks first, unchanged.
        _rig.velocity = Vector3.zero;
        _rig.angularVelocity = Vector3.zero;
        isDead = false;
        _timeToBeDead = 0f;
    }

    public void Die()
    {
        // Several death triggers in one frame, such as a stall plus an obstacle hit, run the
        // sequence only once.
        if (isDead)
            return;

        Debug.Log("MORREU");

        // Even odds between the two death animations: Range(0,100) returns 0–99, and 0–49 picks
        // isDead.
        if (Random.Range(0, 100) < 50)
            _anim.SetTrigger("isDead");
        else
            _anim.SetTrigger("isDead2");

        gm.state = GameManager.State.Dead;
        isDead = true;
        _rig.velocity = Vector3.zero;
        _rig.angularVelocity = Vector3.zero;
        isLooping = false;
        StartCoroutine(PlaySFX(deathSFX));
        // With fewer than three revives used, the revive panel opens after a delay; otherwise the
        // info screen opens at once.
        if(gm.ressurectCount < 3)
        {
            StartCoroutine(OpenEndGame());
        }
        else
        {
            gm.EndGameInfo();
        }
    }

    private void ResetAllAnimationStates()
    {
        _anim.SetBool("Dead", false);
        _anim.SetBool("Accelerate", false);
        _anim.SetBool("Jump", false);
        _anim.SetBool("Dash", false);
    }

    private IEnumerator OpenEndGame()
    {
        // Waits two seconds after death, clears the animator bools, then asks the GameManager to
        // open its end-game flow.
        yield return new WaitForSeconds(2);
        ResetAllAnimationStates();

        gm.EndGame();
    }

    private void UpdateInput(){
		if(Input.GetButtonDown("Jump") || Input.GetMouseButtonDown(0)){
            // A jump is allowed on a sphere-cast hit or while touching a Ground-tagged collider.
            if (isGrounded() || isground)
            {
				// Taps in the top-right corner region, as defined by CanPauseWithoutJump, never
				// queue a jump.
				if (!isLooping && CanPauseWithoutJump())
                {
                    StartCoroutine(PlaySFX(jumpSFX));
                    _anim.SetBool("Jump", true);
                    flagJumpFixed = true;
                }
			}
		}



    }

    void OnCollisionExit(Collision theCollision)
    {
        if (theCollision.gameObject.tag == "Ground")
        {
            isground = false;
        }
    }

	/// <summary>
	/// Besides answering, this check changes state. On ground it ends any dash, and in loop mode it
	/// tilts the body to the surface normal. When falling it ends a jump and spawns a landing
	/// particle if one was in progress. It is called from both Update and FixedUpdate.
	/// </summary>
	private bool isGrounded()
    {
        RaycastHit hit;
        if(Physics.SphereCast(transform.position, stepRadius, -transform.up, out hit, groundCheckLength, stepMask) || isground)
        {
            isDashing = false;
            if (isLooping)
            {
                // A negative z normal is the uphill case and gives an X angle of 360 minus the
                // slope; e.g. a 30° ramp gives 330, and downhill gives 390, which equals 30.
                if (hit.normal.z < 0)
                {
                    //UP
                    transform.localEulerAngles = new Vector3(360 - Vector3.Angle(Vector3.up, hit.normal), 0, 0);
                }
                else
                {
                    //DOWN
                    transform.localEulerAngles = new Vector3(360 + Vector3.Angle(Vector3.up, hit.normal), 0, 0);
                }
            }
            // Landing counts only while moving down faster than 0.1, so the rising start of a jump
            // is not cancelled.
            if (_rig.velocity.y < -.1f)
            {
                if (jumping)
                {
                    Instantiate(groundParticle, transform.position - Vector3.up * 0.3f, Quaternion.identity);
                }
                jumping = false;
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    private bool CanPauseWithoutJump(){
        // Returns false only when the pointer is in both the right fifth and the top fifth of the
        // screen; e.g. on 1080×1920 that means x > 864 and y > 1536.
        if(Input.mousePosition.x > Screen.width * 4f / 5f ){
            if(Input.mousePosition.y > Screen.height * 4f / 5f ){
                return false;
            }
        }
        return true;
    }

    // verify if the enemy is close to dash him
    private void HaveEnemy()
    {
        // A dash needs a target, the player off any Ground contact, and no dash already running. A
        // target beyond dashDistance or behind the player is dropped, so it must be reassigned
        // before a dash can happen.
        if (enemyTransform && !isground && !isDashing)
        {
            if (enemyDistance <= dashDistance)
            {
                if(enemyTransform.position.z >= transform.position.z)
                {
                    // Only mouse button 0 starts a dash; the Jump button does not.
                    if (Input.GetMouseButtonDown(0))
                    {
                        Debug.Log("DASHING");
                        StartCoroutine(PlaySFX(dashSFX));
                        isDashing = true;

                    }
                }
                else
                {
                    enemyTransform = null;
                }
            }
            else
            {
                enemyTransform = null;
            }
        }
    }

    /// <summary>
    /// Nothing in this class starts this coroutine. For two seconds it turns off input and the
    /// stall check and multiplies forward speed by accelerateFactor. Dividing by the same factor
    /// afterwards restores the original speed.
    /// </summary>
    public IEnumerator OnAccelerate()
    {
        _anim.SetBool("Accelerate", true);

        isLooping = true;
        gm.AccelerateCam();
        StartCoroutine(PlaySFX(accelerateSFX));
        // WaitForSeconds(0) defers the speed change to a later frame, after loop mode and the
        // camera change are in place.
        yield return new WaitForSeconds(0);
        currentMoveSpeed *= accelerateFactor;
        yield return new WaitForSeconds(2);
        
        isLooping = false;
        currentMoveSpeed /= accelerateFactor;

        _anim.SetBool("Accelerate", false);


    }


    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Ground")
        {
            isground = true;
            jumping = false;
        }
        // On an Obstacle hit, a dash kills the enemy and bounces the player. Otherwise a shield is
        // used up before boots, and either one kills the enemy with an upward impulse. With
        // neither, the player dies. The obstacle must carry an Enemy component.
        if (collision.transform.CompareTag("Obstacle"))
        {
            if (isDashing)
            {
                isDashing = false;
                // Zeroing velocity first makes the bounce height independent of the dash speed.
                _rig.velocity = Vector3.zero;
                StartCoroutine(collision.transform.GetComponent<Enemy>().Die());
                Jump();
            } else if(!isDashing)
            {
                if (gm.withShield)
                {
                    StartCoroutine(PlaySFX(loseShieldSFX));
                    gm.withShield = false;
                    shieldGO.SetActive(false);
                    StartCoroutine(collision.transform.GetComponent<Enemy>().Die());
                    _rig.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
                }
                else if (gm.withBota)
                {
                    StartCoroutine(collision.transform.GetComponent<Enemy>().Die());
                    _rig.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
                }
                else
                {
                    Die();
                }
            }
        }
    }

    private void Jump()
    {
        lastTimeJumped = Time.time;
        // jumping stays true until ground contact clears it, which keeps the backward push in
        // FixedUpdate active.
        _rig.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
        jumping = true;
    }

    //audio

    private IEnumerator PlaySFX(AudioClip ac)
    {
        // Each sound gets its own temporary object with a random pitch of 0.8–1, so overlapping
        // sounds do not cut each other off. The object is destroyed after ac.length seconds.
        GameObject audioSourceObject = new GameObject();
        audioSourceObject.AddComponent<AudioSource>();
        AudioSource audioSource = audioSourceObject.GetComponent<AudioSource>();

        audioSource.clip = ac;
        audioSource.pitch = Random.Range(0.8f, 1f);
        audioSource.loop = false;
        audioSource.Play();
        yield return new WaitForSeconds(ac.length);
        Destroy(audioSourceObject);
    }

}
