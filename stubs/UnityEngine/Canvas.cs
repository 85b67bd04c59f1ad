// Stand-in for Unity's Canvas and RectTransformUtility (the engine is not here): a root canvas covers the screen (overlay: world units are screen pixels) or its camera's view; plain math.
using UnityEngine.UI;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100f;

		float m_ScaleFactor = 1f;

		// A CanvasScaler beside the canvas decides the scale, as in Unity.
		public float scaleFactor
		{
			get
			{
				var scaler = GetComponent<CanvasScaler>();
				return scaler != null && scaler.enabled ? scaler.ScaleFor(Screen.width, Screen.height) : m_ScaleFactor;
			}
			set { m_ScaleFactor = value; }
		}

		// Places every enabled root canvas over the screen.
		public static void ForceUpdateCanvases()
		{
			foreach (var canvas in Object.FindObjectsOfType<Canvas>())
				canvas.Place();
		}

		void OnEnable() { Place(); }

		// Overlay: centred on the screen in pixels, scaled by scaleFactor. Camera: in front of its
		// orthographic camera, covering its view. Nested and world-space canvases keep their transform.
		void Place()
		{
			var rt = transform as RectTransform;
			if (rt == null) return;
			for (Transform p = transform.parent; p != null; p = p.parent)
				if (p.GetComponent<Canvas>() != null) return;
			float s = scaleFactor;
			if (renderMode == RenderMode.ScreenSpaceOverlay || renderMode == RenderMode.ScreenSpaceCamera && worldCamera == null)
			{
				rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
				rt.rotation = Quaternion.identity;
				rt.localScale = new Vector3(s, s, 1f);
			}
			else if (renderMode == RenderMode.ScreenSpaceCamera)
			{
				Transform cam = worldCamera.transform;
				float unit = 2f * worldCamera.orthographicSize / Screen.height * s;
				rt.position = cam.position + cam.rotation * Vector3.forward * planeDistance;
				rt.rotation = cam.rotation;
				rt.localScale = new Vector3(unit, unit, unit);
			}
			else return;
			rt.sizeDelta = new Vector2(Screen.width / s, Screen.height / s);
		}
	}

	public static class RectTransformUtility
	{
		// With no camera (overlay), world x/y are screen pixels.
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
			Vector3 p = cam.WorldToScreenPoint(worldPoint);
			return new Vector2(p.x, p.y);
		}

		// Casts the screen point onto the rectangle's plane and gives the hit in its local space.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 origin, direction;
			if (cam == null)
			{
				origin = new Vector3(screenPoint.x, screenPoint.y, -100f);
				direction = Vector3.forward;
			}
			else
			{
				Ray ray = cam.ScreenPointToRay(screenPoint);
				origin = ray.origin;
				direction = ray.direction;
			}
			Vector3 normal = rect.rotation * Vector3.back;
			float denom = Vector3.Dot(direction, normal);
			if (Mathf.Abs(denom) < 1e-6f) return false;
			float t = Vector3.Dot(rect.position - origin, normal) / denom;
			if (t < 0f) return false;
			Vector3 local = rect.InverseTransformPoint(origin + direction * t);
			localPoint = new Vector2(local.x, local.y);
			return true;
		}
	}
}
