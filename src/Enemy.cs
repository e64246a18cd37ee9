/*
 * An enemy that reacts when the player enters its trigger. A ground enemy has gravity switched on,
 * is launched upward, and is reset five seconds later; a flying one skips the physics. From then
 * on, Update offers this enemy to the PlayerController as its dash target whenever it is within
 * dashDistance and not behind the player. Die clears that target, adds 50 score and one kill to
 * the GameManager, hides the enemy, and then restores its start position and rotation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    private Rigidbody _rig;
    public float jumpForce;
    public GameObject dieParticles;

    private GameManager gm;
    private PlayerController pc;
    private bool canCallDistance;

    public AudioClip sfx;

    private Animator _anim;

    public bool flight;

    private Vector3 startPos;
    private Vector3 startRot;

    void Start()
    {
        // Flying enemies never get a Rigidbody reference, so every use of _rig sits behind the
        // same flight check.
        if (!flight)
            _rig = GetComponent<Rigidbody>();

        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        pc = GameObject.FindWithTag("Player").GetComponent<PlayerController>();

        _anim = transform.GetChild(0).GetComponent<Animator>();

        transform.GetChild(0).localScale = Vector3.one * 1.5f;

        startPos = transform.localPosition;
        startRot = transform.eulerAngles;
    }

    void Update()
    {

        if (canCallDistance)
        {
            float distance = Vector3.Distance(pc.transform.position, transform.position);
            
            // Only enemies in dash range and level with or ahead of the player on z become the
            // target. When several qualify, the one whose Update runs last in the frame wins.
            if(distance <= pc.dashDistance)
            {
                if (transform.position.z >= pc.transform.position.z)
                {
                    pc.enemyDistance = distance;
                    pc.enemyTransform = this.transform;
                }
            }
        }
        
    }

    private void OnTriggerEnter(Collider other)
    {

        if (other.CompareTag("Player"))
        {
            if (!flight)
            {
                _rig.useGravity = true;
                _rig.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);

                StartCoroutine(WaitToReset());
            }
            
            canCallDistance = true;
        }
    }

    IEnumerator WaitToReset()
    {
        yield return new WaitForSeconds(5);
        Reset();
    }

    public IEnumerator Die()
    {
        GetComponent<Enemy>().enabled = true;
        // The player's target is cleared first so that a dash does not aim at an enemy that is
        // about to be hidden.
        pc.enemyDistance = 0;
        pc.enemyTransform = null;

        PlaySFX(sfx);
        Instantiate(dieParticles, transform.position, Quaternion.identity);

         gm.enemyScore += 50;
        gm.kills++;
        gameObject.SetActive(false);
        yield return new WaitForSeconds(3);

        Reset();
    }

    void Reset()
    {
        gameObject.SetActive(true);

        if (!flight)
        {
            _rig.useGravity = false;
            _rig.velocity = Vector3.zero;
            _rig.angularVelocity = Vector3.zero;
        }

        transform.localPosition = startPos;
        transform.eulerAngles = startRot;
    }

    private void PlaySFX(AudioClip ac)
    {
        var sfx = new GameObject();
        sfx.AddComponent<AudioSource>();
        var source = sfx.GetComponent<AudioSource>();

        source.clip = ac;
        source.pitch = Random.Range(0.8f, 1);
        source.loop = false;
        source.Play();

        Destroy(sfx, ac.length);
    }
}
