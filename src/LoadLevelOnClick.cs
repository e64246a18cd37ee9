/*
 * Loads the scene named by the caller synchronously, replacing the current one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class LoadLevelOnClick : MonoBehaviour
{
    public void LoadLevelBySceneName(string scene)
    {
        SceneManager.LoadScene(scene);
    }
}
