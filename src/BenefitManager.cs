/*
 * Loads the GAME_BENEFIT data file into an ID-keyed table of Benefit records and applies benefits
 * to numeric values. Loading goes through a callback, so until _OnLoadBenefitData has run, lookups
 * return null and ProcessBenefit returns its input unchanged. The item overload of ProcessBenefit
 * picks the strongest benefit an item holds for a type, then hands its ID to the index overload,
 * which applies it by apply type.
 */
using UnityEngine;
using System.Collections.Generic;

using SimpleJSON;

public class BenefitManager : BaseManager<BenefitManager>
{
    private Dictionary<int, Benefit> m_dicBenefit = new Dictionary<int, Benefit>();


    //--------------------------------------------------------------------------------------------------
    public override void Init()
    {
        base.Init();

        LoadBenefitData();
    }

    public void LoadBenefitData()
    {
        LoadDataFile("GAME_BENEFIT", _OnLoadBenefitData, eLoadDataPriority.NORMAL);
    }
    //--------------------------------------------------------------------------------------------------
    private void _OnLoadBenefitData(JSONNode root)
    {
        JSONObject rootData = root as JSONObject;
        if (rootData == null)
        {
            return;
        }

        foreach (var fileList in rootData)
        {
            JSONArray fileListArray = fileList.Value as JSONArray;
            if (fileListArray != null)
            {
                foreach(var data in fileListArray)
                {
                    Benefit benefit = new Benefit(data);
                    if (m_dicBenefit.ContainsKey(benefit.ID) == true)
                    {
                        continue;
                    }

                    m_dicBenefit.Add(benefit.ID, benefit);
                }
            }
        }
    }

    public Benefit GetBenefit(int index)
    {
        Benefit benefitValue = null;
        if(m_dicBenefit.TryGetValue(index, out benefitValue ) == false)
        {
            return null;
        }

        return benefitValue;
    }

    /// <summary>
    /// Keeps the benefit with the highest VALUE, and on ties the earlier one. The search starts
    /// from a blank benefit with ID 0 and VALUE 0, so if no benefit exceeds 0, ID 0 is looked up,
    /// and the value changes only if a benefit with ID 0 exists.
    /// </summary>
    public void ProcessBenefit(ItemInstance itemManager, eGameBenefitType type, float inputValue, out float outputValue)
    {
        outputValue = inputValue;
        if (itemManager == null)
        {
            return;
        }

        Benefit info = new Benefit();

        var benefitList = itemManager.GetItemBenefitList(type);
        if (benefitList != null)
        {
            foreach (var benefit in benefitList)
            {
                if(info.VALUE < benefit.VALUE)
                {
                    info = benefit;
                }
            }
        }

        ProcessBenefit(info.ID, inputValue, out outputValue);
    }

    public void ProcessBenefit(int index, float inputValue, out float outputValue)
    {       
        outputValue = inputValue;

        var benefit = GetBenefit(index);
        if (benefit == null)
        {
            return;
        }

        outputValue = _ProcessOutputValue(inputValue, benefit);
    }

    /// <summary>
    /// PERCENT adds a share of the input: 200 with VALUE 10 gives 200 + 20 = 220. VALUE adds a flat
    /// amount: 200 with VALUE 10 gives 210. Any other apply type returns the input unchanged.
    /// </summary>
    private float _ProcessOutputValue(float inputValue, Benefit benefit)
    {
        float outValue = inputValue;
        switch (benefit.APPLY_TYPE)
        {
            case eGameBenefitApplyType.E_GAME_BENEFIT_APPLY_TYPE_PERCENT: outValue = (inputValue) + ((inputValue) * (benefit.VALUE / 100f)); break;
            case eGameBenefitApplyType.E_GAME_BENEFIT_APPLY_TYPE_VALUE: outValue = (inputValue) + (benefit.VALUE); break;
        }
        return outValue;
    }
}
