/*
 * Each test drives the garage through its public methods and then checks the turntable car,
 * PlayerPrefs keys, which objects are shown and the console log. xUnit makes a new instance per
 * test, so the base constructor builds the scene and runs 30 frames before each test. The prices
 * traced below are 200 gold for car 2, 500 for car 3, 50 for the window colour and 150 for wheels.
 */
using UnityEngine;
using Xunit;
using Edit = PE_Garage.CurrentlyEditing;

public class GarageTests : GameTest {

    [Fact]
    public void OpenGarageShowsTheSavedCarOnTheTurntable () {
        Assert.Equal(1, Garage.CurrentCar.CarID);
        Assert.Equal("C0392B", Garage.CurrentCar.ID_Body);
        Assert.Same(Garage.OrbitTarget, GM.CameraTarget);
        Assert.Equal("0", Garage.GoldAmount.text);
        Assert.True(Shown("GarageUI") && Shown("Tutorial1") && !Shown("Fader"));
    }

    [Fact]
    public void ReopeningAfterALevelShowsTheSameSavedCarWithoutTheTutorial () {
        // 200 gold is exactly car 2's price, so the purchase leaves 0 gold.
        PlayerPrefs.SetInt("Game_Gold", 200);
        Garage.Selecting(1);
        Garage.Buy();
        Garage.NextTutorial();
        Play(1);
        Garage.OpenGarage();
        Engine.Frames(30);
        // The car with CarID 2 is stored as SelectedCar 1.
        Assert.Equal(2, Garage.CurrentCar.CarID);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedCar"));
        Assert.False(Shown("Tutorial1"));
    }

    [Fact]
    public void TutorialSwitchesModesAndEndsWithPlay () {
        // A null entry means the step is expected to stay in Glass mode, the mode that
        // Open_WindowSelect sets before each step. The other entries are steps where NextTutorial
        // switches the mode itself. The seventh step closes the tutorial and enables Play.
        Edit?[] modes = { Edit.Car, null, null, Edit.Body, null, Edit.Wheels, null };
        for (int i = 0; i < modes.Length; i++) {
            Garage.Open_WindowSelect();
            Garage.NextTutorial();
            Assert.Equal(modes[i] ?? Edit.Glass, Garage.CurrentEdit);
        }
        Assert.True(Shown("PlayButton") && !Shown("FinishTutorialFirst") && !Shown("Tutorial7"));
    }

    [Fact]
    public void CarsWrapAndAnUnownedCarLocksTheEditModes () {
        // From car 1, stepping back wraps to car 3, and stepping forward from car 3 wraps to car
        // 1.
        Garage.Selecting(-1);
        Assert.Equal(3, Garage.CurrentCar.CarID);
        Assert.True(Shown("BuyMenu") && Garage.GoldCostCenterMenu.text == "500");
        // While an unowned car is previewed, asking for body colour leaves the mode on Car.
        Garage.Open_CarColorSelect();
        Assert.Equal(Edit.Car, Garage.CurrentEdit);
        Garage.Selecting(1);
        Assert.Equal(1, Garage.CurrentCar.CarID);
        Assert.False(Shown("BuyMenu"));
    }

    [Fact]
    public void EditModesSetCameraPickerAndPrice () {
        Garage.Open_WindowSelect();
        Assert.True(Shown("ColorPicker") && Garage.CP.color.Equals(Color.black) && Garage.GoldCostTopMenu.text == "50");
        Garage.Open_WheelSelect();
        Assert.False(Shown("ColorPicker"));
        // Wheel mode orbits the front-left wheel at distance 2.
        Assert.Same(Garage.CurrentCar.Wheel_FL.transform, Garage.OrbitCam.target);
        Assert.Equal(2, Garage.OrbitCam.distance);
        Assert.Equal("150", Garage.GoldCostTopMenu.text);
    }

    /// <summary>
    /// A press at y 600 gives one spray sound and a press at y 100 gives none. Either way the
    /// picked green is previewed and the buy prompt opens.
    /// </summary>
    [Theory]
    [InlineData(600, 1)]
    [InlineData(100, 0)]
    public void PaintPreviewSpraysOnceAfterADragInTheUpperHalf (float y, int sprays) {
        Garage.Open_CarColorSelect();
        Input.Mouse(640, y, true);
        Engine.Frames(1);
        Garage.CP.Pick(new Color32(0, 255, 0, 255));
        Input.Mouse(640, y, false);
        Engine.Frames(2);
        Assert.True(Garage.CurrentCar.BodyMaterial.color.Equals(new Color(0, 1, 0)) && Shown("BuyMenu"));
        Assert.Equal(sprays, Count("Sound: Spray"));
    }

