using UnityEngine;
using UnityEngine.UI;

public class PE_GameManager : MonoBehaviour {

    public enum CameraMode
    {
        Follow,
        Orbit
    }

    public bool ShowAdBeforeFinishScreen = true;
    public RCC_CameraOrbit OrbitCam;
    public Vector3 FollowOffset = new Vector3(0, 3, -6);
    [HideInInspector]
    public CameraMode Mode;
    [HideInInspector]
    public Transform CameraTarget;

    public int Gold {
        get { return PlayerPrefs.GetInt("Game_Gold"); }
    }

    void Start () {
        FindObjectOfType<PE_Garage>().OpenGarage();
    }

    void Update () {
        if (Mode == CameraMode.Follow && CameraTarget != null) {
            OrbitCam.transform.position = CameraTarget.position + FollowOffset;
        }
    }

    /// <summary>
    /// A negative amount takes gold. The finish screen's gold text follows while it is shown.
    /// </summary>
    public void AddGold (int amount) {
        PlayerPrefs.SetInt("Game_Gold", Gold + amount);
        GameObject GO = GameObject.Find("GoldAmountTxt");
        if (GO != null) {
            GO.GetComponent<Text>().text = Gold.ToString();
        }
    }

    /// <summary>
    /// One camera: orbiting the target in the garage, following it on a level.
    /// </summary>
    public void SetCameraMode (CameraMode mode, GameObject target) {
        Mode = mode;
        CameraTarget = target.transform;
        OrbitCam.enabled = mode == CameraMode.Orbit;
        if (mode == CameraMode.Orbit) {
            OrbitCam.target = CameraTarget;
            OrbitCam.Reset();
        }
    }
}
