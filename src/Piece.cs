/*
 * Asks its owning Level to spawn the next piece when the player enters.
 */
using UnityEngine;

public class Piece : MonoBehaviour
{
    public Level Level { get; set; }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            this.Level.AddNewPiece();
        }
    }
}
