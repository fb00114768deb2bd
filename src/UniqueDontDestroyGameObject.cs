/*
 * On Awake, passes its GameObject to a DontDestroyOnLoad helper with true.
 */
using UnityEngine;

public class UniqueDontDestroyGameObject : MonoBehaviour
{
	void Awake()
	{
		GameObjectExtensions.DontDestroyOnLoad(gameObject, true);
	}
}
