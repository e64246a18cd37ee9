/*
 * Enables every collider in loopCollider and starts the player's acceleration coroutine whenever
 * an object tagged Player enters this trigger.
 */
using UnityEngine;

public class Accelerate : MonoBehaviour
{
    public Collider[] loopCollider;

    private void OnTriggerEnter(Collider other)
    {

        if (other.CompareTag("Player"))
        {
            StartCoroutine(other.GetComponent<PlayerController>().OnAccelerate());


            foreach (var item in loopCollider)
            {
                item.enabled = true;
            }
        }
    }
}
