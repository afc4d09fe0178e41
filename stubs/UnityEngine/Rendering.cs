// Stand-ins for Unity's drawing parts: Camera, Renderer, MeshRenderer, Material, Texture,
// Texture2D, GUITexture. Nothing is drawn; they hold the values the scripts set.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		public Material[] sharedMaterials = new Material[0];
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
		}
	}

	public class GUITexture : Behaviour
	{
		public Texture texture;
	}
}
