using UnityEngine;
using SimpleJSON;

/// <summary>
/// One row of the aggro table, holding a value for each player-side type when this enemy type
/// targets it.
/// </summary>
public class AggroDataInfo : BaseTemplateData<eAggroType>
{
    // 인덱스 값 (엑셀 파일 내용 체크 용)
    public string AGGRODATA_INDEX = string.Empty;

    // 생성자
    public AggroDataInfo(JSONNode node, string AggroDataIndex)
    {
        // 인덱스 값 (엑셀 파일 내용 체크 용)
        AGGRODATA_INDEX = AggroDataIndex;

        // 내가 타겟인 경우 몬스터 종류별 데이터 구분
        AddFloat(eAggroType.MASTER_DEFENCE, JSONDataStruct.GetDataFloat(node, eAggroType.MASTER_DEFENCE.ToString()));
        AddFloat(eAggroType.MASTER_ATTACK, JSONDataStruct.GetDataFloat(node, eAggroType.MASTER_ATTACK.ToString()));
        AddFloat(eAggroType.MASTER_RANGE, JSONDataStruct.GetDataFloat(node, eAggroType.MASTER_RANGE.ToString()));
        AddFloat(eAggroType.MASTER_SUPPORT, JSONDataStruct.GetDataFloat(node, eAggroType.MASTER_SUPPORT.ToString()));

        // 내가 타겟인 경우 캐릭터 직업 종류별 데이터 구분
        AddFloat(eAggroType.PC_KNIGHT, JSONDataStruct.GetDataFloat(node, eAggroType.PC_KNIGHT.ToString()));
        AddFloat(eAggroType.PC_ARCHER, JSONDataStruct.GetDataFloat(node, eAggroType.PC_ARCHER.ToString()));
        AddFloat(eAggroType.PC_MAGE, JSONDataStruct.GetDataFloat(node, eAggroType.PC_MAGE.ToString()));
    }
}
