// Stand-in for Unity's Camera (UnityEngine): main camera lookup and a pinhole projection from fieldOfView and Screen size.
using System.Linq;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				return Engine.gameObjects.ToArray()
					.Where(g => g.SceneData != null && g.activeInHierarchy && g.CompareTag("MainCamera"))
					.Select(g => g.GetComponent<Camera>())
					.FirstOrDefault(c => c != null && c.enabled);
			}
		}

		// Half the view's height at the given distance in front of the camera.
		float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : distance * (float)System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z), aspect = (float)Screen.width / Screen.height;
			var local = new Vector3((position.x / Screen.width * 2f - 1f) * h * aspect, (position.y / Screen.height * 2f - 1f) * h, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(local.z), aspect = (float)Screen.width / Screen.height;
			if (h == 0f)
				return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, local.z);
			return new Vector3((local.x / (h * aspect) + 1f) * 0.5f * Screen.width, (local.y / h + 1f) * 0.5f * Screen.height, local.z);
		}
	}
}
