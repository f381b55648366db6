using UnityEngine;

public class VideoAdHandler : MonoBehaviour {

    public static VideoAdHandler instance;

    void Awake () {
        instance = this;
    }

    public void ShowAdvertisement () {
        AdNetwork.Show("rewardedVideo", HandleShowResult);
    }

    /// <summary>
    /// Only a video watched to the end gives the reward that "Game_RewardVideoInfo" names.
    /// </summary>
    void HandleShowResult (bool finished) {
        if (finished && PlayerPrefs.GetString("Game_RewardVideoInfo") == "GarageBuy") {
            FindObjectOfType<PE_Garage>().Buy(true);
        }
        PlayerPrefs.SetString("Game_RewardVideoInfo", "");
    }
}
