/*
 * Spawns a burst of m_nCount coin prefabs every m_fTime seconds and throws each one upward.
 */
using UnityEngine;

public class testScript : MonoBehaviour {
	[SerializeField]
	private GameObject m_prefabCoin = null;
	[SerializeField]
	private int m_nCount = 30;
	[SerializeField]
	private float m_fTime = 2.0f;

	private float m_fLastTime = 0.1f;

	private void Awake() {
		// The timer starts at a full interval, so the first burst comes after m_fTime rather than
		// at start.
		m_fLastTime = m_fTime;
	}

	private void Update() {
		m_fLastTime -= Time.smoothDeltaTime;
		if (m_fLastTime > 0.0f)
			return;

		m_fLastTime = m_fTime;

		for (int i = 0; i < m_nCount; ++i) {
			GameObject objCoin = GameObject.Instantiate<GameObject>(m_prefabCoin);

			Vector3 vPosition = transform.position;
			// Spawn points lie within plus or minus 1 sideways and 0 to 1 above this object.
			vPosition.x += Random.Range(-1.0f, 1.0f);
			vPosition.y += Random.Range(0.0f, 1.0f);
			vPosition.z += Random.Range(-1.0f, 1.0f);
			objCoin.transform.position = vPosition;

			Rigidbody rigid = objCoin.GetComponent<Rigidbody>();
			if (rigid != null) {
				Vector3 vDir = vPosition;

				float fXForce = Random.Range(-3.0f, 3.0f);
				float fYForce = Random.Range(-3.0f, 3.0f);
				// Applies a fixed upward impulse of 6 and a random horizontal impulse of up to 3
				// each way, only when the prefab has a Rigidbody.
				rigid.AddForce(new Vector3(fXForce, 6.0f, fYForce), ForceMode.Impulse);
			}
		}
	}
}
