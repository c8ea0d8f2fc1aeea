/*
 * On open, shows the broken_window element only when the clue item is clue_bullet_2 and leaves it
 * untouched otherwise. Every other hook, OnHoFinished included, is empty.
 */
using UnityEngine;

public class SceneHospitalRoom : TSceneCode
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
        if (_clueItem == "clue_bullet_2")
        {
            Element("broken_window").Show();
        }
    }

    protected override void OnUpdate()
    {

    }

    protected override void OnHoFinished()
    {
    }
}
