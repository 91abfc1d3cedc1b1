/*
 * Runs a vehicle-selection screen where the children of vehicleHolder are shown one at a time,
 * with per-index arrays supplying each vehicle's price and title. ChangeVehicle moves
 * currentVehicleIndex, SelectVehicle activates the matching child and sets the arrow buttons, and
 * SetParameters reads the matching purchasedVehicleN flag on the shared GlobalController to fill
 * the price box and main button. MainButton buys the shown vehicle: it takes coins from
 * GlobalController.coinCount, sets the flag, calls Save, and starts CountDown to animate the coin
 * text from the old balance to the new one. When coins are short, it hides the vehicle panel and
 * shows the balance error box instead. That box's buttons either return to the panel or load the
 * shop scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class VehicleSelectionController : MonoBehaviour
{
    /// <summary>
    /// Shared game state: coin balance, one purchase flag per vehicle index, and Save. Every method
    /// after Awake uses it without a null check.
    /// </summary>
    private GlobalController globalController;
    /// <summary>
    /// May be missing from the scene. ButtonSoundEffect checks it before use.
    /// </summary>
    private SoundEffectController soundEffectController;

	[SerializeField] private Text totalCoinText;
    [SerializeField] private Text mainButtonText;
    [SerializeField] private Text vehiclePriceText;
    [SerializeField] private Text vehicleTitleText;

    [SerializeField] private Button mainButton;
    [SerializeField] private Button previousButton;
    [SerializeField] private Button nextButton;

    [SerializeField] private GameObject vehiclePanel;
    [SerializeField] private GameObject vehiclePriceBox;
    [SerializeField] private GameObject BalanceErrorDialogeBox;

    [SerializeField] private Transform vehicleHolder;

    /// <summary>
    /// Indexed by currentVehicleIndex, so it needs an entry for every child of vehicleHolder that
    /// the arrow buttons can reach.
    /// </summary>
    [SerializeField] private int[] vehiclesCoinPrices;
    /// <summary>
    /// Indexed the same way as vehiclesCoinPrices, and read by both Start and SetParameters.
    /// </summary>
    [SerializeField] private string[] vehiclesTitleStrings;

    /// <summary>
    /// Starts at the int default 0, which matches the SelectVehicle(0) call in Start. Only
    /// ChangeVehicle moves it.
    /// </summary>
    int currentVehicleIndex;

    private void Awake()
    {
        // Both lookups run in Awake, so the tagged objects must already exist when this screen
        // loads.
        globalController = GameObject.FindGameObjectWithTag("GlobalController").GetComponent<GlobalController>();
        soundEffectController = GameObject.FindGameObjectWithTag("EffectController").GetComponent<SoundEffectController>();

        // CountDown advances by the scaled Time.deltaTime. If timeScale were left at 0 from
        // another scene, the coin animation would never move.
        Time.timeScale = 1.0f;
    }

    void Start()
	{
        // Initial settings
        SelectVehicle(0);
        // Vehicle 0 counts as owned every time the screen opens. The flag is set in memory only,
        // since this method does not call Save.
        globalController.purchasedVehicle0 = true;
        BalanceErrorDialogeBox.SetActive(false);
        vehiclePriceBox.SetActive(false);
        // Start fills in vehicle 0 by hand instead of calling SetParameters, matching its
        // owned-vehicle branch: price box hidden, owned label, and main button disabled.
        vehicleTitleText.text = vehiclesTitleStrings[0];
        mainButtonText.text = "ÏI•Î";
        mainButton.interactable = false;
        // Shows the balance as it is now. Later purchases update this text through CountDown
        // rather than here.
        totalCoinText.text = globalController.coinCount.ToString();
    }

    /// <summary>
    /// The branch is chosen by currentVehicleIndex, while the title is read with index.
    /// ChangeVehicle passes currentVehicleIndex, so the two agree. For an index above 9, only the
    /// price text changes.
    /// </summary>
    private void SetParameters(int index)
    {
        // About vehicle price text
        vehiclePriceText.text = vehiclesCoinPrices[currentVehicleIndex].ToString();

        // Each of the ten branches follows the same rule. If owned, it hides the price, disables
        // the button and shows the owned label. If not owned, it shows the price, enables the
        // button and shows the buy label.
        if (currentVehicleIndex == 0)
        {
            vehicleTitleText.text = vehiclesTitleStrings[index];
            if (globalController.purchasedVehicle0)
            {
                vehiclePriceBox.SetActive(false);
                mainButton.interactable = false;
                mainButtonText.text = "ÏI•Î";
            }
            else
            {
                vehiclePriceBox.SetActive(true);
                mainButton.interactable = true;
                mainButtonText.text = "kÄoi";
            }
        }

        if (currentVehicleIndex == 1)
        {
            vehicleTitleText.text = vehiclesTitleStrings[index];
            if (globalController.purchasedVehicle1)
            {
                vehiclePriceBox.SetActive(false);
                mainButton.interactable = false;
                mainButtonText.text = "ÏI•Î";
            }
            else
            {
                vehiclePriceBox.SetActive(true);
                mainButton.interactable = true;
                mainButtonText.text = "kÄoi";
            }
        }

        if (currentVehicleIndex == 2)
        {
            vehicleTitleText.text = vehiclesTitleStrings[index];
            if (globalController.purchasedVehicle2)
            {
                vehiclePriceBox.SetActive(false);
                mainButton.interactable = false;
                mainButtonText.text = "ÏI•Î";
            }
            else
            {
                vehiclePriceBox.SetActive(true);
                mainButton.interactable = true;
                mainButtonText.text = "kÄoi";
            }
        }

        if (currentVehicleIndex == 3)
        {
            vehicleTitleText.text = vehiclesTitleStrings[index];
            if (globalController.purchasedVehicle3)
            {
                vehiclePriceBox.SetActive(false);
                mainButton.interactable = false;
                mainButtonText.text = "ÏI•Î";
            }
            else
            {
                vehiclePriceBox.SetActive(true);
                mainButton.interactable = true;
                mainButtonText.text = "kÄoi";
            }
        }

        if (currentVehicleIndex == 4)
        {
            vehicleTitleText.text = vehiclesTitleStrings[index];
            if (globalController.purchasedVehicle4)
            {
                vehiclePriceBox.SetActive(false);
                mainButton.interactable = false;
                mainButtonText.text = "ÏI•Î";
            }
            else
            {
                vehiclePriceBox.SetActive(true);
                mainButton.interactable = true;
                mainButtonText.text = "kÄoi";
            }
        }

        if (currentVehicleIndex == 5)
        {
            vehicleTitleText.text = vehiclesTitleStrings[index];
            if (globalController.purchasedVehicle5)
            {
                vehiclePriceBox.SetActive(false);
                mainButton.interactable = false;
                mainButtonText.text = "ÏI•Î";
            }
            else
            {
                vehiclePriceBox.SetActive(true);
                mainButton.interactable = true;
                mainButtonText.text = "kÄoi";
            }
        }

        if (currentVehicleIndex == 6)
        {
            vehicleTitleText.text = vehiclesTitleStrings[index];
            if (globalController.purchasedVehicle6)
            {
                vehiclePriceBox.SetActive(false);
                mainButton.interactable = false;
                mainButtonText.text = "ÏI•Î";
            }
            else
            {
                vehiclePriceBox.SetActive(true);
                mainButton.interactable = true;
                mainButtonText.text = "kÄoi";
            }
        }

        if (currentVehicleIndex == 7)
        {
            vehicleTitleText.text = vehiclesTitleStrings[index];
            if (globalController.purchasedVehicle7)
            {
                vehiclePriceBox.SetActive(false);
                mainButton.interactable = false;
                mainButtonText.text = "ÏI•Î";
            }
            else
            {
                vehiclePriceBox.SetActive(true);
                mainButton.interactable = true;
                mainButtonText.text = "kÄoi";
            }
        }

        if (currentVehicleIndex == 8)
        {
            vehicleTitleText.text = vehiclesTitleStrings[index];
            if (globalController.purchasedVehicle8)
            {
                vehiclePriceBox.SetActive(false);
                mainButton.interactable = false;
                mainButtonText.text = "ÏI•Î";
            }
            else
            {
                vehiclePriceBox.SetActive(true);
                mainButton.interactable = true;
                mainButtonText.text = "kÄoi";
            }
        }

        if (currentVehicleIndex == 9)
        {
            vehicleTitleText.text = vehiclesTitleStrings[index];
            if (globalController.purchasedVehicle9)
            {
                vehiclePriceBox.SetActive(false);
                mainButton.interactable = false;
                mainButtonText.text = "ÏI•Î";
            }
            else
            {
                vehiclePriceBox.SetActive(true);
                mainButton.interactable = true;
                mainButtonText.text = "kÄoi";
            }
        }
    }

    /// <summary>
    /// Acts only on the vehicle now shown. Vehicle 0 has no buying path: Start always marks it
    /// owned, so its branch just disables the button.
    /// </summary>
    public void MainButton()
    {
        // Vehicle0
        if (currentVehicleIndex == 0)
        {
            mainButton.interactable = false;
        }
        // Vehicle1
        if (currentVehicleIndex == 1)
        {
            // Strictly greater, so an exact balance is enough. With a price of 500 and 500 coins,
            // the purchase goes through and leaves 0.
            if (vehiclesCoinPrices[currentVehicleIndex] > globalController.coinCount)
            {
                ButtonSoundEffect();
                // The panel is hidden while the error box is up. BalanceErrorSkipButton reverses
                // both steps.
                vehiclePanel.SetActive(false);
                BalanceErrorDialogeBox.SetActive(true);
            }
            else
            {
                ButtonSoundEffect();
                // The coins are deducted and the flag set before Save, so the saved state holds
                // both changes together.
                globalController.coinCount -= vehiclesCoinPrices[currentVehicleIndex];
				globalController.purchasedVehicle1 = true;
				globalController.Save();
                vehiclePriceBox.SetActive(false);
                mainButtonText.text = "ÏI•Î";
                // Disabling the button straight away stops a second purchase of the same vehicle
                // while the count animation is still running.
                mainButton.interactable = false;
                // Adding the price back recovers the balance from before the purchase. With 1200
                // coins and a price of 500, coinCount becomes 700 and the call is CountDown(1200,
                // 700, 2).
                StartCoroutine(CountDown(globalController.coinCount + vehiclesCoinPrices[currentVehicleIndex], globalController.coinCount, 2));
            }
        }
        // Vehicle2
        if (currentVehicleIndex == 2)
        {
            if (vehiclesCoinPrices[currentVehicleIndex] > globalController.coinCount)
            {
                ButtonSoundEffect();
                vehiclePanel.SetActive(false);
                BalanceErrorDialogeBox.SetActive(true);
            }
            else
            {
                ButtonSoundEffect();
                globalController.coinCount -= vehiclesCoinPrices[currentVehicleIndex];
				globalController.purchasedVehicle2 = true;
				globalController.Save();
                vehiclePriceBox.SetActive(false);
                mainButtonText.text = "ÏI•Î";
                mainButton.interactable = false;
                StartCoroutine(CountDown(globalController.coinCount + vehiclesCoinPrices[currentVehicleIndex], globalController.coinCount, 2));
            }
        }
        // Vehicle3
        if (currentVehicleIndex == 3)
        {
            if (vehiclesCoinPrices[currentVehicleIndex] > globalController.coinCount)
            {
                ButtonSoundEffect();
                vehiclePanel.SetActive(false);
                BalanceErrorDialogeBox.SetActive(true);
            }
            else
            {
                ButtonSoundEffect();
                globalController.coinCount -= vehiclesCoinPrices[currentVehicleIndex];
				globalController.purchasedVehicle3 = true;
				globalController.Save();
                vehiclePriceBox.SetActive(false);
                mainButtonText.text = "ÏI•Î";
                mainButton.interactable = false;
                StartCoroutine(CountDown(globalController.coinCount + vehiclesCoinPrices[currentVehicleIndex], globalController.coinCount, 2));
            }
        }
        // Vehicle4
        if (currentVehicleIndex == 4)
        {
            if (vehiclesCoinPrices[currentVehicleIndex] > globalController.coinCount)
            {
                ButtonSoundEffect();
                vehiclePanel.SetActive(false);
                BalanceErrorDialogeBox.SetActive(true);
            }
            else
            {
                ButtonSoundEffect();
                globalController.coinCount -= vehiclesCoinPrices[currentVehicleIndex];
				globalController.purchasedVehicle4 = true;
				globalController.Save();
                vehiclePriceBox.SetActive(false);
                mainButtonText.text = "ÏI•Î";
                mainButton.interactable = false;
                StartCoroutine(CountDown(globalController.coinCount + vehiclesCoinPrices[currentVehicleIndex], globalController.coinCount, 2));
            }
        }
        // Vehicle5
        if (currentVehicleIndex == 5)
        {
            if (vehiclesCoinPrices[currentVehicleIndex] > globalController.coinCount)
            {
                ButtonSoundEffect();
                vehiclePanel.SetActive(false);
                BalanceErrorDialogeBox.SetActive(true);
            }
            else
            {
                ButtonSoundEffect();
                globalController.coinCount -= vehiclesCoinPrices[currentVehicleIndex];
				globalController.purchasedVehicle5 = true;
				globalController.Save();
                vehiclePriceBox.SetActive(false);
                mainButtonText.text = "ÏI•Î";
                mainButton.interactable = false;
                StartCoroutine(CountDown(globalController.coinCount + vehiclesCoinPrices[currentVehicleIndex], globalController.coinCount, 2));
            }
        }
        // Vehicle6
        if (currentVehicleIndex == 6)
        {
            if (vehiclesCoinPrices[currentVehicleIndex] > globalController.coinCount)
            {
                ButtonSoundEffect();
                vehiclePanel.SetActive(false);
                BalanceErrorDialogeBox.SetActive(true);
            }
            else
            {
                ButtonSoundEffect();
                globalController.coinCount -= vehiclesCoinPrices[currentVehicleIndex];
				globalController.purchasedVehicle6 = true;
				globalController.Save();
                vehiclePriceBox.SetActive(false);
                mainButtonText.text = "ÏI•Î";
                mainButton.interactable = false;
                StartCoroutine(CountDown(globalController.coinCount + vehiclesCoinPrices[currentVehicleIndex], globalController.coinCount, 2));
            }
        }
        // Vehicle7
        if (currentVehicleIndex == 7)
        {
            if (vehiclesCoinPrices[currentVehicleIndex] > globalController.coinCount)
            {
                ButtonSoundEffect();
                vehiclePanel.SetActive(false);
                BalanceErrorDialogeBox.SetActive(true);
            }
            else
            {
                ButtonSoundEffect();
                globalController.coinCount -= vehiclesCoinPrices[currentVehicleIndex];
				globalController.purchasedVehicle7 = true;
				globalController.Save();
                vehiclePriceBox.SetActive(false);
                mainButtonText.text = "ÏI•Î";
                mainButton.interactable = false;
                StartCoroutine(CountDown(globalController.coinCount + vehiclesCoinPrices[currentVehicleIndex], globalController.coinCount, 2));
            }
        }
        // Vehicle8
        if (currentVehicleIndex == 8)
        {
            if (vehiclesCoinPrices[currentVehicleIndex] > globalController.coinCount)
            {
                ButtonSoundEffect();
                vehiclePanel.SetActive(false);
                BalanceErrorDialogeBox.SetActive(true);
            }
            else
            {
                ButtonSoundEffect();
                globalController.coinCount -= vehiclesCoinPrices[currentVehicleIndex];
				globalController.purchasedVehicle8 = true;
				globalController.Save();
                vehiclePriceBox.SetActive(false);
                mainButtonText.text = "ÏI•Î";
                mainButton.interactable = false;
                StartCoroutine(CountDown(globalController.coinCount + vehiclesCoinPrices[currentVehicleIndex], globalController.coinCount, 2));
            }
        }
        // Vehicle9
        if (currentVehicleIndex == 9)
        {
            if (vehiclesCoinPrices[currentVehicleIndex] > globalController.coinCount)
            {
                ButtonSoundEffect();
                vehiclePanel.SetActive(false);
                BalanceErrorDialogeBox.SetActive(true);
            }
            else
            {
                ButtonSoundEffect();
                globalController.coinCount -= vehiclesCoinPrices[currentVehicleIndex];
				globalController.purchasedVehicle9 = true;
				globalController.Save();
                vehiclePriceBox.SetActive(false);
                mainButtonText.text = "ÏI•Î";
                mainButton.interactable = false;
                StartCoroutine(CountDown(globalController.coinCount + vehiclesCoinPrices[currentVehicleIndex], globalController.coinCount, 2));
            }
        }
    }

    /// <summary>
    /// Closes the error dialog and shows the vehicle panel again, with the same vehicle still
    /// selected.
    /// </summary>
    public void BalanceErrorSkipButton()
    {
        ButtonSoundEffect();
        BalanceErrorDialogeBox.SetActive(false);
        vehiclePanel.SetActive(true);
    }

    /// <summary>
    /// Leaves this screen for the scene loaded by name. Unity only loads scenes that are listed in
    /// the build settings.
    /// </summary>
    public void BalanceErrorBuyButton()
    {
        ButtonSoundEffect();
        SceneManager.LoadScene("ShopMenu");
    }

    /// <summary>
    /// Turns off Previous at the first child and Next at the last. Because ChangeVehicle has no
    /// bounds check, this is what keeps the index in range. With 10 children and index 9, Next
    /// becomes non-interactable.
    /// </summary>
    void SelectVehicle(int index)
    {
        previousButton.interactable = index != 0;
        nextButton.interactable = index != vehicleHolder.childCount - 1;
        // Only the child at index stays active. An index outside the child range leaves every
        // child inactive.
        for(int index_Checker = 0; index_Checker < vehicleHolder.childCount; index_Checker++)
        {
            vehicleHolder.GetChild(index_Checker).gameObject.SetActive(index_Checker == index);
        }
    }

    /// <summary>
    /// Expects the buttons to pass -1 or +1. The order matters: the visible child and arrows update
    /// first, then the price, title and button state for the new index.
    /// </summary>
    public void ChangeVehicle(int change)
    {
        currentVehicleIndex += change;
        SelectVehicle(currentVehicleIndex);
        SetParameters(currentVehicleIndex);
        // The click sound plays after the new vehicle's view is set up.
        ButtonSoundEffect();
	}

	/// <summary>
	/// Counts the displayed value down from aAmount to bAmount over about aDuration seconds. If
	/// aAmount is not larger than bAmount, the loop is skipped and only the final text is written.
	/// </summary>
	public IEnumerator CountDown(int aAmount, int bAmount, float aDuration)
	{
		// The total to count off, for example 1200 - 700 = 500.
		int step = (aAmount - bAmount);
		// Coins per second, never below 1, so small drops still move. With a step of 500 over 2
		// seconds, the rate is 250.
		int rate = (int)Mathf.Max(1, step / aDuration);
		while(aAmount > bAmount)
		{
			// Rounding up gives at least one coin per frame. At 60 fps, 250 × 0.0167 ≈ 4.17 rounds
			// to 5. The 500 coins then take about 100 frames, roughly 1.7 seconds, which is a
			// little under aDuration.
			int increment = Mathf.CeilToInt(rate * Time.deltaTime);
			// Keeps aAmount from stepping past bAmount on the last frame.
			increment = Mathf.Min(aAmount - bAmount, increment);
			aAmount -= increment;
			// Updates the coin text every frame, then yields null to wait one frame before the
			// next step.
			totalCoinText.text = aAmount.ToString();
			yield return null;
		}
		// Writes the exact target once more.
		aAmount = bAmount;
		totalCoinText.text = aAmount.ToString();
    }

    /// <summary>
    /// Leaves without saving. Purchases were already saved inside MainButton.
    /// </summary>
    public void OnSelectReturnButton()
    {
        ButtonSoundEffect();
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Used by every button handler here. Unity's bool check on the component is false when it is
    /// missing or destroyed, so there is no sound instead of an exception.
    /// </summary>
    public void ButtonSoundEffect()
    {
        if (soundEffectController)
        {
            // Always plays sound effect 0, the same effect for every button.
            soundEffectController.PlaySoundEffect(0);
        }
    }
}
