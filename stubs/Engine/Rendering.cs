// Stand-in for the Unity engine (UnityEngine): renderers, materials, textures, camera and GUI (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	// Each renderer is a blank unit box scaled by its transform.
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		Material instance;

		public Material material
		{
			get
			{
				if (instance == null || sharedMaterial != instance)
				{
					instance = new Material { name = sharedMaterial ? sharedMaterial.name + " (Instance)" : "Default (Instance)" };
					if (sharedMaterial) instance.mainTexture = sharedMaterial.mainTexture;
					sharedMaterial = instance;
				}
				return instance;
			}
			set { sharedMaterial = value; }
		}

		public Bounds bounds { get { return new Bounds(transform.position, Collider.WorldScale(transform)); } }

		public bool isVisible
		{
			get
			{
				Camera cam = Camera.main;
				return enabled && gameObject.activeInHierarchy && cam != null && cam.Sees(bounds);
			}
		}

		protected internal override void OnCloned(Dictionary<Object, Object> map)
		{
			instance = null;
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	// Looks along +z without rotation.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineHost.AllGameObjects)
				{
					// Besides the MainCamera tag, an active object named MainCamera also counts
					// here, while Unity's Camera.main goes by the tag alone.
					if (!go.activeInHierarchy || (go.name != "MainCamera" && !go.CompareTag("MainCamera"))) continue;
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		internal bool Sees(Bounds b)
		{
			Vector3 p = transform.position, min = b.min, max = b.max;
			float depth = max.z - p.z;
			if (depth < nearClipPlane || min.z - p.z > farClipPlane) return false;
			float halfH = depth * Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			float halfW = halfH * aspect;
			return min.x <= p.x + halfW && max.x >= p.x - halfW && min.y <= p.y + halfH && max.y >= p.y - halfH;
		}
	}

	public class GUIStyle
	{
		public int fontSize;
	}

	public static class GUI
	{
		public static Color color = Color.white;
		/// <summary>
		/// Draws nothing, while Unity's GUI.DrawTexture draws the image into the rect during OnGUI.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image) { }
	}
}
