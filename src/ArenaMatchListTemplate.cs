/*
 * Builds one arena matching-list entry from a JSON node: the minimum and maximum score range as
 * floats, the USER value as an integer, and the index the caller supplies.
 */
using UnityEngine;


using SimpleJSON;

/// <summary>
/// 아레나 매칭리스트 템플릿
/// </summary>
public class ArenaMatchListTemplate : BaseTemplateData<ArenaMatchListTemplateDataType>
{
    /// <summary>
    /// 템플릿 인덱스.
    /// </summary>
    public int TEMPLATE_INDEX;

    public ArenaMatchListTemplate(JSONNode node,int TemplateIndex)
    {
        TEMPLATE_INDEX = TemplateIndex;
        // Each value is looked up by its enum member's name as the JSON key, so renaming a member
        // changes which key is read.
        AddFloat(ArenaMatchListTemplateDataType.MIN_SCORE_RANGE, JSONDataStruct.GetDataFloat(node, ArenaMatchListTemplateDataType.MIN_SCORE_RANGE.ToString()));
        AddFloat(ArenaMatchListTemplateDataType.MAX_SCORE_RANGE, JSONDataStruct.GetDataFloat(node, ArenaMatchListTemplateDataType.MAX_SCORE_RANGE.ToString()));
        AddInteger(ArenaMatchListTemplateDataType.USER, JSONDataStruct.GetDataInt(node, ArenaMatchListTemplateDataType.USER.ToString()));
    }
}
