/*
 * Shows unlocked character skins and the selected one, and saves new choices through DataManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinSelector : MonoBehaviour {
	public ScrollRect profileScrollRect;
	public Image menuProfileImg;
	public Image selectorProfImg;

	public Sprite[] characters;
	public Button[] characterObjects;

	// Use this for initialization
	void Start () {
		SetImages ();
    }
	
	void OnEnable () {
		SetImages ();

    }

	private void SetImages()
	{
		// Button i is paired with skinUnlocked[i]. Its first child, if it has one, is shown only
		// while that skin is locked.
		for (int i = 0; i < characterObjects.Length; i++) {
			characterObjects[i].interactable = DataManager.gameData.skinUnlocked[i];
				if( characterObjects[i].transform.childCount > 0 )
				{
					characterObjects[i].transform.GetChild(0).gameObject.SetActive(!DataManager.gameData.skinUnlocked[i]);
				}
		}
		Sprite sprite = characters [DataManager.gameData.selectedCharacter];

		selectorProfImg.sprite = sprite;

		menuProfileImg.sprite = sprite;
	}

	/// <summary>
	/// Stores and saves the chosen index, then redraws so both profile images update at once.
	/// </summary>
	public void SelectSkin(int id)
	{
		DataManager.gameData.selectedCharacter = id;

		DataManager.Save ();

		SetImages ();
	}
}
