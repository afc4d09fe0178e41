// Stand-in for UnityEngine.Resources and TextAsset: blank textures (there is no art here).
using System;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>
		/// A blank Texture2D for a texture type; null otherwise (the game loads text assets only on
		/// Android, which Application.platform never is here).
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (typeof(Texture).IsAssignableFrom(systemTypeInstance))
			{
				return new Texture2D(2, 2) { name = Path.GetFileName(path) };
			}
			return null;
		}
	}
}
