/*
 * A grid cell that shows one skill's icon and two tooltip texts in the auto-skill popup. The
 * handler sets PARENT_HANDLER, passes a skill to SetData and then calls Refresh, which always
 * clears the view first so an empty slot shows no icon. GetGridType, Awake and OnEnable are
 * virtual, and GetGridType defaults to SKILL_HERO.
 */
using System;
using UnityEngine;

public class UI_AutoSkill_BaseGridItem : CacheObject
{
    [NonSerialized]
    public UI_AutoSkill_EventHandler PARENT_HANDLER;

	[SerializeField]
	protected UISprite m_SkillIcon;

	[SerializeField]
	protected GameObject m_SkillDesc;

	[SerializeField]
	protected UILabel m_ToolTip_1;
	[SerializeField]
	protected UILabel m_ToolTip_2;

	protected SkillInstance m_SkillInstance;

	[SerializeField]
	public int nIndex;

	public virtual eAutoSkillGridType GetGridType()
	{
		return eAutoSkillGridType.SKILL_HERO;
	}

	public int Index{
		get { return nIndex; }
		set { nIndex = value; }
	}

	public virtual void Awake()
	{}

	public virtual void OnEnable()
	{}

	protected void InitView()
	{
		if ( m_SkillIcon != null )
			m_SkillIcon.spriteName = string.Empty;

		if ( m_SkillDesc != null )
			m_SkillDesc.SetActive(false);
	}

	public void Init()
	{
		InitView();
	}

	public void SetData(SkillInstance skillInst)
	{
		m_SkillInstance = skillInst;
	}

	/// <summary>
	/// Returns right after clearing when there is no skill or its DataSet has no value. The first
	/// tooltip is the TOOLTIP template filled by StringTable.GetStatApply with the skill's data
	/// index and level; the second is a string-table lookup of TOOLTIP_2.
	/// </summary>
	public void Refresh()
	{
		InitView();

		if ( m_SkillInstance == null || ! m_SkillInstance.DataSet.HasValue )
			return;

		if ( m_SkillIcon != null )
			m_SkillIcon.spriteName = m_SkillInstance.DataSet.Value.ICON;

		string tooltip_Str = m_SkillInstance.DataSet.Value.TOOLTIP;
		int level = m_SkillInstance.SkillLevel;

		string stat_Apply_Str = BaseManager< StringTable >.Instance.GetStatApply( tooltip_Str, m_SkillInstance.SkillDataIndex, level );
		string tooltip_2_Str = BaseManager< StringTable >.Instance.GetString( m_SkillInstance.DataSet.Value.TOOLTIP_2 );


		if ( m_ToolTip_1 != null )
			m_ToolTip_1.text = stat_Apply_Str;
		if ( m_ToolTip_2 != null )
			m_ToolTip_2.text = tooltip_2_Str;

		DebugCustom.Log( "level : " + level, DebugColor.aqua );
		DebugCustom.Log( stat_Apply_Str, DebugColor.green );
		DebugCustom.Log( tooltip_2_Str, DebugColor.yellow );
	}
}
