using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The decals of one kind that CharacterDecalManager lays (prefabs loaded by name through
/// DataLoader); it keeps the live ones until they are removed.
/// </summary>
public class CharacterDecalGroup
{
	private List<CharacterDecal> m_listDecal = new List<CharacterDecal>();

	/// <summary>
	/// Lays a clone of the decal prefab strDecalName at position, turned by eulerAngles and
	/// spread to fSize on the ground; null when there is no such prefab.
	/// </summary>
	public CharacterDecal AddDecal(string strDecalName, Vector3 position, Vector3 eulerAngles, float fSize)
	{
		if (string.IsNullOrEmpty(strDecalName))
			return null;

		GameObject prefab = DataLoader.Load<GameObject>(strDecalName);
		if (prefab == null)
			return null;

		GameObject decalObject = Object.Instantiate(prefab, position, Quaternion.Euler(eulerAngles));
		decalObject.transform.localScale = new Vector3(fSize, 1f, fSize);

		CharacterDecal decal = decalObject.GetComponent<CharacterDecal>();
		if (decal == null)
			decal = decalObject.AddComponent<CharacterDecal>();

		m_listDecal.RemoveAll(item => item == null);
		m_listDecal.Add(decal);
		return decal;
	}

	/// <summary>Removes a decal of this group; false when the group does not hold it.</summary>
	public bool RemoveDecal(CharacterDecal decal)
	{
		if (decal == null || m_listDecal.Remove(decal) == false)
			return false;

		Object.Destroy(decal.gameObject);
		return true;
	}

	public void RemoveAll()
	{
		for (int i = 0; i < m_listDecal.Count; ++i)
		{
			if (m_listDecal[i] != null)
				Object.Destroy(m_listDecal[i].gameObject);
		}
		m_listDecal.Clear();
	}
}
