/*
 * Builds one soldier-type record from a JSON node. It keeps the given index and two strings, an
 * icon and a type name, read by their enum-name keys.
 */
using SimpleJSON;

public class CharacterSoldierInfo : BaseTemplateData<eCharacterSoldierInfo>
{
    public string SOLDIER_INDEX = string.Empty;
    public CharacterSoldierInfo(JSONNode node, string SoldierIndex) 
    {
        SOLDIER_INDEX = SoldierIndex;
        AddString(eCharacterSoldierInfo.ICON_1, JSONDataStruct.GetDataString(node, eCharacterSoldierInfo.ICON_1.ToString()));
        AddString(eCharacterSoldierInfo.SOLDIER_TYPENAME, JSONDataStruct.GetDataString(node, eCharacterSoldierInfo.SOLDIER_TYPENAME.ToString()));
    }
}
