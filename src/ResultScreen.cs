/*
 * Writes a game-over result into a grid of display objects: a title naming the winning team and,
 * per player slot, a name, a point count and a life icon. Each team has six slots of three
 * displays, and Fill walks displays in one running order. It therefore needs at least 36 displays,
 * with team 0 in 0–17 and team 1 in 18–35.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultScreen : MonoBehaviour
{
    public Text title;
    public string[] teamNames;
    public GameObject[] displays;
    public Sprite[] lives = null;

    public void Fill (result res)
    {
        
        Debug.Log(" res.winnerTeam "+ res.winnerTeam );
        // winnerTeam indexes teamNames directly, so teamNames needs an entry for team 0 and for
        // team 1.
        title.text = teamNames[res.winnerTeam] + " team won!";
        int i = 0;
        for(int j=0; j<6; j++){
            if(res.Team0Players[j] != null){
                displays[i].GetComponent<TextColor>().text=res.Team0Players[j].name; displays[i].SetActive(true); i++;
                displays[i].GetComponent<Text>().text=res.Team0Players[j].point.ToString(); displays[i].SetActive(true); i++;
                // lives[1] is shown for a player who died and lives[0] otherwise.
                displays[i].GetComponent<Image>().sprite=lives[res.Team0Players[j].died?1:0]; displays[i].SetActive(true); i++;
                
            }else{
                // Empty slots still advance i by three so later players stay aligned with their
                // own displays.
                displays[i].SetActive(false); i++;
                displays[i].SetActive(false); i++;
                displays[i].SetActive(false); i++;
            }
        } //Team1Players
        for(int j=0; j<6; j++){
            if(res.Team1Players[j] != null){
                displays[i].GetComponent<TextColor>().text=res.Team1Players[j].name; displays[i].SetActive(true); i++;
                displays[i].GetComponent<Text>().text=res.Team1Players[j].point.ToString(); displays[i].SetActive(true); i++;
                displays[i].GetComponent<Image>().sprite=lives[res.Team1Players[j].died?1:0]; displays[i].SetActive(true); i++;
                
            }else{
                displays[i].SetActive(false); i++;
                displays[i].SetActive(false); i++;
                displays[i].SetActive(false); i++;
            }
        }              
        
        Debug.Log("Fill generateResultScreen ");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
