/*
 * Appends messages as new lines to this object's TextMeshProUGUI, wiping the text whenever the
 * call counter reaches 7, so only a few recent lines show.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DebugLogger : TSingleton<DebugLogger>
{
    private TextMeshProUGUI txt;
    private int i;

    public void Log(string newText)
    {
        i++;

        if(i == 7)
        {
            i = 0;
            txt.text = string.Empty;
        }
        if (txt == null)
            txt = GetComponent<TextMeshProUGUI>();
        txt.text += "\n" + newText;
       
    }
}
