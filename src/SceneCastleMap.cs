/*
 * A TSceneCode subclass with no members of its own.
 */
using UnityEngine;

public class SceneCastleMap : TSceneCode
{

}