    [Fact]
    public void WheelsWrapAndOwnedOnesAreSavedAtOnce () {
        Garage.Open_WheelSelect();
        Garage.Selecting(-1);
        // From wheel 0, stepping back wraps to wheel 2, which is unowned, so it is only previewed
        // and not saved.
        Assert.True(Garage.CurrentCar.Wheel_RR.Wheels[2].activeSelf && !Garage.CurrentCar.Wheel_RR.Wheels[0].activeSelf);
        Assert.True(Shown("BuyMenu") && !PlayerPrefs.All.ContainsKey("Car_1_Wheels"));
        // Stepping forward wraps back to the owned wheel 0, which is written to Car_1_Wheels at
        // once.
        Garage.Selecting(1);
        Assert.Equal(0, Garage.CurrentCar.ID_Wheels);
        Assert.True(PlayerPrefs.All.ContainsKey("Car_1_Wheels") && !Shown("BuyMenu"));
    }

    [Fact]
    public void BuyTakesThePriceOnlyWhenThereIsEnoughGold () {
        PlayerPrefs.SetInt("Game_Gold", 300);
        Garage.Selecting(1);
        Garage.Buy();
        Assert.True(PlayerPrefs.GetInt("Game_CarOwned_2") == 1 && !Shown("BuyMenu"));
        // 300 minus car 2's 200 leaves 100.
        Assert.Equal("100", Garage.GoldAmount.text);
        Garage.Selecting(1);
        // Car 3 costs 500, more than the 100 left, so the gold is not taken and the
        // not-enough-gold menu opens.
        Garage.Buy();
        Assert.True(PlayerPrefs.GetInt("Game_CarOwned_3") == 0 && GM.Gold == 100 && Shown("NotEnoughGoldMenu"));
    }

    [Fact]
    public void RewardVideoBuysWithNoGoldTaken () {
        Garage.Open_WheelSelect();
        Garage.Selecting(1);
        Garage.BuyWithRewardVideo();
        Assert.True(PlayerPrefs.GetInt("Car_1_Wheels") == 1 && PlayerPrefs.GetInt("Game_WheelOwned_1") == 1);
        // The reward video unlocks and saves wheel 1 while gold stays at 0.
        Assert.True(GM.Gold == 0 && PlayerPrefs.GetString("Game_RewardVideoInfo") == "");
    }

    [Fact]
    public void ResetCarDropsTheUnboughtPreview () {
        Garage.Open_CarColorSelect();
        Garage.CP.Pick(Color.white);
        Garage.ResetCar();
        // The body returns to the saved colour, and the unbought preview leaves no buy prompt.
        Assert.True(Garage.CurrentCar.ID_Body == "C0392B" && !Shown("BuyMenu"));
    }

    [Fact]
    public void PlayIsRefusedWhileTheBuyPromptIsOpen () {
        Garage.Selecting(1);
        Garage.StartGame();
        Assert.True(Shown("DoNotOwnItemMenu") && !Shown("LevelSelection"));
        // Two more steps go from car 2 to car 3 and wrap to the owned car 1, so Play then opens
        // level selection.
        Garage.Selecting(1);
        Garage.Selecting(1);
        Garage.StartGame();
        Assert.True(Shown("LevelSelection") && !Shown("GarageUI"));
    }

    [Fact]
    public void MenusOpenCloseAndTheGarageCloses () {
        Garage.OpenMenu(Find("BuyMenu"));
        Garage.OpenMenu(Find("NotEnoughGoldMenu"));
        // Closing one menu leaves any other open menu shown.
        Garage.CloseMenu(Find("BuyMenu"));
        Assert.True(Shown("NotEnoughGoldMenu") && !Shown("BuyMenu"));
        Garage.CloseAllMenus();
        Assert.False(Shown("NotEnoughGoldMenu"));
        Garage.CloseGarage();
        Assert.True(Garage.CurrentCar == null && !Garage.enabled && !Shown("GarageUI"));
    }
}
