/*
 * Keeps a reference to the combat data table and offers two private helpers. CalcScore sums the
 * targets' property factors over the pairs both arrays cover and returns the accumulated percent
 * as a share of that sum times 100, or 0 when either total is zero. CalcResult maps a percentage
 * onto a band from -2 to 2.
 */
using SimpleJSON;

public class OppositionFormula : BaseFormula
{
    private JSONDataStruct m_dataTable;

    public OppositionFormula()
    {
    }
    public override void Init(JSONDataStruct dataTable)
    {
        m_dataTable = dataTable;
    }
    private float CalcScore(CharacterFactorTable mainFactor, CharacterTemplateData[] arrTargetNode, CharacterFactorTable[] arrTargetFactor)
    {
        eCharacterProperty mainProperty = (eCharacterProperty)(int)mainFactor.GetValue(eGrowStatusType.CHA_TEAM_PROPERTY);
        float percent = 0f;
        float score = 0f;

        for (int i = 0; i < arrTargetNode.Length && i < arrTargetFactor.Length; ++i)
        {
            float targetPropertyFactor = arrTargetNode[i].GetFloat(eCharacterTemplateDataType.PROPERTY_FACTOR);
            float tmpPercent = 0f;

            percent += tmpPercent;
            score += targetPropertyFactor;
        }

        if (percent == 0f || score == 0f)
            return 0f;

        return ((percent / score) * 100f);
    }

    private int CalcResult(float fPercent)
    {
        // For example, 90 maps to 2, 60 to 1, 50 to 0, 30 to -1 and 10 to -2.
        if (fPercent > 81f)
            return 2;
        if (fPercent <= 80f && fPercent >= 56f)
            return 1;
        if (fPercent <= 55f && fPercent >= 45f)
            return 0;
        if (fPercent <= 44f && fPercent >= 20f)
            return -1;

        return -2;
    }
}
