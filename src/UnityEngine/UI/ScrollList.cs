/*
 * Builds, from the editor, a vertical stack of list buttons inside containerRt, one per
 * ScrollItem. Each button gets an optional square picture on the left, two text rows, and an
 * ItemEventHandler carrying this list's ID and the item's index. Clicks then reach handlers as
 * OnListItemClick messages. Layout uses fixed sizes: buttons 90 units tall with 10-unit gaps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/ScrollList", 36)]
	[RequireComponent(typeof(RectTransform), typeof(Image))]
	public class ScrollList : MonoBehaviour {


		public RectTransform containerRt;
        public int ID;
		public bool usePicture;
		public Sprite buttonBackground;
		public Color buttonBigTextColor;
		public Color buttonHintTextColor;


		/// <summary>
		/// Container height is count×100+10, e.g. 3 items give 310, and the container is moved down
		/// by half that height, to -155.
		/// </summary>
		public void MakeButton_Editor(List<ScrollItem> scrollItems){

			
			//resize container to list item count

			containerRt.sizeDelta = new Vector2(containerRt.sizeDelta.x,
				scrollItems.Count*100+10);
			//position container

			containerRt.anchoredPosition = new Vector2 (0, -(containerRt.sizeDelta.y)/2);
			//loop entries


			int i = 0;
			// i counts items inside the lambda and gives each button its itemid and its row.
			scrollItems.ForEach((item) =>
				{
					   
					//instantiate button
					GameObject buttonGo = new GameObject("button", typeof(RectTransform),typeof(Image),typeof(Button));
					buttonGo.transform.parent = containerRt.transform;
                    RectTransform rt = buttonGo.GetComponent<RectTransform>();
                    // Anchored at the container's top centre, so y offsets run downward from the
                    // top.
                    rt.anchorMax =rt.anchorMin =  new Vector2(0.5f,1.0f);
                    rt.localScale = Vector2.one;
                    rt.sizeDelta = new Vector2(containerRt.sizeDelta.x*0.95f, 90) ;
                    // Row y is -(45 + 10 + i×100): the first button's centre sits at -55 and the
                    // second at -155, leaving 10 units above each.
                    rt.anchoredPosition = new Vector2(0, -(rt.sizeDelta.y / 2 +(10+i*(  rt.sizeDelta.y+10))));
                    buttonGo.GetComponent<Image>().sprite = buttonBackground;



					//add list item event handler
					ItemEventHandler evt = buttonGo.AddComponent<ItemEventHandler>();
					evt.listid=ID;
					evt.itemid=i;

					//image insatiation
					GameObject imageGo = new GameObject("image", typeof(RectTransform),typeof(Image) );
					imageGo.transform.parent = buttonGo.transform;
                    RectTransform rt2 = imageGo.GetComponent<RectTransform>();
                    rt2.anchorMax = rt2.anchorMin = new Vector2(0.0f, 0.5f);
                    rt2.localScale = Vector2.one;
                    // With usePicture the image is a square of 95% of the button height, 85.5;
                    // otherwise its width is 0.
                    rt2.sizeDelta = new Vector2(usePicture ? rt.sizeDelta.y * 0.95f : 0, rt.sizeDelta.y * 0.95f);
                    // x = 42.75 + (90 - 85.5)/2 = 45, which leaves a 2.25-unit margin on the left;
                    // without a picture x is 0.
                    rt2.anchoredPosition = new Vector2( usePicture ?rt2.sizeDelta.y/2+(rt.sizeDelta.y-rt2.sizeDelta.y)/2:0,0);

                    
					 //big text insatiation
					GameObject bigtextGo = new GameObject("bigtext", typeof(RectTransform),typeof(Text) );
					bigtextGo.transform.parent = buttonGo.transform;
                    RectTransform rt3 = bigtextGo.GetComponent<RectTransform>();
                    rt3.anchorMax = rt3.anchorMin = new Vector2(0.0f, 0.5f);
                    rt3.localScale = Vector2.one;
                    // Width reduces to (button width - 2×image x)×0.95: a 380-wide button with a
                    // picture gives (380 - 90)×0.95 = 275.5.
                    rt3.sizeDelta = new Vector2((rt.sizeDelta.x - (rt.sizeDelta.x-rt2.anchoredPosition.x)*2)*-1 * 0.95F, rt.sizeDelta.y*0.5f);
                    Text bigTxt = rt3.GetComponent<Text>(); 
                    bigTxt.text = "Big Text Test Here";
                    bigTxt.fontSize = 38;
                    bigTxt.color = buttonBigTextColor;
                    bigTxt.alignment = TextAnchor.MiddleLeft;
                    
                    // In the 380 example x = 2×45 + 275.5/2 + 290×0.05/2 = 235, placing the text
                    // right of the picture with a 2.5% margin; y = +22.5 puts it in the upper
                    // half.
                    rt3.anchoredPosition = new Vector2(rt2.anchoredPosition.x*2 + rt3.sizeDelta.x/2+ 
                        (((rt.sizeDelta.x - (rt.sizeDelta.x-rt2.anchoredPosition.x)*2)*-1 * 0.05F))/2,rt.sizeDelta.y/4);


					//hint text insatiation
					GameObject hintGo = new GameObject("bigtext", typeof(RectTransform),typeof(Text) );
					hintGo.transform.parent = buttonGo.transform;
                    RectTransform rt4 = hintGo.GetComponent<RectTransform>();
                    rt4.anchorMax = rt4.anchorMin = new Vector2(0.0f, 0.5f);
                    rt4.localScale = Vector2.one;
                    rt4.sizeDelta = new Vector2((rt.sizeDelta.x - (rt.sizeDelta.x - rt2.anchoredPosition.x) * 2) * -1*0.95F, rt.sizeDelta.y*0.5f);
                    Text hintTxt = rt4.GetComponent<Text>();
                    hintTxt.text = "Small text testing comes here...";
                    hintTxt.fontSize = 25;
                    hintTxt.color = buttonHintTextColor;
                    hintTxt.alignment = TextAnchor.MiddleLeft;
                    // Same x as the big text; y = -22.5 puts the hint in the lower half.
                    rt4.anchoredPosition = new Vector2(rt2.anchoredPosition.x * 2 + rt4.sizeDelta.x / 2 +
                        (((rt.sizeDelta.x - (rt.sizeDelta.x - rt2.anchoredPosition.x) * 2) * -1*0.05F))/2, -rt.sizeDelta.y/4);
                    
					i++;
					   
					   
				});
		}
    }
}
