// Stand-ins for UnityEngine's rendering types (Unity engine, not available outside Unity):
// Renderer and its kinds, Material, Shader, textures (blank), MovieTexture (a blank movie that
// plays for its duration), Mesh, MeshFilter, Light, LensFlare, TextMesh, Font, RenderSettings,
// QualitySettings, Graphics, GL and Gizmos. Nothing is drawn: each keeps the state the game sets
// and reads; renderers get OnBecameVisible/OnBecameInvisible from the cameras' views.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		public int lightmapIndex = -1;
		public int sortingOrder;
		internal Material[] mats = { new Material((Shader)null) };
		internal bool wasVisible;

		/// <summary>
		/// In Unity, reading material first gives the renderer its own instance, apart from
		/// sharedMaterial. Here both read and write the same first slot, so editing it changes
		/// every renderer holding that Material.
		/// </summary>
		public Material material
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set
			{
				if (mats.Length == 0)
					mats = new Material[1];
				mats[0] = value;
			}
		}

		public Material sharedMaterial
		{
			get { return material; }
			set { material = value; }
		}

		public Material[] materials
		{
			get { return (Material[])mats.Clone(); }
			set { mats = (Material[])value.Clone(); }
		}

		public Material[] sharedMaterials
		{
			get { return materials; }
			set { materials = value; }
		}

		public bool isVisible
		{
			get { return wasVisible; }
		}

		public Bounds bounds
		{
			get
			{
				MeshFilter f = GetComponent<MeshFilter>();
				Mesh mesh = f != null ? f.sharedMesh : (this as SkinnedMeshRenderer)?.sharedMesh;
				Bounds local = mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				Matrix4x4 m = transform.localToWorldMatrix;
				Bounds b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
				Vector3 e = local.extents;
				for (int i = 0; i < 8; i++)
					b.Encapsulate(m.MultiplyPoint3x4(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}

		/// <summary>
		/// Each clone gets copies of the materials, so edits to its materials leave the original's
		/// alone; in Unity a clone keeps the original's shared materials.
		/// </summary>
		internal override void OnCloned()
		{
			mats = mats.Select(m => m == null ? null : new Material(m)).ToArray();
		}

		// Seen when an enabled camera has the centre of its bounds in view.
		internal static void UpdateVisibility()
		{
			Camera[] cams = Camera.allCameras;
			foreach (Renderer r in Engine.ActiveComponents().OfType<Renderer>().ToArray())
			{
				bool visible = false;
				if (r.enabled)
				{
					Vector3 c = r.bounds.center;
					foreach (Camera cam in cams)
					{
						Vector3 v = cam.WorldToViewportPoint(c);
						if (v.z > 0f && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f)
							visible = true;
					}
				}
				if (visible == r.wasVisible)
					continue;
				r.wasVisible = visible;
				Messages.Send(r.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", null, false);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public Transform rootBone;
		public bool updateWhenOffscreen;
	}

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
		public float startWidth = 1f;
		public float endWidth = 1f;
		public bool autodestruct;
	}

	public class LineRenderer : Renderer
	{
		internal Vector3[] positions = new Vector3[0];
		public bool useWorldSpace = true;

		public void SetVertexCount(int count)
		{
			Array.Resize(ref positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			positions[index] = position;
		}

		public void SetWidth(float start, float end)
		{
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new Shader, never null, unlike Unity, which returns null when no shader
		/// has that name.
		/// </summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}

		public bool isSupported
		{
			get { return true; }
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader;
		public int renderQueue = 2000;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "Default-Diffuse";
			properties["_Color"] = Color.white;
		}

		public Material(Material source)
		{
			shader = source.shader;
			renderQueue = source.renderQueue;
			name = source.name;
			foreach (var p in source.properties)
				properties[p.Key] = p.Value;
		}

		/// <summary>
		/// contents is ignored here; Unity builds the material's shader from this source text.
		/// </summary>
		public Material(string contents) : this(Shader.Find("Custom"))
		{
		}

		T Get<T>(string property, T fallback)
		{
			object v;
			return properties.TryGetValue(property, out v) && v is T t ? t : fallback;
		}

		/// <summary>
		/// Only properties set so far, plus _MainTex, count here, unlike Unity, which asks the
		/// shader for the properties it declares.
		/// </summary>
		public bool HasProperty(string propertyName) { return properties.ContainsKey(propertyName) || propertyName == "_MainTex"; }

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Vector2 mainTextureScale
		{
			get { return GetTextureScale("_MainTex"); }
			set { SetTextureScale("_MainTex", value); }
		}

		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetColor(string propertyName, Color color) { properties[propertyName] = color; }
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
		public Vector4 GetVector(string propertyName) { return Get(propertyName, Vector4.zero); }
		public void SetVector(string propertyName, Vector4 vector) { properties[propertyName] = vector; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTexture(string propertyName, Texture texture) { properties[propertyName] = texture; }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "_Offset", Vector2.zero); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { properties[propertyName + "_Offset"] = offset; }
		public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "_Scale", Vector2.one); }
		public void SetTextureScale(string propertyName, Vector2 scale) { properties[propertyName + "_Scale"] = scale; }

		public void SetPass(int pass)
		{
		}
	}

	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel = 1;
	}

	// A blank image: its pixels are kept, so what is written can be read back.
	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			Resize(width, height);
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[Math.Max(0, width * height)];
			return true;
		}

		public Color GetPixel(int x, int y)
		{
			// Coordinates are always clamped here, whatever wrapMode is; Unity repeats them when
			// wrapMode is Repeat.
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return pixels.Length == 0 ? Color.clear : pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height)
				pixels[y * width + x] = color;
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		public void SetPixels(Color[] colors)
		{
			Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length));
		}

		public void Apply()
		{
		}

		// Nothing is rendered: reading the screen gives blank pixels.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					SetPixel(destX + x, destY + y, Color.black);
		}

		/// <summary>
		/// The data is not decoded: size and pixels stay as they were, unlike Unity, which replaces
		/// both with the image read.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			return data != null && data.Length > 0;
		}

		// A valid PNG of the image's size and pixels.
		public byte[] EncodeToPNG()
		{
			int w = Math.Max(1, width), h = Math.Max(1, height);
			List<byte> raw = new List<byte>();
			for (int y = h - 1; y >= 0; y--)
			{
				raw.Add(0);
				for (int x = 0; x < w; x++)
				{
					Color c = GetPixel(x, y);
					raw.Add((byte)(Mathf.Clamp01(c.r) * 255f));
					raw.Add((byte)(Mathf.Clamp01(c.g) * 255f));
					raw.Add((byte)(Mathf.Clamp01(c.b) * 255f));
					raw.Add((byte)(Mathf.Clamp01(c.a) * 255f));
				}
			}
			var png = new System.IO.MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			List<byte> header = new List<byte>();
			header.AddRange(BigEndian(w));
			header.AddRange(BigEndian(h));
			header.AddRange(new byte[] { 8, 6, 0, 0, 0 });
			Chunk(png, "IHDR", header.ToArray());
			var packed = new System.IO.MemoryStream();
			using (var z = new System.IO.Compression.ZLibStream(packed, System.IO.Compression.CompressionLevel.Fastest, true))
				z.Write(raw.ToArray(), 0, raw.Count);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte[] BigEndian(int v)
		{
			return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
		}

		static void Chunk(System.IO.Stream s, string type, byte[] data)
		{
			s.Write(BigEndian(data.Length), 0, 4);
			byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
			s.Write(t, 0, 4);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in t.Concat(data))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			s.Write(BigEndian((int)~crc), 0, 4);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth;

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
		}

		public bool Create()
		{
			return true;
		}

		public void Release()
		{
		}

		/// <summary>
		/// Each call makes a fresh texture with no pool, unlike Unity, which hands back a released
		/// temporary of the same size when one is free.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0)
		{
			return new RenderTexture(width, height, depthBuffer);
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
		}
	}

	// A blank movie: it plays for its duration in unscaled time, with its sound as a blank clip.
	public class MovieTexture : Texture
	{
		public float movieDuration;
		public AudioClip movieAudio;
		public bool loop;
		float startedAt = -1f;
		float pausedAt = -1f;

		public AudioClip audioClip { get { return movieAudio; } }
		public float duration { get { return movieDuration; } }
		public bool isReadyToPlay { get { return true; } }

		public bool isPlaying
		{
			get
			{
				if (startedAt < 0f || pausedAt >= 0f)
					return false;
				return loop || Time.realtimeSinceStartup - startedAt < movieDuration;
			}
		}

		public void Play()
		{
			if (pausedAt >= 0f)
				startedAt += Time.realtimeSinceStartup - pausedAt;
			else if (!isPlaying)
				startedAt = Time.realtimeSinceStartup;
			pausedAt = -1f;
		}

		public void Pause()
		{
			if (isPlaying)
				pausedAt = Time.realtimeSinceStartup;
		}

		public void Stop()
		{
			startedAt = -1f;
			pausedAt = -1f;
		}
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Vector2[] uv = new Vector2[0];
		public Vector2[] uv1 = new Vector2[0];
		public Vector2[] uv2 = new Vector2[0];
		public Color[] colors = new Color[0];
		internal List<int[]> submeshes = new List<int[]> { new int[0] };
		Bounds? explicitBounds;

		public int vertexCount { get { return vertices.Length; } }

		public int[] triangles
		{
			get { return submeshes.SelectMany(s => s).ToArray(); }
			set { submeshes = new List<int[]> { (int[])value.Clone() }; }
		}

		public int subMeshCount
		{
			get { return submeshes.Count; }
			set
			{
				while (submeshes.Count < value)
					submeshes.Add(new int[0]);
				if (submeshes.Count > value)
					submeshes.RemoveRange(value, submeshes.Count - value);
			}
		}

		public int[] GetTriangles(int submesh) { return (int[])submeshes[submesh].Clone(); }
		public void SetTriangles(int[] triangles, int submesh) { submeshes[submesh] = (int[])triangles.Clone(); }

		public Bounds bounds
		{
			get
			{
				if (explicitBounds.HasValue)
					return explicitBounds.Value;
				if (vertices.Length == 0)
					return new Bounds(Vector3.zero, Vector3.zero);
				Bounds b = new Bounds(vertices[0], Vector3.zero);
				foreach (Vector3 v in vertices)
					b.Encapsulate(v);
				return b;
			}
			set { explicitBounds = value; }
		}

		public void RecalculateBounds()
		{
			explicitBounds = null;
		}

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[vertices.Length];
			int[] t = triangles;
			for (int i = 0; i + 2 < t.Length; i += 3)
			{
				Vector3 face = Vector3.Cross(vertices[t[i + 1]] - vertices[t[i]], vertices[t[i + 2]] - vertices[t[i]]);
				n[t[i]] += face;
				n[t[i + 1]] += face;
				n[t[i + 2]] += face;
			}
			normals = n.Select(v => v.normalized).ToArray();
		}

		public void Clear()
		{
			vertices = new Vector3[0];
			normals = new Vector3[0];
			tangents = new Vector4[0];
			uv = uv1 = uv2 = new Vector2[0];
			colors = new Color[0];
			submeshes = new List<int[]> { new int[0] };
			explicitBounds = null;
		}

		public void Optimize()
		{
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		/// <summary>
		/// mesh and sharedMesh are the same object here, unlike Unity, where reading mesh first
		/// gives the filter its own copy.
		/// </summary>
		public Mesh mesh
		{
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}

	public enum LightType { Spot, Directional, Point, Area }

	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
		public LightType type = LightType.Point;
	}

	public class LensFlare : Behaviour
	{
		public float brightness = 1f;
		public Color color = Color.white;
		public float fadeSpeed = 3f;
	}

	public class Font : Object
	{
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }

	public class TextMesh : Component
	{
		public string text = "Hello World";
		public Color color = Color.white;
		public Font font;
		public int fontSize;
		public float characterSize = 1f;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public float offsetZ;
		public float lineSpacing = 1f;
	}

	public class Skybox : Behaviour
	{
		public Material material;
	}

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor;
		public static float fogDensity;
		public static FogMode fogMode;
		public static float fogStartDistance;
		public static float fogEndDistance;
		public static Color ambientLight;
		public static float haloStrength;
		public static float flareStrength;
		public static Material skybox;

		internal static void Reset()
		{
			fog = false;
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			fogDensity = 0.01f;
			fogMode = FogMode.ExponentialSquared;
			fogStartDistance = 0f;
			fogEndDistance = 300f;
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			haloStrength = 0.5f;
			flareStrength = 1f;
			skybox = null;
		}
	}

	public static class QualitySettings
	{
		/// <summary>
		/// The six names are fixed here, unlike Unity, which takes them from the project's quality
		/// settings.
		/// </summary>
		static readonly string[] levels = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 3;

		public static string[] names { get { return (string[])levels.Clone(); } }

		public static int GetQualityLevel()
		{
			return level;
		}

		public static void SetQualityLevel(int index)
		{
			level = Mathf.Clamp(index, 0, levels.Length - 1);
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			SetQualityLevel(index);
		}

		internal static void Reset()
		{
			level = 3;
		}
	}

	public static class Graphics
	{
		public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation)
		{
		}

		public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix)
		{
		}

		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
		{
		}

		public static void DrawTexture(Rect screenRect, Texture texture)
		{
		}
	}

	public static class GL
	{
		public const int TRIANGLES = 4;
		public const int TRIANGLE_STRIP = 5;
		public const int QUADS = 7;
		public const int LINES = 1;

		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadIdentity() { }
		public static void LoadOrtho() { }
		public static void LoadPixelMatrix() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void TexCoord2(float x, float y) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}

	// Editor drawing: nothing is drawn.
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}
}
