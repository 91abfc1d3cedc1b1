/*
 * Tests the shop screen: buying and selecting health items with coins, switching tabs and closing
 * dialogs, and buying coin packages through the store handler. The constructor gives the player
 * 500 coins with health item 1 owned, starts the music, sets up three store products and an
 * InAppStore with all dialogs hidden, then runs one frame so Start runs. Panels and Marked turn
 * the shop's state into short strings of digits. Saved makes a fresh controller, which loads the
 * progress file, so its fields show what was actually saved.
 */
using System.Linq;
using BazaarInAppBilling;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ShopTests : World
{
    /// <summary>
    /// This is the exact text a health button shows once its item is owned.
    /// </summary>
    const string Select = "انتخاب";
    readonly GlobalController control;
    readonly StoreHandler store;
    readonly InAppStore shop;
    /// <summary>
    /// Marked compares against this exact sprite to tell which tab button is marked.
    /// </summary>
    readonly Sprite selected = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));

    static GameObject[] Objects(int count) => Enumerable.Range(0, count).Select(i => new GameObject("Object" + i)).ToArray();

    static T[] Many<T>(int count) where T : Component => Enumerable.Range(0, count).Select(_ => Make<T>()).ToArray();

    public ShopTests()
    {
        control = Make<GlobalController>("GlobalController", g => { g.coinCount = 500; g.purchasedHealth1 = true; });
        Make<SoundMusicController>("MusicController", m => m.MusicAudioClips = new[] { Clip(60) }).PlayMusic(0, true);
        Make<SoundEffectController>("EffectController", e => e.EffectAudioClips = Enumerable.Range(0, 8).Select(_ => Clip(1)).ToArray());
        // The shop shows each price as its digits divided by ten, followed by a unit: 25,000
        // becomes 2500, 90000 becomes 9000 and the empty price becomes 0.
        store = Make<StoreHandler>(fill: s => s.products = new[] { "25,000 Rials", "90000", "" }.Select((price, i) => new Product { productId = "coins" + i, price = price }).ToArray());
        shop = Make<InAppStore>(fill: s =>
        {
            GameObject[] dialogs = Objects(6);
            (s.successDialog, s.errorDialog, s.loadingDialog, s.retryDialog, s.helpDialog, s.attentionDialog) = (dialogs[0], dialogs[1], dialogs[2], dialogs[3], dialogs[4], dialogs[5]);
            foreach (GameObject dialog in dialogs)
                dialog.SetActive(false);
            s.selectedButton = selected;
            s.unselectedButton = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
            (s.txtResult, s.coinCountText) = (Make<Text>(), Make<Text>());
            s.healthButtonText = Many<Text>(6);
            s.panels = Objects(3);
            s.mainButtons = Many<Image>(3);
            s.priceTexts = Many<Text>(3);
            // Buying package 1 adds 400 coins: 500 becomes 900, and a retry adds 400 more, giving
            // 1300.
            s.countOfCoinPackages = new[] { 100, 400, 1000 };
            // Item 0 costs 200, so 500 coins drop to 300; item 5 costs 1000, which is more than
            // 300 and so is refused.
            s.healthItemsCoins = new[] { 200, 300, 400, 500, 600, 1000 };
            s.healthValueTexts = Objects(6);
        });
        Engine.Step(1 / 60f);
    }

    /// <summary>
    /// Which panels show, as "100" for the first only.
    /// </summary>
    string Panels() => string.Concat(shop.panels.Select(panel => panel.activeSelf ? 1 : 0));

    /// <summary>
    /// Which tab buttons are marked, as "100" for the first only.
    /// </summary>
    string Marked() => string.Concat(shop.mainButtons.Select(button => button.sprite == selected ? 1 : 0));

    GlobalController Saved() => Make<GlobalController>();

    [Fact]
    public void HealthItemsAreBoughtWithCoinsOrSelectedWhenOwned()
    {
        // The music started in the constructor is stopped once the shop opens.
        Assert.False(SoundMusicController.MusicAudioControl.GetComponent<AudioSource>().isPlaying);
        Assert.Equal("100", Panels());
        Assert.Equal("100", Marked());
        Assert.Equal("500", shop.coinCountText.text);
        Assert.StartsWith("Initializing Billing Service ...", shop.txtResult.text);
        // Owned item 1 shows the select text with its value hidden, while unowned item 0 still
        // shows its value.
        Assert.Equal((Select, false, true), (shop.healthButtonText[1].text, shop.healthValueTexts[1].activeSelf, shop.healthValueTexts[0].activeSelf));

        shop.HealthButton(0);
        // selectedHealthIndex ends one above the button index: button 0 gives 1 and, later, button
        // 1 gives 2.
        Assert.Equal((300, true, 1, Select, false), (control.coinCount, control.purchasedHealth0, control.selectedHealthIndex, shop.healthButtonText[0].text, shop.healthValueTexts[0].activeSelf));
        Assert.Equal((300, true, 1), (Saved().coinCount, Saved().purchasedHealth0, Saved().selectedHealthIndex));
        Engine.Step(1 / 60f);
        // The coin text counts down from 500 over several frames and reaches 300 within 2.5
        // seconds.
        Assert.InRange(int.Parse(shop.coinCountText.text), 301, 499);
        Run(2.5f);
        Assert.Equal("300", shop.coinCountText.text);

        shop.HealthButton(5);
        // The refusal hides the health panel and shows the attention dialog, and skipping brings
        // the panel back.
        Assert.Equal((300, false, false, true), (control.coinCount, control.purchasedHealth5, shop.panels[0].activeSelf, shop.attentionDialog.activeSelf));
        shop.AttentionBoxSkipButton();
        Assert.Equal((true, false), (shop.panels[0].activeSelf, shop.attentionDialog.activeSelf));

        shop.HealthButton(1);
        // Choosing an owned item saves the choice and loads the Menu scene.
        Assert.Equal((2, 2, "Menu"), (control.selectedHealthIndex, Saved().selectedHealthIndex, SceneManager.GetActiveScene().name));
    }

    [Fact]
    public void TabsAndDialogCloseButtonsShowTheRightPanel()
    {
        shop.VehicleTabButton();
        Assert.Equal(("010", "010"), (Panels(), Marked()));
        shop.HelpTabButton();
        // The help tab hides every panel and unmarks every button, and closing help goes back to
        // the vehicle tab.
        Assert.Equal(("000", "000", true), (Panels(), Marked(), shop.helpDialog.activeSelf));
        shop.HelpBoxCloseButton();
        Assert.Equal(("010", "010", false), (Panels(), Marked(), shop.helpDialog.activeSelf));
        shop.HealthTabButton();
        Assert.Equal(("100", "100"), (Panels(), Marked()));

        shop.retryDialog.SetActive(true);
        shop.panels[0].SetActive(false);
        shop.RetryBoxCloseButton();
        // Closing the retry dialog shows the health panel again.
        Assert.Equal(("100", false), (Panels(), shop.retryDialog.activeSelf));
        shop.successDialog.SetActive(true);
        shop.SuccessBoxCloseButton();
        // Closing the success or error dialog shows the coin panel.
        Assert.Equal((true, false), (shop.panels[2].activeSelf, shop.successDialog.activeSelf));
        shop.errorDialog.SetActive(true);
        shop.ErrorDialogCloseButton();
        Assert.Equal((true, false), (shop.panels[2].activeSelf, shop.errorDialog.activeSelf));

        shop.GoToMainMenu();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CoinPackagesLoadPricesAndAreRefusedUnpaid()
    {
        store.FailToStartInTest(true);
        shop.CoinTabButton();
        // When the store fails to start, the coin panel shows with no loading dialog and the
        // service-unavailable code is reported.
        Assert.Equal(("001", false), (Panels(), shop.loadingDialog.activeSelf));
        Assert.StartsWith($"Initialization Failed. ErrorCode: {StoreHandler.ServiceUnavailable}, ", shop.txtResult.text);

        store.FailToStartInTest(false);
        shop.CoinTabButton();
        Assert.Equal(("001", "001", false), (Panels(), Marked(), shop.loadingDialog.activeSelf));
        Assert.Equal(new[] { "2500  تومان", "9000  تومان", "0  تومان" }, shop.priceTexts.Select(text => text.text));
        // Each new message goes in front of the older ones, so the latest one comes first.
        Assert.StartsWith("Products Prices Loaded.\nLoading Product Prices ...\nService Initialized.\n", shop.txtResult.text);

        shop.BuyProduct(1);
        // The chosen product index is saved even though the payment was refused and no coins were
        // added.
        Assert.Equal((500, true, false, 1), (control.coinCount, shop.errorDialog.activeSelf, shop.loadingDialog.activeSelf, Saved().selectedProductIndex));
        Assert.StartsWith($"ErrorCode: {StoreHandler.PaymentRefused}, ", shop.txtResult.text);
        shop.CheckInventory();
        // With nothing paid, the inventory check finds no purchase and opens the retry dialog.
        Assert.Equal((500, true), (control.coinCount, shop.retryDialog.activeSelf));
    }

    [Fact]
    public void APaidCoinPackageAddsItsCoinsAndIsFoundInTheInventory()
    {
        store.PayInTest(true);
        shop.CoinTabButton();
        shop.BuyProduct(1);
        Assert.Equal((900, 900, true, false), (control.coinCount, Saved().coinCount, shop.successDialog.activeSelf, shop.errorDialog.activeSelf));
        Assert.Equal("900", shop.coinCountText.text);

        shop.successDialog.SetActive(false);
        // The retry finds the paid package in the inventory and adds its coins again.
        shop.RetryButton();
        Assert.Equal((1300, true, false), (control.coinCount, shop.successDialog.activeSelf, shop.retryDialog.activeSelf));
    }
}
