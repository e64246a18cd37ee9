/*
 * Spins the object around its local up axis at 300 degrees per second.
 */
using UnityEngine;

public class RotateCoin : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(Vector3.up * Time.deltaTime * 300);
    }
}
