/*
 * A result type tag paired with an object payload that needs casting.
 */
using UnityEngine;

public struct stFormulaResultData
{
	public eFormulaResultDataType m_resultType;
	public object m_Data;
}
