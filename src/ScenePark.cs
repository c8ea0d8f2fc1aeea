/*
 * A scene type whose save, load, init, open and per-frame hooks, plus both hidden-object hooks for
 * a found item and for finishing, are overridden with empty bodies.
 */
using UnityEngine;

public class ScenePark : TSceneCode
{
    protected override void OnSerialize(int version, QnBinaryWriter writer)
    {

    }

    protected override void OnDeserialize(int version, QnBinaryReader reader)
    {

    }

    protected override void OnHoItemFound(QnHoItem element)
    {

    }

    protected override void OnHoFinished()
    {

    }

    protected override void OnInit()
    {

    }

    protected override void OnOpen()
    {

    }

    protected override void OnUpdate()
    {

    }
}
