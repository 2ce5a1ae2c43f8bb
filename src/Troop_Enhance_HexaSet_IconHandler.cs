/*
 * Drives one board node: it stores a reinforcement node's data, shows the ability sprite in its on
 * or off form, and shows the node's line and its selection and enhanceable markers. A node may
 * have a PairIcon; SetData, SetSelect and SetEnhanceable are forwarded to it so both show the same
 * state. The _bottom subclass overrides those three without forwarding, adds a "Lv." label and
 * redirects clicks to its pair. Applying data runs SetData, then SetEnabled, then SetToggle, then
 * the parent hexaset's MakeCenterNode, so the center reflects every change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Troop_Enhance_HexaSet_IconHandler : MonoBehaviour
{
    #region [const member]

    #endregion


	#region [SerializeField]
    [SerializeField]
    protected UISprite m_AbilityIcon;
    [System.NonSerialized]
    public Troop_Enhance_HexaSet_IconHandler PrevNode;
    [System.NonSerialized]
    public Troop_Enhance_HexaSet_IconHandler NextNode;
    [System.NonSerialized]
    public Troop_Enhance_HexaSet PARENT_HEXASET;

    [SerializeField]
    protected GameObject m_ActiveEffect;
    [SerializeField]
    protected GameObject m_SelectObject;
    [SerializeField]
    protected GameObject m_EnhanceableObject;
	#endregion

	#region [Propery Proc]
	/// <summary>
	/// Returns 0 when no ability sprite is assigned.
	/// </summary>
	public int ICON_WIDTH
    {
		get
		{
			if(m_AbilityIcon == null)
			{
				return 0;
			}

			return m_AbilityIcon.width;
		}
    }
    
    [System.NonSerialized]
    public Troop_Enhance_HexaSet_IconHandler PairIcon;

    /// <summary>
    /// Changed only by SetToggle, so it records the last on or off state that was applied.
    /// </summary>
    protected bool isEnabledNode = false;
    public bool IsEnable
    {
        get { return isEnabledNode; }
    }

   /// <summary>
   /// Becomes true on the first SetData and is never reset; until then ENHANCE_DATA is null and
   /// most methods do nothing.
   /// </summary>
   protected bool gotData = false;
   protected CharacterEnhanceTemplate.stReinforceRequire m_enhanceNodeData;
   [System.NonSerialized]
   public Troop_Enhance_HexaSet_LineControl LINEARM;

   /// <summary>
   /// Returns a copy of the stored struct, so changing the returned value does not change this
   /// node.
   /// </summary>
   public System.Nullable<CharacterEnhanceTemplate.stReinforceRequire> ENHANCE_DATA
   {
       get {
           if(!gotData)
           {
               return null;
           }

           return m_enhanceNodeData;
       }
   }

    public void SetNewExData()
   {
       if (ENHANCE_DATA.HasValue == false)
           return;

       if (BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null || BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.EX_ENHANCE_TEMPLATE == null)
           return;


       // length is the character's stored ex level for this group, 0 when it has none, as when
       // Troop_RankUp_EventHandler makes the ex nodes.
       int length = ENHANCE_DATA.Value.Level;

       BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.TryGetExGroupLevel(ENHANCE_DATA.Value.Group, out length);


       CharacterEnhanceTemplate.stReinforceRequire? find = null;
       List<int> path = null;
          // Asks the ex template for the node one level above the stored ex level. A stored level
          // of 2 requests level 3; a stored level of 0 requests level 1. If the lookup fails or
          // yields nothing, the current data stays as it is.
          if(!BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.EX_ENHANCE_TEMPLATE.TryGetNodeNear(ENHANCE_DATA.Value.nRank, ENHANCE_DATA.Value.Group, length+1, out find, out path))
          {
              return;
          }

          if (!find.HasValue)
              return;
           
          CharacterEnhanceTemplate.stReinforceRequire r = find.Value;
          // The level bit is set on the local copy before SetData stores it; the node shows as
          // enabled only when some ex level is already stored.
          r.SetLevelBit(r.Group, length);
          SetData(r, length>0);
   


	      return;
   }
	#endregion

	#region [ui control Function]

   /// <summary>
   /// Entry 0 of listStatIcon is the off sprite and entry 1 the on sprite; with fewer than two
   /// entries the sprite is left alone. The line follows the same state.
   /// </summary>
   public void SetToggle(bool enabled)
   {
       isEnabledNode = enabled;

		if (m_enhanceNodeData.listStatIcon != null
			&& m_enhanceNodeData.listStatIcon.Count >= 2
			&& m_AbilityIcon != null)
		{
			if (enabled)
				m_AbilityIcon.spriteName = m_enhanceNodeData.listStatIcon[1];
			else
				m_AbilityIcon.spriteName = m_enhanceNodeData.listStatIcon[0];
		}

		if (LINEARM != null)
		{
			LINEARM.SetLineActive(enabled);
		}
   }

   /// <summary>
   /// Ignored before data arrives; afterwards every call also rebuilds the parent's center node and
   /// rank-up flag.
   /// </summary>
   public void SetEnabled(bool enabled)
   {
       if (gotData == false)
           return;

       SetToggle(enabled);

       if (PARENT_HEXASET != null)
		{
			   PARENT_HEXASET.MakeCenterNode();
		}
   }

   #endregion


	#region [length Function]

   /// <summary>
   /// The data is stored and gotData is set before SetEnabled, since SetEnabled returns early
   /// without data.
   /// </summary>
   public virtual void SetData(CharacterEnhanceTemplate.stReinforceRequire enhanceNodeData, bool enabled) //만들어진 스탯 id로 스탯 내용 채워줌.
   {
       m_enhanceNodeData = enhanceNodeData;
       gotData = true;

       
       if(m_SelectObject != null)
       m_SelectObject.SetActive(false);
       SetEnabled(enabled);

       if (PairIcon != null)
       {
           PairIcon.SetData(enhanceNodeData, enabled);
       }
   }

   /// <summary>
   /// Does nothing without a pair or before this node has data. The back link makes the pair
   /// forward to this node. The enhanceable state is reapplied with the last cached level, which is
   /// 0 if RefreshEnhanceable has never run, and then the data is sent to the pair again.
   /// </summary>
   public void SetPair(Troop_Enhance_HexaSet_IconHandler nPairIcon)
   {
       if (nPairIcon == null || gotData == false)
           return;

       PairIcon = nPairIcon;
       PairIcon.SetData(m_enhanceNodeData, isEnabledNode);
       PairIcon.PairIcon = this;

       RefreshEnhanceable(m_cachedCurLevel);
       PairIcon.SetData(m_enhanceNodeData, isEnabledNode);
   }
	#endregion

   #region [UI Click Event Function]
   public void Init()
   {
        if (m_AbilityIcon != null)
        {
            m_AbilityIcon.spriteName = string.Empty;
        }


        if (m_ActiveEffect != null)
        {
            m_ActiveEffect.SetActive(false);
        }
        if (m_SelectObject != null)
        {
            m_SelectObject.SetActive(false);
        }

        SetEnhanceable(false);
   }

   /// <summary>
   /// Ignored until data is set; otherwise the rank-up page is told to select this node.
   /// </summary>
   public virtual void OnClickThis()
   {
	   if(gotData == false)
		   return;

	   BaseManager<TroopManager>.Instance.TROOP_RANK_UP_PAGE.ChangeSelectedIcon(this);
   }

   public virtual void SetSelect(bool enabled)
   {
	   if(m_SelectObject != null)
	   {
		   m_SelectObject.SetActive(enabled);
	   }

	   if (PairIcon != null)
	   {
		   PairIcon.SetSelect(enabled);
	   }
   }

   public virtual void SetEnhanceable(bool enabled)
   {
       if(m_EnhanceableObject != null && m_EnhanceableObject.activeSelf != enabled)
       {
           m_EnhanceableObject.SetActive(enabled);
       }

       if(PairIcon != null)
       {
           PairIcon.SetEnhanceable(enabled);
       }
   }

   public delegate void OnEndAnimation();
   /// <summary>
   /// Nothing is animated here: the coroutine waits one frame and then calls endCB if one was
   /// given.
   /// </summary>
   public void EnhanceAnimation(OnEndAnimation endCB)
   {
       StartCoroutine(_PlayAnimation(endCB));
   }

   IEnumerator _PlayAnimation(OnEndAnimation endCB)
   {
       yield return null;

       if (endCB != null)
       {
           endCB();
       }
   }

    /// <summary>
    /// Holds the last group level passed to RefreshEnhanceable, so SetPair can reapply the same
    /// state.
    /// </summary>
    int m_cachedCurLevel;
   /// <summary>
   /// The marker is on when this node is the next level to take; with current level 2 a level-3
   /// node is marked. Otherwise it is on only when the enhance template reports the current rank
   /// full, and off in all other cases. The level is cached only after the null and data checks
   /// pass.
   /// </summary>
   public void RefreshEnhanceable(int cachedCurLevel)
    {
        
        if(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA == null || ENHANCE_DATA.HasValue == false)
        {
            return;
        }

        m_cachedCurLevel = cachedCurLevel;

        if(m_cachedCurLevel + 1 == ENHANCE_DATA.Value.Level)
        {
            SetEnhanceable(true);
        }
        else if(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.ENHANCE_TEMPLATE.IsRankFullCheck(BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA.Rank))
        {
            SetEnhanceable(true);
        }
        else
        {
            SetEnhanceable(false);
        }
    }
   #endregion
}
/// <summary>
/// Mirror node: its overrides do not forward to PairIcon, and clicks select the pair instead of
/// this node.
/// </summary>
public class Troop_Enhance_HexaSet_IconHandler_bottom : Troop_Enhance_HexaSet_IconHandler
{
    [SerializeField]
    UILabel m_LevelLabel;

    public override void OnClickThis()
    {
        // Without a pair there is nothing to select, so the click is ignored.
        if (gotData == false || PairIcon == null)
            return;

        BaseManager<TroopManager>.Instance.TROOP_RANK_UP_PAGE.ChangeSelectedIcon(PairIcon);
    }

    public override void SetSelect(bool enabled)
    {
        if (m_SelectObject != null)
        {
            m_SelectObject.SetActive(enabled);
        }
    }

    public override void SetEnhanceable(bool enabled)
    {
        if (m_EnhanceableObject != null && m_EnhanceableObject.activeSelf != enabled)
        {
            m_EnhanceableObject.SetActive(enabled);
        }
    }

    /// <summary>
    /// Works like the base SetData but does not forward to a pair, so a mirrored update ends here.
    /// The label shows "Lv." and the level, for example "Lv.3".
    /// </summary>
    public override void SetData(CharacterEnhanceTemplate.stReinforceRequire enhanceNodeData, bool enabled) //만들어진 스탯 id로 스탯 내용 채워줌.
    {
        m_enhanceNodeData = enhanceNodeData;
        gotData = true;


        if (m_SelectObject != null)
            m_SelectObject.SetActive(false);
        SetEnabled(enabled);

        if (m_LevelLabel != null)
        {
            m_LevelLabel.text = StringUtils.Append("Lv.", m_enhanceNodeData.Level.ToString());
        }
    }
}
