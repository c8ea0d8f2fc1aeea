/*
 * Chooses the game-number sprite when the object wakes: GAME_1 clears the sprite, while GAME_2 and
 * GAME_3 use num2 and num3. The sprite is set on a UI Image, a SpriteRenderer, or both, whichever
 * the object has. Any other gameNum logs an error and leaves both sprites unchanged.
 */
using UnityEngine;
using Ixlerix;
using UnityEngine.UI;

public class LogoNumber : MonoBehaviour
{
    public Sprite num2;
    public Sprite num3;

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
                img.sprite = null;
            if (sr != null)
                sr.sprite = null;
        }
        else if(QnGlobals.gameNum == "GAME_2")
        {
            if (img != null)
                img.sprite = num2;
            if (sr != null)
                sr.sprite = num2;
        }
        else if (QnGlobals.gameNum == "GAME_3")
        {
            if (img != null)
                img.sprite = num3;
            if (sr != null)
                sr.sprite = num3;
        }
        else
        {
            Debug.LogError("gameNum not in correct format!");
        }
    }
}
