/*
 * Abstract base for skill tree pages: it holds an externally assigned event handler, has an empty
 * Init by default, and forwards selections to the handler when one is set.
 */
using UnityEngine;

public abstract class UI_Hero_SkillTree_BasePage : CacheObject
{
	private UI_Hero_SkillTree_EventHandler m_EventHandler;

	public UI_Hero_SkillTree_EventHandler EVENT_HANDLER
	{
		get
		{
			return m_EventHandler;
		}
		set
		{
			m_EventHandler = value;
		}
	}

	public virtual void Init()
	{
	}
	public abstract void Refresh();

	public virtual void RefreshSelect(UI_Hero_SkillTree_InstanceInfo selectInstanceInfo)
	{
		if (EVENT_HANDLER != null)
		{
			EVENT_HANDLER.SelectSkillInstance(selectInstanceInfo);
		}
	}
}
