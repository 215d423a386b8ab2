// Stand-in for the game engine's rendering, sound, particles and text assets, kept plain: they
// hold the values the game sets so that they can be read back; nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class RenderTexture : Texture
	{
		public bool isCubemap;
		// The face mask of each render into this texture.
		public List<int> m_renderedFaces = new List<int>();

		public RenderTexture(int width, int height, int depth)
		{
		}
	}

	public class Material : Object
	{
		private Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		private Dictionary<string, float> m_floats = new Dictionary<string, float>();
		private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			m_colors = new Dictionary<string, Color>(source.m_colors);
			m_floats = new Dictionary<string, float>(source.m_floats);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
		}

		public void SetColor(string propertyName, Color color)
		{
			m_colors[propertyName] = color;
		}

		public Color GetColor(string propertyName)
		{
			return m_colors.GetValueOrDefault(propertyName);
		}

		public void SetFloat(string propertyName, float value)
		{
			m_floats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			return m_floats.GetValueOrDefault(propertyName);
		}

		public void SetTexture(string propertyName, Texture texture)
		{
			m_textures[propertyName] = texture;
		}

		public Texture GetTexture(string propertyName)
		{
			return m_textures.GetValueOrDefault(propertyName);
		}
	}

	public class Renderer : Behaviour
	{
		public Material[] sharedMaterials = new Material[0];
		private Material[] m_materials;

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
		}

		// Each renderer gets its own copies of its shared materials on first use.
		public Material[] materials
		{
			get
			{
				if (m_materials == null)
				{
					m_materials = Array.ConvertAll(sharedMaterials, m => new Material(m));
				}
				return m_materials;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Camera : Behaviour
	{
		public float fov = 60;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;

		/// <summary>
		/// Only records the face mask and always returns true, whereas Unity renders the chosen
		/// faces into the cubemap.
		/// </summary>
		public bool RenderToCubemap(RenderTexture cubemap, int faceMask)
		{
			cubemap.m_renderedFaces.Add(faceMask);
			return true;
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1;
		public float volume = 1;
		public bool loop;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			// isPlaying stays true once set, since nothing here ends a clip. In Unity it turns
			// false when a non-looping clip finishes.
			isPlaying = true;
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public class TextAsset : Object
	{
		private string m_text;

		public TextAsset(string text)
		{
			m_text = text;
		}

		public string text
		{
			get { return m_text; }
		}
	}
}
