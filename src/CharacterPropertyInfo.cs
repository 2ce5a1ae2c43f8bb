/*
 * Builds one character property record from a JSON node. It keeps the given index and copies five
 * strings (grid image, star back, star grade, name bar and a second icon) into the base template's
 * string storage.
 */
using SimpleJSON;

public class CharacterPropertyInfo : BaseTemplateData<eCharacterPropertyInfo>
{
    public string PROPERTY_INDEX = string.Empty;
    public CharacterPropertyInfo(JSONNode node, string PropertyIndex) 
    {
        PROPERTY_INDEX = PropertyIndex;
        // Each JSON key is the enum member's name from ToString(), so renaming a member changes
        // which field is read.
        AddString(eCharacterPropertyInfo.GRID_IMAGE, JSONDataStruct.GetDataString(node, eCharacterPropertyInfo.GRID_IMAGE.ToString()));
        AddString(eCharacterPropertyInfo.STAR_BACK, JSONDataStruct.GetDataString(node, eCharacterPropertyInfo.STAR_BACK.ToString()));
        AddString(eCharacterPropertyInfo.STAR_GRADE, JSONDataStruct.GetDataString(node, eCharacterPropertyInfo.STAR_GRADE.ToString()));
        AddString(eCharacterPropertyInfo.NAME_BAR, JSONDataStruct.GetDataString(node, eCharacterPropertyInfo.NAME_BAR.ToString()));
        AddString(eCharacterPropertyInfo.ICON_2, JSONDataStruct.GetDataString(node, eCharacterPropertyInfo.ICON_2.ToString()));
    }
}
