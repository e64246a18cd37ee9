/*
 * On enable, hides the pause object and copies the run's coins, score and kills from the
 * GameManager into the text fields, along with the stored best score. It then adds the run's coins
 * to the saved total.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameInfo : MonoBehaviour {

    GameManager gm;
    public Text coin, score, kills, bestscore;
    public GameObject pause;

    private void OnEnable()
    {
        pause.SetActive(false);

        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        coin.text = gm.coins.ToString();
        score.text = gm.score.ToString();
        kills.text = gm.kills.ToString();
        bestscore.text = PrefsController.bestScore.ToString();
        PrefsController.AddCoins(gm.coins);
    }


	void Start () {
		
	}
}
