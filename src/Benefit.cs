/*
 * Holds one benefit template, such as a percent or flat bonus and optional reward item ids, read
 * from a JSON node through the template property keys.
 */
using System.Collections.Generic;

using SimpleJSON;

public class Benefit
{
    public Benefit()
    {
        ID = 0;
        BENEFIT_TYPE = eGameBenefitType.E_GAME_BENEFIT_TYPE_NONE;
        APPLY_TYPE = eGameBenefitApplyType.E_GAME_BENEFIT_APPLY_TYPE_NONE;
        VALUE = 0f;
        GIVE_ITEMS = new List<int>();
    }
    /// <summary>
    /// A null node leaves every property at its default. GIVE_ITEMS is then null, unlike the empty
    /// list the parameterless constructor makes.
    /// </summary>
    public Benefit(JSONNode dataNode)
    {
        if (dataNode == null)
        {
            return;
        }

        ID = JSONDataStruct.GetDataInt(dataNode, eGameBenefitTemplateProperty.BENEFIT_ID);
        BENEFIT_TYPE = (eGameBenefitType)JSONDataStruct.GetDataInt(dataNode, eGameBenefitTemplateProperty.BENEFIT_TYPE);
        APPLY_TYPE = (eGameBenefitApplyType)JSONDataStruct.GetDataInt(dataNode, eGameBenefitTemplateProperty.APPLY_TYPE);
        VALUE = JSONDataStruct.GetDataFloat(dataNode, eGameBenefitTemplateProperty.BENEFIT_VALUE);

        // The value is a comma list, for example "3,7" gives [3,7]. An empty or missing string
        // leaves GIVE_ITEMS null, and an empty segment such as "3,,7" makes int.Parse throw.
        string giveItems = JSONDataStruct.GetDataString(dataNode, eGameBenefitTemplateProperty.GIVE_ITEMS);
        if (string.IsNullOrEmpty(giveItems) == false)
        {
            GIVE_ITEMS = new List<int>();


            var parts = giveItems.Split(',');
            foreach  (var val in parts)
            {
                GIVE_ITEMS.Add(int.Parse (val));
            }
        }
    }
    //--------------------------------------------------------------------------------------------------
    public int                  ID { get; set; }                // 베네핏 ID
    public eGameBenefitType     BENEFIT_TYPE { get; set; }      // 베네핏 종류
    public eGameBenefitApplyType     APPLY_TYPE { get; set; }   // 베네핏 적용 타입
    public float                VALUE { get; set; }             // 베네핏 값
    public List<int>            GIVE_ITEMS { get; set; }        // 베네핏 보상 아이템
}
