// Stand-in for Unity's EventSystem (UnityEngine.EventSystems): the current event system and its drag threshold; PointerInput dispatches.
namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		[SerializeField] private int m_DragThreshold = 10;

		public static EventSystem current { get; set; }

		public int pixelDragThreshold
		{
			get { return m_DragThreshold; }
			set { m_DragThreshold = value; }
		}

		protected virtual void OnEnable()
		{
			current = this;
		}

		protected virtual void OnDisable()
		{
			if (current == this)
			{
				current = null;
			}
		}
	}
}
