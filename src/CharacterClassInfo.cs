/*
 * Builds a class record from a JSON node, keeping the class index it is given and storing the
 * node's WEAPON and PARTS strings through the base template's AddString.
 */
using UnityEngine;
using SimpleJSON;

public class CharacterClassInfo : BaseTemplateData<eCharacterClassInfo> {
    public string CLASS_INDEX = string.Empty;

    public CharacterClassInfo(JSONNode node, string ClassIndex) {
        CLASS_INDEX = ClassIndex;
        AddString(eCharacterClassInfo.WEAPON, JSONDataStruct.GetDataString(node, eCharacterClassInfo.WEAPON.ToString()));
        AddString(eCharacterClassInfo.PARTS, JSONDataStruct.GetDataString(node, eCharacterClassInfo.PARTS.ToString()));
    }
}
