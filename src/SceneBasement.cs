/*
 * Chooses the door animation each time the scene opens. With no clue item it plays the closed-door
 * animation; with any clue item it plays the running animation and the metal door sound. All other
 * hooks are empty.
 */
using UnityEngine;

public class SceneBasement : TSceneCode
{
    /// <summary>
    /// Sound played only on the branch where a clue item is set.
    /// </summary>
    public AudioSource metalDoor;

    protected override void OnHoFinished()
    {
    }

    protected override void OnInit()
    {
    }

    protected override void OnOpen()
    {
        // A null _clueItem is not equal to string.Empty, so null also takes the else branch.
        if (_clueItem == string.Empty)
        {
            Element("door").AnimateFx("door_closed", 1, float.NegativeInfinity, 0);
        }
        else
        {
            Element("door").AnimateFx("mickey_running", 1, float.NegativeInfinity, 0);
            metalDoor.Play();
        }
    }

    protected override void OnUpdate()
    {
    }

    protected override void OnDeserialize(int version, QnBinaryReader reader)
    {
    }

    protected override void OnSerialize(int version, QnBinaryWriter writer)
    {
    }
}
