/*
 * Shows one character's result card: the reinforce value, the localized name, and two stats
 * computed by FormulaTableManager. SetCharacter stores the HaObject and its instance data, then
 * Refresh either hides the card or rewrites its labels.
 */
using UnityEngine;

public class ResultExp_View_EventHandler : MonoBehaviour
{

    [SerializeField]
    UILabel m_LevelLabel;

    [SerializeField]
    UILabel m_NameLabel;

    [SerializeField]
    UILabel m_ReinforceLabel;

    [SerializeField]
    UILabel m_TotalCombatLabel;
    [SerializeField]
    UILabel m_TotalHealthLabel;

    [SerializeField]
    UISprite m_ExpSprite;

    CharacterInstanceData m_instanceData;

    HaObject m_HaObject;

    void Start()
    {
    }

    /// <summary>
    /// Callers pass the pair together. A non-null instanceData also needs a non-null haObject,
    /// because Refresh reads custom data from it.
    /// </summary>
    public void SetCharacter(HaObject haObject, CharacterInstanceData instanceData)
    {
        m_HaObject = haObject;
        m_instanceData = instanceData;
        Refresh();
    }

    void Refresh()
    {
        // Null data hides the whole card, which is how ResultExp_EventHandler clears unused views.
        if (m_instanceData == null)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        int reinforce = m_instanceData.Reinforce;

        // For example, a reinforce value of 3 is shown as "+3".
        m_ReinforceLabel.text = "+" + reinforce.ToString();

        // The NAME info is a string-table key, which is resolved to display text on the next line.
        string name = BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_instanceData.CharacterTemplate, eCharacterInfoDataType.NAME);
        m_NameLabel.text = BaseManager<StringTable>.Instance.GetString(name);

        // The character object stored as custom data on the HaObject is the input for both stat
        // formulas.
        BaseObject baseObject = m_HaObject.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT, null, null) as BaseObject;
        float total_combat = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, baseObject);

        m_TotalCombatLabel.text = total_combat.ToString();

        // The variable is reused here: the health label shows the TOTAL_DEFENCE result, not
        // TOTAL_DAMAGE.
        total_combat = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, baseObject);
        m_TotalHealthLabel.text = total_combat.ToString();

    }
}
