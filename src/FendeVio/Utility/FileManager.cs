/*
 * Saves an object as JSON text to a path, overwriting any file already there, and loads it back;
 * loading returns default(T), which is null for classes, when the file does not exist.
 */
using System.IO;

using UnityEngine;

namespace FendeVio.Utility
{
	public static class FileManager
	{
		public static void Save<T>(T data, string path) {
			string json = JsonUtility.ToJson(data);

			File.WriteAllText(path, json);
		}

		public static T Load<T>(string path) {
			if (File.Exists(path)) {
				string json = File.ReadAllText(path);

				return JsonUtility.FromJson<T>(json);
			}

			return default(T);
		}
	}
}
