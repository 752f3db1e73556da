/*
 * Plays the game's sounds through two sources: auso carries music, waves and short effects, and
 * auso2 only the looping water. Effect methods return early when sfxEnabled is off, while music is
 * switched by its callers.
 */
using UnityEngine;

public class audioManager : MonoBehaviour {
	public AudioClip[] hurtSfxs;
	public AudioClip[] waves;
	public AudioClip water;
	public AudioClip timeTick;
	public AudioClip menuMusic;
	public AudioClip clickSfx;
	public AudioClip stretchSfx;
	public AudioClip shootSfx;

	public int startScene;

	public AudioSource auso;
	public AudioSource auso2;

	public static audioManager instance;

	public void PlayTimeTick()
	{
		if (!DataManager.gameData.sfxEnabled)
			return;
		auso.PlayOneShot (timeTick);
	}

	public void PlayHurt()
	{
		if (!DataManager.gameData.sfxEnabled)
			return;

		// Random.Range with ints excludes the upper bound, so this picks index 0 to 3 and needs at
		// least four clips.
		auso.PlayOneShot (hurtSfxs [Random.Range (0, 4)]);
	}

	public void PlayWaves()
	{
		if (!DataManager.gameData.sfxEnabled)
			return;

		auso.Stop ();
		auso.loop = true;
		auso.clip = waves[Random.Range(0,2)];
		auso.Play ();
	}

	public void StopWaves()
	{
		Debug.Log ("StopWaves");
		auso.Stop ();

	}

	public void PlayWater()
	{
		if (!DataManager.gameData.sfxEnabled)
			return;

		auso2.Stop ();
		auso2.loop = true;
		auso2.clip = water;
		auso2.Play ();
	}

	public void StopWater()
	{
		auso2.Stop ();
	}

	public void PlayClick()
	{
		if (!DataManager.gameData.sfxEnabled)
			return;
		
		Debug.Log (" playclick");
		auso.PlayOneShot (clickSfx);
	}

	/// <summary>
	/// Plays regardless of musicEnabled and takes over auso, cutting any waves or stretch sound
	/// already on it.
	/// </summary>
	public void PlayBGMusic()
	{
		auso.Stop ();
		auso.loop=true;
		auso.clip = menuMusic;
		auso.Play ();
	}

	public void StopBGMusic()
	{
		auso.Stop ();
	}

	public void PlayStretch()
	{
		if (!DataManager.gameData.sfxEnabled)
			return;
		// Stop ends whatever auso was looping, such as waves or music, before the one-time stretch
		// clip plays.
		auso.Stop ();
		auso.loop = false;
		auso.clip = stretchSfx;
		auso.Play ();

		Debug.Log (" PlayStretch");
	}

	public void PlayShoot()
	{
		if (!DataManager.gameData.sfxEnabled)
			return;

		auso.Stop ();
		auso.PlayOneShot (shootSfx);
		Debug.Log (" PlayShoot");
	}

	/// <summary>
	/// Loading any scene other than the start scene stops the menu music.
	/// </summary>
	void OnLevelWasLoaded(int level)
	{
		if (level != startScene) {
			StopBGMusic ();
		}
	}
}
