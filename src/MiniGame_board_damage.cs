/*
 * Shows a damage number. For damage data it copies the gradient and outline colours from a
 * template label onto m_Label and then sets its text. DamageColor is the template for a hit and
 * misscolor for a miss.
 */
using UnityEngine;

public class MiniGame_board_damage : MiniGame_board_base
{
	[SerializeField]
	private UILabel m_Label;

	[SerializeField]
	private UILabel DamageColor;

	[SerializeField]
	private UILabel misscolor;

	public override eBoardType GetBoardType()
	{
		return eBoardType.E_BOARD_TYPE_DAMAGE;
	}

	public override void SetData(eBoardDataType boardDataType, stGetCustomData stSetData = default(stGetCustomData))
	{
		base.SetData(boardDataType, stSetData);
		// The base call runs first so that target data is still handled. After that, nothing
		// happens unless the data is damage data and all three labels are assigned.
		if (boardDataType != eBoardDataType.E_BOARD_DATA_SET_DAMAGE || m_Label == null || DamageColor == null || misscolor == null)
		{
			return;
		}
		bool isHit = stSetData.Temp_Bool1;
		string damageText = stSetData.Temp_string1;
		if (isHit)
		{
			m_Label.gradientBottom = DamageColor.gradientBottom;
			m_Label.gradientTop = DamageColor.gradientTop;
			m_Label.effectColor = DamageColor.effectColor;
		}
		else
		{
			m_Label.gradientBottom = misscolor.gradientBottom;
			m_Label.gradientTop = misscolor.gradientTop;
			m_Label.effectColor = misscolor.effectColor;
		}
		m_Label.text = damageText;
	}
}
