/*
 * Hides an effect object until an optional replacement material is loaded, then fades and scales
 * it while its animator plays a state tagged SOCIAL. SetMaterial starts the flow: with a name, it
 * loads the material from an asset bundle and swaps it onto every child renderer; without a name,
 * or when loading fails, the object is shown unchanged. Update waits for bComplete, then drives
 * alpha and scale from the state's normalized time and destroys the object once that time passes
 * 1.1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TroopEffectEvent : MonoBehaviour
{
	public float m_fStartAlpha = 1.0f;
	public float m_fEndAlpha;
	public float m_fStartScale = 1.0f;
	public float m_fEndScale;
	private float m_fEndTime = 0.5f;
	public string m_strMaterial;
	public Animator m_animator;
	float 			m_fElapsedTime;
	bool			bComplete = false;
	private List<Material> m_listMaterial = new List<Material>();
	Vector3 		defaultScale;
	
	void Awake()
	{
		defaultScale = transform.localScale;
		// The object stays hidden, and Update does nothing, until SetMaterial has been called.
		BaseObject.VisibleObject(this.gameObject, false);
	}

	public void SetMaterial( string strMaterialName )
	{
		m_strMaterial = strMaterialName;
		if( string.IsNullOrEmpty( m_strMaterial ) == false )
		{
			StartCoroutine( _LoadMaterial() );
		}
		else
		{
			BaseObject.VisibleObject(this.gameObject, true);
			bComplete = true;
		}
	}

	private IEnumerator _LoadMaterial()
	{
		string bundleName = "prefab_etc";
		AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync( bundleName, m_strMaterial, typeof( Material ) );
		
		if( operation == null )
		{
			BaseObject.VisibleObject(this.gameObject, true);
			bComplete = true;
			yield break;
		}
		
		while( !operation.IsDone() )
		{
			// Polls once per frame until the asynchronous load finishes.
			yield return new WaitForEndOfFrame();
		}
		
		Material  matData = operation.GetAsset<Material>();

		if(matData == null)
		{
			BaseObject.VisibleObject(this.gameObject, true);
			bComplete = true;
			yield break;
		}
			
		Renderer[] arrRender = this.gameObject.GetComponentsInChildren<Renderer>(true);
        Material[] arrMaterial;
		Renderer render = null;
		
		for(int i = 0 ; i < arrRender.Length ; i++)
		{
			render = arrRender[i];
			
			if(render.materials.Length > 0)
			{
				arrMaterial = new Material[render.materials.Length];
				for(int j = 0 ; j < render.materials.Length ; j++)
				{
                    // Each slot gets its own copy of the loaded material, which keeps that slot's
                    // previous _MainTex, so every copy can be faded through m_listMaterial.
                    Material mat = new Material(matData);
					arrMaterial[j] = mat;
					m_listMaterial.Add(mat);

					Texture texture = render.materials[j].GetTexture("_MainTex" );

					if(texture != null)
					{
						mat.SetTexture("_MainTex", texture);
					}
				}
				
				render.materials = arrMaterial;
			}
		}

		AssetBundleManager.UnloadAssetBundle( bundleName );
		BaseObject.VisibleObject(this.gameObject, true);
		bComplete = true;
	}

	void Update()
	{
		if (!bComplete)
		{
			return;
		}

		AnimatorStateInfo animStateInfo = m_animator.GetCurrentAnimatorStateInfo(0);

		if(animStateInfo.IsTag("SOCIAL") == false)
		{
			return;
		}

		float fTime = animStateInfo.normalizedTime;
		
		// Clamping holds alpha and scale at their end values while normalized time runs from 1 to
		// 1.1.
		if(fTime > 1f)
		{
			fTime = 1f;
		}

		m_fElapsedTime += Time.smoothDeltaTime;

		if(m_fElapsedTime > m_fEndTime)
		{
			m_fElapsedTime = m_fEndTime;
		}

		Material mat = null;
		float fDelta = (m_fEndAlpha - m_fStartAlpha);
		float fScaleDelta = (m_fEndScale - m_fStartScale);

		for(int i = 0 ; i < m_listMaterial.Count ; i++)
		{
			mat = m_listMaterial[i];

			// Example: start alpha 1, end alpha 0 and fTime 0.25 give alpha 0.75 on _TintColor.
			float fColor = m_fStartAlpha + (fDelta * fTime);
			Color color = mat.GetColor("_TintColor");

			color.a = fColor;
			
			mat.SetColor ("_TintColor", color);
		}
		
		transform.localScale = defaultScale * (m_fStartScale + (fScaleDelta * fTime));

		if (animStateInfo.normalizedTime > 1.1f)
		{
			Destroy (gameObject);
		}
	}
}
