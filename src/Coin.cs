/*
 * A collectible that reacts to the player's contact. It adds one coin to the GameManager, or two
 * when withx2 is set, spawns a particle effect, plays its sound on a temporary object, and then
 * deactivates itself.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    public GameObject particleFX;
    public AudioClip sfx;

    private GameManager gm;

    private void Start()
    {
        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            gm.coins++;

            if (gm.withx2) gm.coins++;

            Instantiate(particleFX, transform.position, Quaternion.identity);
            PlaySFX(sfx);
            gameObject.SetActive(false);           
        }
    }

    private void PlaySFX(AudioClip ac)
    {
        // The sound gets its own GameObject because this coin is deactivated right after, which
        // would stop an AudioSource attached to it.
        var sfx = new GameObject();
        sfx.AddComponent<AudioSource>();
        var source = sfx.GetComponent<AudioSource>();

        source.clip = ac;
        source.pitch = 1;
        source.loop = false;
        source.Play();

        Destroy(sfx, ac.length);
    }
}
