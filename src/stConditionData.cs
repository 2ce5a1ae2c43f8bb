using UnityEngine;

/// <summary>
/// Holds one field per condition kind; m_ConditionType decides which of them is read.
/// </summary>
public struct stConditionData
{
	public int nIndex;
	public eConditionType m_ConditionType;
	public int nConWeek;	// Season
	public int nConLevel;
	public int nConTreeIndex;
	public int nConTID;
	public int nConRank;
	public int nConCount;
	public int nConGradeID;
	public int nConEpisodeID;
	public int nConStageID;
	public int nConStar;	//StarCount
	public int nConSkillDataID;
	public int nConHPper;
    public int nConCharState;

    // 통합스킬xx% 이상 사용 완결 조건값
    public eConditionSocialSkill_Type eCon_SocialSkill_TargetType;
    public int nConTarget_CharacterIndex;

    /// <summary>
    /// Sets how the target value is compared with the actual value.
    /// </summary>
    public int nConEqualMark;
    /// <summary>
    /// Despite the n prefix this is a float.
    /// </summary>
    public float nConTime;
    public int nConDeathCount;

	// 스트링ID용 스트링
	public string strStringID;

	// 튜토리얼 조건
	public int nConTutorialState;
	public int nGachaItemType;
	public int nRarityORRank;	// rarity랑 rank랑 비교해야하기 때문에 이렇게 합침.
}
