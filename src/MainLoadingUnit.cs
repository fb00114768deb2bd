/*
 * Loads the main (shop) scene by its build index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainLoadingUnit : MonoBehaviour
{
	private static MainLoadingUnit m_instance;
	public static MainLoadingUnit Instance
	{
		get
		{
			if (m_instance == null)
				m_instance = FindObjectOfType<MainLoadingUnit>();

			return m_instance;
		}
	}

	public int mainSceneIndex = 1;

	public void LoadMain()
	{
		SceneManager.LoadScene(mainSceneIndex);
	}
}
