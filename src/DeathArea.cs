/*
 * Kills a player who enters this trigger and zeroes its rigidbody velocity; the isDead check skips
 * a player who is already dead.
 */
using UnityEngine;

public class DeathArea : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            if (other.GetComponent<PlayerController>().isDead) return;

            other.GetComponent<PlayerController>().Die();
            
            other.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }
}
