/*
 * Scrolls three groups of background transforms backwards at speeds scaled by the player's forward
 * velocity, but only while the GameManager is in the Playing state. Each group has its own speed
 * multiplier. Any object whose local z falls below zEnd is snapped back to zInit, so the layers
 * wrap around and loop.
 */
using UnityEngine;

public class BackgroundParallax : MonoBehaviour
{
    public Transform[] obj1;
    public Transform[] obj2;
    public Transform[] obj3;

    public float speed1;
    public float speed2;
    public float speed3;

    public float zInit;
    public float zEnd;

    public Rigidbody playerRig;

    private GameManager gm;

    void Start()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();   
    }

    void Update()
    {
        if (gm.state != GameManager.State.Playing) return;
        // A stopped or reversing player halts scrolling, so layers never drift forward.
        if (playerRig.velocity.z <= 0) return;

        foreach (var item in obj1)
        {
            // Distance per frame is deltaTime × speed × player z-velocity. For example, 0.016 s ×
            // 0.5 × 20 moves the object 0.16 units back.
            item.Translate(Vector3.back * Time.deltaTime * speed1 * playerRig.velocity.z);
            if(item.localPosition.z < zEnd)
            {
                Vector3 pos = item.localPosition;
                pos.z = zInit;
                item.localPosition = pos;
            }
        }

        foreach (var item in obj2)
        {
            item.Translate(Vector3.back * Time.deltaTime * speed2 * playerRig.velocity.z);
            if (item.localPosition.z < zEnd)
            {
                Vector3 pos = item.localPosition;
                pos.z = zInit;
                item.localPosition = pos;
            }
        }

        foreach (var item in obj3)
        {
            item.Translate(Vector3.back * Time.deltaTime * speed3 * playerRig.velocity.z);
            if (item.localPosition.z < zEnd)
            {
                Vector3 pos = item.localPosition;
                pos.z = zInit;
                item.localPosition = pos;
            }
        }
    }
}
