/*
 * Expected argument types plus the integer m_AllowNullArgument setting.
 */
using System.Collections.Generic;

public struct stCheatData
{
	public List<eCheatCodeArgumentType> m_listArgument;
	public int m_AllowNullArgument;
}
