using UnityEngine;

public class PE_LevelEvent : MonoBehaviour {

    // The spot shown once this one is reached; none on the last spot of the level.
    public PE_LevelEvent NextSpot;
    [HideInInspector]
    public PE_Level Level;
    [HideInInspector]
    public bool Reached;

    public void Setup () {
        Reached = false;
    }

    public void ResetLevelEvent () {
        Reached = false;
    }

    void OnTriggerEnter (Collider other) {
        if (Reached || other == null || other.GetComponent<PE_Car>() == null) {
            return;
        }
        Reached = true;
        if (NextSpot != null) {
            NextSpot.gameObject.SetActive(true);
            Level.CurrentlevelTarget = NextSpot.transform;
        }
        else {
            Level.FinishLevel();
        }
    }
}
