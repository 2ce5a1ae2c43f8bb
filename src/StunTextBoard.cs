/*
 * Shows a state text label that can gain a RESIST suffix through SetData and is put back to its
 * configured starting text by InitLabel or when the object is disabled.
 */
using UnityEngine;

public class StunTextBoard : BaseBoard
{
    //============================================================================
    //Variable
    //============================================================================
    [SerializeField]
    private UILabel m_StateLabel = null;

    /// <summary>
    /// Starting text; when empty, neither InitLabel nor OnDisable touches the label.
    /// </summary>
    [SerializeField]
    private string m_strInitStateLabel = string.Empty;
    //============================================================================
    //Loop Function
    //============================================================================
    //이름과 함꼐 실제 프리팹 타입 (Unique Number)
    public override eBoardType GetBoardType() { return eBoardType.E_BOARD_TYPE_STUN_TEXT; }

    //보드 초기화
    public override void Init()
    {
        base.Init();
    }
    //데이터 지정 처리
    public override void SetData(eBoardDataType boardDataType, stGetCustomData stSetData = new stGetCustomData())
    {
        base.SetData(boardDataType, stSetData);

        switch(boardDataType)
        {
            // Appends to the current text, so each call adds another RESIST until the label is
            // reset.
            case eBoardDataType.E_BOARD_DATA_SET_CHANGE_CROWDSTATE_LABEL:
                if (m_StateLabel != null)
                {
                    m_StateLabel.text = StringUtils.Append(m_StateLabel.text, "RESIST");
                }
                break;
        }
    }

    public void InitLabel()
    {
        if (string.IsNullOrEmpty(m_strInitStateLabel) == true)
            return;

        if (m_StateLabel.text != m_strInitStateLabel)
            m_StateLabel.text = m_strInitStateLabel;
    }

    /// <summary>
    /// Resetting on disable means the next enable starts from the starting text rather than an
    /// appended one.
    /// </summary>
    private void OnDisable()
    {
        if(m_StateLabel != null)
        {
            if (string.IsNullOrEmpty(m_strInitStateLabel) == true)
                return;

            if (m_StateLabel.text != m_strInitStateLabel)
                m_StateLabel.text = m_strInitStateLabel;
        }
    }
}
