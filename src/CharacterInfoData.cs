using SimpleJSON;

/// <summary>
/// One row of a character info table (names, icons and images of a character), keyed by its
/// index; each value is read as a string from the JSON field whose name matches the enum member.
/// </summary>
public class CharacterInfoData : BaseTemplateData<eCharacterInfoDataType>
{
    public CharacterInfoData(JSONNode node, string InfoIndex)
    {
        foreach (eCharacterInfoDataType dataType in System.Enum.GetValues(typeof(eCharacterInfoDataType)))
        {
            AddString(dataType, JSONDataStruct.GetDataString(node, dataType.ToString()));
        }
    }
}
