/*
 * Records one destiny's completion flag, template ID and parent data ID, and resolves the template
 * record on demand.
 */
using System;
using UnityEngine;

[Serializable]
public class DestinyInstanceData
{
    private bool m_bComplete = false;
    private string m_strTemplateID = string.Empty;
    private string m_strParentDataID = string.Empty;



    public bool COMPLETE
    {
        get
        {
            return m_bComplete;
        }
        set
        {
            if (m_bComplete == value)
                return;

            m_bComplete = value;
        }
    }

    public string TEMPLATE_ID
    {
        get
        {
            return m_strTemplateID;
        }
        set
        {
            m_strTemplateID = value;
        }
    }

   
    public string PARENT_DATA_ID
    {
        get
        {
            return m_strParentDataID;
        }
        set
        {
            m_strParentDataID = value;
        }
    }

    /// <summary>
    /// The template is looked up on each access rather than stored. Unknown IDs give null, and a
    /// null TEMPLATE_ID throws because Dictionary.TryGetValue rejects a null key.
    /// </summary>
    public DestinyTemplateData TEMPLATE_DATA
    {
        get
        {
            return DestinyTemplateManager.Instance.GetTemplateData(m_strTemplateID);
        }
    }
}
