/*
 * Holds the run's state machine, coins, score, kills and power-up flags, and drives the HUD, audio
 * toggle, pause, resurrection and end screens. StartGameBtn plays a camera intro, picks the music,
 * and switches to Playing after 2.3 seconds. While Playing, Update accumulates playing time and
 * derives the score from it, and speedByTime maps that time to a speed for callers. Ressurect
 * moves the maze and player to ressurectPoint, which Maze keeps current, then resumes play after a
 * three-second countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public enum State { Starting, Playing, Paused, Tutorial ,Dead }

    /// <summary>
    /// Evaluated at playingTime, so the curve's x axis is seconds spent in the Playing state,
    /// excluding intro, pauses and countdowns.
    /// </summary>
    public AnimationCurve speedByTime;

    public int scoreFactor;

    public State state;

    [SerializeField]
    private PlayerController _player;

    public Camera _cam;

    [SerializeField]
    private GameObject endGame;
    [SerializeField]
    private GameObject endGameInfo;

    public int coins;
    public int score;
    public int kills;
    public int enemyScore;

    private float startTime;
    private float playingTime;

    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private Text coinsText;
    [SerializeField]
    private Text counterText;

    public GameObject dashPulseImage;

    public AudioClip gameMusic;
    public AudioClip starMusic;

    [HideInInspector]
    public Transform ressurectPoint;

    public bool withShield;
    public bool withBota;
    public bool withSlow;
    public bool withx2;

    public int ressurectCount;

    private Maze maze;

    public GameObject puShieldBtn;
    public GameObject puBootsBtn;
    public GameObject pux2Btn;

    public GameObject audioOnBtn;
    public GameObject audioOffBtn;
    public AudioListener _audioListener;

    public bool isLightSystem = false;
    public GameObject[] lights;

    public GameObject goPauseBtn;

    public GameObject tutorial;

    void Start()
    {
        Application.targetFrameRate = 60;

        if (isLightSystem)
        {
            // Every third game (gamesPlayed 3, 6, 9 and so on), the first light is swapped for a
            // random one from index 1 up; the integer Random.Range excludes lights.Length.
            if (PrefsController.gamesPlayed > 0 && PrefsController.gamesPlayed % 3 == 0)
            {
                lights[0].SetActive(false);
                lights[Random.Range(1, lights.Length)].SetActive(true);
            }
        }
        
        state = State.Starting;        
        startTime = Time.time;

        maze = GameObject.Find("Maze").GetComponent<Maze>();

        Physics.IgnoreLayerCollision(12, 13);

        UpdateAudioStatus();
    }

    private void Update()
    {
        // Power-up buttons follow the stored counts every frame, so spending the last one hides
        // its button on the next frame.
        if (PrefsController.puShield <= 0) puShieldBtn.SetActive(false);
        else puShieldBtn.SetActive(true);

        if (PrefsController.puBoots <= 0) puBootsBtn.SetActive(false);
        else puBootsBtn.SetActive(true);

        if (PrefsController.pux2 <= 0) pux2Btn.SetActive(false);
        else pux2Btn.SetActive(true);

        if (state == State.Playing)
        {
            // On the first run with tutorial unset, the tutorial is shown and saved as done, and
            // the state leaves Playing until something sets it back.
            if (PrefsController.tutorial == 0)
            {
                tutorial.SetActive(true);
                PrefsController.TutorialDone();
                state = State.Tutorial;
            }


            playingTime = playingTime + Time.deltaTime;
            // Only whole seconds count. For example, at 12.6 s with scoreFactor 10 and enemyScore
            // 50, RoundToInt gives 13, so the score is 180.
            score = Mathf.RoundToInt(playingTime) * scoreFactor + enemyScore;

            if (goPauseBtn)
            {
                goPauseBtn.SetActive(true);
            }
        }
        else
        {
            if (goPauseBtn)
            {
                goPauseBtn.SetActive(false);
            }
        }

        scoreText.text = score.ToString();
        coinsText.text = coins.ToString();
    }

    public float GetSpeedAcr()
    {
        return speedByTime.Evaluate(playingTime);
    }

    public void StartGameBtn()
    {
        StartCoroutine(StartGame());

        PrefsController.AddGamePlayed();
    }

    public void ChangeAudioOnOff()
    {
        PrefsController.ChangeAudioStatus();
        UpdateAudioStatus();
    }

    void UpdateAudioStatus()
    {
        // A stored 0 means sound on and 1 means muted. AudioListener.volume is global, so it mutes
        // every source.
        if (PrefsController.audio == 0)
        {
            audioOnBtn.SetActive(true);
            audioOffBtn.SetActive(false);

            AudioListener.volume = 1;
        }
        else if (PrefsController.audio == 1)
        {
            audioOnBtn.SetActive(false);
            audioOffBtn.SetActive(true);

            AudioListener.volume = 0;
        }
    }

    public void PauseGame()
    {
        state = State.Paused;
        _player.GetComponent<AudioSource>().Pause();
        // timeScale 0 also freezes physics and WaitForSeconds, so the countdown and intro
        // coroutines halt while paused.
        Time.timeScale = 0;
    }

    public void UnPauseGame()
    {
        state = State.Playing;
        Time.timeScale = 1;
        _player.GetComponent<AudioSource>().UnPause();
    }

    IEnumerator StartGame()
    {
        _cam.GetComponent<Animation>().Play();

        // Music starts 1.3 s into the camera animation, and Playing begins one second after that.
        yield return new WaitForSeconds(1.3f);

        if (withBota)
        {
            _cam.gameObject.GetComponent<AudioSource>().clip = starMusic;
        }
        else
        {
            _cam.gameObject.GetComponent<AudioSource>().clip = gameMusic;
        }

        _cam.gameObject.GetComponent<AudioSource>().Play();

        yield return new WaitForSeconds(1f);

        state = State.Playing;
    }

    public void AccelerateCam()
    {
        _cam.GetComponent<Animation>().Play("AccelerateCam");
    }

    public void Ressurect()
    {
        maze.transform.position = ressurectPoint.position;

        _player.transform.position = ressurectPoint.position;
        _player.transform.eulerAngles = Vector3.zero;

        _player.GetAnimator().StopPlayback();
        _player.GetAnimator().Play("Walk");

        _player.eyes.eulerAngles = new Vector3(0, 25, 0);
        _player.eyes.position = _player.transform.position + new Vector3(0, -1.59f, 0);

        endGame.SetActive(false);

        ressurectCount++;

        Debug.Log("Ressurect 1");

        StartCoroutine(DelayRessurect());
    }

    public void SetShieldOn()
    {
        // Each power-up setter returns early when the stored count is zero or less; otherwise it
        // spends one and sets its flag. SetSlowOn has no such check.
        if (PrefsController.puShield <= 0) return;

        PrefsController.AddPUShield(-1);

        withShield = true;
    }

    public void SetBootsOn()
    {
        if (PrefsController.puBoots <= 0) return;

        PrefsController.AddPUBoot(-1);

        withBota = true;
    }

    public void SetSlowOn()
    {
        withSlow = true;
    }

    public void Setx2On()
    {
        if (PrefsController.pux2 <= 0) return;

        PrefsController.AddPUX2(-1);

        withx2 = true;
    }

    IEnumerator Counter(int secondsToCount)
    {
        // Shows each number one second apart and blanks the text once it reaches "0". With 3, it
        // shows 3, 2 and 1, and then the display is empty for the final second.
        while (secondsToCount >= 0)
        {
            counterText.text = secondsToCount.ToString();
            secondsToCount--;
            
            if(counterText.text == "0")
            {
                counterText.text = "";
            }

            yield return new WaitForSeconds(1);

            if (counterText.text == "0")
            {
                counterText.text = "";
            }
        }

        if (counterText.text == "0")
        {
            counterText.text = "";
        }
    }

    IEnumerator DelayRessurect()
    {
        // The countdown runs alongside this three-second wait, so the player returns just as the
        // display clears.
        StartCoroutine(Counter(3));
        yield return new WaitForSeconds(3);
        Debug.Log("Ressurect 2");
        _player.Ressurect();
        state = State.Playing;
    }

    public void EndGame()
    {
        endGame.SetActive(true);
    }

    public void EndGameInfo()
    {
        UpdateLeaderboard();
        endGameInfo.SetActive(true);
    }

    void UpdateLeaderboard()
    {
        // Only a higher score replaces the saved best, and the value reported is the stored best
        // rather than this run's score.
        if(score > PrefsController.bestScore)
        {
            //UPDATE TO BIGGEST SCORE
            PrefsController.NewBestScore(score); 
        }

        SocialManager.ReportScore(PrefsController.bestScore);
    }

}
