// Stand-in of the Unity engine: shaders, materials, meshes, renderers, animation, audio, camera and physics.
// Nothing is drawn or simulated: these objects keep the values the game sets.
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class Shader : Object
	{
		/// <summary>
		/// Every name gives a new Shader named after it. Unity returns null for a shader it cannot
		/// find.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}

		public static void WarmupAllShaders()
		{
		}
	}

	public partial class Material : Object
	{
		Dictionary<string, object> props = new Dictionary<string, object>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }

		public void SetColor(string prop, Color c) { props[prop] = c; }
		public void SetFloat(string prop, float f) { props[prop] = f; }
		public void SetVector(string prop, Vector4 v) { props[prop] = v; }
		public Color GetColor(string prop) { object o; return props.TryGetValue(prop, out o) && o is Color ? (Color)o : Color.white; }
	}

	public partial class Mesh : Object
	{
		public int subMeshCount { get; private set; }

		public Mesh()
		{
			subMeshCount = 1;
		}

		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			subMeshCount = mergeSubMeshes ? 1 : combine.Length;
		}
	}

	public partial struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
	}

	public partial class Renderer : Component
	{
		Material[] mats = new Material[0];

		public bool enabled { get; set; }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }
		public Material material
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set { mats = new Material[] { value }; }
		}
		public Material[] materials { get { return mats; } set { mats = value ?? new Material[0]; } }

		public Renderer()
		{
			enabled = true;
		}
	}

	public partial class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones { get; set; }
		public Mesh sharedMesh { get; set; }
		public bool updateWhenOffscreen { get; set; }
	}

	public partial class MeshRenderer : Renderer
	{
	}

	public partial class ParticleSystemRenderer : Renderer
	{
	}

	public partial class ParticleSystem : Component
	{
		public bool enableEmission { get; set; }
	}

	public partial class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public partial class Collider : Component
	{
		public bool enabled { get; set; }
	}

	public partial class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}

	public enum AnimationCullingType
	{
		AlwaysAnimate = 0,
	}

	public partial class Animation : Behaviour
	{
		public AnimationCullingType cullingType { get; set; }
		public string playing { get; private set; }

		/// <summary>
		/// The clip is only recorded, and the result is always true. Unity returns false when the
		/// clip is not found.
		/// </summary>
		public bool Play(string clip)
		{
			playing = clip;
			return true;
		}

	}

	public partial class Light : Behaviour
	{
	}

	public partial class Camera : Behaviour
	{
		/// <summary>
		/// This gives the first Camera on an active game object, whatever its tag. Unity picks the
		/// camera tagged MainCamera.
		/// </summary>
		public static Camera main
		{
			get { return (Camera)FindObjectOfType(typeof(Camera)); }
		}
	}

	public partial class AudioClip : Object
	{
	}

	public partial class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
	}

	public partial class Terrain : Behaviour
	{
	}

	public enum DetailRenderMode
	{
	}

	public partial class DetailPrototype
	{
		public float bendFactor { get; set; }
		public Color dryColor { get; set; }
		public Color healthyColor { get; set; }
		public float maxHeight { get; set; }
		public float maxWidth { get; set; }
		public float minHeight { get; set; }
		public float minWidth { get; set; }
		public float noiseSpread { get; set; }
		public GameObject prototype { get; set; }
		public Texture2D prototypeTexture { get; set; }
		public DetailRenderMode renderMode { get; set; }
		public bool usePrototypeMesh { get; set; }
	}

	public partial struct RaycastHit
	{
		public Vector3 point { get; set; }
	}

	public static partial class Physics
	{
		// No colliders are simulated. The level's ground is each Terrain, a flat plane at its height: only a
		// ray going down onto it (and with the terrain's layer in the mask) hits.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			Vector3 dir = direction.normalized;
			if (dir.y >= 0)
				return false;
			foreach (Terrain t in Object.FindObjectsOfType(typeof(Terrain)))
			{
				float along = (t.transform.position.y - origin.y) / dir.y;
				if ((layerMask & (1 << t.gameObject.layer)) == 0 || along < 0 || along > distance)
					continue;
				hit.point = origin + dir * along;
				return true;
			}
			return false;
		}
	}

	public static partial class LayerMask
	{
		static readonly string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static int NameToLayer(string name)
		{
			return System.Array.IndexOf(builtin, name);
		}
	}
}
