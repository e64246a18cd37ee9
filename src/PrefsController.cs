/*
 * Keeps saved player data in static fields backed by PlayerPrefs. LoadPreset writes defaults on
 * first run, and Init copies every stored value into the statics. Each mutator updates its field
 * and writes it back at once. Start runs the two in that order, so before any instance starts, the
 * statics read zero and skin is null.
 */
using UnityEngine;

public class PrefsController : MonoBehaviour
{
    public const string COINS_KEY = "coins";
    public const string GEMS_KEY = "gems";
    public const string BOOTS_KEY = "boots";
    public const string SHIELD_KEY = "shield";
    public const string X2_KEY = "x2";

    public const string AUDIO_KEY = "audio";

    public const string GAMESPLAYED_KEY = "gamesplayed";
    public const string BESTSCORE_KEY = "bestscore";
    public const string CURRENTSKIN_KEY = "currentskin";

    public const string SKIN_KEY = "skin";

    public const string TUTORIAL_KEY = "tutorial";

    public static int coins;
    public static int gems;
    public static int puBoots;
    public static int puShield;
    public static int pux2;

    public static int audio;

    public static int gamesPlayed;
    public static int bestScore;
    public static int currentSkin;

    public static int tutorial;

    /// <summary>
    /// One flag per skin, 1 meaning owned. It holds NUMBEROFSKINS entries, and index 0 is always
    /// owned.
    /// </summary>
    public static int[] skin;

    const int NUMBEROFSKINS = 19;

    private void Start()
    {
        LoadPreset();
        Init();
    }

    public static void LoadPreset()
    {
        // A save that has the coins key skips all defaults, even if other keys are absent; Init's
        // GetInt fallback of 0 covers those.
        if (PlayerPrefs.HasKey(COINS_KEY))
        {
            return;
        }

        PlayerPrefs.SetInt(COINS_KEY, 0);
        PlayerPrefs.SetInt(GEMS_KEY, 0);
        PlayerPrefs.SetInt(BOOTS_KEY, 0);
        PlayerPrefs.SetInt(SHIELD_KEY, 0);
        PlayerPrefs.SetInt(X2_KEY, 0);
        PlayerPrefs.SetInt(AUDIO_KEY, 0);
        PlayerPrefs.SetInt(GAMESPLAYED_KEY, 0);
        PlayerPrefs.SetInt(BESTSCORE_KEY, 0);
        PlayerPrefs.SetInt(TUTORIAL_KEY, 0);
        PlayerPrefs.SetInt(CURRENTSKIN_KEY, 0);

        // Skin keys append the index, so skin 0 is stored under skin0.
        PlayerPrefs.SetInt(SKIN_KEY + 0.ToString(), 1);

        for (int i = 1; i < NUMBEROFSKINS; i++)
        {
            PlayerPrefs.SetInt(SKIN_KEY + i.ToString(), 0);
        }
    }
    public static void Init()
    {
        coins = PlayerPrefs.GetInt(COINS_KEY, 0);
        gems = PlayerPrefs.GetInt(GEMS_KEY, 0);
        puBoots = PlayerPrefs.GetInt(BOOTS_KEY, 0);
        puShield = PlayerPrefs.GetInt(SHIELD_KEY, 0);
        pux2 = PlayerPrefs.GetInt(X2_KEY, 0);

        audio = PlayerPrefs.GetInt(AUDIO_KEY, 0);

        gamesPlayed = PlayerPrefs.GetInt(GAMESPLAYED_KEY, 0);
        bestScore = PlayerPrefs.GetInt(BESTSCORE_KEY, 0);

        tutorial = PlayerPrefs.GetInt(TUTORIAL_KEY, 0);

        currentSkin = PlayerPrefs.GetInt(CURRENTSKIN_KEY, 0);

        skin = new int[NUMBEROFSKINS];
        skin[0] = 1;

        for (int i = 1; i < NUMBEROFSKINS; i++)
        {
            skin[i] = PlayerPrefs.GetInt(SKIN_KEY + i.ToString(), 0);
        }
    }

    public static void TutorialDone()
    {
        tutorial = 1;
        PlayerPrefs.SetInt(TUTORIAL_KEY, tutorial);
    }

    public static void ChangeCurrentSkin(int index)
    {
        currentSkin = index;
        PlayerPrefs.SetInt(CURRENTSKIN_KEY, currentSkin);
    }

    public static void BuySkin(int index)
    {
        // index must lie between 0 and NUMBEROFSKINS − 1, and Init must have run so that skin
        // exists.
        skin[index] = 1;
        PlayerPrefs.SetInt(SKIN_KEY + index.ToString(), 1);
    }

    public static void NewBestScore(int newbs)
    {
        bestScore = newbs;
        PlayerPrefs.SetInt(BESTSCORE_KEY, bestScore);
    }

    public static void AddGamePlayed()
    {
        gamesPlayed++;
        PlayerPrefs.SetInt(GAMESPLAYED_KEY, gamesPlayed);
    }

    /// <summary>
    /// No lower bound is applied here; GameManager checks a count before passing −1 to spend it.
    /// </summary>
    public static void AddCoins(int amout)
    {
        coins = coins + amout;
        PlayerPrefs.SetInt(COINS_KEY, coins);
    }

    public static void AddGems(int amout)
    {
        gems = gems + amout;
        PlayerPrefs.SetInt(GEMS_KEY, gems);
    }

    public static void AddPUBoot(int amout)
    {
        puBoots = puBoots + amout;
        PlayerPrefs.SetInt(BOOTS_KEY, puBoots);
    }

    public static void AddPUShield(int amout)
    {
        puShield = puShield + amout;
        PlayerPrefs.SetInt(SHIELD_KEY, puShield);
    }

    public static void AddPUX2(int amout)
    {
        pux2 = pux2 + amout;
        PlayerPrefs.SetInt(X2_KEY, pux2);
    }

    public static void ChangeAudioStatus()
    {
        // Toggles between 0 (sound on) and 1 (muted); any other stored value becomes 0.
        if (audio == 0) audio = 1;
        else audio = 0;

        PlayerPrefs.SetInt(AUDIO_KEY, audio);
    }
}
