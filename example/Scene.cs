/*
 * Builds the game's scene in code and wires each script's fields the way the editor would, then
 * lets Engine.Load send Awake once everything is linked. The order is fixed. Engine.Clear first
 * wipes objects, prefabs and saved prefs. The garage's cars are built and then moved out of the
 * scene into Resources, where a level start later copies them. The parking manager's panels, coins
 * and levels come last. Find resolves the names that the console commands use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using uCPf;

// The scene that the game's Unity scene holds, built in code and loaded: the start and the tests run
// this same scene. Object names are the ones the start's commands take.
public static class Scene {

    public static void Build () {
        // This also empties PlayerPrefs, so each build starts with every saved value gone, gold
        // included.
        Engine.Clear();
        GameObject gmGO = Make("GameManager", null, typeof(PE_GameManager), typeof(AudioSource), typeof(PE_SoundManager),
            typeof(VideoAdHandler), typeof(ScreenFader), typeof(GoogleAnalyticsV4));
        PE_SoundManager sm = gmGO.GetComponent<PE_SoundManager>();
        foreach (var f in Fields<PE_SoundManager>(typeof(AudioClip))) {
            // Each clip is named after its field minus the first five characters. For example,
            // Clip_Finish gives Finish, which is the name the AudioSource log prints.
            f.SetValue(sm, new AudioClip { name = f.Name.Substring(5) });
        }
        Image fader = Make("Fader", gmGO, typeof(Image)).GetComponent<Image>();
        // The fader starts transparent and hidden, and ScreenFader keeps it hidden while its alpha
        // is 0.
        fader.color = new Color(0, 0, 0, 0);
        fader.gameObject.SetActive(false);
        gmGO.GetComponent<ScreenFader>().FadeImage = fader;
        RCC_CameraOrbit cam = Make("OrbitCamera", null, typeof(RCC_CameraOrbit)).GetComponent<RCC_CameraOrbit>();
        gmGO.GetComponent<PE_GameManager>().OrbitCam = cam;

        GameObject garageGO = Make("Garage", null, typeof(PE_Garage));
        PE_Garage garage = garageGO.GetComponent<PE_Garage>();
        GameObject ui = garage.GarageUI = Make("GarageUI", garageGO);
        // Every other public GameObject field declared on PE_Garage gets an empty child of
        // GarageUI named after the field.
        foreach (var f in Fields<PE_Garage>(typeof(GameObject)).Where(f => f.Name != "GarageUI")) {
            f.SetValue(garage, Make(f.Name, ui));
        }
        garage.GoldCostTopMenu = Make("GoldCostTopMenu", ui, typeof(Text)).GetComponent<Text>();
        garage.GoldCostCenterMenu = Make("GoldCostCenterMenu", garage.BuyMenu, typeof(Text)).GetComponent<Text>();
        garage.GoldAmount = Make("GoldAmount", ui, typeof(Text)).GetComponent<Text>();
        garage.TutorialScreens = Enumerable.Range(1, 7).Select(i => Make("Tutorial" + i, ui)).ToArray();
        // Listing RectTransform makes the GameObject constructor give the picker a RectTransform
        // in place of a plain Transform.
        garage.CP = Make("ColorPicker", ui, typeof(RectTransform), typeof(ColorPicker)).GetComponent<ColorPicker>();
        // A pick on the picker then reaches the garage's OnColorChange.
        garage.CP.onColorChange = garage.OnColorChange;
        // The picker is hidden at start, so the console's pick command reports it hidden until it
        // is activated.
        garage.CP.gameObject.SetActive(false);
        garage.OrbitCam = cam;
        garage.OrbitTarget = Make("OrbitTarget", garageGO).transform;
        garage.BodyCamSettings = new Vector3(6, -180, 180);
        garage.WheelCamSettings = new Vector3(2, -60, 60);
        garage.Price_Paint = 100;
        garage.Price_Window = 50;
        garage.Price_Wheel = 150;
        garage.Price_WheelColor = 75;
        // Three cars with ids 1 to 3, prices 0, 200 and 500, and body colours given as RRGGBB hex.
        garage.Cars = new[] { Car("Car1", 1, 0, "C0392B"), Car("Car2", 2, 200, "2980B9"), Car("Car3", 3, 500, "F1C40F") };
        foreach (GameObject car in garage.Cars) {
            // Resources.Add takes each car and its children out of the scene. The cars then exist
            // only as prefabs keyed by name and get no Awake from Engine.Load. A level start
            // copies the selected one.
            Resources.Add(car);
        }

        GameObject pmGO = Make("ParkingManager", null, typeof(PE_ParkingManager));
        PE_ParkingManager pm = pmGO.GetComponent<PE_ParkingManager>();
        // Each GameObject field of the parking manager gets a hidden child panel named after it,
        // such as LevelSelection.
        foreach (var f in Fields<PE_ParkingManager>(typeof(GameObject))) {
            GameObject panel = Make(f.Name, pmGO);
            panel.SetActive(false);
            f.SetValue(pm, panel);
        }
        pm.ShowGoldAmount.transform.position = new Vector3(1180, 660, 0);
        Make("GoldAmountTxt", pm.ShowGoldAmount, typeof(Text));
        // Twelve coins, GoldCoin1 to GoldCoin12, sit under the gold display. They are tinted gold
        // with alpha 0, so they start invisible.
        pm.GoldCoins = Enumerable.Range(1, 12).Select(i => Make("GoldCoin" + i, pm.ShowGoldAmount, typeof(Image), typeof(PE_GoldCoin))).Select(c => {
            c.GetComponent<Image>().color = new Color(1, 0.84f, 0, 0);
            return c.GetComponent<PE_GoldCoin>();
        }).ToArray();

        // Level1 has two spots and Level2 has one. The prefix names their events, for example
        // L1_Spawn, L1_Spot1 and L1_Spot2.
        pm.Levels = new[] { Level("Level1", "L1", 2), Level("Level2", "L2", 1) };
        // Only Level2 gets a start car. It has id 0 and a grey body, and it stays in the scene
        // under the level instead of becoming a prefab.
        PE_Car startCar = pm.Levels[1].StartCar = Car("StartCar", 0, 0, "7F8C8D").GetComponent<PE_Car>();
        startCar.transform.parent = pm.Levels[1].transform;
        // The ramp is a child of the trailer, which is a child of the start car.
        startCar.Trailer = Make("Trailer", startCar.gameObject);
        startCar.TrailerRamp = Make("TrailerRamp", startCar.Trailer);
        // Load runs last so that every Awake sees the finished wiring. It sends Awake to whatever
        // is in the scene, active or not.
        Engine.Load();
    }

    // The object of that name, an active one first.
    public static GameObject Find (string name) {
        // Active objects sort ahead of inactive ones, and the sort is stable, so among matches in
        // the same state the earliest made wins. No match throws, and the command loop prints that
        // as an error.
        return Engine.Objects.Where(g => g.name == name).OrderByDescending(g => g.activeInHierarchy).FirstOrDefault()
            ?? throw new ArgumentException("No object named " + name);
    }

    // The script's own public fields of that type, as the editor lists them for wiring.
    static IEnumerable<FieldInfo> Fields<T> (Type type) {
        // Only fields the type itself declares count, so Component's gameObject field is never
        // overwritten when GameObject fields are filled.
        return typeof(T).GetFields().Where(f => f.DeclaringType == typeof(T) && f.FieldType == type);
    }

    static GameObject Make (string name, GameObject parent, params Type[] components) {
        GameObject go = new GameObject(name, components);
        go.transform.parent = parent?.transform;
        return go;
    }

    // A car with four wheels of three models each.
    static GameObject Car (string name, int id, int price, string body) {
        GameObject go = Make(name, null, typeof(PE_Car), typeof(RCC_CarController), typeof(BoxCollider));
        PE_Car car = go.GetComponent<PE_Car>();
        car.CarID = id;
        car.CarPrice = price;
        car.ID_Body = body;
        car.CarController = go.GetComponent<RCC_CarController>();
        // All three slots share one white material, and PE_Car.Awake gives each slot its own copy.
        car.BodyMaterial = car.GlassMaterial = car.WheelMaterial = new Material(Color.white);
        // Wheels are made in FL, FR, RL, RR order, and the indexes below rely on that order.
        PE_Wheel[] wheels = new[] { "FL", "FR", "RL", "RR" }.Select(w => Make("Wheel_" + w, go, typeof(PE_Wheel)).GetComponent<PE_Wheel>()).ToArray();
        foreach (PE_Wheel wheel in wheels) {
            // Each wheel holds three rims, for example Wheel_FL_Rim1 to Wheel_FL_Rim3. They sit at
            // indexes 0 to 2, which PE_Car compares with ID_Wheels.
            wheel.Wheels = Enumerable.Range(1, 3).Select(i => Make(wheel.gameObject.name + "_Rim" + i, wheel.gameObject)).ToArray();
        }
        car.Wheel_FL = wheels[0];
        car.Wheel_FR = wheels[1];
        car.Wheel_RL = wheels[2];
        car.Wheel_RR = wheels[3];
        return go;
    }

    // A level's route: its Spawn, then the spots, each event's NextSpot the next one.
    static PE_Level Level (string name, string prefix, int spots) {
        GameObject go = Make(name, null, typeof(PE_Level));
        // Names run Spawn, then Spot1 to SpotN. The index places each event 20 units further along
        // z: Spawn at 0, Spot1 at 20, Spot2 at 40.
        PE_LevelEvent[] events = new[] { "Spawn" }.Concat(Enumerable.Range(1, spots).Select(i => "Spot" + i)).Select((n, i) => {
            GameObject e = Make(prefix + "_" + n, go, typeof(PE_LevelEvent), typeof(BoxCollider));
            e.transform.position = new Vector3(0, 0, 20 * i);
            return e.GetComponent<PE_LevelEvent>();
        }).ToArray();
        // The last event keeps a null NextSpot, which marks the end of the route.
        for (int i = 0; i + 1 < events.Length; i++) {
            events[i].NextSpot = events[i + 1];
        }
        go.GetComponent<PE_Level>().Spawn = events[0];
        return go.GetComponent<PE_Level>();
    }
}
