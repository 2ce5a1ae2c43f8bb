/*
 * Records the item subtypes this template applies to. AddReinforceItemType keeps the list free of
 * duplicates, and CheckReinforceItem tests a template's ItemSubType against it, returning false
 * for null or unlisted subtypes.
 */
using System;
using System.Collections.Generic;

public class ReinforceItemTemplate : BaseItemTemplate
{
    List<eItemSubTypeData> m_reinforceType = new List<eItemSubTypeData>();

    public ReinforceItemTemplate()
    {

    }

    public string REINFORCE_ID { get; set; }

    public void AddReinforceItemType( eItemSubTypeData reinforceType )
    {
        if (m_reinforceType.Contains(reinforceType) == false)
            m_reinforceType.Add(reinforceType);
    }

    public bool CheckReinforceItem( BaseItemTemplate itemTemplate  )
    {
        if (itemTemplate == null)
            return false;

        foreach(eItemSubTypeData type in m_reinforceType )
        {
            if (type == itemTemplate.ItemSubType)
                return true;
        }

        return false;
    }
}
