/*
 * Holds one rarity table row: the caller-given key and the ICON string read from the JSON node.
 */
using SimpleJSON;

public class CharacterRarityInfo : BaseTemplateData<eCharacterRarityInfo>
{
    public string RARITY_KEY = string.Empty;

    public CharacterRarityInfo(JSONNode node, string rarityKey)
    {
        RARITY_KEY = rarityKey;
        AddString(eCharacterRarityInfo.ICON, JSONDataStruct.GetDataString(node, eCharacterRarityInfo.ICON.ToString()));
    }
}
