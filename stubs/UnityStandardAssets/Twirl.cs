// Stand-in for Unity Standard Assets' Twirl image effect (UnityStandardAssets.ImageEffects): an empty component, no rendering.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class Twirl : MonoBehaviour
	{
	}
}
