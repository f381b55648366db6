/*
 * Keeps a car's look: three colours applied to per-car materials, and which of each wheel's models
 * is shown. The values are read from PlayerPrefs under keys built from the CarID, falling back to
 * the values the car had at Awake. Awake copies the materials and captures those fallbacks before
 * anything reads prefs. ResetCustomizations reloads the saved look, and CustomizeCar applies the
 * current IDs.
 */
using UnityEngine;

public class PE_Car : MonoBehaviour {

    public int CarID, CarPrice;
    public RCC_CarController CarController;
    public GameObject Trailer, TrailerRamp;
    public PE_Wheel Wheel_FL, Wheel_FR, Wheel_RL, Wheel_RR;
    public Material BodyMaterial, GlassMaterial, WheelMaterial;
    // Colours are RRGGBB, as PE_Garage saves them.
    public string ID_Body = "FFFFFF", ID_Glass = "000000", ID_WheelColor = "333333";
    public int ID_Wheels, ID_Decals;

    private string Default_Body, Default_Glass, Default_WheelColor;
    private int Default_Wheels, Default_Decals;

    /// <summary>
    /// Each car gets its own materials, and the car's own look is kept for what was never bought.
    /// </summary>
    void Awake () {
        // Without these copies, cars built from one shared material would recolour each other.
        BodyMaterial = new Material(BodyMaterial);
        GlassMaterial = new Material(GlassMaterial);
        WheelMaterial = new Material(WheelMaterial);
        Default_Body = ID_Body;
        Default_Glass = ID_Glass;
        Default_WheelColor = ID_WheelColor;
        Default_Wheels = ID_Wheels;
        Default_Decals = ID_Decals;
        ResetCustomizations();
    }

    public void ResetCustomizations () {
        // Keys look like Car_2_Body, and a key that was never saved gives the fallback.
        ID_Body = PlayerPrefs.GetString("Car_" + CarID + "_Body", Default_Body);
        ID_Glass = PlayerPrefs.GetString("Car_" + CarID + "_Glass", Default_Glass);
        ID_WheelColor = PlayerPrefs.GetString("Car_" + CarID + "_WheelColor", Default_WheelColor);
        ID_Wheels = PlayerPrefs.GetInt("Car_" + CarID + "_Wheels", Default_Wheels);
        ID_Decals = PlayerPrefs.GetInt("Car_" + CarID + "_Decals", Default_Decals);
        CustomizeCar();
    }

    public void CustomizeCar () {
        BodyMaterial.color = PE_Garage.HexToColor(ID_Body);
        GlassMaterial.color = PE_Garage.HexToColor(ID_Glass);
        WheelMaterial.color = PE_Garage.HexToColor(ID_WheelColor);
        foreach (PE_Wheel W in new PE_Wheel[] { Wheel_FL, Wheel_FR, Wheel_RL, Wheel_RR }) {
            for (int i = 0; i < W.Wheels.Length; i++) {
                // Only the model at ID_Wheels is shown; for example, 1 shows the second. An ID
                // outside the array hides them all.
                W.Wheels[i].SetActive(i == ID_Wheels);
            }
        }
    }
}
