// Stand-in for UnityEngine.Camera (Unity engine, not available outside Unity): nothing is drawn;
// the camera's transform, field of view and viewport give the projection for ScreenPointToRay,
// WorldToScreenPoint, ScreenToWorldPoint and the viewport conversions; Camera.main is the first
// enabled camera tagged MainCamera.
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;
		float? fixedAspect;

		public static Camera main
		{
			get
			{
				return Engine.ActiveComponents().OfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));
			}
		}

		public static Camera current
		{
			// Unity gives the camera that is rendering at that moment, or null outside rendering;
			// here it is always Camera.main.
			get { return main; }
		}

		public static Camera[] allCameras
		{
			get { return Engine.ActiveComponents().OfType<Camera>().Where(c => c.enabled).ToArray(); }
		}

		public Rect pixelRect
		{
			// Always measured on the screen, even when targetTexture is set, where Unity would use
			// the texture's size.
			get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
		}

		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }

		public float aspect
		{
			get { return fixedAspect ?? (pixelRect.height > 0f ? pixelRect.width / pixelRect.height : 1f); }
			set { fixedAspect = value; }
		}

		public void ResetAspect()
		{
			fixedAspect = null;
		}

		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (orthographic)
					return Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
		}

		// Unity's view space looks down -z.
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Matrix4x4 flip = Matrix4x4.identity;
				flip.m22 = -1f;
				return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 view = worldToCameraMatrix.MultiplyPoint(position);
			Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
			float w = Mathf.Abs(clip.w) < 1e-6f ? 1e-6f : clip.w;
			return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -view.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Matrix4x4 inv = (projectionMatrix * worldToCameraMatrix).inverse;
			Vector3 ndc = new Vector3(position.x * 2f - 1f, position.y * 2f - 1f, 0f);
			Vector3 near = inv.MultiplyPoint(new Vector3(ndc.x, ndc.y, -1f));
			Vector3 far = inv.MultiplyPoint(new Vector3(ndc.x, ndc.y, 1f));
			Vector3 dir = (far - near).normalized;
			Vector3 origin = transform.position;
			if (orthographic)
				return near + dir * (position.z - nearClipPlane);
			float along = Vector3.Dot(dir, transform.forward);
			return origin + dir * (position.z / (along <= 0f ? 1f : along));
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z);
		}

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 a = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 b = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(a, b - a);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}

		// Nothing is drawn: a render only tells the camera's scripts that it happened.
		public void Render()
		{
			Messages.Send(gameObject, "OnPostRender", null, true);
		}

		internal static void Reset()
		{
		}
	}
}
