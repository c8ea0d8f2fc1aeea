/*
 * Runs once at startup and shrinks the attached camera's viewport so a 16:9 picture sits centred
 * on narrower displays, with bars around it; it needs a Camera on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResizeCameraResolution : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        // set the desired aspect ratio (the values in this example are
        // hard-coded for 16:9, but you could make them into public
        // variables instead so you can set them at design time)  
        float targetaspect = 16.0f / 9.0f;

        // determine the game window's current aspect ratio
        float windowaspect = (float)Display.main.systemWidth / Display.main.systemHeight;

        // Displays wider than 1.4:1 keep the full viewport; the ratio is read from the physical
        // display, not the game window.
        if (windowaspect > 1.4f)
            return;

        // current viewport height should be scaled by this amount
        float scaleheight = windowaspect / targetaspect;

        // obtain camera component so we can modify its viewport
        Camera camera = GetComponent<Camera>();
        camera.backgroundColor = new Color(0, 0, 0);
        // if scaled height is less than current height, add letterbox
        if (scaleheight < 1.0f)
        {
            // Rect is a struct, so the copy is edited and then assigned back for the change to
            // take effect.
            Rect rect = camera.rect;
            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            // Centres the band vertically: on a 4:3 display, scaleheight = 1.333 / 1.778 = 0.75,
            // so y = 0.125 and the bars above and below are equal.
            rect.y = (1.0f - scaleheight) / 2.0f;
            camera.rect = rect;
        }
        else // add pillarbox
        {
            float scalewidth = 1.0f / scaleheight;

            Rect rect = camera.rect;
            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;
            camera.rect = rect;
        }
    }
}
