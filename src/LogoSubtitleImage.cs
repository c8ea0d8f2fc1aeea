/*
 * Picks the subtitle sprite when the object wakes, using subtitle1, subtitle2 or subtitle3 for
 * GAME_1, GAME_2 or GAME_3. The sprite is set on whichever UI Image or SpriteRenderer the object
 * has. Any other gameNum logs an error and assigns nothing.
 */
using UnityEngine;
using Ixlerix;
using UnityEngine.UI;


public class LogoSubtitleImage : MonoBehaviour
{
    public Sprite subtitle1;
    public Sprite subtitle2;
    public Sprite subtitle3;

    private Image img;
    private SpriteRenderer sr;

    // Use this for initialization
    void Awake()
    {
        if (GetComponent<Image>() != null)
            img = GetComponent<Image>();

        if (GetComponent<SpriteRenderer>() != null)
            sr = GetComponent<SpriteRenderer>();

        if (QnGlobals.gameNum == "GAME_1")
        {
            if (img != null)
                img.sprite = subtitle1;
            if (sr != null)
                sr.sprite = subtitle1;
        }
        else if (QnGlobals.gameNum == "GAME_2")
        {
            if (img != null)
                img.sprite = subtitle2;
            if (sr != null)
                sr.sprite = subtitle2;
        }
        else if (QnGlobals.gameNum == "GAME_3")
        {
            if (img != null)
                img.sprite = subtitle3;
            if (sr != null)
                sr.sprite = subtitle3;
        }
        else
        {
            Debug.LogError("gameNum not in correct format!");
        }
    }
}
