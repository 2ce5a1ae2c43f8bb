/*
 * Holds one row of a package table: what is granted (TYPE, DATA_ID), how it is drawn (MODE,
 * GROUP_ID, RATE), the count range and rounding step (MIN_COUNT, MAX_COUNT, UNIT), a level limit
 * and the receive type. Apart from DATA_ID_INT, every property passes straight through to its
 * backing field. ItemPackageManager fills these from JSON and reads them when it rolls rewards.
 */
using System;


public class ItemPackageInfo
{
    string m_DataID = string.Empty;
    eItemPackageType m_itemPackageType;
    eItemPackageMode m_ItemPackageMode;
    eItemReceiveType m_itemReciveType;

    private float m_nRate;

    private int m_nGroupID;
    private int m_nMinCount;
    private int m_nMaxCount;
    private int m_nUnit;
    private int m_nLevelLimit;

    public ItemPackageInfo()
    {

    }

    public eItemPackageType TYPE
    {
        get { return m_itemPackageType; }
        set
        {
            this.m_itemPackageType = value;
        }
    }

    public eItemPackageMode MODE
    {
        get { return m_ItemPackageMode; }
        set
        {
            this.m_ItemPackageMode = value;
        }
    }

    public int GROUP_ID
    {
        get { return m_nGroupID; }
        set
        {
            this.m_nGroupID = value;
        }
    }

    public string DATA_ID
    {
        get { return m_DataID; }
        set { this.m_DataID = value; }
    }

    /// <summary>
    /// Parses the stored string on every read, so a non-numeric DATA_ID makes this getter throw;
    /// the setter stores the decimal text of the number.
    /// </summary>
    public int DATA_ID_INT
    {
        get { return Convert.ToInt32(this.m_DataID); }
        set { this.m_DataID = value.ToString(); }
    }

    public int MIN_COUNT
    {
        get { return m_nMinCount; }
        set
        {
            this.m_nMinCount = value;
        }
    }

    public int MAX_COUNT
    {
        get { return m_nMaxCount; }
        set
        {
            this.m_nMaxCount = value;
        }
    }

    public int UNIT
    {
        get { return m_nUnit; }
        set
        {
            this.m_nUnit = value;
        }
    }

    public float RATE
    {
        get { return m_nRate; }
        set
        {
            this.m_nRate = value;
        }
    }

    public int LEVEL_LIMIT
    {
        get { return m_nLevelLimit; }
        set { this.m_nLevelLimit = value; }
    }

    public eItemReceiveType SEND_POST
    {
        get { return m_itemReciveType; }
        set
        {
            this.m_itemReciveType = value;
        }
    }
}
