/*
 * Holds one ability entry as three plain settable values (an ability ID, a type code and a float
 * value), all starting at zero and stored without any checks.
 */
using UnityEngine;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;

public class CharacterAbilityData
{
    private int m_nAbilityID = 0;
    private int m_nType = 0;
    private float m_fValue = 0.0f;

    public CharacterAbilityData()
    {

    }

    public int ABILITY_ID
    {
        get { return m_nAbilityID; }
        set { m_nAbilityID = value; }
    }

    public int TYPE
    {
        get { return m_nType; }
        set { m_nType = value; }
    }

    public float VALUE
    {
        get { return m_fValue; }
        set { m_fValue = value; }
    }
}
