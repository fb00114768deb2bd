/*
 * Registers its light mesh renderer in Meshes while enabled, so the range can colour its lights.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightsMeshOperator : MonoBehaviour
{
	public static readonly List<Renderer> Meshes = new List<Renderer>();

	private void OnEnable()
	{
		Meshes.Add(GetComponent<Renderer>());
	}

	private void OnDisable()
	{
		Meshes.Remove(GetComponent<Renderer>());
	}
}
