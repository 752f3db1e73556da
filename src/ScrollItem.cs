/*
 * Plain holder of a list entry's title, hint and picture, with defaults for each.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollItem {
	public Sprite image;

	public string title ="Title";
	public string hint="hint";


	public ScrollItem(string l_title = "title",string l_hint = "hint",Sprite l_image = null ) {
		title = l_title;
		hint = l_hint;
		image = l_image;
	}
	
}
