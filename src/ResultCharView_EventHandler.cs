/*
 * SetCharacter stores a character's instance data and then calls _Refresh; no label in this class
 * is written from that data.
 */
using UnityEngine;

public class ResultCharView_EventHandler : MonoBehaviour
{
    [SerializeField]
    UILabel m_NameLabel;
    [SerializeField]
    UILabel m_TotalCombatLabel;
    [SerializeField]
    UILabel m_TotalHealthLabel;

    CharacterInstanceData m_InstanceData;

    public void SetCharacter(CharacterInstanceData instanceData)
    {
        m_InstanceData = instanceData;
        _Refresh();
    }

    void _Refresh()
    {
    }

}
