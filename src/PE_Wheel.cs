using UnityEngine;

public class PE_Wheel : MonoBehaviour {

    // The wheel models to choose from; PE_Car shows the one at ID_Wheels.
    public GameObject[] Wheels;
}
