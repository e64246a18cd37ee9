/*
 * Start waits the serialized delay in seconds and then loads the serialized scene synchronously. A
 * second coroutine loads the same scene asynchronously instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Logo : MonoBehaviour
{
    [SerializeField]
    private float delay;
    [SerializeField]
    private string scene;

    AsyncOperation asyncLoadLevel;

    private void Start()
    {
        StartCoroutine(LoadLevelDelay());
    }

    IEnumerator LoadLevelDelay()
    {
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(scene);
    }




    IEnumerator LoadLevel()
    {     
        // Single mode replaces every open scene; the loop yields one frame at a time and logs
        // until isDone.
        asyncLoadLevel = SceneManager.LoadSceneAsync(scene, LoadSceneMode.Single);
        while (!asyncLoadLevel.isDone)
        {
            print("Loading the Scene");
            yield return null;
        }
    }
}
