/*
 * Plays the game's sounds. Awake fetches the AudioSource on the same object, and each Play method
 * plays one clip as a one-shot, so Awake must run before any of them.
 */
using UnityEngine;

public class PE_SoundManager : MonoBehaviour {

    public AudioClip Clip_Finish, Clip_GameFinish, Clip_Spray, Clip_Equip, Clip_Buy;

    private AudioSource AS;

    void Awake () {
        AS = GetComponent<AudioSource>();
    }

    public void Play_Finish () {
        AS.PlayOneShot(Clip_Finish);
    }

    public void Play_GameFinish () {
        AS.PlayOneShot(Clip_GameFinish);
    }

    public void Play_Spray () {
        AS.PlayOneShot(Clip_Spray);
    }

    public void Play_Equip () {
        AS.PlayOneShot(Clip_Equip);
    }

    public void Play_Buy () {
        AS.PlayOneShot(Clip_Buy);
    }
}
