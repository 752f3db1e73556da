/*
 * Renders text containing &-codes as Unity rich-text colours. Setting text stores the raw string
 * and pushes a colourized copy to the sibling Text component. The colour table and the Text
 * reference are built lazily on the first set.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class TextColor : MonoBehaviour
{

    private Dictionary<string, string> scheme;

    private Text textMesh;

    private string _text;

    public string text
    {
        get { return _text; }
        set
        {
            _text = value;
            // Init runs on the first assignment, so text can be set before Start.
            if (!textMesh) Init();
            textMesh.text = Colorize();
        }
    }

    public void SetText(string txt)
    {
        text = txt;
    }
    private void Init()
    {
        textMesh = GetComponent<Text>();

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

    private string Colorize()
    {
        // Reads the raw _text through the getter, so repeated sets never colourize twice.
        string newText = text;
        bool symbolFound = false;

        int colorsToClose = 0;

        foreach (KeyValuePair<string, string> entry in scheme)
        {
            // Counts every code occurrence, e.g. "&4Red &fWhite" gives 2, so one closing tag is
            // appended for each opening tag.
            colorsToClose += Regex.Matches(newText, entry.Key).Count;
        }

        foreach (KeyValuePair<string, string> entry in scheme)
        {
            if (newText.Contains(entry.Key))
            {
                symbolFound = true;
                // Example result: "<color=#aa0000ff>Red <color=#ffffffff>White</color></color>";
                // colours nest, and each lasts to the end of the string.
                newText = newText.Replace(entry.Key, ("<color=" + entry.Value + ">"));
            }
        }

        for (int i = 0; i < colorsToClose; i++)
        {
            newText += "</color>";
        }

        return newText;
    }
}
