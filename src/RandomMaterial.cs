using UnityEngine;

[RequireComponent (typeof(Renderer))]
public class RandomMaterial : MonoBehaviour 
{
    //Vars
    public Material[] materialPool;
	public int materialIndex;
    //

	void Start () 
	{
        // materialPool must not be empty, or the index lookup throws.
        Material rMat = this.materialPool[Random.Range(0, this.materialPool.Length)];
		Renderer renderer = this.GetComponent<Renderer>();

		// Index 0 sets the first slot directly. Other slots need the array copied, edited and
		// assigned back. An index past the last slot leaves the renderer unchanged.
		if (this.materialIndex == 0)
		{
			// Use the material pointer
			renderer.sharedMaterial = rMat;
		}
		else if (this.materialIndex < renderer.sharedMaterials.Length)
		{
			// Set the material in the index, because materials has a copy constructor!
			Material[] sharedMats = renderer.sharedMaterials;
			sharedMats[this.materialIndex] = rMat;
			renderer.sharedMaterials = sharedMats;
		}
		else
		{
			Debug.Log("Whoops!");
		}
	}
}
