/*
 * Bursts a set number of pooled coin objects out of this object's position with random upward
 * impulses. It can space them out with a pooled drop sound, and it destroys itself once all have
 * been spawned.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CoinMaker : MonoBehaviour {
	[SerializeField]	private GameObject m_prefabCoin;
	[SerializeField]	private int m_nCount 		= 30;		//몇개 만들 것인지
	[SerializeField]    private float m_fHeight		= 6.0f;		//공중높이
    [SerializeField]    private GameObject m_DropSoundPrefab = null;
    private GameObject Dropsound = null;
    [SerializeField]    private float m_fSoundDelay = 0.1f;

    void Awake()
	{
		StartCoroutine(_MakeCoin());
	}

	IEnumerator _MakeCoin()
	{
		for (int nIndex = 0; nIndex < m_nCount; ++nIndex)
		{
            GameObject coinObject = BaseManager<EffectPoolManager>.Instance.GetEffect(m_prefabCoin, Vector3.zero, Quaternion.identity);
			// A failed spawn skips the rest of this pass, including the sound and the wait, so
			// fewer coins come out.
			if(coinObject == null)
				continue;

			Vector3 v3Pos = this.transform.position;
			v3Pos.x += UnityEngine.Random.Range (-1.0f, 1.0f);
			v3Pos.y += UnityEngine.Random.Range (0.0f, 1.0f);
			v3Pos.z += UnityEngine.Random.Range (-1.0f, 1.0f);

			coinObject.transform.position = v3Pos;

            Rigidbody coinRigidBody = coinObject.GetComponent<Rigidbody>();
			if(coinRigidBody != null)
			{
				float fx = UnityEngine.Random.Range(-3.0f , 3.0f);
				float fz = UnityEngine.Random.Range(-3.0f , 3.0f);
				// Impulse gives an instant kick: up to 3 either way on x and z, and upward by
				// m_fHeight.
				coinRigidBody.AddForce(new Vector3(fx , m_fHeight, fz) , ForceMode.Impulse);
			}

            if (m_DropSoundPrefab != null)
            {
                Dropsound = BaseManager<EffectPoolManager>.Instance.GetEffect(m_DropSoundPrefab, Vector3.zero, Quaternion.identity);
                if(Dropsound != null)  Dropsound.transform.SetParent(null);
                // Only this wait spreads the coins over time; without a sound prefab, all coins
                // appear in one frame. With the defaults, 30 coins take about 3 seconds.
                yield return new WaitForSeconds(m_fSoundDelay);
            }
		}
        yield return null; // SpawnPool 계산
        yield return null; // DeadTime 코루틴 방어코드
		Destroy(this.gameObject);
	}
}
