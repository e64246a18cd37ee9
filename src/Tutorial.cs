using UnityEngine;

public class Tutorial : MonoBehaviour
{
	private float timer;
	public float duration;
	private GameManager gm;

	// Use this for initialization
	void Start ()
	{
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	/// <summary>
	/// Resetting here gives each re-activation the full duration.
	/// </summary>
	private void OnEnable()
	{
		timer = 0f;
	}

	// Update is called once per frame
	void Update ()
	{
		timer += Time.deltaTime;

		if (timer > duration)
		{
			// Only the Tutorial state moves to Playing, and any other state is left alone.
			if (gm.state == GameManager.State.Tutorial)
					gm.state = GameManager.State.Playing;

			gameObject.SetActive(false);
		}

	}
}
