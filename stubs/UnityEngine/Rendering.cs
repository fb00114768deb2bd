// Stand-in for Unity's rendering types (UnityEngine): renderers, materials, lights, particles as value holders.
namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
		}
	}

	public class Renderer : Component
	{
		internal bool enabledField = true;
		internal Material[] sharedMaterialsField = new Material[0];
		[System.NonSerialized] bool instanced;

		public bool enabled
		{
			get { return enabledField; }
			set { enabledField = value; }
		}

		public Material sharedMaterial
		{
			get { return sharedMaterialsField.Length > 0 ? sharedMaterialsField[0] : null; }
			set { sharedMaterialsField = new[] { value }; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])sharedMaterialsField.Clone(); }
			set { sharedMaterialsField = (Material[])value.Clone(); }
		}

		// As Unity: the first access gives this renderer its own copies of the materials.
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					instanced = true;
					// The copies keep the source's name, whereas Unity adds " (Instance)" to the
					// name of each material it copies this way.
					for (int i = 0; i < sharedMaterialsField.Length; i++)
						if (sharedMaterialsField[i] != null)
							sharedMaterialsField[i] = new Material(sharedMaterialsField[i]);
				}
				return (Material[])sharedMaterialsField.Clone();
			}
			set { sharedMaterials = value; }
		}

		public Material material
		{
			get
			{
				var m = materials;
				return m.Length > 0 ? m[0] : null;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
	}

	public sealed class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public sealed class ParticleSystem : Component
	{
	}
}
