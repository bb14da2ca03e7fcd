/*
 * Holds inspector-assigned clips for game, UI and building sounds; the two arrays hold several
 * clip variants each.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioClip playerGetCoins;
    public AudioClip playerDropBomb;
    public AudioClip pistolShot;
    public AudioClip bombExplode;
    public AudioClip banditAttack;
    public AudioClip UIWhistle;
    public AudioClip UISubmit;
    public AudioClip UICancel;
    public AudioClip UICountDown;
    public AudioClip UIBuy;
    public AudioClip BuildingOpen;
    public AudioClip BuildingClose;

    public AudioClip[] playerPain;
    public AudioClip[] coyoteAttack;
}
