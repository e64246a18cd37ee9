/*
 * Click loads the assigned clip into the assigned audio source and plays it, replacing whatever
 * clip that source held.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSound : MonoBehaviour {

    public AudioSource audioSource;
    public AudioClip audioClip;

    public void Click()
    {
        audioSource.clip = audioClip;
        audioSource.Play();
    }
}
