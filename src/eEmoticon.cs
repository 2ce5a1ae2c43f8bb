using UnityEngine;

/// <summary>
/// Values are set explicitly from 0 to 15, so order in the source does not affect them; NONE at 0
/// turns emoticons off.
/// </summary>
public enum eEmoticon
{ 
	// normal
	NONE = 0, // 이모트콘 off
	QUESTIONMARK = 1,
	EXCLAMATIONMARK =2,
	NOSPEAK =3 ,
	SMILE =4,
	LAUGH =5,
	ANGRY =6,
	// Emotion
	DISTRESS =7, // 우울
	SAD =8, // 슬즘
	TROUBLE = 9, // 궁상
	DISAPPOINTMENT = 10, // 체념
	AFFECTATION = 11, // 허세
	SIGH = 12, // 한숨
	COMPLAIN = 13, // 투덜
	EXPECT = 14, // 기대
	SURPRISE = 15 // 놀람
}
