/*
 * Binds two toggles to the saved sound-effect and music flags, saving on each change.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundSettings : MonoBehaviour {
	public Toggle sfxToggle;
	public Toggle musicToggle;

	// Use this for initialization
	void OnEnable () {
		sfxToggle.isOn = DataManager.gameData.sfxEnabled;
		musicToggle.isOn = DataManager.gameData.musicEnabled;
	}

	public void ToggleSFX()
	{
		DataManager.gameData.sfxEnabled = sfxToggle.isOn;
		DataManager.Save ();

	}

	/// <summary>
	/// Music starts or stops at once. Effects need nothing here because audioManager checks
	/// sfxEnabled before each sound.
	/// </summary>
	public void ToggleMusic()
	{
		DataManager.gameData.musicEnabled = musicToggle.isOn;

		if (DataManager.gameData.musicEnabled)
			audioManager.instance.PlayBGMusic ();
		else
			audioManager.instance.StopBGMusic ();

		DataManager.Save ();
	}
}
