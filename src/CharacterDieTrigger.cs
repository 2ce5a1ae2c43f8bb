/*
 * Polls every half second for an object with m_targetTag and reads its GameCharacter from the
 * custom data. It then watches that character once a second until it dies or is gone.
 */
using System.Collections;
using UnityEngine;

public class CharacterDieTrigger : MonoBehaviour
{
	public string m_targetTag;
	private GameObject m_targetObj;
	private GameCharacter m_target;

	private void Awake()
	{
	}

	private void Start()
	{
		StartCoroutine(FindTarget());
	}

	private void Update()
	{
	}

	private IEnumerator FindTarget()
	{
		// Once an object is found, m_targetObj is non-null, so the loop ends after starting Check
		// a single time.
		while (m_targetObj == null)
		{
			m_targetObj = GameObject.FindGameObjectWithTag(m_targetTag);
			if (m_targetObj == null)
			{
				yield return new WaitForSeconds(0.5f);
				continue;
			}
			HaObject haObject = m_targetObj.GetComponent<HaObject>();
			m_target = (haObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter);
			StartCoroutine(Check());
		}
	}

	private IEnumerator Check()
	{
		while (m_target != null && m_target.ObjectState != eBaseObjectState.E_OBJECT_STATE_DIE)
		{
			yield return new WaitForSeconds(1f);
		}
		// This wait runs after the character dies or becomes null, and nothing follows it.
		yield return new WaitForSeconds(3f);
	}
}
