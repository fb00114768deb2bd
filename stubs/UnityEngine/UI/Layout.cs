// Stand-in for Unity's layout classes (UnityEngine.UI): holders; layout is done by whoever sizes the rects.
namespace UnityEngine.UI
{
	public abstract class LayoutGroup : MonoBehaviour
	{
	}

	public class VerticalLayoutGroup : LayoutGroup
	{
	}

	public static class LayoutRebuilder
	{
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
		{
		}
	}
}
