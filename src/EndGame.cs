/*
 * Runs the countdown panel shown after a death. While it is enabled, the pause object stays hidden
 * and the slider drains from restartTime toward zero. At zero the panel turns itself off and asks
 * the GameManager for the info screen. The revive buttons take 200 coins or one gem through
 * PrefsController and then call GameManager.Ressurect. If the balance is too low, nothing happens.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class EndGame : MonoBehaviour {
    
    public float restartTime = 5f;
    private float timer;
    public Slider sliderTimer;
    private GameManager gm;
    public GameObject pause;

    private void OnEnable()
    {
        pause.SetActive(false);

        gm = GameObject.Find("GameManager").GetComponent<GameManager>();
        timer = restartTime;
        sliderTimer.maxValue = restartTime;
    }

    private void OnDisable()
    {
        pause.SetActive(true);
    }


    void Update () {
		timer -= Time.deltaTime;
        if(timer > 0)
        {
            sliderTimer.value = timer;
        }
        else
        {
            RestartGame();
        }
	}

    public void Ressurect()
    {
        gm.Ressurect();
    }

    public void RessurectCoin()
    {
        if (PrefsController.coins >= 200)
        {
            PrefsController.AddCoins(-200);
            Ressurect();
               
        }
    }

    public void RessurectGem()
    {
        if (PrefsController.gems >= 1)
        {
            PrefsController.AddGems(-1);
            Ressurect();
        }
    }

    private void RestartGame()
    {
        // Disabling first triggers OnDisable, which shows the pause object again before the info
        // screen opens.
        this.gameObject.SetActive(false);
        gm.EndGameInfo();
    }
}
