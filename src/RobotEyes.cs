/*
 * Keeps the eyes object's active state matching this component's enabled state.
 */
using UnityEngine;

public class RobotEyes : MonoBehaviour {

    public GameObject eyes;

	private void OnEnable() {
        eyes.SetActive(true);
    }

    private void OnDisable() {
        eyes.SetActive(false);

    }
}
