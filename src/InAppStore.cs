/*
 * Runs the in-game store scene. Three tab panels share one selectedTabIndex that the tab, help and
 * dialog buttons show and hide. The health tab spends coins held in GlobalController, and the coin
 * tab buys coin packages through StoreHandler from the Bazaar billing library. The coin flow is a
 * callback chain: initializing billing leads to loading prices, which fills the price labels, and
 * a purchase or inventory check credits countOfCoinPackages[index]. Awake must resolve the three
 * tagged controllers before Start, and each coin or ownership change here is followed by
 * globalController.Save().
 */
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using BazaarInAppBilling;

public class InAppStore : MonoBehaviour
{
    private GlobalController globalController;
    private SoundMusicController soundMusicController;
    private SoundEffectController soundEffectController;

    /// <summary>
    /// Each dialog replaces the current panel while shown, and its close handler decides which
    /// panel comes back.
    /// </summary>
    public GameObject successDialog;
    public GameObject errorDialog;
    public GameObject loadingDialog;
    public GameObject retryDialog;
    public GameObject helpDialog;
    public GameObject attentionDialog;

    public Sprite selectedButton; 
    public Sprite unselectedButton;

    /// <summary>
    /// On-screen log where every message is prepended, so the newest line is at the top.
    /// </summary>
    public Text txtResult; 
    public Text coinCountText;

    public Text[] healthButtonText;

    /// <summary>
    /// Indexed by tab: 0 health, 1 vehicle, 2 coins; mainButtons uses the same order.
    /// </summary>
    public GameObject[] panels;
    public Image[] mainButtons;
    public Text[] priceTexts;
    private int[] converted;

    /// <summary>
    /// countOfCoinPackages[i] coins are credited for billing product i, and healthItemsCoins[i] is
    /// the coin price of health item i, for i from 0 to 5.
    /// </summary>
    public int[] countOfCoinPackages;
    public int[] healthItemsCoins;

    /// <summary>
    /// Price labels for the six health items; an owned item's label is hidden.
    /// </summary>
    public GameObject[] healthValueTexts;
    
    /// <summary>
    /// Tab to restore after a dialog closes; the help button leaves it unchanged so that
    /// HelpBoxCloseButton can return to it.
    /// </summary>
    private int selectedTabIndex;

    void Awake()
    {
        globalController = GameObject.FindGameObjectWithTag("GlobalController").GetComponent<GlobalController>();
        soundMusicController = GameObject.FindGameObjectWithTag("MusicController").GetComponent<SoundMusicController>();
        soundEffectController = GameObject.FindGameObjectWithTag("EffectController").GetComponent<SoundEffectController>();
    }

    /// <summary>
    /// Opens on the health tab: hides every panel, shows panel 0, highlights its button and
    /// reflects already owned health items in their labels.
    /// </summary>
    void Start()
    {
        soundMusicController.StopMusic();
        foreach (GameObject panel in panels)
            panel.SetActive(false);
        panels[0].SetActive(true);

        coinCountText.text = globalController.coinCount.ToString();
        selectedTabIndex = 0;
        mainButtons[selectedTabIndex].sprite = selectedButton;
        txtResult.text = "Initializing Billing Service ...\n" + txtResult.text;

        SetHealthButtonText();
        SetHealthValueText();
    }

    /// <summary>
    /// Hides the price label of each owned item; unowned items keep whatever the scene set.
    /// </summary>
    void SetHealthValueText()
    {
        if (globalController.purchasedHealth0)
            healthValueTexts[0].SetActive(false);

        if (globalController.purchasedHealth1)
            healthValueTexts[1].SetActive(false);

        if (globalController.purchasedHealth2)
            healthValueTexts[2].SetActive(false);

        if (globalController.purchasedHealth3)
            healthValueTexts[3].SetActive(false);

        if (globalController.purchasedHealth4)
            healthValueTexts[4].SetActive(false);

        if (globalController.purchasedHealth5)
            healthValueTexts[5].SetActive(false);
    }

