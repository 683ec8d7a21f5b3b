// Stand-in for Unity's renderers, Material, Shader, Mesh, MeshFilter, Camera, RenderSettings and
// QualitySettings (not Unity). Data holders: nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	// Holds the properties that were set on it; HasProperty tells whether a property holds a value.
	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			renderQueue = source.renderQueue;
			foreach (var p in source.properties) properties[p.Key] = p.Value;
		}

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return properties.TryGetValue("_MainTex", out object t) ? (Texture)t : null; }
			set { properties["_MainTex"] = value; }
		}

		public bool HasProperty(string name) => properties.ContainsKey(name);

		public void SetColor(string name, Color color) { properties[name] = color; }

		public Color GetColor(string name) => properties.TryGetValue(name, out object c) && c is Color col ? col : default(Color);
	}

	public class Mesh : Object
	{
		public Bounds bounds { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		// As in Unity, reading mesh gives this filter its own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (sharedMesh != null && !ownMesh)
				{
					sharedMesh = new Mesh { name = sharedMesh.name + " Instance", bounds = sharedMesh.bounds };
					ownMesh = true;
				}
				return sharedMesh;
			}
			set { sharedMesh = value; ownMesh = true; }
		}

		bool ownMesh;
	}

	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		bool instanced;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
		public bool receiveShadows { get; set; } = true;
		public bool motionVectors { get; set; } = true;

		public Material[] sharedMaterials
		{
			get { return (Material[])shared.Clone(); }
			set { shared = value != null ? (Material[])value.Clone() : new Material[0]; instanced = false; }
		}

		// As in Unity, the first read gives this renderer its own copies of the shared materials.
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					Material[] own = new Material[shared.Length];
					for (int i = 0; i < shared.Length; i++)
						own[i] = shared[i] != null ? new Material(shared[i]) { name = shared[i].name + " (Instance)" } : null;
					shared = own;
					instanced = true;
				}
				return (Material[])shared.Clone();
			}
			set { shared = value != null ? (Material[])value.Clone() : new Material[0]; instanced = true; }
		}

		// World-space box around the mesh of this object's MeshFilter (rotation ignored), or a point.
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Transform t = transform;
				if (filter == null || filter.sharedMesh == null) return new Bounds(t.position, Vector3.zero);
				Bounds local = filter.sharedMesh.bounds;
				Vector3 scale = Vector3.one;
				for (Transform p = t; p != null; p = p.parent)
					scale = new Vector3(scale.x * p.localScale.x, scale.y * p.localScale.y, scale.z * p.localScale.z);
				Vector3 c = local.center, s = local.size;
				Vector3 center = t.position + new Vector3(c.x * scale.x, c.y * scale.y, c.z * scale.z);
				return new Bounds(center, new Vector3(Math.Abs(s.x * scale.x), Math.Abs(s.y * scale.y), Math.Abs(s.z * scale.z)));
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
		public float startWidth { get; set; } = 1f;
	}

	public class Camera : Behaviour
	{
		public float farClipPlane { get; set; } = 1000f;
		const float fieldOfView = 60f;
		public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
		public RenderTexture targetTexture { get; set; }

		// The enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindWithTag("MainCamera");
				Camera cam = go != null ? go.GetComponent<Camera>() : null;
				return cam != null && cam.enabled ? cam : null;
			}
		}

		// Nothing is drawn: rendering clears the target to the background colour.
		public void Render()
		{
			if (targetTexture != null) targetTexture.Clear(backgroundColor);
		}

		// Perspective projection of a world point: x, y in 0..1 across the view, z the distance in front.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float aspect = targetTexture != null ? (float)targetTexture.width / targetTexture.height : (float)Screen.width / Screen.height;
			float halfHeight = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
			return new Vector3(0.5f + local.x / (2f * halfHeight * aspect), 0.5f + local.y / (2f * halfHeight), local.z);
		}
	}

	public static class RenderSettings
	{
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogStartDistance { get; set; } = 0f;
		public static float fogEndDistance { get; set; } = 300f;
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
		public static int masterTextureLimit { get; set; }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();

		// Copy on write, so a copied component never shares the table.
		public void SetFloat(string name, float value) { floats = new Dictionary<string, float>(floats) { [name] = value }; }
	}
}
