// 순서대로 바뀌는 동료
public class RandomSwapCharacter : SequenceSwapCharacter
{
	public override eSwapType GetSwapType()
	{
		return eSwapType.E_SWAP_TYPE_RANDOM;
	}
	/// <summary>
	/// Swaps slot 0 with slot nIndex + 1 only if that entry is alive and has a character; the
	/// outgoing entry gets the manager's cooltime. Lists of one entry or none return null.
	/// </summary>
	public override BaseObject NextSwapCharacter( int nIndex = 0 )
	{
		nIndex = nIndex + 1;

		if( m_listSwapCharacter.Count <= 1 )
		{
			return null;
		}

		if( m_listSwapCharacter.Count > 0 )
		{
			stSwapData cmpData = m_listSwapCharacter[0];
			if (cmpData != null)
			{
				stSwapData changeData = m_listSwapCharacter[nIndex];
				if (changeData != null && changeData.gameCharacter != null && !changeData.bDie)
				{
					cmpData.fCooltime = BaseManager<SwapCharacterManager>.Instance.SWAP_CHARACTER_INFO.nCoolTime;
					m_listSwapCharacter[0] = changeData;
					m_listSwapCharacter[nIndex] = cmpData;
				}
			}
		}
		// Records the swap with the caller's original index.
		AddOperationSwap( nIndex - 1 );
		return GetCurrentSwapCharacter();
	}
}		// end of class