    /// <summary>
    /// Animates the coin label from aAmount down to bAmount over roughly aDuration seconds,
    /// yielding once per frame. The rate is truncated to whole coins per second with a floor of 1,
    /// and each frame's step is rounded up and capped at the remaining gap, so the loop always ends
    /// exactly on bAmount. Example: 500 to 300 over 2 s gives 100 per second; at 60 fps, ceil(1.67)
    /// = 2 coins per frame, about 100 frames. If aAmount is not above bAmount, the label is simply
    /// set to bAmount.
    /// </summary>
    public IEnumerator CountDown(int aAmount, int bAmount, float aDuration)
    {
        var diff = aAmount - bAmount;
        int speed = (int)Mathf.Max(1f, diff / aDuration);

        while (aAmount > bAmount)
        {
            var add = Mathf.CeilToInt(speed * Time.deltaTime);
            add = Mathf.Min(aAmount - bAmount, add);
            aAmount -= add;
            coinCountText.text = aAmount.ToString();
            yield return null;
        }

        aAmount = bAmount;
        coinCountText.text = aAmount.ToString();
    }

    /// <summary>
    /// Mirror of CountDown for a rising balance: same rate rule, and a per-frame step rounded up
    /// and capped so that it ends exactly on bAmount.
    /// </summary>
    public IEnumerator CountUp(int aAmount, int bAmount, float aDuration)
    {
        var diff = bAmount - aAmount;
        int speed = (int)Mathf.Max(1f, diff / aDuration);

        while (aAmount < bAmount)
        {
            var add = Mathf.CeilToInt(speed * Time.deltaTime);
            add = Mathf.Min(bAmount - aAmount, add);
            aAmount += add;
            coinCountText.text = aAmount.ToString();
            yield return null;
        }

        aAmount = bAmount;
        coinCountText.text = aAmount.ToString();
    }

    /// <summary>
    /// Each tab handler resets every button sprite, highlights its own button and shows only its
    /// own panel.
    /// </summary>
    public void HealthTabButton()
    {
        selectedTabIndex = 0;
        foreach (Image image in mainButtons)
            image.sprite = unselectedButton;
        mainButtons[selectedTabIndex].sprite = selectedButton;

        panels[0].SetActive(true);
        panels[1].SetActive(false);
        panels[2].SetActive(false);

        ButtonSoundEffect();
    }

    public void VehicleTabButton()
    {
        selectedTabIndex = 1;
        foreach (Image image in mainButtons)
            image.sprite = unselectedButton;
        mainButtons[selectedTabIndex].sprite = selectedButton;

        panels[1].SetActive(true);
        panels[0].SetActive(false);
        panels[2].SetActive(false);

        ButtonSoundEffect();
    }

    /// <summary>
    /// The coin panel stays hidden here and is shown only by the initialization or price-loading
    /// callbacks, with the loading dialog covering the wait. Billing is initialized again on every
    /// click.
    /// </summary>
    public void CoinTabButton()
    {
        selectedTabIndex = 2;
        foreach (Image image in mainButtons)
            image.sprite = unselectedButton;
        mainButtons[selectedTabIndex].sprite = selectedButton;

        panels[0].SetActive(false);
        panels[1].SetActive(false);
        panels[2].SetActive(false);
        attentionDialog.SetActive(false);

        loadingDialog.SetActive(true);
        ButtonSoundEffect();

        // The failure callback is passed first and the success callback second; the other
        // StoreHandler calls here use the same order.
        StoreHandler.instance.InitializeBillingService(OnServiceInitializationFailed, OnServiceInitializedSuccessfully);
    }

    /// <summary>
    /// Hides the current panel but keeps selectedTabIndex, so HelpBoxCloseButton can reopen that
    /// panel and re-highlight its button.
    /// </summary>
    public void HelpTabButton()
    {
        foreach (Image image in mainButtons)
            image.sprite = unselectedButton;
        panels[selectedTabIndex].SetActive(false);

        helpDialog.SetActive(true);
        ButtonSoundEffect();
    }

