/*
 * When the player collides with this piece, it puts the player into looping mode with a new
 * forward vector, hides the dash pulse image, makes the listed colliders solid and disables the
 * others. A piece marked endLoop then at once recenters the player on x, restores the x-position
 * and full rotation freeze, ends looping and zeroes the velocity.
 */
using UnityEngine;

public class LoopPiece : MonoBehaviour
{
    public Vector3 newForwardVector;
    public Collider[] collidersToEnable;
    public Collider[] collidersToDisable;

    public bool endLoop;

    private void OnCollisionEnter(Collision col)
    {
        if (col.transform.tag == "Player")
        {
            if (GameObject.Find("GameManager"))
            {
                GameObject.Find("GameManager").GetComponent<GameManager>().dashPulseImage.SetActive(false);
            }

            var player = col.transform.GetComponent<PlayerController>();

            player.isLooping = true;

            player.playerFowardVector = newForwardVector;

            // Assigning constraints replaces all earlier ones, including the x-position freeze,
            // leaving only y and z rotation locked so the body can pitch through the loop.
            player.gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationY | 
                                                                        RigidbodyConstraints.FreezeRotationZ;

            foreach (var item in collidersToEnable)
            {
                item.isTrigger = false;
            }
            
            foreach (var item in collidersToDisable)
            {
                item.enabled = false;
            }

            if (endLoop)
            {
                player.transform.position = new Vector3(0, player.transform.position.y, player.transform.position.z);
                player.gameObject
                      .GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX |
                                                            RigidbodyConstraints.FreezeRotation;

                player.isLooping = false;

                player.GetComponent<Rigidbody>().velocity = Vector3.zero;
            }
        }
    }
}
