// The start: builds the scene, then reads a command a line (see README.md) and does the engine's part.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The loop ends only when ReadLine returns null at the end of input. Every other line is one
// command.
Scene.Build();
string line;
while ((line = Console.ReadLine()) != null) {
    // Empty entries are dropped, so runs of spaces separate words just as one space does. A blank
    // line yields no words; FirstOrDefault turns that into null, and the null case does nothing.
    string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try {
        switch (w.FirstOrDefault()) {
            case null:
                break;
            case "frames":
                Engine.Frames(int.Parse(w[1]));
                break;
            case "call":
                // The fourth word is optional. Without it Call gets null, and every parameter of
                // the called method takes its declared default.
                Call(Scene.Find(w[1]), w[2], w.Length > 3 ? w[3] : null);
                break;
            case "press":
            case "release":
                // Press and release share the parsing, and only the command word decides which one
                // it is. Input applies the button change on the next frame.
                Input.Mouse(float.Parse(w[1]), float.Parse(w[2]), w[0] == "press");
                break;
            case "pick":
                // The lookup searches active objects only, and the scene builds the picker hidden,
                // so this reports it hidden until it is activated.
                uCPf.ColorPicker picker = Object.FindObjectOfType<uCPf.ColorPicker>();
                if (picker == null) {
                    Console.WriteLine("The colour picker is hidden");
                }
                else {
                    picker.Pick(PE_Garage.HexToColor(w[1]));
                }
                break;
            case "enter":
                Engine.TriggerEnter(Scene.Find(w[1]), Scene.Find(w[2]));
                break;
            case "show":
                if (w.Length > 1) {
                    ShowObject(Scene.Find(w[1]));
                }
                else {
                    Show();
                }
                break;
            default:
                Console.WriteLine("Unknown command: " + w[0]);
                break;
        }
    }
    catch (Exception e) {
        // Reflection's Invoke wraps whatever the called method throws, so the inner exception
        // carries the useful message. Bad numbers and missing words also land here.
        Console.WriteLine("Error: " + (e.InnerException ?? e).Message);
    }
}

// A button: ARG is a whole number or a scene object's name; without it, the parameter's default.
static void Call (GameObject go, string method, string arg) {
    // The call goes to the first component, in the object's order, that has a public method of
    // that name. For example, "call ParkingManager StartLevel 2" becomes StartLevel(2).
    foreach (Component c in go.GetComponents<Component>()) {
        MethodInfo m = c.GetType().GetMethod(method);
        if (m != null) {
            // The one ARG fills every parameter: int parameters parse it, and all others get the
            // scene object that Scene.Find returns for that name.
            m.Invoke(c, m.GetParameters().Select(p => arg == null ? p.DefaultValue
                : p.ParameterType == typeof(int) ? int.Parse(arg) : (object)Scene.Find(arg)).ToArray());
            return;
        }
    }
    Console.WriteLine("No method " + method + " on " + go.name);
}

static void Show () {
    foreach (GameObject go in Engine.Objects.Where(g => g.activeInHierarchy)) {
        Text text = go.GetComponent<Text>();
        Console.WriteLine(go.name + (text != null ? ": " + text.text : ""));
    }
    Console.WriteLine("Gold: " + Object.FindObjectOfType<PE_GameManager>().Gold);
    foreach (var pref in PlayerPrefs.All) {
        Console.WriteLine(pref.Key + " = " + pref.Value);
    }
}

static void ShowObject (GameObject go) {
    foreach (Component c in go.GetComponents<Component>()) {
        Console.WriteLine(c.GetType().Name + ":");
        // Fields declared on Object and Component, such as gameObject, are left out, so each
        // component lists only its own state.
        foreach (FieldInfo f in c.GetType().GetFields().Where(f => f.DeclaringType != typeof(Object) && f.DeclaringType != typeof(Component))) {
            Console.WriteLine("  " + f.Name + " = " + Format(f.GetValue(c)));
        }
    }
}

static string Format (object v) {
    // Case order matters. Material is an Object, so it is tested first. A type pattern never
    // matches null, so the Object case sees only live or destroyed objects, and the overloaded ==
    // reports destroyed ones as none. String comes before IEnumerable because a string is one.
    switch (v) {
        case Material m:
            return "#" + PE_Garage.ColorToHex(m.color);
        case Object o:
            return o == null ? "none" : o.name;
        case null:
            return "none";
        case string s:
            return s;
        case System.Collections.IEnumerable list:
            // Each item is formatted with this same method, so an array of 1 and 2 gives [1, 2].
            return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
        default:
            return v.ToString();
    }
}
