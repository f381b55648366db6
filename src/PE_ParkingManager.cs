/*
 * Starts levels. Awake finds the game manager, sound manager and garage in the scene and makes
 * sure level 1 is unlocked. StartLevel copies the selected car's prefab to the level's Spawn,
 * starts its engine, points the camera at it and hands over to the level.
 */
using UnityEngine;

public class PE_ParkingManager : MonoBehaviour {

    public PE_Level[] Levels;
    // 1-based: level N is Levels[N - 1].
    public int CurrentLevel = 1;
    public GameObject LevelSelection, LevelFinished, GameFinished, ParkingTimer, ShowGoldAmount;
    public PE_GoldCoin[] GoldCoins;
    [HideInInspector]
    public PE_Car PlayerCar;
    [HideInInspector]
    public PE_SoundManager SM;

    private PE_GameManager GM;
    private PE_Garage Garage;

    void Awake () {
        GM = FindObjectOfType<PE_GameManager>();
        SM = FindObjectOfType<PE_SoundManager>();
        Garage = FindObjectOfType<PE_Garage>();
        // An unset key reads as 0, so a fresh save unlocks level 1.
        if (PlayerPrefs.GetInt("Game_LevelsUnlocked") == 0) {
            PlayerPrefs.SetInt("Game_LevelsUnlocked", 1);
        }
    }

    public void ShowLevelSelection () {
        LevelSelection.SetActive(true);
    }

    public void ShowLevelFinished () {
        LevelFinished.SetActive(true);
    }

    public void ShowGameFinished () {
        GameFinished.SetActive(true);
    }

    /// <summary>
    /// The level selection's buttons: a locked level doesn't start. The selected car is spawned
    /// with its saved look at the level's Spawn.
    /// </summary>
    public void StartLevel (int level) {
        // For example, with only level 1 unlocked, StartLevel(2) just logs and returns.
        if (level > PlayerPrefs.GetInt("Game_LevelsUnlocked")) {
            Debug.Log("Level " + level + " is locked");
            return;
        }
        CurrentLevel = level;
        LevelSelection.SetActive(false);
        Garage.CloseGarage();
        PE_Level L = Levels[level - 1];
        // An unset SelectedCar reads as 0, which picks the first car, and its prefab is found by
        // the car's name.
        GameObject GO = Instantiate(Resources.Load(Garage.Cars[PlayerPrefs.GetInt("SelectedCar")].name, typeof(GameObject))) as GameObject;
        GO.transform.position = L.Spawn.transform.position;
        PlayerCar = GO.GetComponent<PE_Car>();
        PlayerCar.CarController.StartEngine();
        GM.SetCameraMode(PE_GameManager.CameraMode.Follow, GO);
        L.StartLevel();
    }
}
