/// <summary>
/// 강화에서 사용되는 로그 항목명
/// </summary>
public enum eEnchantLogColumn
{
	/// <summary>
	/// Columns take values 0 to 21 by position, so log rows depend on this exact order.
	/// </summary>
	EventDate,					// 이벤트일시
	LogType,					// 로그형태
	PlayerKey,					// 유저키
	NickName,					// 캐릭터명
	AccLevel,					// 계정레벨
	HeroName,					// 영웅명
	HeroLevel,					// 영웅레벨
	ItemName,					// 대상아이템명
	UseItemName,				// 소모아이템명
	UseItemCount,				// 소모아이템개수
	AfterItemCount,				// 강화 후 소모아이템개수
	UseGold,					// 소모골드개수
	BeforeLevel,				// (강화전)무기레벨
	AfterLevel,					// (강화후)무기레벨
	BeforeEnhance,				// (강화전)강화값
	AfterEnhance,				// (강화후)강화값
	BeforeGrade,				// (강화전)강화단계
	AfterGrade,					// (강화후)강화단계
	BeforeOption,				// (강화전)옵션값
	AfterOption,				// (강화후)옵션값
	UsePrevent,					// 파괴방지 사용여부
	Etc,						// 기타정보
};

/// <summary>
/// 강화 로그 형식
/// </summary>
public enum eEnchantLogType
{
	/// <summary>
	/// Starts at 1, so a zero value matches no log type.
	/// </summary>
	LevelUp = 1,				// 레벨강화
	Enhance,					// 증폭강화
	RankUp,						// 등급강화
	OptionChange,				// 옵션변경
	OptionValueChange,			// 특정옵션값 강화
}
