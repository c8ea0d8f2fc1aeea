/*
 * On open, the journalist element is shown only when the clue item is clue_item_cd. All other
 * hooks are empty.
 */
using UnityEngine;

public class SceneOperatingRoom : TSceneCode
{
    protected override void OnSerialize(int version, QnBinaryWriter writer)
    {

    }

    protected override void OnDeserialize(int version, QnBinaryReader reader)
    {

    }

    protected override void OnInit()
    {

    }

    protected override void OnOpen()
    {
        // Hiding first makes sure the journalist is hidden on every open without that clue.
        Element("journalist").Hide();
        if (_clueItem == "clue_item_cd")
        {
            Element("journalist").Show();
        }
    }

    protected override void OnUpdate()
    {

    }
}
