/*
 * Shows the saved currency and power-up counts from PrefsController in text fields and handles
 * store purchases. Each purchase checks the balance, deducts the price by adding a negative
 * amount, grants the item, then refreshes every label through UpdateStore. Skin purchases decode
 * currency, index and price from one string, and an owned skin is just selected again.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreManager : MonoBehaviour
{
    public Text coins;
    public Text gems;
    public Text puBoots;
    public Text puShield;
    public Text pux2;

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        coins.text = PrefsController.coins.ToString();
        gems.text = PrefsController.gems.ToString();
        puBoots.text = PrefsController.puBoots.ToString();
        puShield.text = PrefsController.puShield.ToString();
        pux2.text = PrefsController.pux2.ToString();
    }

    public void UpdateStore()
    {
        coins.text = PrefsController.coins.ToString();
        gems.text = PrefsController.gems.ToString();
        puBoots.text = PrefsController.puBoots.ToString();
        puShield.text = PrefsController.puShield.ToString();
        pux2.text = PrefsController.pux2.ToString();
    }

    /// <summary>
    /// A balance equal to the price is enough, so a purchase can bring coins to exactly zero.
    /// </summary>
    private bool HasCoin(int amount)
    {
        if (amount <= PrefsController.coins)
            return true;
        else
            return false;
    }

    private bool HasGem(int amount)
    {
        if (amount <= PrefsController.gems)
            return true;
        else
            return false;
    }

    /// <summary>
    /// The argument packs a currency letter, a two-digit skin index and a three-digit price, so
    /// "g12050" gives currency "g", index 12 and amount 50. Shorter strings make Substring throw,
    /// and non-digit number fields make int.Parse throw.
    /// </summary>
    public void BuySkin(string cgIndexAmount)
    {
        string currency = cgIndexAmount.Substring(0, 1);
        string currentCurrency = currency;
        currency = cgIndexAmount.Substring(1, 2);
        int index = int.Parse(currency);
        currency = cgIndexAmount.Substring(3, 3);
        int amount = int.Parse(currency);

        // A flag of 1 marks an owned skin, which is equipped again without charging.
        if (PrefsController.skin[index] == 1)
        {
            SelectSkin(index);
            return;
        }

        if (currentCurrency == "c")
        {
            if (!HasCoin(amount))
                return;

            PrefsController.AddCoins(-amount);
        }
        else if (currentCurrency == "g")
        {
            if (!HasGem(amount))
                return;

            PrefsController.AddGems(-amount);

        }
        PrefsController.BuySkin(index);
        UpdateStore();
        SelectSkin(index);
    }

    /// <summary>
    /// Stores the choice, then has the Skins component on the object tagged Player reapply it; with
    /// no such object FindWithTag returns null and the call throws.
    /// </summary>
    private void SelectSkin(int index)
    {
        PrefsController.ChangeCurrentSkin(index);

        GameObject.FindWithTag("Player").GetComponent<Skins>().ChangeSkin();
    }

    /// <summary>
    /// Trades the given coin price for one boot power-up; the shield and x2 methods follow the same
    /// steps.
    /// </summary>
    public void BuyPUBoots(int amount)
    {
        if (!HasCoin(amount))
            return;

        PrefsController.AddCoins(-amount);
        PrefsController.AddPUBoot(1);
        UpdateStore();

    }

    public void BuyPUShield(int amount)
    {
        if (!HasCoin(amount))
            return;

        PrefsController.AddCoins(-amount);
        PrefsController.AddPUShield(1);
        UpdateStore();

    }

    public void BuyPUX2(int amount)
    {
        if (!HasCoin(amount))
            return;

        PrefsController.AddCoins(-amount);
        PrefsController.AddPUX2(1);
        UpdateStore();

    }

    /// <summary>
    /// Gem prices are fixed here: 2 gems buy 100 coins, and the next two methods charge 5 for 500
    /// and 10 for 2000.
    /// </summary>
    public void Buy100Coins()
    {
        int amount = 2;
        if (!HasGem(amount))
            return;

        PrefsController.AddGems(-amount);
        PrefsController.AddCoins(100);
        UpdateStore();

    }

    public void Buy500Coins()
    {
        int amount = 5;
        if (!HasGem(amount))
            return;

        PrefsController.AddGems(-amount);
        PrefsController.AddCoins(500);
        UpdateStore();

    }

    public void Buy2000Coins()
    {
        int amount = 10;
        if (!HasGem(amount))
            return;

        PrefsController.AddGems(-amount);
        PrefsController.AddCoins(2000);
        UpdateStore();

    }

    public void BuyGems(int amount)
    {   
        PrefsController.AddGems(amount);
        UpdateStore();
    }
}
