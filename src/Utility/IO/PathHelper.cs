/*
 * Makes a path relative by removing the current directory and its trailing separator, after
 * turning backslashes into slashes where '/' is the separator.
 */
using System.IO;
using UnityEngine;

namespace Utility.IO
{
	public class PathHelper
	{
		public static string GetRelativePath(string path)
		{
			if (Path.DirectorySeparatorChar == '/')
			{
				path = path.Replace("\\\\", "/"); // Double backslashes
				path = path.Replace("\\", "/"); // Single backslashes
			}
			var regexPath = Directory.GetCurrentDirectory() + Path.DirectorySeparatorChar;
			// Every occurrence is removed, not just a leading one.
			return path.Replace(regexPath, string.Empty);
		}
	}
}
