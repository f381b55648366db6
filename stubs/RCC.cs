// Stand-in for the vehicle-physics package: the orbit camera and the car controller's engine
// switch. No physics is simulated.
using System;
using UnityEngine;

public class RCC_CameraOrbit : MonoBehaviour {
    public Transform target;
    public float distance = 10, HorizontalMinLimit = -180, HorizontalMaxLimit = 180, angle;

    /// <summary>Puts the camera at distance from target, its angle (degrees) within the limits.</summary>
    public void Reset () {
        angle = Math.Clamp(angle, HorizontalMinLimit, HorizontalMaxLimit);
        float rad = angle * MathF.PI / 180;
        transform.position = target.position + new Vector3(MathF.Sin(rad), 0, -MathF.Cos(rad)) * distance;
    }
}

public class RCC_CarController : MonoBehaviour {
    public bool engineRunning;

    public void StartEngine () {
        engineRunning = true;
    }

    public void killEngine () {
        engineRunning = false;
    }
}
