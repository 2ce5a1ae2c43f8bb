/*
 * Sets the _MatCapBlendFactor float on every skinned mesh material under the actor object, then
 * ends the step. This runs after the base start, and OnGateKeeper follows one frame later.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("MovieAction/MovieAction_TURN_OFF_LIGHTS")]
public class MovieAction_TURN_OFF_LIGHTS : MovieAction_Base
{
	public enum eLIGHT_TYPE
	{
		ON = 0,
		OFF,
	}

	[SerializeField]
	public eLIGHT_TYPE m_LightType = eLIGHT_TYPE.ON;
	[SerializeField]
	public float m_fOnValue = 1.2F;
	[SerializeField]
	public float m_fOffValue = 0.5F;

	public override IEnumerator StartMoiveAction()
	{
		yield return StartCoroutine(base.StartMoiveAction());
		
		PlayTurnOffLights();
		
		yield return null;
		OnGateKeeper();
	}

	public void PlayTurnOffLights()
	{
		float fValue = 0.0f;
		// With the defaults, ON picks 1.2 and OFF picks 0.5.
		switch(m_LightType)
		{
		case eLIGHT_TYPE.ON:
			fValue = m_fOnValue;
			break;
		case eLIGHT_TYPE.OFF:
			fValue = m_fOffValue;
			break;
		}

		if (m_ActorHaObject != null)
		{
			SkinnedMeshRenderer[] meshRendererList = m_ActorHaObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			// With no skinned meshes this ends the step and returns early.
			if (meshRendererList == null || meshRendererList.Length == 0)
			{
				EndMovieAction();
				return;
			}
			int materialID = HavanaGlobal.GetShaderPropertyID("_MatCapBlendFactor");
			for (int i = 0; i < meshRendererList.Length; ++i)
			{
				// Reading materials gives this renderer its own material instances in Unity, so
				// shared assets are left unchanged.
				Material[] materials = meshRendererList[i].materials;
				for (int j = 0; j < materials.Length; ++j)
				{
					if( materials[j].HasProperty(materialID) )
					{

						// For ON, a stored default for the material, looked up by material name,
						// takes priority over m_fOnValue.
						if(m_LightType == eLIGHT_TYPE.ON)
						{
							if( m_ActorHaObject.DicMovieCharacterDefaultLightVaule.ContainsKey(materials[j].name) )
								materials[j].SetFloat(materialID, m_ActorHaObject.DicMovieCharacterDefaultLightVaule[materials[j].name]);
							else
								materials[j].SetFloat(materialID, fValue);
						}
						else
						{
							materials[j].SetFloat(materialID, fValue);
						}
					}
				}
			}
		}
		// Each path through this method ends the step, including the path with a null actor
		// object.
		EndMovieAction();
	}

	public override void EndMovieAction()
	{
		base.EndMovieAction();
	}
}
