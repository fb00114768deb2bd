/*
 * A weapon mesh that wears a camo: SetMesh puts the camo's material (by camo id) on its renderer.
 */
using System.Collections.Generic;
using UnityEngine;

public class CamoItem : MonoBehaviour
{
	public List<Material> materials;

	public void SetMesh(int camo)
	{
		GetComponent<Renderer>().material = materials[camo];
	}
}
