/*
 * Fades a full-screen image. Each frame, Update moves its alpha toward 1 or 0 and flags when a
 * fade-in reaches 1. ShowAdvertisement hands over to the ad network.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFader : MonoBehaviour {

    public Image FadeImage;
    // Alpha per frame.
    public float FadeSpeed = 0.1f;
    [HideInInspector]
    public bool FadingInDone;

    private bool FadingIn;

    void Update () {
        Color Col = FadeImage.color;
        // At the default speed of 0.1, a full fade takes about ten frames.
        Col.a = System.Math.Clamp(Col.a + (FadingIn ? FadeSpeed : -FadeSpeed), 0, 1);
        FadeImage.color = Col;
        FadeImage.gameObject.SetActive(Col.a > 0);
        if (FadingIn && Col.a >= 1) {
            FadingInDone = true;
        }
    }

    public void StartFadeIn () {
        FadingIn = true;
        FadingInDone = false;
    }

    public void StartFadeOut () {
        FadingIn = false;
    }

    public void ShowAdvertisement () {
        AdNetwork.Show("video");
    }
}
