/*
 * Tags a transform with an inspector-set index that GetIndexPosition matches.
 */
using UnityEngine;

public class Popup_IndexPosition : MonoBehaviour {

	[SerializeField]
	int				m_nIndex = 0;


	public int INDEX
	{
		get { return m_nIndex; }
	}


}
