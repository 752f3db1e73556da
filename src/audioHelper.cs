/*
 * Creates the persistent audioManager the first time a scene starts without one, loading its clips
 * from Resources and giving it two audio sources. Later scenes reuse it and only restart
 * background music when it is enabled. It reads DataManager.gameData, so Load must have run before
 * this Start.
 */
using UnityEngine;

public class audioHelper : MonoBehaviour {

    // Use this for initialization
	void Start() {

		if (!GameObject.Find ("audioManager")) {
			GameObject aud = new GameObject ("audioManager");
			audioManager am = aud.AddComponent<audioManager>();
			GameObject aud2 = new GameObject ("waterAmbient");
			aud2.transform.parent = aud.transform;

			am.water =Resources.Load<AudioClip>("water") ;
			am.timeTick= Resources.Load<AudioClip>("timetick");

			am.hurtSfxs= new AudioClip[4];
			am.waves= new AudioClip[2];

			am.waves [0] = Resources.Load<AudioClip>("waves1") ;
			am.waves [1] = Resources.Load<AudioClip>("waves2") ;

			am.hurtSfxs [0] =Resources.Load<AudioClip>("hurt1") ;
			am.hurtSfxs [1] = Resources.Load<AudioClip>("hurt2") ;
			am.hurtSfxs [2] = Resources.Load<AudioClip>("hurt3") ;
			am.hurtSfxs [3] = Resources.Load<AudioClip>("hurt4") ;
			am.menuMusic = Resources.Load<AudioClip>("menumusic") ;
			am.clickSfx = Resources.Load<AudioClip>("click") ;
			am.stretchSfx = Resources.Load<AudioClip>("pull") ;
			am.shootSfx= Resources.Load<AudioClip>("shoot") ;

			// auso sits on the manager object, and auso2 on the waterAmbient child at 30% volume.
			am.auso= aud.AddComponent<AudioSource>();
			am.auso2= aud2.AddComponent<AudioSource>();
			am.auso2.volume =0.3f;
			audioManager.instance = am;
			if (DataManager.gameData.musicEnabled) {
				audioManager.instance.PlayBGMusic ();
			}
			am.startScene = Application.loadedLevel;
			// Kept across scene loads, so later scenes find it by name and take the else branch.
			DontDestroyOnLoad (aud);
		} else {
			if (DataManager.gameData.musicEnabled) {
				audioManager.instance.PlayBGMusic ();
			}
		}
    }
}