    /// <summary>
    /// The error dialog is opened only by a failed purchase, so closing it returns to the coin
    /// panel.
    /// </summary>
    public void ErrorDialogCloseButton()
    {
        errorDialog.SetActive(false);
        panels[2].SetActive(true);
        ButtonSoundEffect();
    }

    /// <summary>
    /// Replaces the button text of each owned health item with the same label HealthButton sets
    /// after a purchase.
    /// </summary>
    private void SetHealthButtonText()
    {
        if (globalController.purchasedHealth0)
            healthButtonText[0].text = "انتخاب";

        if (globalController.purchasedHealth1)
            healthButtonText[1].text = "انتخاب";

        if (globalController.purchasedHealth2)
            healthButtonText[2].text = "انتخاب";

        if (globalController.purchasedHealth3)
            healthButtonText[3].text = "انتخاب";

        if (globalController.purchasedHealth4)
            healthButtonText[4].text = "انتخاب";

        if (globalController.purchasedHealth5)
            healthButtonText[5].text = "انتخاب";
    }

    /// <summary>
    /// Handles health items 0 to 5 with one case each. An owned item is selected, saved and the
    /// Menu scene loaded at once. An unowned item the player cannot afford swaps the current panel
    /// for the attention dialog. Otherwise the price is deducted, the item marked owned and
    /// selected, its labels updated, the state saved, and the coin label counted down from the old
    /// balance to the new one. Any other index only plays the click sound.
    /// </summary>
    public void HealthButton(int index)
    {
        ButtonSoundEffect();

        switch (index)
        {
            case 0:
                if (globalController.purchasedHealth0)
                {
                    // selectedHealthIndex is the item index plus one: item 0 is stored as 1, and
                    // each later case adds one, up to 6 for item 5.
                    globalController.selectedHealthIndex = 1;
                    globalController.Save();
                    SceneManager.LoadScene("Menu");
                }
                else
                {
                    // A price equal to the balance is allowed and leaves zero coins.
                    if (healthItemsCoins[index] > globalController.coinCount)
                    {
                        panels[selectedTabIndex].SetActive(false);
                        attentionDialog.SetActive(true);
                    }
                    else
                    {
                        globalController.coinCount = globalController.coinCount - healthItemsCoins[index];
                        globalController.purchasedHealth0 = true;
                        globalController.selectedHealthIndex = 1;
                        healthButtonText[index].text = "انتخاب";
                        healthValueTexts[index].SetActive(false);
                        globalController.Save();
                        // The start value coinCount + price is the balance before the deduction;
                        // for example, 500 coins and a price of 200 count from 500 down to 300
                        // over about 2 seconds.
                        StartCoroutine(CountDown(globalController.coinCount + healthItemsCoins[index], globalController.coinCount, 2f));
                    }
                }
                break;
            case 1:
                if (globalController.purchasedHealth1)
                {
                    globalController.selectedHealthIndex = 2;
                    globalController.Save();
                    SceneManager.LoadScene("Menu");
                }
                else
                {
                    if (healthItemsCoins[index] > globalController.coinCount)
                    {
                        panels[selectedTabIndex].SetActive(false);
                        attentionDialog.SetActive(true);
                    }
                    else
                    {
                        globalController.coinCount = globalController.coinCount - healthItemsCoins[index];
                        globalController.purchasedHealth1 = true;
                        globalController.selectedHealthIndex = 2;
                        healthButtonText[index].text = "انتخاب";
                        healthValueTexts[index].SetActive(false);
                        globalController.Save();
                        StartCoroutine(CountDown(globalController.coinCount + healthItemsCoins[index], globalController.coinCount, 2f));
                    }
                }
                break;

            case 2:
                if (globalController.purchasedHealth2)
                {
                    globalController.selectedHealthIndex = 3;
                    globalController.Save();
                    SceneManager.LoadScene("Menu");
                }
                else
                {
                    if (healthItemsCoins[index] > globalController.coinCount)
                    {
                        panels[selectedTabIndex].SetActive(false);
                        attentionDialog.SetActive(true);
                    }
                    else
                    {
                        globalController.coinCount = globalController.coinCount - healthItemsCoins[index];
                        globalController.purchasedHealth2 = true;
                        globalController.selectedHealthIndex = 3;
                        healthButtonText[index].text = "انتخاب";
                        healthValueTexts[index].SetActive(false);
                        globalController.Save();
                        StartCoroutine(CountDown(globalController.coinCount + healthItemsCoins[index], globalController.coinCount, 2f));
                    }
                }
                break;
            case 3:
                if (globalController.purchasedHealth3)
                {
                    globalController.selectedHealthIndex = 4;
                    globalController.Save();
                    SceneManager.LoadScene("Menu");
                }
                else
                {
                    if (healthItemsCoins[index] > globalController.coinCount)
                    {
                        panels[selectedTabIndex].SetActive(false);
                        attentionDialog.SetActive(true);
                    }
                    else
                    {
                        globalController.coinCount = globalController.coinCount - healthItemsCoins[index];
                        globalController.purchasedHealth3 = true;
                        globalController.selectedHealthIndex = 4;
                        healthButtonText[index].text = "انتخاب";
                        healthValueTexts[index].SetActive(false);
                        globalController.Save();
                        StartCoroutine(CountDown(globalController.coinCount + healthItemsCoins[index], globalController.coinCount, 2f));
                    }
                }
                break;
            case 4:
                if (globalController.purchasedHealth4)
                {
                    globalController.selectedHealthIndex = 5;
                    globalController.Save();
                    SceneManager.LoadScene("Menu");
                }
                else
                {
                    if (healthItemsCoins[index] > globalController.coinCount)
                    {
                        panels[selectedTabIndex].SetActive(false);
                        attentionDialog.SetActive(true);
                    }
                    else
                    {
                        globalController.coinCount = globalController.coinCount - healthItemsCoins[index];
                        globalController.purchasedHealth4 = true;
                        globalController.selectedHealthIndex = 5;
                        healthButtonText[index].text = "انتخاب";
                        healthValueTexts[index].SetActive(false);
                        globalController.Save();
                        StartCoroutine(CountDown(globalController.coinCount + healthItemsCoins[index], globalController.coinCount, 2f));
                    }
                }
                break;
            case 5:
                if (globalController.purchasedHealth5)
                {
                    globalController.selectedHealthIndex = 6;
                    globalController.Save();
                    SceneManager.LoadScene("Menu");
                }
                else
                {
                    if (healthItemsCoins[index] > globalController.coinCount)
                    {
                        panels[selectedTabIndex].SetActive(false);
                        attentionDialog.SetActive(true);
                    }
                    else
                    {
                        globalController.coinCount = globalController.coinCount - healthItemsCoins[index];
                        globalController.purchasedHealth5 = true;
                        globalController.selectedHealthIndex = 6;
                        healthButtonText[index].text = "انتخاب";
                        healthValueTexts[index].SetActive(false);
                        globalController.Save();
                        StartCoroutine(CountDown(globalController.coinCount + healthItemsCoins[index], globalController.coinCount, 2f));
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Returns from the attention dialog to whichever tab opened it.
    /// </summary>
    public void AttentionBoxSkipButton()
    {
        attentionDialog.SetActive(false);
        panels[selectedTabIndex].SetActive(true);
        ButtonSoundEffect();
    }

    /// <summary>
    /// The success dialog only follows a coin purchase or an inventory check, so the coin panel
    /// comes back.
    /// </summary>
    public void SuccessBoxCloseButton()
    {
        successDialog.SetActive(false);
        panels[2].SetActive(true);
        ButtonSoundEffect();
    }

    /// <summary>
    /// Hides all panels before showing the saved tab, so exactly one remains visible.
    /// </summary>
    public void HelpBoxCloseButton()
    {
        helpDialog.SetActive(false);
        mainButtons[selectedTabIndex].sprite = selectedButton;
        foreach (GameObject panel in panels)
            panel.SetActive(false);
        panels[selectedTabIndex].SetActive(true);
        ButtonSoundEffect();
    }

    /// <summary>
    /// The retry dialog is opened by a failed inventory check; closing it returns to the saved tab.
    /// </summary>
    public void RetryBoxCloseButton()
    {
        retryDialog.SetActive(false);
        foreach (GameObject panel in panels)
            panel.SetActive(false);
        panels[selectedTabIndex].SetActive(true);
        ButtonSoundEffect();
    }

    /// <summary>
    /// Stores the product index first, so the retry in OnPurchaseFailed and a later CheckInventory
    /// read the same index from globalController.
    /// </summary>
    public void BuyProduct(int index)
    {
        globalController.selectedProductIndex = index;
        globalController.Save();

        panels[2].SetActive(false);

        loadingDialog.SetActive(true);
        ButtonSoundEffect();

        StoreHandler.instance
            .Purchase(index, OnPurchaseFailed, OnPurchasedSuccessfully);
    }

    /// <summary>
    /// Asks the billing service whether the last selected product is held, and on success
    /// OnInventoryHadProduct credits its coins. The retry and help dialogs are closed so that only
    /// the loading dialog shows.
    /// </summary>
    public void CheckInventory()
    {
        ButtonSoundEffect();
        var productIndex = globalController.selectedProductIndex;
        loadingDialog.SetActive(true);
        retryDialog.SetActive(false);
        helpDialog.SetActive(false);

        StoreHandler.instance
            .CheckInventory(productIndex, OnInventoryCheckFailed, OnInventoryHadProduct);
    }

    public void SetValidatePurchasesState(bool state)
    {
        StoreHandler.instance.validatePurchases = state;
    }

    /// <summary>
    /// Second link of the coin-tab chain: the loading dialog stays up until the price load reports
    /// back.
    /// </summary>
    private void OnServiceInitializedSuccessfully()
    {
        txtResult.text = "Service Initialized.\n" + txtResult.text;
        txtResult.text = "Loading Product Prices ...\n" + txtResult.text;

        StoreHandler.instance.LoadProductPrices(OnLoadingPricesFailed, OnPricesLoadedSuccessfully);
    }

    /// <summary>
    /// Reopens the coin panel even on failure, leaving its price labels unchanged, and logs the
    /// code.
    /// </summary>
    private void OnServiceInitializationFailed(int errorCode, string message)
    {
        loadingDialog.SetActive(false);
        panels[2].SetActive(true);

        txtResult.text = $"Initialization Failed. ErrorCode: {errorCode}, {message}\n" + txtResult.text;
    }

    /// <summary>
    /// Shows the coin panel and writes each product's price to priceTexts[i], so priceTexts needs
    /// at least as many entries as StoreHandler has products.
    /// </summary>
    private void OnPricesLoadedSuccessfully()
    {
        loadingDialog.SetActive(false);
        panels[2].SetActive(true);
        
        txtResult.text = "Products Prices Loaded.\n" + txtResult.text;
        for (int i=0; i < StoreHandler.instance.products.Length; i++)
        {
            string str = StoreHandler.instance.products[i].price;
            // An empty price string is treated as 0.
            if (str.Length == 0)
                str = "0";
            converted = new int[StoreHandler.instance.products.Length];
            // Strips every non-digit before parsing, then divides by 10 with integer division; for
            // example, "12,000" becomes 12000 and 1200 is shown.
            converted[i] = int.Parse(Regex.Replace(str, "[^0-9]", ""))/10;

            priceTexts[i].text = converted[i].ToString() + "  تومان";
        }
    }

    private void OnLoadingPricesFailed(int errorCode, string message)
    {
        loadingDialog.SetActive(false);
        panels[2].SetActive(true);

        txtResult.text = $"Loading Prices Failed. ErrorCode: {errorCode}, {message}\n" + txtResult.text;
    }

    /// <summary>
    /// Credits the package for the product index through AddCoinPackage, which saves, then shows
    /// the success dialog; the coin panel stays hidden until that dialog is closed. An index
    /// outside 0 to 5 throws after the log line is written, so the success dialog is not shown.
    /// </summary>
    private void OnPurchasedSuccessfully(Purchase purchase, int productIndex)
    {
        loadingDialog.SetActive(false);
        panels[2].SetActive(false);

        txtResult.text = $"The product: {purchase.productId} purchased successfully.\nToken: {purchase.orderId}\n" + txtResult.text;

        switch (productIndex)
        {
            case 0:
                AddCoinPackage(countOfCoinPackages[0]);
                break;
            case 1:
                AddCoinPackage(countOfCoinPackages[1]);
                break;
            case 2:
                AddCoinPackage(countOfCoinPackages[2]);
                break;
            case 3:
                AddCoinPackage(countOfCoinPackages[3]);
                break;
            case 4:
                AddCoinPackage(countOfCoinPackages[4]);
                break;
            case 5:
                AddCoinPackage(countOfCoinPackages[5]);
                break;
            default:
                throw new UnassignedReferenceException($"You forgot to give user the product after purchase. product: {purchase.productId}, index: {productIndex}");
        }

        successDialog.SetActive(true);
    }

    private void OnPurchaseFailed(int errorCode, string message)
    {
        loadingDialog.SetActive(false);
        txtResult.text = $"ErrorCode: {errorCode}, {message}\n" + txtResult.text;

        // Code 14 restarts the same purchase with the saved index, code 9 only reopens the coin
        // panel, and every other code, listed or not, opens the error dialog.
        switch (errorCode)
        {
            case 14:
                BuyProduct(globalController.selectedProductIndex);
                break;
            case 9:
                panels[2].SetActive(true);
                break;

            case 1:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 10:
            case 12:
            case 13:
            default:
                errorDialog.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Hides every panel and dialog except the success dialog. That dialog is shown even when
    /// productIndex is outside 0 to 5 and no coins are added.
    /// </summary>
    private void OnInventoryHadProduct(Purchase purchase, int productIndex)
    {
        loadingDialog.SetActive(false);
        retryDialog.SetActive(false);
        helpDialog.SetActive(false);
        panels[0].SetActive(false);
        panels[1].SetActive(false);
        panels[2].SetActive(false);

        txtResult.text = $"You had {purchase.productId} in your inventory.\n" + txtResult.text;

        if (productIndex == 0)
            AddCoinPackage(countOfCoinPackages[0]);

        if (productIndex == 1)
            AddCoinPackage(countOfCoinPackages[1]);

        if (productIndex == 2)
            AddCoinPackage(countOfCoinPackages[2]);

        if (productIndex == 3)
            AddCoinPackage(countOfCoinPackages[3]);

        if (productIndex == 4)
            AddCoinPackage(countOfCoinPackages[4]);

        if (productIndex == 5)
            AddCoinPackage(countOfCoinPackages[5]);

        successDialog.SetActive(true);
    }

    private void OnInventoryCheckFailed(int errorCode, string message)
    {
        // Code 14 repeats the check at once without logging; any other code logs the error and
        // opens the retry dialog.
        switch (errorCode)
        {
            case 14:
                CheckInventory();
                break;
            case 1:
            case 3:
            case 4:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            default:
                txtResult.text = $"ErrorCode: {errorCode}, {message}\n" + txtResult.text;
                loadingDialog.SetActive(false);
                helpDialog.SetActive(false);
                retryDialog.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Credits the coins, refreshes the label at once without animation and saves immediately.
    /// </summary>
    private void AddCoinPackage(int coinPackageCount)
    {
        globalController.coinCount += coinPackageCount;
        coinCountText.text = globalController.coinCount.ToString();
        globalController.Save();
    }

    public void RetryButton()
    {
        ButtonSoundEffect();
        CheckInventory();
    }

    public void GoToMainMenu()
    {
        ButtonSoundEffect();
        SceneManager.LoadScene("Menu");
    }

    public void ButtonSoundEffect()
    {
        // Unity's object test is false when the controller is missing or destroyed, so the click
        // sound is skipped instead of failing.
        if (soundEffectController)
        {
            soundEffectController.PlaySoundEffect(0);
        }
    }
}
