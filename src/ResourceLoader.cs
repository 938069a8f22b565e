using System;
using System.Drawing;
using System.IO;

namespace _52Pickup
{
	/// <summary>
	/// Reads the pictures, sounds and data files shipped in the resources folder beside the exe.
	/// A missing file gives null.
	/// </summary>
	public class ResourceLoader
	{
		private string m_folder;

		public ResourceLoader()
		{
			m_folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "resources");
		}

		private string FindFile(string p_name)
		{
			string path = Path.Combine(m_folder, p_name);
			if (File.Exists(path))
			{
				return path;
			}
			return null;
		}

		public string LoadText(string p_name)
		{
			string path = FindFile(p_name);
			if (path == null)
			{
				return null;
			}
			return File.ReadAllText(path);
		}

		public byte[] LoadBytes(string p_name)
		{
			string path = FindFile(p_name);
			if (path == null)
			{
				return null;
			}
			return File.ReadAllBytes(path);
		}

		public Bitmap LoadBitmap(string p_name)
		{
			string path = FindFile(p_name);
			if (path == null)
			{
				return null;
			}
			// Copied so the file is not held open while the game runs.
			using (Bitmap fileBitmap = new Bitmap(path))
			{
				return new Bitmap(fileBitmap);
			}
		}
	}
}
