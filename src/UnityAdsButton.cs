/*
 * Initializes Unity Ads in test mode when the platform supports it and shows a placement on
 * request. A finished video revives the player through the EndGame component, while skipped or
 * failed views are only logged.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsButton : MonoBehaviour
{
    public StoreManager storeMan;
    string gameId = "YOUR_GAME_ID";
    public string placementId = "rewardedVideo";

    void Start()
    {
        if (Advertisement.isSupported)
        {
            Advertisement.Initialize(gameId, true);
        }
    }


    public void ShowAd()
    {
        ShowOptions opt = new ShowOptions();
        opt.resultCallback = HandleShowResult;
        Advertisement.Show(placementId, opt);
    }

    void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            Debug.Log("Video completed - Offer a reward to the player");
            // GameObject.Find returns only active objects, so the revive happens only while an
            // object named EndGame is active.
            if (GameObject.Find("EndGame"))
                GameObject.Find("EndGame").GetComponent<EndGame>().Ressurect();
        }
        else if (result == ShowResult.Skipped)
        {
            Debug.LogWarning("Video was skipped - Do NOT reward the player");

        }
        else if (result == ShowResult.Failed)
        {
            Debug.LogError("Video failed to show ");
        }
    }
}
