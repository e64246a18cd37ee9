/*
 * Shows the skin stored in PrefsController. It sets the preview sprite, hides the lock overlay of
 * every skin whose flag equals 1, and activates the matching skin object.
 */
using UnityEngine;
using UnityEngine.UI;

public class Skins : MonoBehaviour {
    
    public GameObject[] skins;
    public Image currentSkinImg;
    public Sprite[] skinSprites;
    public GameObject[] lockedSkin;


    private void Start()
    {
        ChangeSkin();
    }

    // Change the current skin
    public void ChangeSkin()
    {
        currentSkinImg.sprite = skinSprites[PrefsController.currentSkin];
        VerifyIfSkinWasAdquired();
        foreach (GameObject go in skins) // Disable the skins
        {
            go.SetActive(false);
        }

        if(PrefsController.currentSkin > 0) // The First Skin its always enabled
        {
            // Skin 0 has no object, so skin index i maps to skins[i-1]; e.g. currentSkin 2
            // activates skins[1].
            skins[PrefsController.currentSkin - 1].SetActive(true);
        }
    }

    private void VerifyIfSkinWasAdquired()
    {
        for (int i = 0; i < PrefsController.skin.Length; i++)
        {
            if(PrefsController.skin[i] == 1)
            {
                lockedSkin[i].SetActive(false);
            }
        }
    }
}
