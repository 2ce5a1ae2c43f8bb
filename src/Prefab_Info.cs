using UnityEngine;

/// <summary>
/// Sits on the root of a UI prefab and tells the parts under it which camera draws the prefab: the
/// one set in the prefab, or else the first camera found under the root.
/// </summary>
public class Prefab_Info : MonoBehaviour
{
	[SerializeField] private Camera m_Camera;

	public Camera GetCamera()
	{
		if (m_Camera == null)
		{
			m_Camera = GetComponentInChildren<Camera>(true);
		}

		return m_Camera;
	}
}
