/*
 * Runs the garage screen where the player picks a car, repaints body, glass and wheels, and swaps
 * wheel sets, with ownership and purchases stored in PlayerPrefs. OpenGarage fades in, finds the
 * game, parking and sound managers, spawns the saved car and enables the component. Until that has
 * run, GM, PM and SM are null, so the buy, select and reset handlers rely on it. SwitchCurrentEdit
 * sets the active mode, which decides the camera framing, whether the color picker shows, and
 * CurrentPrice; Selecting, OnColorChange and Buy then act on that mode. An unbought change
 * previews on the car and opens BuyMenu, and switching modes discards it through
 * ResetCustomizations.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using uCPf;

public class PE_Garage : MonoBehaviour {

    public ColorPicker CP;
    public RCC_CameraOrbit OrbitCam;
    public PE_Car CurrentCar;
    public Transform OrbitTarget;
    public Transform OrbitCamStartPos;
    /// <summary>
    /// BuyMenu being active marks the shown car or item as not yet owned, and StartGame reads that
    /// to refuse to start play.
    /// </summary>
    public GameObject GarageUI, SelectionButtons, BuyMenu, DoNotOwnItemMenu, NotEnoughGoldMenu, PlayButton, FinishTutorialFirst;
    public GameObject[] TutorialScreens;
    /// <summary>
    /// Each vector packs orbit settings: x is the camera distance, and y and z are the horizontal
    /// min and max limits, for the whole-car view and the front-left-wheel view.
    /// </summary>
    public Vector3 BodyCamSettings, WheelCamSettings;
    public CurrentlyEditing CurrentEdit;
    public Text GoldCostTopMenu, GoldCostCenterMenu, GoldAmount;
    public enum CurrentlyEditing
    {
        Car,
        Body,
        Glass,
        Wheels,
        WheelColor,
        Decals
    }

    /// <summary>
    /// CarIndex is the zero-based slot in Cars, while SwitchCar and SwitchCurrentEdit read
    /// ownership under key number CarIndex + 1; the Price_ fields are what each customization mode
    /// charges.
    /// </summary>
    public int CarIndex, Price_Paint, Price_Wheel, Price_WheelColor, Price_Window;
    public GameObject[] Cars;

    private PE_GameManager GM;
    private PE_ParkingManager PM;
    private PE_SoundManager SM;
    /// <summary>
    /// CurrentPrice is what Buy charges; it is set when the car or the mode changes, except for
    /// Decals, which keeps the previous value.
    /// </summary>
    private int CurrentPrice, GarageTutorial_index;
    /// <summary>
    /// ColorHasChanged and MouseDown together make the spray sound play once per press instead of
    /// on every picker update.
    /// </summary>
    private bool ColorHasChanged, MouseDown, GarageTutorial;

    private void Awake () {
        // Car 1 and wheel 0 are marked owned on every launch, so the first car slot and the
        // default wheels are always available.
        PlayerPrefs.SetInt("Game_CarOwned_1", 1);
        PlayerPrefs.SetInt("Game_WheelOwned_0", 1);
        CloseAllMenus();
        for (int i = 0; i < TutorialScreens.Length; i++) {
            TutorialScreens[i].SetActive(false);
        }
        // Disabled so Update does not poll input until OpenGarageIE turns it on; CloseGarage turns
        // it off again.
        enabled = false;
    }

    private void Start () {
        CP.color = Color.white;
        CP.Show(CP.color);
        // Starting spot for the picker; the color modes later set its anchoredPosition instead.
        CP.GetComponent<RectTransform>().position = new Vector3(-500, -159.18f, 0);
    }

    void Update () {
        if (Input.GetMouseButtonDown (0)) {
            // Mouse y is measured from the bottom, so only presses in the upper half of the screen
            // count; Screen.height / 2 uses integer division.
            if (Input.mousePosition.y > (Screen.height / 2)) {
                MouseDown = true;
            }
        }
        if (Input.GetMouseButtonUp (0)) {
            MouseDown = false;
            // The spray sound plays on release only if OnColorChange saw a change during this
            // press.
            if (ColorHasChanged) {
                ColorHasChanged = false;
                SM.Play_Spray();
            }
        }
    }

    public void CloseAllMenus () {
        DoNotOwnItemMenu.SetActive (false);
        BuyMenu.SetActive (false);
        NotEnoughGoldMenu.SetActive (false);
    }

    private void StartGarageTutorial () {
        GarageTutorial_index = 0;
        GarageTutorial = true;
        for (int i = 0; i < TutorialScreens.Length; i++) {
            TutorialScreens[i].SetActive(false);
        }
        // TutorialScreens must hold at least one element here.
        TutorialScreens[0].SetActive(true);
        PlayButton.SetActive(false);
        FinishTutorialFirst.SetActive(true);
    }

    public void NextTutorial () {
        for (int i = 0; i < TutorialScreens.Length; i++) {
            TutorialScreens[i].SetActive(false);
        }
        // Moving past the last screen ends the tutorial and brings back the play button.
        GarageTutorial_index++;
        if (GarageTutorial_index >= TutorialScreens.Length) {
            GarageTutorial = false;
            PlayButton.SetActive(true);
            FinishTutorialFirst.SetActive(false);
        }
        else {
            TutorialScreens[GarageTutorial_index].SetActive(true);
            // Steps 1, 4 and 6 open car, body-color and wheel selection so the screen matches the
            // step; SwitchCurrentEdit ignores these while the shown car is not owned.
            if (GarageTutorial_index == 1) {
                Open_CarSelect();
            }
            if (GarageTutorial_index == 4) {
                Open_CarColorSelect();
            }
            if (GarageTutorial_index == 6) {
                Open_WheelSelect();
            }
        }
    }

    public void StartGame () {
        // An open BuyMenu means the shown car or item has not been bought, so play is refused with
        // the not-owned message.
        if (BuyMenu.activeSelf) {
            DoNotOwnItemMenu.SetActive(true);
        }
        else {
            PM.ShowLevelSelection();
            GarageUI.SetActive(false);
        }
    }

    public void Open_CarSelect () {
        SwitchCurrentEdit(CurrentlyEditing.Car);
    }

    public void Open_CarColorSelect () {
        SwitchCurrentEdit(CurrentlyEditing.Body);
    }

    public void Open_WheelSelect () {
        SwitchCurrentEdit(CurrentlyEditing.Wheels);
    }

    public void Open_WheelColorSelect () {
        SwitchCurrentEdit(CurrentlyEditing.WheelColor);
    }

    public void Open_WindowSelect () {
        SwitchCurrentEdit(CurrentlyEditing.Glass);
    }

    public void OpenGarage () {
        StartCoroutine(OpenGarageIE());
    }

    IEnumerator OpenGarageIE () {
        // The setup below waits for the fade-in, so the car spawn and the level reset happen
        // behind it.
        ScreenFader Sf = FindObjectOfType<ScreenFader>();
        Sf.StartFadeIn();
        while (!Sf.FadingInDone) {
            yield return null;
        }

        GM = FindObjectOfType<PE_GameManager>();
        PM = FindObjectOfType<PE_ParkingManager>();
        SM = FindObjectOfType<PE_SoundManager>();
        // SwitchCar steps from CarIndex, so it starts from 0 to land on the saved car.
        CarIndex = 0;
        // The saved value is added as an offset, so a value past either end snaps to the first or
        // last slot instead of wrapping by modulo: with three cars, a saved 5 gives 0.
        SwitchCar(PlayerPrefs.GetInt("SelectedCar"));
        enabled = true;
        GM.SetCameraMode(PE_GameManager.CameraMode.Orbit, OrbitTarget.gameObject);
        UpdateGold();
        GarageUI.SetActive(true);

        // CurrentLevel is one-based; the level being left is reset and the player's spawned car
        // removed, but only when that level exists in Levels.
        if (PM.CurrentLevel - 1 < PM.Levels.Length) {
            PM.Levels[PM.CurrentLevel - 1].ResetLevel();
            if (PM.PlayerCar != null) {
                Destroy(PM.PlayerCar.gameObject);
            }
        }

        // The flag is saved before the tutorial runs, so it starts only on the first garage visit,
        // even if the player never finishes it.
        if (PlayerPrefs.GetInt("Game_GarageTutorial") == 0) {
            PlayerPrefs.SetInt("Game_GarageTutorial", 1);
            StartGarageTutorial();
        }

        Sf.StartFadeOut();
    }

    public void CloseGarage () {
        if (CurrentCar != null) {
            Destroy(CurrentCar.gameObject);
        }
        enabled = false;
        // Returns the mode to Car when the shown car is owned; otherwise SwitchCurrentEdit returns
        // early and the previous mode stays.
        SwitchCurrentEdit(CurrentlyEditing.Car);
        GarageUI.SetActive(false);
    }

    /// <summary>
    /// index is a step, not an absolute slot. With 3 cars, slot 2 plus 1 is 3, which wraps to 0,
    /// and slot 0 minus 1 is -1, which wraps to 2.
    /// </summary>
    public void SwitchCar (int index) {
        if (CurrentCar != null) {
            Destroy (CurrentCar.gameObject);
        }
        CarIndex += index;
        if (CarIndex < 0) {
            CarIndex = Cars.Length - 1;
        }
        if (CarIndex >= Cars.Length) {
            CarIndex = 0;
        }
        PlayerPrefs.SetInt("SelectedCar", CarIndex);
        // The prefab is loaded from a Resources folder by the name of the Cars entry, so each
        // entry's name must match a prefab there; Cars itself supplies only names and the count.
        GameObject GO = Instantiate(Resources.Load(Cars[CarIndex].name, typeof(GameObject))) as GameObject;
        CurrentCar = GO.GetComponent<PE_Car>();
        GO.transform.position = OrbitTarget.position;
        GoldCostTopMenu.text = CurrentCar.CarPrice.ToString();
        GoldCostCenterMenu.text = CurrentCar.CarPrice.ToString();
        CurrentPrice = CurrentCar.CarPrice;

        // Ownership keys are one-based: slot 0 reads Game_CarOwned_1, which Awake always sets.
        if (PlayerPrefs.GetInt("Game_CarOwned_" + (CarIndex + 1)) == 1) {
            CloseAllMenus();
        }
        else {
            BuyMenu.SetActive(true);
        }
    }

    /// <summary>
    /// Drops unbought previews, then re-enters the current mode so the picker color and the price
    /// match the restored car.
    /// </summary>
    public void ResetCar () {
        if (CurrentCar != null) {
            CurrentCar.ResetCustomizations();
        }
        SwitchCurrentEdit(CurrentEdit);
        SM.Play_Equip();
        SM.Play_Spray();
    }

    public void SwitchCurrentEdit (CurrentlyEditing CE) {
        // Nothing changes while the shown car is unowned, which keeps customization locked until
        // the car is bought.
        if (PlayerPrefs.GetInt("Game_CarOwned_" + (CarIndex + 1)) == 0) {
            return;
        }
        if (CurrentCar != null) {
            // Any unbought preview from the previous mode is discarded before the new mode starts.
            CurrentCar.ResetCustomizations();
        }
        CurrentEdit = CE;
        if (CurrentCar == null) {
            return;
        }
        if (CE == CurrentlyEditing.Car) {
            OrbitCam.target = CurrentCar.transform;
            OrbitCam.distance = BodyCamSettings.x;
            OrbitCam.HorizontalMinLimit = BodyCamSettings.y;
            OrbitCam.HorizontalMaxLimit = BodyCamSettings.z;
            OrbitCam.Reset();
            CP.gameObject.SetActive(false);
            SelectionButtons.SetActive(true);
            CloseAllMenus();
            GoldCostTopMenu.text = CurrentCar.CarPrice.ToString();
            GoldCostCenterMenu.text = CurrentCar.CarPrice.ToString();
            CurrentPrice = CurrentCar.CarPrice;
        }
        if (CE == CurrentlyEditing.Body) {
            OrbitCam.target = CurrentCar.transform;
            OrbitCam.distance = BodyCamSettings.x;
            OrbitCam.HorizontalMinLimit = BodyCamSettings.y;
            OrbitCam.HorizontalMaxLimit = BodyCamSettings.z;
            OrbitCam.Reset();
            CP.gameObject.SetActive(true);
            // The picker starts from the car's current body color, stored as a six-digit hex
            // string.
            CP.color = HexToColor(CurrentCar.ID_Body);
            CP.Show(CP.color);
            CP.GetComponent<RectTransform>().anchoredPosition = new Vector3(143, -125, 0);
            SelectionButtons.SetActive(false);
            CloseAllMenus();
            GoldCostTopMenu.text = Price_Paint.ToString();
            GoldCostCenterMenu.text = Price_Paint.ToString();
            CurrentPrice = Price_Paint;
        }
        if (CE == CurrentlyEditing.Glass) {
            OrbitCam.target = CurrentCar.transform;
            OrbitCam.distance = BodyCamSettings.x;
            OrbitCam.HorizontalMinLimit = BodyCamSettings.y;
            OrbitCam.HorizontalMaxLimit = BodyCamSettings.z;
            OrbitCam.Reset();
            CP.gameObject.SetActive(true);
            CP.color = HexToColor(CurrentCar.ID_Glass);
            CP.Show(CP.color);
            CP.GetComponent<RectTransform>().anchoredPosition = new Vector3(143, -125, 0);
            SelectionButtons.SetActive(false);
            CloseAllMenus();
            GoldCostTopMenu.text = Price_Window.ToString();
            GoldCostCenterMenu.text = Price_Window.ToString();
            CurrentPrice = Price_Window;
        }
        // Decals leaves CurrentPrice unchanged, so Buy in this mode charges whatever the previous
        // mode set.
        if (CE == CurrentlyEditing.Decals) {
            OrbitCam.target = CurrentCar.transform;
            OrbitCam.distance = BodyCamSettings.x;
            OrbitCam.HorizontalMinLimit = BodyCamSettings.y;
            OrbitCam.HorizontalMaxLimit = BodyCamSettings.z;
            OrbitCam.Reset();
            CP.gameObject.SetActive(false);
            SelectionButtons.SetActive(true);
            CloseAllMenus();
        }
        if (CE == CurrentlyEditing.Wheels) {
            // Wheel modes frame the front-left wheel with WheelCamSettings instead of the whole
            // car.
            OrbitCam.target = CurrentCar.Wheel_FL.transform;
            OrbitCam.distance = WheelCamSettings.x;
            OrbitCam.HorizontalMinLimit = WheelCamSettings.y;
            OrbitCam.HorizontalMaxLimit = WheelCamSettings.z;
            OrbitCam.Reset();
            CP.gameObject.SetActive(false);
            SelectionButtons.SetActive(true);
            CloseAllMenus();
            GoldCostTopMenu.text = Price_Wheel.ToString();
            GoldCostCenterMenu.text = Price_Wheel.ToString();
            CurrentPrice = Price_Wheel;
        }
        if (CE == CurrentlyEditing.WheelColor) {
            OrbitCam.target = CurrentCar.Wheel_FL.transform;
            OrbitCam.distance = WheelCamSettings.x;
            OrbitCam.HorizontalMinLimit = WheelCamSettings.y;
            OrbitCam.HorizontalMaxLimit = WheelCamSettings.z;
            OrbitCam.Reset();
            CP.gameObject.SetActive(true);
            CP.color = HexToColor(CurrentCar.ID_WheelColor);
            CP.Show(CP.color);
            CP.GetComponent<RectTransform>().anchoredPosition = new Vector3(143, -125, 0);
            SelectionButtons.SetActive(false);
            CloseAllMenus();
            GoldCostTopMenu.text = Price_WheelColor.ToString();
            GoldCostCenterMenu.text = Price_WheelColor.ToString();
            CurrentPrice = Price_WheelColor;
        }
    }

    /// <summary>
    /// index is the step to move by: in Car mode it goes to SwitchCar, in Wheels mode it cycles the
    /// car's wheel set, and the other modes only play the sound.
    /// </summary>
    public void Selecting (int index) {
        SM.Play_Equip();
        if (CurrentEdit == CurrentlyEditing.Car) {
            SwitchCar(index);
        }
        if (CurrentCar == null) {
            return;
        }
        if (CurrentEdit == CurrentlyEditing.Wheels) {
            // Wraps within the front-left wheel's options: with 4 sets, 3 + 1 gives 0 and 0 - 1
            // gives 3.
            CurrentCar.ID_Wheels += index;
            if (CurrentCar.ID_Wheels < 0) {
                CurrentCar.ID_Wheels = CurrentCar.Wheel_FL.Wheels.Length - 1;
            }
            if (CurrentCar.ID_Wheels >= CurrentCar.Wheel_FL.Wheels.Length) {
                CurrentCar.ID_Wheels = 0;
            }
            CurrentCar.CustomizeCar();

            // Wheel ownership is kept per wheel ID across all cars. An owned set is saved for this
            // car at once, and an unowned one stays as a preview behind BuyMenu.
            if (PlayerPrefs.GetInt("Game_WheelOwned_" + CurrentCar.ID_Wheels) == 1) {
                CloseAllMenus();
                PlayerPrefs.SetInt("Car_" + CurrentCar.CarID + "_Wheels", CurrentCar.ID_Wheels);
            }
            else {
                BuyMenu.SetActive(true);
            }
        }
    }

    public void BuyWithRewardVideo () {
        // Stores a marker under Game_RewardVideoInfo before showing the ad, so whatever handles
        // the ad result can tell it came from the garage.
        PlayerPrefs.SetString("Game_RewardVideoInfo", "GarageBuy");
        VideoAdHandler.instance.ShowAdvertisement();
    }

    /// <summary>
    /// RewardVideo skips both the gold check and the deduction, and gold is taken before the
    /// CurrentCar null check. Each mode saves its result under a per-car key built from CarID, with
    /// colors stored as six-digit hex strings.
    /// </summary>
    public void Buy (bool RewardVideo = false) {
        if (GM.Gold >= CurrentPrice || RewardVideo) {
            SM.Play_Buy();
            if (!RewardVideo) {
                GM.AddGold(-CurrentPrice);
            }
            if (CurrentCar == null) {
                return;
            }
            Debug.Log("Bought: " + CurrentEdit + " Car_" + CurrentCar.CarID + "_Body");
            if (CurrentEdit == CurrentlyEditing.Car) {
                PlayerPrefs.SetInt("Game_CarOwned_" + CurrentCar.CarID, 1);
            }
            if (CurrentEdit == CurrentlyEditing.Body) {
                PlayerPrefs.SetString("Car_" + CurrentCar.CarID + "_Body", ColorToHex(CP.color));
            }
            if (CurrentEdit == CurrentlyEditing.Glass) {
                PlayerPrefs.SetString("Car_" + CurrentCar.CarID + "_Glass", ColorToHex(CP.color));
            }
            if (CurrentEdit == CurrentlyEditing.Wheels) {
                PlayerPrefs.SetInt("Car_" + CurrentCar.CarID + "_Wheels", CurrentCar.ID_Wheels);
                PlayerPrefs.SetInt("Game_WheelOwned_" + CurrentCar.ID_Wheels, 1);
            }
            if (CurrentEdit == CurrentlyEditing.WheelColor) {
                PlayerPrefs.SetString("Car_" + CurrentCar.CarID + "_WheelColor", ColorToHex(CP.color));
            }
            if (CurrentEdit == CurrentlyEditing.Decals) {
                PlayerPrefs.SetInt("Car_" + CurrentCar.CarID + "_Decals", CurrentCar.ID_Decals);
            }
            CloseAllMenus();
            UpdateGold();
        }
        else if (GM.Gold < CurrentPrice && !RewardVideo) {
            Debug.Log("Not enough Gold!");
            CloseAllMenus();
            NotEnoughGoldMenu.SetActive(true);
        }
    }

    /// <summary>
    /// Called on each picker update. In a color mode it writes the picker color to the car as a
    /// preview and opens BuyMenu, since every color change has to be paid for.
    /// </summary>
    public void OnColorChange () {
        if (CurrentCar == null) {
            return;
        }
        if (CurrentEdit == CurrentlyEditing.Body) {
            CurrentCar.ID_Body = ColorToHex(CP.color);
            CurrentCar.CustomizeCar();
            CloseAllMenus();
            BuyMenu.SetActive(true);
        }
        if (CurrentEdit == CurrentlyEditing.Glass) {
            CurrentCar.ID_Glass = ColorToHex(CP.color);
            CurrentCar.CustomizeCar();
            CloseAllMenus();
            BuyMenu.SetActive(true);
        }
        if (CurrentEdit == CurrentlyEditing.WheelColor) {
            CurrentCar.ID_WheelColor = ColorToHex(CP.color);
            CurrentCar.CustomizeCar();
            CloseAllMenus();
            BuyMenu.SetActive(true);
        }
        // Only changes made during a press that began in the upper half of the screen count toward
        // the spray sound.
        if (MouseDown) {
            ColorHasChanged = true;
        }
    }

    /// <summary>
    /// Color converts implicitly to Color32 with channels from 0 to 255, and alpha is dropped; for
    /// example, r 255, g 128, b 0 gives FF8000.
    /// </summary>
    public static string ColorToHex (Color32 color) {
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }

    /// <summary>
    /// Reads the first six characters as three hex bytes and sets alpha to 255. A shorter string
    /// makes Substring throw, and a non-hex pair makes byte.Parse throw.
    /// </summary>
    public static Color HexToColor (string hex) {
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        return new Color32(r, g, b, 255);
    }

    public void UpdateGold () {
        GoldAmount.text = GM.Gold.ToString();
    }

    public void CloseMenu (GameObject GO) {
        GO.SetActive(false);
    }

    public void OpenMenu (GameObject GO) {
        GO.SetActive(true);
    }
}
