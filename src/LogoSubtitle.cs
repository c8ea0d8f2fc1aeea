/*
 * Sets the logo subtitle when the object is enabled, first to fixed English text for the current
 * game. Once QnGame raises LocalizationLoaded, that text is replaced by the localized logo_01,
 * logo_02 or logo_03 string in upper case.
 */
using UnityEngine;
using Ixlerix;

public class LogoSubtitle : MonoBehaviour
{
    private TMPro.TextMeshPro txt;

    void OnEnable()
    {
        txt = GetComponent<TMPro.TextMeshPro>();
        if(QnGlobals.gameNum == "GAME_1")
        {
            txt.text = "Who did it?";
        }
        else if (QnGlobals.gameNum == "GAME_2")
        {
            txt.text = "Homicide";
        }
        else if (QnGlobals.gameNum == "GAME_3")
        {
            txt.text = "Crime files";
        }
        else
        {
            Debug.LogError("gameNum not in correct format!");
        }
        // A new subscription is added on every enable. ChangeSubtitle removes it again, so the
        // handler runs once for each subscription.
        QnGame.Instance.LocalizationLoaded += new QnGame.LocalizationLoadedEventHandler(ChangeSubtitle);
    }

    void ChangeSubtitle()
    {
        if (QnGlobals.gameNum == "GAME_1")
        {
            txt.text = QnGame.Instance.GetLocalText("logo_01").ToUpper();
        }
        else if (QnGlobals.gameNum == "GAME_2")
        {
            txt.text = QnGame.Instance.GetLocalText("logo_02").ToUpper();
        }
        else if (QnGlobals.gameNum == "GAME_3")
        {
            txt.text = QnGame.Instance.GetLocalText("logo_03").ToUpper();
        }
        else
        {
            Debug.LogError("gameNum not in correct format!");
        }
        // Removing a newly built delegate works because delegate equality compares the target and
        // the method, so the handler added in OnEnable is the one removed.
        QnGame.Instance.LocalizationLoaded -= new QnGame.LocalizationLoadedEventHandler(ChangeSubtitle);
    }
}
