/*
 * Manager derived from BaseManager with its own type, overriding Init and declaring private effect
 * attach and detach methods keyed by transform and tag.
 */
using UnityEngine;
using PathologicalGames;

public class EffectManager : BaseManager<EffectManager>
{

	public override void Init()
	{

	}
	
	
	private void AttachEffect(Transform transform, string strEffectPrefabName, string strTag)
	{
		
	}

	private void DetachEffect(Transform transform, string strTag)
	{
	
	}

	private void DetachAllEffect(Transform transform, bool bRecursive)
	{
		
	}

}
