/*
 * Eases its y and z toward objectToFollow plus the stepY and stepZ offsets, leaving x untouched.
 * It clamps y to between 3 below and 5 above the GameManager's current ressurectPoint.
 */
using UnityEngine;

public class Follow : MonoBehaviour
{
    public GameObject objectToFollow;
    public float speedZ;
    public float speedY;

    public float stepZ;
    public float stepY;

    private GameManager gm;

    void Start()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    void Update()
    {
        float tz = speedZ * Time.deltaTime;
        float ty = speedY * Time.deltaTime;

        Vector3 newPos = this.transform.position;

        // Lerp with t = speed × deltaTime closes a fixed fraction of the remaining gap each frame;
        // for example, speed 5 at 0.02 s closes 10%.
        newPos.y = Mathf.Lerp(transform.position.y, objectToFollow.transform.position.y + stepY, ty);

        if (newPos.y < gm.ressurectPoint.position.y - 3)
        {
            newPos.y = gm.ressurectPoint.position.y - 3;
        }

        if(newPos.y > gm.ressurectPoint.position.y + 5)
        {
            newPos.y = gm.ressurectPoint.position.y + 5;
        }

        newPos.z = Mathf.Lerp(transform.position.z, objectToFollow.transform.position.z + stepZ, tz);

        transform.position = newPos;
    }
}
