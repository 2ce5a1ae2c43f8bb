using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Per-message-type send counter. A type with no entry always passes. A closed type passes only as
/// many times as its count allows.
/// </summary>
public class PacketGateKeeper
{
	#region Property
	static private Dictionary<eTCP_MessageType,int>	m_dic_Gate = new Dictionary<eTCP_MessageType, int>();
	static private Dictionary<eTCP_MessageType, int>	DIC_GATE
	{
		get
		{
			if(m_dic_Gate == null)
				m_dic_Gate = new Dictionary<eTCP_MessageType, int>();

			return m_dic_Gate;
		}
	}
	#endregion

	#region Open/Close

	// 게이트를 닫아 해당 열기 전까지 서버 통신이 되지 않도록 한다.	
	static public	bool	Close(eTCP_MessageType _src, int _pass = 1)
	{	
		// Closing an already closed type does not reset its count. The call returns false and
		// keeps the remaining passes.
		if( DIC_GATE.ContainsKey(_src) == false ){	// 지나가도 되는 상황 일때는
			DIC_GATE.Add(_src, _pass);				// 해당 값을 넣어둔다.
			return true;							// 닫힘을 알려준다.
		}
		return false;
	}	

	// 게이트에게 통과해도 되는지 물어보도록하자.
	static public bool TryPass(eTCP_MessageType _src)
	{
		if( DIC_GATE.ContainsKey(_src) == true )
		{
			// Example: Close(t, 2) lets two TryPass calls through, and the third returns false
			// until Open(t).
			if( DIC_GATE[_src] <= 0 )					// 더 이상 통과할 수 없는 상황이면 
				return false;								// 지나갈 수 없다고 알려준다.

			int temp = DIC_GATE[_src];
			DIC_GATE[_src] = temp - 1;
			return true;											
		}
		return true;										
	}

	// 다 보냈으니 다시 처리할수 있도록 게이트의 문을 열어준다.	
	static public	bool	Open(eTCP_MessageType _src)
	{
		if( DIC_GATE.ContainsKey(_src) == true ){
			DIC_GATE.Remove(_src);
			return true;
		}
		return false;
	}

	static public	void	Clear()
	{
		DIC_GATE.Clear();
	}
	#endregion
}
