/*
 * Checks the menu, store and power-up features end to end on the shared engine. Each test restarts
 * the program through Play.Load or Play.StartRun with chosen saved values, presses UI handlers
 * with Scenes.Click by object and method name, and advances time with Engine.Frame, Engine.Run or
 * Play.RunUntil. Results are read from the GameManager, the static counters of PrefsController,
 * PlayerPrefs and objects found by name. Tests that use Play.Load run one frame before their first
 * click, as Play.StartRun does. A second SceneManager.LoadScene inside a test keeps PlayerPrefs,
 * which is how saving across scenes is checked.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Power-ups, pause, sound, tutorial, store, gems, leaderboard, buttons
/// and saved progress.
/// </summary>
public class MenuTests
{
    [Fact]
    public void TheShieldIsSpentAndAbsorbsOneHit()
    {
        // Play.Load rather than StartRun, because the shield is switched on from the menu before
        // the run begins; one shield is saved.
        Play.Load("Game", false, (PrefsController.SHIELD_KEY, 1));
        Engine.Frame();
        Scenes.Click("GameManager", "SetShieldOn");
        // The click spends the saved shield at once, from 1 to 0; the default of -1 would show a
        // missing key.
        Assert.Equal(0, PlayerPrefs.GetInt(PrefsController.SHIELD_KEY, -1));
        Scenes.Click("GameManager", "StartGameBtn");
        Assert.True(Play.RunUntil(() => Play.Gm.kills == 1));
        Assert.False(Play.Gm.withShield);
        // The shield took the hit: it is gone, yet the player is not dead.
        Assert.NotEqual(GameManager.State.Dead, Play.Gm.state);
    }

    [Fact]
    public void BootsKillRunFasterWithStarMusicForFourteenSeconds()
    {
        Play.StartRun((PrefsController.BOOTS_KEY, 2));
        Scenes.Click("GameManager", "SetBootsOn");
        float start = Time.time;
        Assert.Equal(1, PrefsController.puBoots);
        Engine.Run(1f);
        // A second after the click, forward speed is about 12; an ordinary run covers 23 to 26
        // units in 3 seconds, roughly 8 per second.
        Assert.InRange(Play.Player.GetComponent<Rigidbody>().velocity.z, 11.9f, 12.3f);
        Assert.True(Play.RunUntil(() => Play.Gm.kills == 1));
        Assert.NotEqual(GameManager.State.Dead, Play.Gm.state);
        var music = Play.Find("Main Camera").GetComponent<AudioSource>();
        Assert.True(Play.RunJumpingGaps(() => !Play.Gm.withBota, 15));
        // Boots end 14 seconds after the click, give or take 0.1 s for the frame step; jumping the
        // gaps keeps the player alive that long.
        Assert.InRange(Time.time - start, 13.9f, 14.1f);
        Assert.Same(Play.Gm.gameMusic, music.clip);
        // Boots switched on again after the first ones ran out last their own time.
        Scenes.Click("GameManager", "SetBootsOn");
        // False means the one-second limit ran out with withBota still set, so the new boots did
        // not end at once.
        Assert.False(Play.RunJumpingGaps(() => !Play.Gm.withBota, 1));
    }

    [Fact]
    public void BootsBeforeTheStartPlayStarMusic()
    {
        Play.Load("Game", false, (PrefsController.BOOTS_KEY, 1));
        Engine.Frame();
        Scenes.Click("GameManager", "SetBootsOn");
        Scenes.Click("GameManager", "StartGameBtn");
        // 1.4 s after the start click is still before Playing, which StartRun waits 2.35 s for,
        // yet the star music is already on.
        Engine.Run(1.4f);
        Assert.Same(Play.Gm.starMusic, Play.Find("Main Camera").GetComponent<AudioSource>().clip);
    }

    [Fact]
    public void SlowRunsTimeAtSevenTenthsForFourteenSecondsBesideX2()
    {
        Play.StartRun((PrefsController.SHIELD_KEY, 1), (PrefsController.X2_KEY, 1));
        Scenes.Click("GameManager", "SetShieldOn");
        Scenes.Click("GameManager", "SetSlowOn");
        Scenes.Click("GameManager", "Setx2On");
        float start = Time.time;
        // Pieces drawn with this seed bring no second flying enemy while the slow lasts.
        UnityEngine.Random.InitState(11);
        Engine.Frame();
        Assert.Equal(0.7f, Time.timeScale);
        // The slow is over when timeScale is back to 1; the 25-second limit leaves room beyond the
        // expected 14.
        Assert.True(Play.RunJumpingGaps(() => Time.timeScale == 1f, 25));
        Assert.InRange(Time.time - start, 13.9f, 14.1f);
        Assert.True(Play.Gm.withx2);
    }

    [Fact]
    public void APowerUpWithACountOfZeroIsNotSwitchedOn()
    {
        Play.StartRun();
        Scenes.Click("GameManager", "SetShieldOn");
        Scenes.Click("GameManager", "SetBootsOn");
        Scenes.Click("GameManager", "Setx2On");
        // No power-up counts are saved, so each click is refused.
        Assert.False(Play.Gm.withShield || Play.Gm.withBota || Play.Gm.withx2);
        Assert.Equal(0, PrefsController.puShield);
        Assert.Null(Play.Find("ShieldButton"));
    }

    [Fact]
    public void PauseStopsTimeAndUnpausePlaysAgain()
    {
        Play.StartRun();
        Scenes.Click("GameManager", "PauseGame");
        float z = Play.Player.transform.position.z;
        Engine.Run(1f);
        Assert.Equal(GameManager.State.Paused, Play.Gm.state);
        // While paused, a full second of frames must leave z exactly where it was.
        Assert.Equal(z, Play.Player.transform.position.z);
        Assert.True(Play.Player.GetComponent<AudioSource>().isPaused);
        Scenes.Click("GameManager", "UnPauseGame");
        Engine.Run(0.5f);
        Assert.Equal(GameManager.State.Playing, Play.Gm.state);
        Assert.False(Play.Player.GetComponent<AudioSource>().isPaused);
        Assert.True(Play.Player.transform.position.z > z + 3);
    }

    [Fact]
    public void SoundTurnsOffAndOnAndIsSaved()
    {
        Play.Load("Game");
        Engine.Frame();
        Scenes.Click("GameManager", "ChangeAudioOnOff");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Null(Play.Find("AudioOn"));
        Assert.NotNull(Play.Find("AudioOff"));
        Assert.Equal(1, PlayerPrefs.GetInt(PrefsController.AUDIO_KEY, 0));
        // Reloading the scene without Play.Load keeps PlayerPrefs, so the saved off state must be
        // applied again on start.
        SceneManager.LoadScene("Game");
        Engine.Frame();
        Assert.Equal(0f, AudioListener.volume);
        Scenes.Click("GameManager", "ChangeAudioOnOff");
        Assert.Equal(1f, AudioListener.volume);
        Assert.NotNull(Play.Find("AudioOn"));
    }

    [Fact]
    public void TheTutorialShowsOnTheFirstRunOnly()
    {
        Play.Load("Game");
        Engine.Frame();
        Scenes.Click("GameManager", "StartGameBtn");
        // Unlike StartRun, this test does not save TUTORIAL_KEY as 1, so after the same 2.35 s the
        // game is in Tutorial, not Playing.
        Engine.Run(2.35f);
        Assert.Equal(GameManager.State.Tutorial, Play.Gm.state);
        Assert.NotNull(Play.Find("Tutorial"));
        Assert.Equal(1, PlayerPrefs.GetInt(PrefsController.TUTORIAL_KEY, 0));
        // Within 3.1 s more the tutorial ends, play begins and the panel is gone.
        Engine.Run(3.1f);
        Assert.Equal(GameManager.State.Playing, Play.Gm.state);
        Assert.Null(Play.Find("Tutorial"));

        SceneManager.LoadScene("Game");
        Engine.Frame();
        Scenes.Click("GameManager", "StartGameBtn");
        Engine.Run(2.35f);
        Assert.Equal(GameManager.State.Playing, Play.Gm.state);
    }

    [Fact]
    public void TheStoreSellsPowerUpsCoinsAndSkins()
    {
        Play.Load("Game", false, (PrefsController.COINS_KEY, 1000), (PrefsController.GEMS_KEY, 20));
        Engine.Frame();
        Scenes.Click("StoreManager", "BuyPUBoots", "300");
        Scenes.Click("StoreManager", "BuyPUShield", "100");
        Scenes.Click("StoreManager", "BuyPUX2", "100");
        Scenes.Click("StoreManager", "Buy100Coins");
        Scenes.Click("StoreManager", "Buy500Coins");
        Scenes.Click("StoreManager", "Buy2000Coins");
        // Boots 300, shield 100 and x2 100 cost 500 coins; the packs add 100 + 500 + 2000 = 2600,
        // so 1000 - 500 + 2600 = 3100, and they use 17 of the 20 gems.
        Assert.Equal(1000 - 500 + 2600, PrefsController.coins);
        Assert.Equal("3", Play.Text("StoreGems"));
        Assert.Equal("1", Play.Text("StoreBoots"));
        Assert.Equal("1", Play.Text("StoreShield"));
        Assert.Equal("1", Play.Text("StoreX2"));
        Scenes.Click("StoreManager", "BuySkin", "c05250");
        // c05250 takes 250 coins, 3100 - 250 = 2850; skin 5 becomes current, Skin5 replaces Skin1
        // and its lock is hidden.
        Assert.Equal("2850", Play.Text("StoreCoins"));
        Assert.Equal(5, PrefsController.currentSkin);
        Assert.NotNull(Play.Find("Skin5"));
        Assert.Null(Play.Find("Skin1"));
        Assert.Null(Play.Find("Lock5"));
        Assert.Equal("skin5", Play.Find("CurrentSkin").GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    [Fact]
    public void AnOwnedSkinIsSelectedFree()
    {
        // SKIN_KEY followed by 7 saved as 1 marks skin 7 as owned, so selecting it costs none of
        // the 100 coins.
        Play.Load("Game", false, (PrefsController.COINS_KEY, 100), (PrefsController.SKIN_KEY + 7, 1));
        Engine.Frame();
        Scenes.Click("StoreManager", "BuySkin", "c07090");
        Assert.Equal(100, PrefsController.coins);
        Assert.Equal(7, PrefsController.currentSkin);
    }

    [Fact]
    public void WithoutEnoughMoneyTheStoreSellsNothing()
    {
        // 99 coins is one short of the shield's 100, and one gem buys neither the coin pack nor
        // skin 3.
        Play.Load("Game", false, (PrefsController.COINS_KEY, 99), (PrefsController.GEMS_KEY, 1));
        Engine.Frame();
        Scenes.Click("StoreManager", "BuyPUShield", "100");
        Scenes.Click("StoreManager", "Buy100Coins");
        Scenes.Click("StoreManager", "BuySkin", "g03002");
        Assert.Equal(99, PrefsController.coins);
        Assert.Equal(1, PrefsController.gems);
        Assert.Equal(0, PrefsController.puShield);
        Assert.Equal(0, PrefsController.skin[3]);
        Assert.Equal(0, PrefsController.currentSkin);
    }

    [Fact]
    public void BuyingGemsStaysUnpaidUnlessTheTestPays()
    {
        Play.Load("Game");
        Engine.Frame();
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'gems.10', PurchaseFailureReason: PaymentDeclined",
            Play.Log(() => Scenes.Click("Purchaser", "BuyProductID", "gems.10")));
        Assert.Equal(0, PrefsController.gems);
        // Without this call the purchase is declined and logged; after it, the next purchase of
        // gems.10 adds and saves 10 gems.
        UnityEngine.Purchasing.UnityPurchasing.PayNextPurchase();
        Scenes.Click("Purchaser", "BuyProductID", "gems.10");
        Assert.Equal(10, PrefsController.gems);
        Assert.Equal(10, PlayerPrefs.GetInt(PrefsController.GEMS_KEY, 0));
    }

    [Fact]
    public void ThePlayerIsSignedInAndTheLeaderboardShowsTheBestScore()
    {
        Play.Load("Game", false, (PrefsController.BESTSCORE_KEY, 1234));
        Engine.Frame();
        Assert.True(PlayGamesPlatform.Instance.authenticated);
        // EndGameInfo is called directly, without a run; ShowRanking then logs the saved best of
        // 1234.
        Play.Gm.EndGameInfo();
        Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID: 1234", Play.Log(() => Scenes.Click("ShowLeaderboard", "ShowRanking")));
    }

    [Fact]
    public void ButtonsPlayTheirSoundAndLoadTheirScene()
    {
        Play.Load("Game");
        Engine.Frame();
        Scenes.Click("ButtonSound", "Click");
        var sound = Play.Find("ButtonSound").GetComponent<AudioSource>();
        Assert.True(sound.isPlaying);
        Assert.Equal("click", sound.clip.name);
        Scenes.Click("LoadLevelOnClick", "LoadLevelBySceneName", "Level");
        Assert.Null(Play.Find("GameManager"));
        Assert.NotNull(Play.Find("Level"));
    }

    [Fact]
    public void SavedProgressGetsDefaultsOnceAndSurvivesASceneLoad()
    {
        // firstLaunch true skips PrefsController.LoadPreset, so the program must write the
        // defaults itself on start.
        Play.Load("Game", true);
        Engine.Frame();
        Assert.True(PlayerPrefs.HasKey(PrefsController.COINS_KEY));
        Assert.Equal(1, PrefsController.skin[0]);
        // Skin 18 has a saved 0, not the -1 of a missing key, so the defaults reach that far.
        Assert.Equal(0, PlayerPrefs.GetInt(PrefsController.SKIN_KEY + 18, -1));
        PrefsController.AddCoins(150);
        PrefsController.AddGems(3);
        PrefsController.AddPUX2(2);
        SceneManager.LoadScene("Game");
        Engine.Frame();
        Assert.Equal(150, PrefsController.coins);
        Assert.Equal(3, PrefsController.gems);
        Assert.Equal("2", Play.Text("StoreX2"));
        Assert.Equal("150", Play.Text("StoreCoins"));
    }
}
