/*
 * Shows the airvent element on every open; its 2D collider is switched on only when the clue item
 * is clue_item_airvent. All other hooks are empty.
 */
using UnityEngine;

public class SceneHospitalStorage : TSceneCode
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
        if (_clueItem == "clue_item_airvent")
        {
            Element("clue_item_airvent").Show();
            Element("clue_item_airvent").SetColider2DState(true);
        }
        else
        {
            // The element is shown on both branches; only the collider state differs, so it is
            // visible but not clickable here.
            Element("clue_item_airvent").Show();
            Element("clue_item_airvent").SetColider2DState(false);
        }
    }

    protected override void OnUpdate()
    {

    }
}
