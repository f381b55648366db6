/*
 * Animates one UI coin. StartCoinEffect drops it at a random screen point with zero alpha and
 * enables it; Update fades it in, then eases it toward the target, and once it is within 75 units
 * it hides the image, adds 25 gold and disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PE_GoldCoin : MonoBehaviour {

    public float Speed = 2;
    [HideInInspector]
    public PE_GameManager GM;

    private Image IMG;
    private Color Col;
    private Transform Tr;
    private bool CanMove;
    private Vector3 TargetPos;

    void Awake () {
        enabled = false;
        GM = FindObjectOfType<PE_GameManager> ();
        Tr = GetComponent<Transform> ();
        IMG = GetComponent<Image> ();
        Col = IMG.color;
        // Each coin gets its own speed: the default of 2 becomes a value from 1 to 4.
        Speed = Random.Range(Speed / 2, Speed*2);
        TargetPos = new Vector3(Screen.width, Screen.height, 0);
    }

    void Update () {
        if (CanMove) {
            Tr.position = Vector3.Lerp (Tr.position, TargetPos, Time.deltaTime * Speed);
            if (Vector3.Distance (Tr.position, TargetPos) < 75) {
                CanMove = false;
                Col = IMG.color;
                Col.a = 0;
                IMG.color = Col;
                GM.AddGold(25);
                enabled = false;
            }
        }
        else {
            Col = IMG.color;
            // Adds 0.075 alpha per frame, so about 14 frames pass before the coin starts moving.
            Col.a += 0.075f;
            IMG.color = Col;
            if (Col.a >= 1) {
                CanMove = true;
            }
        }
    }

    public void StartCoinEffect (Vector3 Target) {
        TargetPos = Target;
        Tr.position = new Vector3(Random.Range(0, Screen.width), Random.Range(0, Screen.height), 0);
        Col = IMG.color;
        Col.a = 0;
        IMG.color = Col;
        CanMove = false;
        enabled = true;
    }
}
