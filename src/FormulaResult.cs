/*
 * Carries a formula's outcome as four independent slots: an int, a bool, a float and an object,
 * each paired with its own data-type tag, so one result can hold several kinds of value at once.
 * InitData resets every slot to NONE with a zero, false or null value. Each Set method fills one
 * slot and its tag, and IsDataType reports whether any slot carries a given tag.
 */
using UnityEngine;

public struct FormulaResult
{
	eFormulaResultDataType			m_intDataType;
	int								m_nValue;
	public int INT_VALUE						{ get{ return m_nValue; } }
	public eFormulaResultDataType INT_DATATYPE	{ get{ return m_intDataType; } }
	
	eFormulaResultDataType			m_boolDataType;
	bool							m_bValue;
	public bool BOOL_VALUE						{ get{ return m_bValue; } }
	public eFormulaResultDataType BOOL_DATATYPE	{ get{ return m_boolDataType; } }
	
	eFormulaResultDataType			m_floatDataType;
	float							m_fValue;
	public float FLOAT_VALUE						{ get{ return m_fValue; } }
	public eFormulaResultDataType FLOAT_DATATYPE	{ get{ return m_floatDataType; } }
	
	eFormulaResultDataType			m_objectDataType;
	object							m_objectValue;
	public object OBJECT_VALUE						{ get{ return m_objectValue; } }
	public eFormulaResultDataType OBJECT_DATATYPE	{ get{ return m_objectDataType; } }

	public void InitData()
	{
		m_boolDataType					= eFormulaResultDataType.E_FORMULA_RESULT_DATA_NONE;
		m_bValue						= false;
		
		m_floatDataType					= eFormulaResultDataType.E_FORMULA_RESULT_DATA_NONE;
		m_fValue						= 0f;
		
		m_intDataType					= eFormulaResultDataType.E_FORMULA_RESULT_DATA_NONE;
		m_nValue						= 0;
		
		m_objectDataType				= eFormulaResultDataType.E_FORMULA_RESULT_DATA_NONE;
		m_objectValue					= null;
	}
	
	/// <summary>
	/// Because this is a struct, these setters change only the instance they are called on, and a
	/// copy taken earlier keeps its old values.
	/// </summary>
	public void SetIntData( eFormulaResultDataType dataType, int data )										{ m_nValue = data; m_intDataType = dataType; }
	public void SetBoolData( eFormulaResultDataType dataType, bool data )									{ m_bValue = data; m_boolDataType = dataType; }
	public void SetFloatData( eFormulaResultDataType dataType, float data )									{ m_fValue = data; m_floatDataType = dataType; }
	public void SetObjectData( eFormulaResultDataType dataType, object data )								{ m_objectValue = data; m_objectDataType = dataType; }
	
	public bool IsDataType( eFormulaResultDataType dataType )
	{
		if( m_intDataType == dataType )
			return true;
			
		if( m_floatDataType == dataType )
			return true;
			
		if( m_boolDataType == dataType )
			return true;
			
		if( m_objectDataType == dataType )
			return true;
			
		return false;
	}
}
