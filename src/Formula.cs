/*
 * Computes an aggro value for a target from an AggroInfo. In both formulas, the target's position
 * aggro is divided by the total position aggro, then scaled by a constant 10 (FIRST) or by the
 * damage taken (SECOND). Example: position 2 and total 8 give 2.5 for FIRST, and 10 for SECOND
 * with 40 damage.
 */
using System;
using UnityEngine;

[Serializable]
public class AggroInfo
{
	public GameCharacter target;

	public float positionAggroValue;

	public float totalPositionAggroValueY;

	public float behitdamage;

	public float distance;

	public float aggro;

	public float moveTime;
}

public class AggroFormula : BaseFormula
{
	private float firstFormulaBasisC = 10f;

	public override void Init(JSONDataStruct dataTable)
	{
	}

	public float CalcAggro(eAggroCalcType _eAggroCalcType, AggroInfo aggroInfo)
	{
		// Any calc type other than FIRST or SECOND returns 0.
		float aggro = 0f;
		switch (_eAggroCalcType)
		{
		case eAggroCalcType.FIRST:
			aggro = this.CalcAggroFirst(aggroInfo);
			break;
		case eAggroCalcType.SECOND:
			aggro = this.CalcAggroSecond(aggroInfo);
			break;
		}
		return aggro;
	}

	public float CalcAggroFirst(AggroInfo aggroInfo)
	{
		// A total of 0 gives an infinite or NaN float instead of an exception.
		return this.firstFormulaBasisC * aggroInfo.positionAggroValue / aggroInfo.totalPositionAggroValueY;
	}

	public float CalcAggroSecond(AggroInfo aggroInfo)
	{
		return aggroInfo.behitdamage * aggroInfo.positionAggroValue / aggroInfo.totalPositionAggroValueY;
	}
}
