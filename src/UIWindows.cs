/*
 * Static helpers that show, hide, test and fetch windows held in a dictionary keyed by integer
 * window type, toggling them through Toggler.ToggleObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIWindows : MonoBehaviour
{
	/// <summary>
	/// Activates the window of the given type and, when bHideRest is true, deactivates every other
	/// non-null entry. An absent type returns null, yet the rest are still hidden.
	/// </summary>
	public static GameObject ShowWindow(int nWindowType, Dictionary<int, GameObject> dicWindows, bool bHideRest = true)
	{
		if(dicWindows == null || dicWindows.Count < 1)
		{
			return null;
		}
		
		GameObject resultObject = null;

		foreach (KeyValuePair<int, GameObject> go in dicWindows)
		{
			if(go.Value == null)
			{
				continue;
			}
			
			if (go.Key == nWindowType)
			{
				Toggler.ToggleObject(go.Value, true);
				resultObject = go.Value;
			}
			else if (bHideRest)
			{
				Toggler.ToggleObject(go.Value, false);
			}
		}

		return resultObject;
	}

	public static void HideWindow(int nWindowType, Dictionary<int, GameObject> dicWindows)
	{
		if(dicWindows.Count < 1)
		{
			return;
		}

		GameObject data = null;

		if(dicWindows.TryGetValue(nWindowType, out data)) {
			Toggler.ToggleObject(data.gameObject, false);
		}
	}
	
	public static void HideAllWindows(Dictionary<int, GameObject> dicWindows)
	{
		foreach (KeyValuePair<int, GameObject> go in dicWindows)
		{
			Toggler.ToggleObject(go.Value, false);
		}
	}

	/// <summary>
	/// Uses activeInHierarchy, so a window switched on under an inactive parent reports false.
	/// </summary>
	public static bool WindowIsActive(int nWindow, Dictionary<int, GameObject> dicWindows)
	{
		if(dicWindows == null)
		{
			return false;
		}

		if(dicWindows.Count < 1)
		{
			return false;
		}

		GameObject tempObject = null;

		if(dicWindows.TryGetValue(nWindow, out tempObject)) {
			if(tempObject.activeInHierarchy == true) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns null when the type has no entry.
	/// </summary>
	public static GameObject GetWindow(int nWindow, Dictionary<int, GameObject> dicWindows)
	{
		GameObject tempObject = null;

		if(dicWindows.TryGetValue(nWindow, out tempObject)) {
			return tempObject;
		}

		return null;
	}
}
