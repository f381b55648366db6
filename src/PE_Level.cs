/*
 * Controls one level's lifecycle. Start collects the child level events, and TurnOff links them to
 * this level, runs their Setup and hides everything. StartLevel shows the spawn event and its next
 * spot and, if a StartCar is set, hands the engine and the follow camera to it. FinishLevel
 * updates the rating and unlock counters in PlayerPrefs, shows the finish or game-finished screen
 * and starts the coin animation, optionally behind a fade and an ad. ResetLevel resets the events
 * and hides the level again.
 */
using System.Collections;
using UnityEngine;

public class PE_Level : MonoBehaviour {

    [TooltipAttribute("Leave empty to start with the player chosen car.")]
    public PE_Car StartCar;
    public PE_LevelEvent Spawn;
    [HideInInspector]
    public PE_LevelEvent[] LevelEvents;
    [HideInInspector]
    public PE_GameManager GM;
    [HideInInspector]
    public PE_ParkingManager PM;
    [HideInInspector]
    public Transform CurrentlevelTarget;
    [HideInInspector]
    public GameObject TempCarInTrailer;
    [HideInInspector]
    public BoxCollider[] TrailerColliders;

    public void Start () {
        GM = FindObjectOfType<PE_GameManager>();
        PM = FindObjectOfType<PE_ParkingManager>();
        // Passing true also finds events that are currently inactive.
        LevelEvents = GetComponentsInChildren<PE_LevelEvent>(true);
        TurnOff();
    }

    public void StartLevel () {
        PM.ParkingTimer.SetActive(false);
        gameObject.SetActive(true);
        Spawn.gameObject.SetActive(true);
        Spawn.NextSpot.gameObject.SetActive(true);
        CurrentlevelTarget = Spawn.NextSpot.transform;

        if (StartCar != null) {
            PM.PlayerCar.CarController.killEngine();
            StartCar.CarController.StartEngine();
            if (StartCar.Trailer != null) {
                StartCar.TrailerRamp.SetActive(false);
            }
            GM.SetCameraMode(PE_GameManager.CameraMode.Follow, StartCar.gameObject);
        }

        // Only colliders tagged TrailerColliders are re-enabled.
        if (TrailerColliders != null && TrailerColliders.Length > 0) {
            for (int i = 0; i < TrailerColliders.Length; i++) {
                if (TrailerColliders[i].CompareTag("TrailerColliders")) {
                    TrailerColliders[i].enabled = true;
                }
            }
        }
    }

    public void FinishLevel () {
        if (GM.ShowAdBeforeFinishScreen) {
            StartCoroutine(FinishLevelIE());
        }
        else {
            FinishLevelCode();
        }
    }

    IEnumerator FinishLevelIE () {
        ScreenFader Sf = FindObjectOfType<ScreenFader>();
        Sf.StartFadeIn();
        while (!Sf.FadingInDone) {
            yield return null;
        }
        // The ad is skipped after the first level.
        if (PM.CurrentLevel > 1) {
            Sf.ShowAdvertisement();
        }
        FinishLevelCode();
        Sf.StartFadeOut();
    }

    void FinishLevelCode () {
        // Every third finish shows the rating prompt: the counter goes 1, 2, 3, and at 3 it shows
        // the prompt and resets to 0.
        PlayerPrefs.SetInt("RateGameCounter", PlayerPrefs.GetInt("RateGameCounter") + 1);
        if (PlayerPrefs.GetInt("RateGameCounter") > 2) {
            PlayerPrefs.SetInt("RateGameCounter", 0);
            WelbeVel.Common.Singleton<WelbeVel.Rateme.RatemeHandler>.Instance.ShowNow();
        }
        // Unlocking happens only when the finished level is at or beyond the unlocked count, so
        // replaying an earlier level unlocks nothing.
        if (PM.CurrentLevel >= PlayerPrefs.GetInt ("Game_LevelsUnlocked")) {
            PlayerPrefs.SetInt ("Game_LevelsUnlocked", PlayerPrefs.GetInt ("Game_LevelsUnlocked") + 1);
        }
        // CurrentLevel is one-based, so finishing the last entry of Levels shows the game-finished
        // screen instead.
        if (PM.CurrentLevel < PM.Levels.Length) {
            PM.SM.Play_Finish();
            PM.ShowLevelFinished();
        }
        else {
            PM.SM.Play_GameFinish();
            PM.ShowGameFinished();
            if (GoogleAnalyticsV4.instance != null) {
                GoogleAnalyticsV4.instance.LogEvent("Levels", "GameFinished", "Level amount: " + (PM.Levels.Length), 1);
            }
        }

        PM.ShowGoldAmount.SetActive(true);
        //  Show gold effect on the finish screen
        int amount = Random.Range(10, PM.GoldCoins.Length);
        for (int i = 0; i < amount; i++) {
            // Start Coin Animation
            PM.GoldCoins[i].StartCoinEffect(PM.ShowGoldAmount.transform.position);
        }
        GameObject GO = GameObject.Find("GoldAmountTxt");
        if (GO != null) {
            // Shows the total before the coins land, because their gold is added as each one
            // arrives.
            GO.GetComponent<UnityEngine.UI.Text>().text = GM.Gold.ToString();
        }
        if (GoogleAnalyticsV4.instance != null) {
            GoogleAnalyticsV4.instance.LogEvent("Levels", "Finished", PM.CurrentLevel.ToString(), 1);
        }
    }

    public void ResetLevel () {
        for (int i = 0; i < LevelEvents.Length; i++) {
            LevelEvents[i].ResetLevelEvent();
        }
        TurnOff();
    }

    /// <summary>
    /// Leaves every event inactive and bound to this level, and Setup runs again on each reset.
    /// </summary>
    void TurnOff () {
        for (int i = 0; i < LevelEvents.Length; i++) {
            LevelEvents[i].gameObject.SetActive(false);
            LevelEvents[i].Level = this;
            LevelEvents[i].Setup();
        }
        gameObject.SetActive(false);
    }
}
