/*
 * When the clue item is clue_item_photographs, opening the scene shows the second eyelash element
 * with its collider switched off. With any other clue item the element is left as it was.
 */
using UnityEngine;

public class SceneReportersLivingRoom : TSceneCode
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
        if (_clueItem == "clue_item_photographs")
        {
            Element("clue_item_eyelash_second").Show();
            // The element is shown but its collider is off, so it is visible without being
            // clickable.
            Element("clue_item_eyelash_second").SetColider2DState(false);

        }
    }

    protected override void OnUpdate()
    {

    }
}
