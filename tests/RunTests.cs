/*
 * Plays whole runs on the shared engine, checking timings, scores, deaths and revivals. Most tests
 * begin with Play.StartRun, which leaves the game Playing 2.35 s after the start click, then
 * advance time with Engine.Run, Engine.Frame or Play.RunUntil and read the GameManager, the
 * PlayerController and objects found by name. Pairs of waits just short of and just past a moment,
 * such as 2.9 then 0.2 seconds, pin when something happens to a window around the frame step.
 * DieAndOpenEndGame holds the death-and-panel steps the revival tests share.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The splash screen and a run from start to its end.
/// </summary>
public class RunTests
{
    [Fact]
    public void SplashScreenLoadsTheGameAfterItsDelay()
    {
        Play.Load("Logo");
        // At 2.9 s the game is not loaded yet, by 3.1 s it is: the splash lasts about 3 seconds.
        Engine.Run(2.9f);
        Assert.Null(Play.Find("GameManager"));
        Engine.Run(0.2f);
        Assert.NotNull(Play.Find("GameManager"));
    }

    [Fact]
    public void StartingARunPlaysTheCameraAndMusicThenPlays()
    {
        Play.Load("Game", false, (PrefsController.TUTORIAL_KEY, 1));
        Engine.Frame();
        Scenes.Click("GameManager", "StartGameBtn");
        Assert.Equal(1, PrefsController.gamesPlayed);
        Assert.True(Play.Find("Main Camera").GetComponent<Animation>().isPlaying);
        Engine.Run(2.2f);
        // Still Starting at 2.2 s and Playing by 2.35 s, the figure StartRun waits for.
        Assert.Equal(GameManager.State.Starting, Play.Gm.state);
        Engine.Run(0.15f);
        Assert.Equal(GameManager.State.Playing, Play.Gm.state);
        var music = Play.Find("Main Camera").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Same(Play.Gm.gameMusic, music.clip);
    }

    [Fact]
    public void EveryThirdGameSwapsTheDefaultLight()
    {
        // With two games played Light0 stays; with three it gives way to Light1 or Light2.
        Play.Load("Game", false, (PrefsController.GAMESPLAYED_KEY, 2));
        Engine.Frame();
        Assert.NotNull(Play.Find("Light0"));
        Play.Load("Game", false, (PrefsController.GAMESPLAYED_KEY, 3));
        Engine.Frame();
        Assert.Null(Play.Find("Light0"));
        Assert.True(Play.Find("Light1") || Play.Find("Light2"));
    }

    [Fact]
    public void RunningScoresWholeSecondsAndCollectsCoins()
    {
        Play.StartRun();
        float z = Play.Player.transform.position.z;
        Engine.Run(3f);
        Assert.InRange(Play.Player.transform.position.z - z, 23f, 26f);
        Assert.Equal(3, Play.Gm.coins);
        // Score goes up 10 for each whole second: 3 s gives 30, shown as text beside the 3 coins.
        Assert.Equal(30, Play.Gm.score);
        Assert.Equal("30", Play.Text("Score"));
        Assert.Equal("3", Play.Text("Coins"));
    }

    [Fact]
    public void CoinsSpinAndCountTwiceWithX2()
    {
        Play.StartRun((PrefsController.X2_KEY, 1));
        Scenes.Click("GameManager", "Setx2On");
        Transform coin = Play.Find("Coin").transform;
        float angle = coin.eulerAngles.y;
        Engine.Frame();
        // One frame turns the coin 5 degrees about y; adding 360 before the modulo handles the
        // wrap, e.g. from 358 to 3: (3 - 358 + 360) % 360 = 5.
        Assert.InRange((coin.eulerAngles.y - angle + 360) % 360, 4.9f, 5.1f);
        Engine.Run(1.5f);
        // With x2 each coin counts twice, so 6 is three coins; a collected coin is deactivated and
        // a CoinParticle clone appears.
        Assert.Equal(6, Play.Gm.coins);
        Assert.False(coin.gameObject.activeSelf);
        Assert.NotNull(Play.Find("CoinParticle(Clone)"));
    }

    [Fact]
    public void ATapOnTheGroundJumpsAndLands()
    {
        Play.StartRun();
        Play.Tap();
        // Keeps the highest point; the jump is done once the player has been above 1 and is back
        // below 0.51, just over the 0.5 standing height, within 2 seconds.
        float top = 0;
        Assert.True(Play.RunUntil(() =>
        {
            top = System.Math.Max(top, Play.Player.transform.position.y);
            return top > 1f && Play.Player.transform.position.y < 0.51f;
        }, 2));
    }

    [Fact]
    public void NoJumpInTheAirNorForATapOnThePauseCorner()
    {
        Play.StartRun();
        Play.Tap(1000, 1800);
        Engine.Run(0.1f);
        Assert.InRange(Play.Player.transform.position.y, 0.49f, 0.51f);
        Play.Tap();
        Engine.Run(0.2f);
        // Vertical speed 0.2 s into a jump; a second tap in the air must not raise it, so 0.02 s
        // later gravity has lowered it.
        float rising = Play.Player.GetComponent<Rigidbody>().velocity.y;
        Play.Tap();
        Engine.Run(0.02f);
        Assert.True(Play.Player.GetComponent<Rigidbody>().velocity.y < rising);
    }

    [Fact]
    public void ATapInTheAirDashesIntoTheEnemyAndKillsIt()
    {
        Play.StartRun();
        Assert.True(Play.RunUntil(() => Play.Player.transform.position.z >= 52.5f));
        Play.Tap();
        Assert.True(Play.RunUntil(() => Play.Player.enemyTransform != null, 1));
        Play.Tap();
        Assert.True(Play.Player.isDashing);
        Engine.Run(0.5f);
        // Within half a second the dash kills the enemy: one kill, 50 enemy points, the enemy
        // hidden and the player alive.
        Assert.Equal(1, Play.Gm.kills);
        Assert.Equal(50, Play.Gm.enemyScore);
        Assert.Null(Play.Find("FlyingEnemy"));
        Assert.NotEqual(GameManager.State.Dead, Play.Gm.state);
        Engine.Run(3f);
        // Three seconds later the enemy is back at local (0, 1.2, 27); the positions are compared
        // as text.
        Assert.Equal(new Vector3(0, 1.2f, 27).ToString(), Play.Find("FlyingEnemy").transform.localPosition.ToString());
    }

    [Fact]
    public void ATouchedGroundEnemyIsLaunchedAndResetAfterFiveSeconds()
    {
        Play.StartRun();
        Transform enemy = Play.Find("GroundEnemy").transform;
        Assert.True(Play.RunUntil(() => enemy.position.y > 1));
        // Gravity stays on through 4.9 s after the launch and is off by 5.1 s, when the enemy is
        // back at local (0, 0.5, 22).
        Engine.Run(4.9f);
        Assert.True(enemy.GetComponent<Rigidbody>().useGravity);
        Engine.Run(0.2f);
        Assert.False(enemy.GetComponent<Rigidbody>().useGravity);
        Assert.Equal(new Vector3(0, 0.5f, 22).ToString(), enemy.localPosition.ToString());
    }

    [Fact]
    public void HittingAnEnemyKillsThePlayerAndOpensTheEndGamePanel()
    {
        Play.StartRun();
        Assert.True(Play.RunUntil(() => Play.Gm.state == GameManager.State.Dead));
        Assert.True(Play.Player.isDead);
        // The EndGame panel opens between 1.9 and 2.1 s after death, and the pause button goes
        // with it.
        Engine.Run(1.9f);
        Assert.Null(Play.Find("EndGame"));
        Engine.Run(0.2f);
        Assert.NotNull(Play.Find("EndGame"));
        Assert.Null(Play.Find("PauseButton"));
        Engine.Run(1f);
        var slider = Play.Find("Timer").GetComponent<UnityEngine.UI.Slider>();
        // About 1 s after the panel opened, the slider counting down from 5 reads about 4.
        Assert.Equal(5f, slider.maxValue);
        Assert.InRange(slider.value, 3.8f, 4.2f);
    }

    [Fact]
    public void FallingIntoTheDeathAreaKills()
    {
        Play.StartRun();
        Play.Player.transform.position = new Vector3(0, -5.5f, 10);
        Engine.Run(0.05f);
        Assert.Equal(GameManager.State.Dead, Play.Gm.state);
        Assert.Equal(0f, Play.Player.GetComponent<Rigidbody>().velocity.z);
    }

    [Fact]
    public void AfterThreeResurrectionsTheEndInfoOpensAtOnce()
    {
        Play.StartRun();
        // With ressurectCount at 3, death opens EndGameInfo at once and the EndGame panel never
        // comes, even past its usual 2 s.
        Play.Gm.ressurectCount = 3;
        Assert.True(Play.RunUntil(() => Play.Gm.state == GameManager.State.Dead));
        Assert.NotNull(Play.Find("EndGameInfo"));
        Engine.Run(2.5f);
        Assert.Null(Play.Find("EndGame"));
    }

    [Fact]
    public void TheEndOfARunShowsItsResultsAndSavesTheBestScore()
    {
        Play.StartRun((PrefsController.COINS_KEY, 100), (PrefsController.BESTSCORE_KEY, 5));
        Assert.True(Play.RunUntil(() => Play.Gm.state == GameManager.State.Dead));
        // 7.1 s covers the 2 s before the panel and its 5-second timer, after which the results
        // show.
        Engine.Run(7.1f);
        Assert.NotNull(Play.Find("EndGameInfo"));
        int score = Play.Gm.score;
        Assert.True(score > 5);
        Assert.Equal("3", Play.Text("EndCoins"));
        Assert.Equal(score.ToString(), Play.Text("EndScore"));
        Assert.Equal("0", Play.Text("EndKills"));
        Assert.Equal(score.ToString(), Play.Text("EndBest"));
        // 100 saved coins plus 3 collected are saved as 103, and the score beats the best of 5,
        // replacing it in the prefs and on the leaderboard.
        Assert.Equal(103, PlayerPrefs.GetInt(PrefsController.COINS_KEY, 0));
        Assert.Equal(score, PlayerPrefs.GetInt(PrefsController.BESTSCORE_KEY, 0));
        Assert.Contains(": " + score, Play.Log(() => Scenes.Click("ShowLeaderboard", "ShowRanking")));
    }

    [Fact]
    public void ALowerScoreKeepsTheBest()
    {
        Play.StartRun((PrefsController.BESTSCORE_KEY, 9999));
        Assert.True(Play.RunUntil(() => Play.Gm.state == GameManager.State.Dead));
        Engine.Run(7.1f);
        Assert.Equal("9999", Play.Text("EndBest"));
        Assert.Equal(9999, PlayerPrefs.GetInt(PrefsController.BESTSCORE_KEY, 0));
        Assert.Contains(": 9999", Play.Log(() => Scenes.Click("ShowLeaderboard", "ShowRanking")));
    }

    /// <summary>
    /// Starts a run and waits, up to 15 s, for the EndGame panel that opens about 2 s after death.
    /// </summary>
    static void DieAndOpenEndGame(params (string key, int value)[] saved)
    {
        Play.StartRun(saved);
        Assert.True(Play.RunUntil(() => Play.Find("EndGame") != null));
    }

    [Fact]
    public void ResurrectingForCoinsCountsDownAndPlaysAgainAtTheResurrectPoint()
    {
        DieAndOpenEndGame((PrefsController.COINS_KEY, 250));
        Scenes.Click("EndGame", "RessurectCoin");
        // 250 coins less the revival leave 50, so a revival costs 200.
        Assert.Equal(50, PrefsController.coins);
        Assert.Null(Play.Find("EndGame"));
        Assert.Equal(Play.Gm.ressurectPoint.position, Play.Player.transform.position);
        Assert.Equal(Play.Gm.ressurectPoint.position, Play.Find("Maze").transform.position);
        // A three-second countdown follows: still Dead at 2.9 s, Playing again by 3.1 s.
        Assert.Equal("3", Play.Text("Counter"));
        Engine.Run(2.9f);
        Assert.Equal(GameManager.State.Dead, Play.Gm.state);
        Engine.Run(0.2f);
        Assert.Equal(GameManager.State.Playing, Play.Gm.state);
        Assert.False(Play.Player.isDead);
        Assert.Equal(1, Play.Gm.ressurectCount);
    }

    [Fact]
    public void ResurrectingForAGemOrAFinishedAd()
    {
        DieAndOpenEndGame((PrefsController.GEMS_KEY, 1));
        Scenes.Click("EndGame", "RessurectGem");
        Assert.Equal(0, PrefsController.gems);
        Assert.Equal(1, Play.Gm.ressurectCount);

        // Play.Load inside DieAndOpenEndGame restarts everything, so the count is back to 0 before
        // the ad revives.
        DieAndOpenEndGame();
        Engine.Frame();
        Scenes.Click("UnityAdsButton", "ShowAd");
        Assert.Null(Play.Find("EndGame"));
        Assert.Equal(1, Play.Gm.ressurectCount);
    }

    [Fact]
    public void WithoutEnoughMoneyOrAnAdNobodyIsRevived()
    {
        // 199 coins is one short of the 200 a revival costs, and no gems are saved.
        DieAndOpenEndGame((PrefsController.COINS_KEY, 199));
        Scenes.Click("EndGame", "RessurectCoin");
        Scenes.Click("EndGame", "RessurectGem");
        Scenes.Click("UnityAdsButton", "ShowAd");
        Assert.False(UnityEngine.Advertisements.Advertisement.isInitialized);
        Assert.Equal(199, PrefsController.coins);
        Assert.NotNull(Play.Find("EndGame"));
        Assert.Equal(0, Play.Gm.ressurectCount);
    }
}
