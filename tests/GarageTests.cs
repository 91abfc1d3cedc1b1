/*
 * Tests the vehicle garage screen. The constructor starts a save with 500 coins and vehicle 2
 * already bought, builds the texts, buttons, panels and a holder of four vehicle objects, fills
 * the garage's fields by name through Inspect with prices 0, 300, 400 and 900, and runs one frame
 * so the garage shows its first vehicle before any test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class GarageTests : World
{
    readonly GlobalController control;
    readonly VehicleSelectionController garage;
    readonly Text coins, buttonLabel, price, title;
    readonly Button main, previous, next;
    readonly GameObject panel, priceBox, balanceDialog;
    readonly Transform holder;

    public GarageTests()
    {
        control = Make<GlobalController>("GlobalController", g => { g.coinCount = 500; g.purchasedVehicle2 = true; });
        Make<SoundEffectController>("EffectController", e => e.EffectAudioClips = Enumerable.Range(0, 8).Select(_ => Clip(1)).ToArray());
        (coins, buttonLabel, price, title) = (Make<Text>(), Make<Text>(), Make<Text>(), Make<Text>());
        (main, previous, next) = (Make<Button>(), Make<Button>(), Make<Button>());
        (panel, priceBox, balanceDialog) = (new GameObject("VehiclePanel"), new GameObject("PriceBox"), new GameObject("BalanceDialog"));
        holder = new GameObject("Vehicles").transform;
        for (int i = 0; i < 4; i++)
            new GameObject("Vehicle" + i).transform.SetParent(holder);
        garage = Make<VehicleSelectionController>(fill: v =>
        {
            Inspect(v, "totalCoinText", coins);
            Inspect(v, "mainButtonText", buttonLabel);
            Inspect(v, "vehiclePriceText", price);
            Inspect(v, "vehicleTitleText", title);
            Inspect(v, "mainButton", main);
            Inspect(v, "previousButton", previous);
            Inspect(v, "nextButton", next);
            Inspect(v, "vehiclePanel", panel);
            Inspect(v, "vehiclePriceBox", priceBox);
            Inspect(v, "BalanceErrorDialogeBox", balanceDialog);
            Inspect(v, "vehicleHolder", holder);
            Inspect(v, "vehiclesCoinPrices", new[] { 0, 300, 400, 900 });
            Inspect(v, "vehiclesTitleStrings", new[] { "Jeep", "Truck", "Bus", "Tank" });
        });
        Engine.Step(1 / 60f);
    }

    /// <summary>
    /// Single throws unless exactly one child is active, so every call also checks that only one
    /// vehicle shows.
    /// </summary>
    int Shown() => Enumerable.Range(0, holder.childCount).Single(i => holder.GetChild(i).gameObject.activeSelf);

    [Fact]
    public void BrowsingShowsOneVehicleWithItsTitleAndPrice()
    {
        Assert.Equal((0, "Jeep", "500", false, false, true, false), (Shown(), title.text, coins.text, priceBox.activeSelf, main.interactable, next.interactable, previous.interactable));

        garage.ChangeVehicle(1);
        // The Truck costs 300 and is not owned, so its price shows and the buy button is live; the
        // Bus at index 2 was bought in the constructor, which hides its price and disables the
        // button.
        Assert.Equal((1, "Truck", "300", true, true, true, true), (Shown(), title.text, price.text, priceBox.activeSelf, main.interactable, next.interactable, previous.interactable));

        garage.ChangeVehicle(1);
        Assert.Equal((2, "Bus", false, false), (Shown(), title.text, priceBox.activeSelf, main.interactable));
        Assert.Equal("ÏI•Î", buttonLabel.text);

        garage.ChangeVehicle(1);
        Assert.Equal((3, "Tank", "kÄoi", false), (Shown(), title.text, buttonLabel.text, next.interactable));
    }

    [Fact]
    public void BuyingTakesThePriceOrOpensTheBalanceDialog()
    {
        garage.ChangeVehicle(1);
        garage.MainButton();
        // 500 − 300 leaves 200 at once in the controller, while the shown balance counts down over
        // frames: between 201 and 499 after one frame, 200 after 2.5 s.
        Assert.Equal((200, true, false, false), (control.coinCount, control.purchasedVehicle1, priceBox.activeSelf, main.interactable));
        Engine.Step(1 / 60f);
        Assert.InRange(int.Parse(coins.text), 201, 499);
        Run(2.5f);
        Assert.Equal("200", coins.text);
        // A new GlobalController starts with 200 coins and the purchase, so the buy outlives the
        // instance that made it.
        var saved = Make<GlobalController>();
        Assert.Equal((200, true), (saved.coinCount, saved.purchasedVehicle1));

        garage.ChangeVehicle(1);
        garage.ChangeVehicle(1);
        garage.MainButton();
        // Index 3, the Tank at 900, costs more than the 200 left, so nothing is taken or bought
        // and the panel gives way to the balance dialog.
        Assert.Equal((200, false, false, true), (control.coinCount, control.purchasedVehicle3, panel.activeSelf, balanceDialog.activeSelf));
        garage.BalanceErrorSkipButton();
        Assert.Equal((false, true), (balanceDialog.activeSelf, panel.activeSelf));

        garage.OnSelectReturnButton();
        // These calls come between frames, where LoadScene acts at once, so the active scene name
        // can be read straight after.
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        garage.BalanceErrorBuyButton();
        Assert.Equal("ShopMenu", SceneManager.GetActiveScene().name);
    }
}
