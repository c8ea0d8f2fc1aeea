using System.Collections.Generic;

/// <summary>
/// Objective definitions of a map scene, with their thumbnails and clue popups.
/// </summary>
[System.Serializable]
public class ObjectivesData
{
	public List<Objective> objectives = new List<Objective>();
}
