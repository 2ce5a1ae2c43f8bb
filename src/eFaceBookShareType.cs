using UnityEngine;


/// <summary>
/// Names are lowercase words and may be sent as share type strings, so renaming one may change the
/// value sent.
/// </summary>
public enum eFaceBookShareType
{
	Default = 0, //타입 지정 없음 (기본 메시지 발송)
	gacha_hero, //가챠 영웅 발견
	gacha_equipment, //가챠 무기, 갑옷, 악세서리
	adventure_result, //모험 결과 발송
	hero_summon, //모험(소환) 영웅획득
}
