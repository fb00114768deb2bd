/*
 * Sets Unity's active scene to the shop or to a location, using build indices stored in its
 * fields. Switching to a location waits two frames, then raises OnActivateLocation with the same
 * index.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameScenesController : MonoBehaviour
{
	private static GameScenesController m_instance;
	public static GameScenesController Instance
	{
		get
		{
			if (m_instance == null)
				m_instance = FindObjectOfType<GameScenesController>();

			return m_instance;
		}
	}

	public int shopSceneIndex;
		
	public int[] locationScenesIndices;

	public Action<int> OnActivateLocation;

	public void ActivateLocation(int idRange)
	{
		StartCoroutine(WaitActivateLocationCallback(idRange));
	}

	private IEnumerator WaitActivateLocationCallback(int idRange)
	{
		yield return null;
		yield return null;
			
		// idRange indexes locationScenesIndices, so it must lie within that array's bounds.
		SceneManager.SetActiveScene(SceneManager.GetSceneByBuildIndex(locationScenesIndices[idRange]));

		OnActivateLocation?.Invoke(idRange);
	}

	public void ActivateShop()
	{
		SceneManager.SetActiveScene(SceneManager.GetSceneByBuildIndex(shopSceneIndex));
	}		
}
