/*
 * A scene type whose save, load, OnHoFinished, init, open and per-frame hooks are all overridden
 * with empty bodies.
 */
using UnityEngine;

public class SceneFrontOfTheHouse : TSceneCode
{
    protected override void OnSerialize(int version, QnBinaryWriter writer)
    {

    }

    protected override void OnDeserialize(int version, QnBinaryReader reader)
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
