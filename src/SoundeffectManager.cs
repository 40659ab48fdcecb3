/*
 * Holds the game's inspector-assigned sound effect sources and exposes them through the static
 * instance. That instance is set in Start, so it is null until Start has run, and a later instance
 * replaces it.
 */
using UnityEngine;

public class SoundeffectManager : MonoBehaviour {

	public AudioSource floppySound;
	public AudioSource nonoSound ;
	public AudioSource jinjoSound ;
	public AudioSource boostSound ;
	public AudioSource stompSound;
	public AudioSource timerSound ;
	public AudioSource grindSound;
	public AudioSource demageSound;
	public AudioSource dashSound;
	public AudioSource jumpSound;
	public AudioSource jump2Sound;
	public AudioSource jump3Sound;
	public AudioSource keySound;
	public AudioSource savePointSound;
	public AudioSource checkPointSound;

	public static SoundeffectManager instance;

	void Start () {
		instance = this;
	}

}
