/*
 * Turns text containing two-character codes such as "&4" into Unity rich-text color tags on the
 * attached TextMesh. Setting text builds the code table on first use, then writes the colorized
 * string; Colorize opens a tag per code and closes them all at the end.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

public class TextMeshColor : MonoBehaviour
{

    Dictionary<string, string> scheme;
    TextMesh textMesh;
    string _text;

    public string text
    {
        get { return _text; }
        set
        {
            _text = value;

            // textMesh is null until the first assignment, so Init runs then and also builds the
            // scheme that Colorize reads.
            if (!textMesh) {
                Init();
            }

            textMesh.text = Colorize();
        }
    }

    public void SetText(string txt) {
        text = txt;
    }

    void Init()
    {
        textMesh = GetComponent<TextMesh>();

        scheme = new Dictionary<string, string>();
        scheme.Add("&0", "#000000ff");
        scheme.Add("&1", "#0000aaff");
        scheme.Add("&2", "#00aa00ff");
        scheme.Add("&3", "#00aaaaff");
        scheme.Add("&4", "#aa0000ff");
        scheme.Add("&5", "#aa00aaff");
        scheme.Add("&6", "#ffaa00ff");
        scheme.Add("&7", "#aaaaaaff");
        scheme.Add("&8", "#555555ff");
        scheme.Add("&9", "#5555ffff");
        scheme.Add("&a", "#55ff55ff");
        scheme.Add("&b", "#55ffffff");
        scheme.Add("&c", "#ff5555ff");
        scheme.Add("&d", "#ff55ffff");
        scheme.Add("&e", "#ffff55ff");
        scheme.Add("&f", "#ffffffff");
    }

    string Colorize()
    {

        string result = text; // a copy we can modify without changing the original
        bool matched = false; // true when at least one colour has been matched

        int numitems = 0; // number of colours matched
        // Codes are counted before replacement, because replacing removes them; "&4a&4b" counts 2.
        foreach (KeyValuePair<string, string> item in scheme)
        {
            if (result.Contains(item.Key))
                numitems += Regex.Matches(result, item.Key).Count;
        }

        foreach (KeyValuePair<string, string> item in scheme)
        {
            if (result.Contains(item.Key)) {
                matched = true;
                result = result.Replace (item.Key, "<color=" + item.Value + ">");
            }
        }

        // Close all matched tags
        for (int i = 0; i < numitems; i++)
            result += "</color>";

        // For "&4a&2b" this returns "<color=#aa0000ff>a<color=#00aa00ff>b</color></color>".
        return result;
    }
}
