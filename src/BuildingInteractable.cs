using UnityEngine;

/// <summary>
/// Put on a building's floor object in the set-piece editor. It keeps the building shown there and
/// the selector the building is picked with.
/// </summary>
public class BuildingInteractable : MonoBehaviour
{
	public StoreyedBuilding Building { get; private set; }
	public WorldSelector Selection { get; private set; }

	public void Initialize(StoreyedBuilding building, WorldSelector selection)
	{
		this.Building = building;
		this.Selection = selection;
	}
}
