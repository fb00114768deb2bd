// Stand-in for Unity's BaseMeshEffect, VertexHelper (UnityEngine.UI) and UIVertex (UnityEngine): the text mesh handed to effects.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct UIVertex
	{
		public Vector3 position;
	}
}

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : MonoBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class VertexHelper
	{
		private readonly List<UIVertex> m_Verts = new List<UIVertex>();

		public int currentVertCount
		{
			get { return m_Verts.Count; }
		}

		public void AddVert(UIVertex v)
		{
			m_Verts.Add(v);
		}

		public void PopulateUIVertex(ref UIVertex vertex, int i)
		{
			vertex = m_Verts[i];
		}
	}
}
