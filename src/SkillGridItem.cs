/*
 * Base for a skill grid cell. It holds the skill's data, unlock condition and lock state behind
 * accessors, and gives UpdateInfo, RefreshItem and GetSkillTagList empty defaults for subclasses
 * to override. ParseSkillType turns a tag such as SKILL_2 into a skill property type, a matching
 * condition type and a zero-based tag index.
 */
using UnityEngine;

public class SkillGridItem : MonoBehaviour
{
    protected	CharacterSkillData			m_char_skill_data;
	protected	SkillInstanceData			m_skill_instance_data;
	protected	SkillEnhanceSkillData		m_skillEnhanceData;
	protected	int							m_skillIndex;
	protected	int							m_tagIndex;
	protected	stConditionData				m_conditionData;

	protected	System.Nullable<SkillDataSet>	m_dataSet;

	protected	eCharacterSkillProperty		m_skillType = eCharacterSkillProperty.SKILL;
	protected	eCharacterSkillProperty		m_conditionType = eCharacterSkillProperty.SKILL_CONDITION;

	protected	bool						m_isLocked = true;
	

	//========================================================================================
	public	int							GetConditionValue()
	{
		// Returns the requirement that matches the condition's kind, rank or level, and 0 for any
		// other kind.
		if( m_conditionData.m_ConditionType == eConditionType.CONDITION_CHARACTER_RANK )
		{
			return m_conditionData.nConRank;
		}
		else if( m_conditionData.m_ConditionType == eConditionType.CONDITION_CHARACTER_LEVEL )
		{
			return m_conditionData.nConLevel;
		}
		return 0;
	}

	public	CharacterSkillData			CHAR_SKILL_DATA
	{
		set
		{
			m_char_skill_data = value;
		}
	}
	
	public	SkillInstanceData			SKILL_INSTANCE_DATA
	{
		get
		{
			return m_skill_instance_data;
		}
	}
	
	public	SkillEnhanceSkillData		SKILL_ENHANCE_DATA
	{
		get
		{
			return m_skillEnhanceData;
		}
	}
	
	public	int							SKILL_INDEX
	{
		get
		{
			return m_skillIndex;
		}
	}

	public	bool						LOCKED
	{
		get
		{
			return m_isLocked;
		}
		set
		{
			m_isLocked = value;
		}
	}
	
	public	stConditionData				CONDITION_DATA
	{
		get
		{
			return m_conditionData;
		}
		set
		{
			m_conditionData = value;
		}
	}

	public	System.Nullable<SkillDataSet>	DATA_SET
	{
		get
		{
			return m_dataSet;
		}
	}

	public	eCharacterSkillProperty		SKILL_TYPE
	{
		get
		{
			return m_skillType;
		}
	}

    public virtual void UpdateInfo(int number)
    {

    }

	protected	virtual eSkillTag[]			GetSkillTagList()
	{
		eSkillTag[] dummy = new eSkillTag[0];

		return dummy;
	}

	public	virtual	void				RefreshItem()
	{

	}

	//========================================================================================
	public		void						ParseSkillType( string skillTag )
	{
		// Example: "SOCIAL_SKILL_2" splits into SOCIAL, SKILL and 2. The text parts rebuild
		// "SOCIAL_SKILL", and the number sets m_tagIndex to 1 after the decrement. The type
		// becomes SOCIAL_SKILL with condition SOCIAL_SKILL_OPEN_CONDITION.
		char[] seperator = { '_' };
		
		string[] substr_list = skillTag.Split(seperator);
		
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		
		bool isIndexed = false; // 번호가 들어가는지 체크 필요.
		
		if( substr_list != null && substr_list != null )
		{
			for( int i = 0; i < substr_list.Length; ++i )
			{
				// "_##"형태의 번호를 넣는 부분일 경우 해당 변수에 삽입.
				bool isNumber = System.Int32.TryParse( substr_list[i], out m_tagIndex );
				
				// TryParse writes m_tagIndex for every part and sets it to 0 on failure, so a text
				// part after the number resets the index to 0.
				if( !isNumber )
				{
					if( 0 != i )
					{
						// Appending the one-element char array adds a single '_' between rebuilt
						// parts.
						sb.Append(seperator);
					}
					sb.Append( substr_list[i] );
				}
				else
				{
					isIndexed = isNumber;
					m_tagIndex--;
					// enum class 변환.
					try
					{
						// Parses the text gathered so far. An unknown or empty name throws
						// ArgumentException, which is caught below and leaves m_skillType and
						// m_conditionType unchanged.
						m_skillType = (eCharacterSkillProperty)System.Enum.Parse( typeof(eCharacterSkillProperty), sb.ToString() );

						// Types other than these three keep the previous condition type.
						switch( m_skillType )
						{
						case eCharacterSkillProperty.SOCIAL_SKILL :
							m_conditionType = eCharacterSkillProperty.SOCIAL_SKILL_OPEN_CONDITION;
							break;
						case eCharacterSkillProperty.SKILL :
							m_conditionType = eCharacterSkillProperty.SKILL_CONDITION;
							break;
						case eCharacterSkillProperty.PASSIVE :
							m_conditionType = eCharacterSkillProperty.PASSIVE_CONDITION;
							break;

						}
					}
					catch(System.ArgumentException e)
					{
						System.Console.WriteLine("'{0}' enum parse failed, ErrMsg:{1}", sb.ToString(), e.Message );
					}
				}
			}
		}
		else
		{
			
		}
		
		if( false == isIndexed )
		{
		}
	}

}
