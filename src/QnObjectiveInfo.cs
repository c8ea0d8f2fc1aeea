using UnityEngine;

/// <summary>
/// The objectives panel: one slot element (with a QnObjective) per active objective.
/// </summary>
public class QnObjectiveInfo : MonoBehaviour
{
	public QnElement[] objectives = new QnElement[0];
}
