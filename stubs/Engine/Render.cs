// Stand-in for the engine's rendering and GUI types (UnityEngine, UnityEngine.UI), not the real engine.
// Nothing is drawn: colors, textures and texts are only stored. GUITexture rects follow Unity's GUIElement layout.
using System;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width = 64, height = 64;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		float HalfHeight(float z) => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * z;
		static float Aspect => (float)Screen.width / Screen.height;

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z);
			return new Vector3((l.x / (h * Aspect) * 0.5f + 0.5f) * Screen.width, (l.y / h * 0.5f + 0.5f) * Screen.height, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float h = HalfHeight(s.z);
			Vector3 l = new Vector3((s.x / Screen.width - 0.5f) * 2f * h * Aspect, (s.y / Screen.height - 0.5f) * 2f * h, s.z);
			return transform.position + transform.rotation * l;
		}
	}

	public class GUIElement : Behaviour
	{
		public bool HitTest(Vector3 screenPosition) => GetScreenRect().Contains(screenPosition);
		/// <summary>
		/// A GUIText keeps this zero-size rect, so its HitTest is always false; Unity measures the
		/// text.
		/// </summary>
		public virtual Rect GetScreenRect() => new Rect(transform.position.x * Screen.width, transform.position.y * Screen.height, 0, 0);
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		public override Rect GetScreenRect()
		{
			Rect r = base.GetScreenRect();
			return new Rect(r.x + pixelInset.x, r.y + pixelInset.y, pixelInset.width, pixelInset.height);
		}
	}

	public class GUIText : GUIElement
	{
		public string text = "";
		public Color color = Color.white;
		public Material material = new Material();
		public int fontSize;
		public Vector2 pixelOffset;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class RectTransform : Transform { }

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public void Play() { }
		public void Clear() { }
	}

	public class ParticleEmitter : Component { }

	public class ParticleAnimator : Component { }

	public static class Resources
	{
		/// <summary>
		/// Every path gives a fresh 64 x 64 Texture2D, even one with no asset, where Unity returns
		/// null or the asset's own type.
		/// </summary>
		public static Object Load(string path) => new Texture2D(64, 64) { name = path };
		public static Object[] FindObjectsOfTypeAll(Type type) => Object.FindAll(type, true);
	}

	public static class Gizmos
	{
		public static void DrawIcon(Vector3 center, string name) { }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour { }
}
