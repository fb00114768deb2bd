/*
 * Turns its transform to target look angles (x: yaw to the right, y: pitch up, in degrees) that
 * callers add to, as if from look input. Update follows the target smoothly.
 */
using UnityEngine;

public class LookScript : MonoBehaviour
{
	private static LookScript m_instance;
	public static LookScript Instance
	{
		get
		{
			if (m_instance == null)
				m_instance = FindObjectOfType<LookScript>();

			return m_instance;
		}
	}

	public float smoothing = 10f;

	private Vector2 targetLook;
	private Vector2 look;

	public void AddFakeInput(Vector2 input)
	{
		targetLook += input;
	}

	public void ResetTargetLook()
	{
		targetLook = Vector2.zero;
	}

	public void UpdateTransform(bool immediately)
	{
		look = immediately ? targetLook : Vector2.Lerp(look, targetLook, Time.deltaTime * smoothing);
		transform.localRotation = Quaternion.Euler(-look.y, look.x, 0);
	}

	private void Update()
	{
		UpdateTransform(false);
	}
}
