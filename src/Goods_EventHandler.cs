/*
 * Drives the goods header bar: it sets the title from the string table, shows the back button only
 * when a back callback is given, and forwards refreshes to the attached GoodsSet_EventHandler.
 */
using UnityEngine;

public class Goods_EventHandler : MonoBehaviour
{
	[SerializeField]	private UILabel		m_TitleLabel;
	[SerializeField]	private GameObject	m_BackButtonObject;

	[SerializeField]	private Transform	m_transformNormal;
	[SerializeField]	private Transform	m_transformWorld;
	[SerializeField]	private Transform	m_transformItem;
	[SerializeField]	private Transform	m_transformCharacter;

	[SerializeField]	GoodsSet_EventHandler		m_setEventHandler;

	GoodsHandler		m_BackHandler;

	eGoodsMode		m_goodsMode;

	/// <summary>
	/// Setting the mode refreshes the child set straight away, so callers need no separate refresh
	/// call.
	/// </summary>
	public eGoodsMode GOODS_MODE
	{
		get { return m_goodsMode; }
		set { m_goodsMode = value; RefreshPosition(); }
	}

	void Start()
	{
		RefreshPosition();
	}

	public	void	RefreshGoods()
	{
		if( m_setEventHandler != null )
		{
			m_setEventHandler.Refresh(GOODS_MODE);
		}
	}

	/// <summary>
	/// Does the same as RefreshGoods: both pass the current mode to the set handler's Refresh.
	/// </summary>
	public	void	RefreshPosition()
	{
		if( m_setEventHandler != null )
			m_setEventHandler.Refresh(GOODS_MODE);
	}

	public	void	SetData( string strTitleName, GoodsHandler handler )
	{
		if( m_TitleLabel != null )
		{
			m_TitleLabel.text = BaseManager<StringTable>.Instance.GetString( strTitleName );
		}

		m_BackHandler = handler;
		// The back button object is not null-checked, so it must be assigned before SetData is
		// called.
		if( m_BackHandler == null )
			m_BackButtonObject.SetActive(false);
		else
			m_BackButtonObject.SetActive(true);
	}

	/// <summary>
	/// Runs the delegate stored by SetData and does nothing when none was given.
	/// </summary>
	public	void	OnClickBack()
	{
		if( m_BackHandler != null )
			m_BackHandler();
	}

	public	void	OnClickChat()
	{
	}
}
