/*
 * Pools UIEffect instances per eUIEffectType. GetEffect returns the first listed effect whose
 * IS_ON is false; otherwise CreateUIEffect instantiates the prefab named by the enum value and
 * appends its UIEffect to that type's list.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEffectManager : BaseManager<UIEffectManager>
{
	Dictionary<eUIEffectType, List<UIEffect>> m_dicEffects = new Dictionary<eUIEffectType, List<UIEffect>>();
	
	public void ShowEffect(eUIEffectType effectType, Vector3 pos, bool repeat)
	{
		
	}
	
	UIEffect GetEffect(eUIEffectType effectType)
	{
		if(m_dicEffects == null)
		{
			return null;
		}
		
		List<UIEffect> effectList = null;
		GameObject go = null;
		
		if(m_dicEffects.TryGetValue(effectType, out effectList))
		{
			for(int i = 0 ; i < effectList.Count ; i++)
			{
				// A destroyed entry drops the type's whole list, so the effect created next starts
				// a new one.
				if(effectList[i] == null) // NOT EXIST
				{
					m_dicEffects.Remove(effectType);
					break;
				}
				else if(!effectList[i].IS_ON)
				{
					return effectList[i];
				}
			}
			
			go = CreateUIEffect(effectType);
		}
		else
		{
			go = CreateUIEffect(effectType);
		}
		
		if(go == null)
		{
			return null;
		}
		
		UIEffect effect = go.GetComponent<UIEffect>();
		
		if(effect != null)
		{
			return effect;
		}
		
		return null;
	}
	
	GameObject CreateUIEffect(eUIEffectType effectType)
	{
		// The enum member's name is the asset name passed to the loader.
		GameObject go = DataLoader.LoadGameObjectInstantiate(effectType.ToString());
		
		if(go == null)
		{
			return null;
		}
		
		List<UIEffect> effectList = null;
		
		if(m_dicEffects.TryGetValue(effectType, out effectList))
		{
			effectList.Add( go.GetComponent<UIEffect>() );
		}
		else
		{
			effectList = new List<UIEffect>();
			effectList.Add( go.GetComponent<UIEffect>() );
			m_dicEffects.Add(effectType, effectList);
		}
		
		return go;
	}
}
