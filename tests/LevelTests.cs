/*
 * Each test starts levels through the parking manager, enters spot triggers with
 * Engine.TriggerEnter and advances frames. It then checks the spawned car, the camera, progress
 * saved in PlayerPrefs, and the log lines for sounds, ads, analytics and rating prompts.
 */
using UnityEngine;
using Xunit;

public class LevelTests : GameTest {

    [Fact]
    public void StartLevelSpawnsTheSelectedCarWithItsSavedLook () {
        // A body saved as "00FF00" spawns as pure green.
        PlayerPrefs.SetString("Car_1_Body", "00FF00");
        PM.StartLevel(1);
        // Levels is zero-based, so level 1 is at index 0.
        PE_Level level = PM.Levels[0];
        Assert.Equal(new Color(0, 1, 0), PM.PlayerCar.BodyMaterial.color);
        Assert.Equal(Find("L1_Spawn").transform.position, PM.PlayerCar.transform.position);
        Assert.True(PM.PlayerCar.CarController.engineRunning);
        Assert.True(GM.CameraTarget == PM.PlayerCar.transform && GM.Mode == PE_GameManager.CameraMode.Follow);
        Assert.True(Garage.CurrentCar == null && !Shown("GarageUI"));
        // Only the first spot is shown at the start.
        Assert.True(Shown("L1_Spawn") && Shown("L1_Spot1") && !Shown("L1_Spot2"));
        Assert.Same(Find("L1_Spot1").transform, level.CurrentlevelTarget);
    }

    [Fact]
    public void ALockedLevelDoesNotStart () {
        // Game_LevelsUnlocked is not raised here, so level 2 stays hidden and the garage stays
        // open.
        PM.StartLevel(2);
        Assert.False(Shown("Level2"));
        Assert.True(PM.PlayerCar == null && Shown("GarageUI"));
    }

    [Fact]
    public void AStartCarLevelHandsTheEngineAndTheCameraOver () {
        PlayerPrefs.SetInt("Game_LevelsUnlocked", 2);
        PM.StartLevel(2);
        PE_Car startCar = PM.Levels[1].StartCar;
        // In a start-car level the start car runs and takes the camera, while the player car's
        // engine is off.
        Assert.True(!PM.PlayerCar.CarController.engineRunning && startCar.CarController.engineRunning && !Shown("TrailerRamp"));
        Assert.Same(startCar.transform, GM.CameraTarget);
    }

    [Fact]
    public void EachSpotShowsTheNextAndTheLastFinishes () {
        PM.StartLevel(1);
        GameObject car = PM.PlayerCar.gameObject;
        // Entering the still hidden second spot first does not finish the level, because the
        // finish sound is counted only once after the real order.
        Engine.TriggerEnter(Find("L1_Spot2"), car);
        Engine.TriggerEnter(Find("L1_Spot1"), car);
        Assert.True(Shown("L1_Spot2"));
        Assert.Same(Find("L1_Spot2").transform, PM.Levels[0].CurrentlevelTarget);
        Engine.TriggerEnter(Find("L1_Spot2"), car);
        Engine.Frames(15);
        Assert.True(Shown("LevelFinished") && Count("Sound: Finish") == 1);
    }

    [Fact]
    public void FinishUnlocksTheNextLevelShowsNoAdAndCountsTheRating () {
        PlayerPrefs.SetInt("RateGameCounter", 1);
        Play(1, "L1_Spot1", "L1_Spot2");
        Assert.Equal(2, PlayerPrefs.GetInt("Game_LevelsUnlocked"));
        // The "Rating prompt" count also matches "Rating prompt shown" lines, so this checks that
        // neither an ad nor a prompt appeared.
        Assert.Equal(0, Count("Ad shown") + Count("Rating prompt"));
        Assert.Equal(1, Count("Analytics: Levels / Finished / 1 / 1"));
        Garage.OpenGarage();
        Engine.Frames(30);
        Play(1, "L1_Spot1", "L1_Spot2");
        // Replaying level 1 does not raise the unlock past 2. With the counter at 1, the prompt
        // shows and the counter resets to 0.
        Assert.Equal(2, PlayerPrefs.GetInt("Game_LevelsUnlocked"));
        Assert.True(Count("Rating prompt shown") == 1 && PlayerPrefs.GetInt("RateGameCounter") == 0);
    }

    [Fact]
    public void TheLastLevelShowsTheAdAndTheGameFinishedScreen () {
        PlayerPrefs.SetInt("Game_LevelsUnlocked", 2);
        Play(2, "L2_Spot1");
        // Level 2 is the last level, so the game-finished screen replaces the level-finished one.
        Assert.True(Shown("GameFinished") && !Shown("LevelFinished"));
        Assert.True(Count("Ad shown") == 1 && Count("Sound: GameFinish") == 1);
        Assert.Equal(1, Count("Analytics: Levels / GameFinished / Level amount: 2"));
    }

    [Fact]
    public void GoldCoinsFlyInAndAdd25Each () {
        Play(1, "L1_Spot1", "L1_Spot2");
        Engine.Frames(400);
        // At 25 gold a coin, 250 or 275 means 10 or 11 coins arrived within 400 frames.
        Assert.True(GM.Gold == 250 || GM.Gold == 275, GM.Gold.ToString());
        Assert.Equal(GM.Gold.ToString(), Find("GoldAmountTxt").GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void OpeningTheGarageResetsTheLevelAndRemovesThePlayerCar () {
        Play(1, "L1_Spot1");
        Garage.OpenGarage();
        Engine.Frames(30);
        // Opening the garage mid-level hides the level, deactivates its spots and clears Reached.
        Assert.False(Shown("Level1") || Find("L1_Spot1").activeSelf || Find("L1_Spot1").GetComponent<PE_LevelEvent>().Reached);
        Assert.True(PM.PlayerCar == null && Garage.CurrentCar.CarID == 1);
    }
}
