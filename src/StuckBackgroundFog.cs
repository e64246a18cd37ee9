using UnityEngine;

/// <summary>
/// Pins the x coordinate recorded at Start while y and z may still change.
/// </summary>
public class StuckBackgroundFog : MonoBehaviour
{
    private float x;

    // Start is called before the first frame update
    void Start()
    {
        x = transform.position.x;
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }
}
