/*
 * Keeps one SkillSpecializeInstanceInfo per UUID string and hands that entry out, creating it from
 * a template the first time a UUID is requested; later requests reuse the stored entry.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using Random = System.Random;

/// <summary>
/// 마스터리의 인스턴스 데이터를 저장하는 클래스
/// </summary>
[Serializable]
public class SkillSpecializeInstance : BaseInstanceManager
{
	[SerializeField]
	private Dictionary<string, SkillSpecializeInstanceInfo> m_dicInstance = new Dictionary<string, SkillSpecializeInstanceInfo>();

	/// <summary>
	/// Works as get-or-create. A null template returns null even when the UUID is already stored.
	/// An existing entry is returned as it is, and the passed template is not applied to it.
	/// </summary>
	public SkillSpecializeInstanceInfo AddInstance( string UUID, SkillSpecializeTemplate specializeTemplate )
	{
		if( specializeTemplate == null )
			return null;

		SkillSpecializeInstanceInfo instanceInfo = null;
		// 선택한 항목이 없으면 추가해준다.
		if( !m_dicInstance.ContainsKey( UUID ) )
		{
			instanceInfo = new SkillSpecializeInstanceInfo();
			instanceInfo.SetSpecializeTemplate( specializeTemplate.NAME, specializeTemplate );
			m_dicInstance.Add( UUID, instanceInfo );
		}
		// 이미 존재하는 항목이 있으면 그것을 가져온다.
		else
		{
			instanceInfo = GetInstance( UUID );
		}

		return instanceInfo;
	}

	public SkillSpecializeInstanceInfo GetInstance( string UUID )
	{
		SkillSpecializeInstanceInfo instanceInfo = null;
		m_dicInstance.TryGetValue( UUID, out instanceInfo );

		return instanceInfo;
	}
}
