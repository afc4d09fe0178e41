// Stand-in for UnityEngine.Resources and TextAsset: assets read from dataPath/Resources.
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
		/// A TextAsset from Resources/path.xml, .txt or .bytes under Application.dataPath (null when
		/// none exists); a blank Texture2D for a texture type (there is no art here).
		/// </summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (typeof(Texture).IsAssignableFrom(systemTypeInstance))
			{
				return new Texture2D(2, 2) { name = Path.GetFileName(path) };
			}
			if (systemTypeInstance == typeof(TextAsset))
			{
				foreach (string strExt in new string[] { ".xml", ".txt", ".bytes" })
				{
					string strFile = Path.Combine(Application.dataPath, "Resources", path + strExt);
					if (File.Exists(strFile))
					{
						return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(strFile) };
					}
				}
			}
			return null;
		}
	}
}
