/*
 * Spawns timed visual effects during a social animation state. On enter, it resolves the
 * character's prefab name and current clip and gets the time-controlled effect strings for them
 * from CharacterManager. Each string is parsed into an effect entry on a named child transform. On
 * each update, every entry whose invoke time has been reached is spawned once with the current
 * State value and removed. Exit does nothing; the list is rebuilt on the next enter.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocialAniamtionEvent : StateMachineBehaviour
{
    /// <summary>
    /// One parsed effect: the effect name, the child it attaches to, a dead time, an attach mode
    /// and the normalized state time at which it spawns.
    /// </summary>
    public struct stSocialAnimationEffectInfo
	{
		public string m_strEffectName;
		public Transform m_TargetTransform;
		public float m_fDeadTime;
		public int m_nAttach;
		public float m_fInvokeTime;
    }

    private HaObject characterObject;
	private List < stSocialAnimationEffectInfo > m_listEffectInfo = new List<stSocialAnimationEffectInfo > ( );
	private List < stSocialAnimationEffectInfo > listDelete = new List<stSocialAnimationEffectInfo> ( );

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		this.m_listEffectInfo.Clear();
        characterObject = animator.GetComponent<HaObject>();
        
        if (characterObject == null)
        {
            return;
        }

        // Falls back to a name derived from the object's name when ORIGINAL_PREFAB is empty.
        string prefabname = characterObject.ORIGINAL_PREFAB;
        if (string.IsNullOrEmpty(characterObject.ORIGINAL_PREFAB))
        {
            prefabname = HavanaGlobal.GetObjectOriginalName(characterObject.SelfObject.name);
        }


        AnimatorClipInfo[] aniClipInfo = animator.GetCurrentAnimatorClipInfo(layerIndex);
        // Only the first clip on this layer names the animation used for the lookup.
        string animationName = aniClipInfo[0].clip.name;


        List<string> animationEffectList = BaseManager<CharacterManager>.Instance.GetAnimationEffect(prefabname, stateInfo, animationName, eHavanaAnimationEffect.HAVANA_ANI_EFFECT_TIME_CONTROL);
        
        foreach (string animationeffect in animationEffectList)
        {
            // Fields are separated by '@': type, child name, effect name, dead time, then optional
            // attach mode and invoke time. Entries with fewer than four fields, another type or a
            // missing child are skipped.
            string[] info = animationeffect.Split(new char[] { '@' });
            if (info == null || info.Length < 4)
                continue;

            // Convert.ToInt32 throws on a non-numeric field rather than skipping the entry.
            int parsingtype = System.Convert.ToInt32(info[0]);
            if (parsingtype != (int)eHavanaAnimationEffect.HAVANA_ANI_EFFECT_TIME_CONTROL)
                continue;

            stSocialAnimationEffectInfo effectinfo = new stSocialAnimationEffectInfo();
            Transform target = BaseObject.GetChildByName(characterObject.SelfTransform, info[1]);
            if (target == null)
                continue;

            effectinfo.m_TargetTransform = target;
            // InvariantCulture makes '.' the decimal separator whatever the device locale.
            effectinfo.m_fDeadTime = System.Convert.ToSingle(info[3], System.Globalization.CultureInfo.InvariantCulture);
            effectinfo.m_nAttach = (int)eHavanaAnimationEffectAttach.HAVANA_ANI_EFFECT_ATTACH_POS;
            // Without a fifth field, the attach mode stays at position attach.
            if (info.Length > 4)
                effectinfo.m_nAttach = System.Convert.ToInt32(info[4]);
            effectinfo.m_fInvokeTime = 0f;
            // Without a sixth field, the invoke time is 0, so the effect spawns on the first
            // update.
            if (info.Length > 5)
                effectinfo.m_fInvokeTime = System.Convert.ToSingle(info[5], System.Globalization.CultureInfo.InvariantCulture);
            effectinfo.m_strEffectName = info[2];


            this.m_listEffectInfo.Add(effectinfo);
        }
    }

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (characterObject == null)
        {
            return;
        }


        if( this.m_listEffectInfo.Count > 0 )
		{
            this.listDelete.Clear();
            for (int i = 0; i < this.m_listEffectInfo.Count; ++i)
			{
				stSocialAnimationEffectInfo effectInfo = this.m_listEffectInfo[i];
				// Example: an invoke time of 0.25 spawns once normalizedTime reaches 0.25.
				if (effectInfo.m_fInvokeTime <= stateInfo.normalizedTime)
				{
					int stateHash = HavanaGlobal.GetAnimatorStringToHash("State");
					int state = animator.GetInteger(stateHash);

					this.characterObject.MakeAnimationEffect(state, effectInfo.m_strEffectName, effectInfo.m_TargetTransform, effectInfo.m_nAttach, effectInfo.m_fDeadTime);
                    this.listDelete.Add(effectInfo);
				}
			}

            // Removal is deferred so the loop above sees every entry. Remove drops the first entry
            // equal by value, and each fired entry was listed once, so all fired entries go.
            if( this.listDelete.Count > 0 ) 
			{
                for( int i = 0; i < this.listDelete.Count; ++i )
				{
					this.m_listEffectInfo.Remove(this.listDelete[i]);
				}
			}
		}
	}

	/// <summary>
	/// The leftover list is cleared on the next enter.
	/// </summary>
	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
	}
}
