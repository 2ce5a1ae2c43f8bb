/*
 * Holds one guardian planet table row: the key handed in by the caller, plus the ICON and NAME
 * strings read from the JSON node under those enum names.
 */
using SimpleJSON;

public class CharacterGuardianPlanetInfo : BaseTemplateData<eCharacterGuardianPlanetInfo>
{
    public string GUARDIANPLANET_KEY        = string.Empty;

    public CharacterGuardianPlanetInfo(JSONNode node, string guardianPlanetKey)
    {
        GUARDIANPLANET_KEY = guardianPlanetKey;
        AddString(eCharacterGuardianPlanetInfo.ICON, JSONDataStruct.GetDataString(node, eCharacterGuardianPlanetInfo.ICON.ToString()));
        AddString(eCharacterGuardianPlanetInfo.NAME, JSONDataStruct.GetDataString(node, eCharacterGuardianPlanetInfo.NAME.ToString()));
    }
}
