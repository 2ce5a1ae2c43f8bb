/*
 * Runs the infinity-mode HUD. Every frame, Update advances a skip cooldown, draws it on a fill
 * sprite, shows the time to the next monster spawn as m:ss, and refreshes the next-monster icon
 * and name. All of these come from an InfinityTrigger that is looked up lazily. The skip button
 * forces a spawn only after the cooldown has run out, and then restarts it.
 */
using UnityEngine;



public class InGame_Infinity_EventHandler : GameGUI 
{
	#region Variables (Unity Control)
	[SerializeField]	private UISprite						m_MonsterIconSprite;
	[SerializeField]	private UILabel							m_MonsterSpawnTimeLabel;

	[SerializeField]    private UISprite							m_CooltimeSprite;

	[SerializeField]	private UILabel							m_NameLabel;
	#endregion Variables (Unity Control)

	float										m_fElapsedNextTime;
	InfinityTrigger									m_InfinityTrigger;
	/// <summary>
	/// Skip cooldown length in seconds.
	/// </summary>
	float										m_fLimitNextTime = 2f;

	/// <summary>
	/// The trigger is looked up in the scene the first time it is needed and cached. While none
	/// exists, every access searches the scene again.
	/// </summary>
	public InfinityTrigger INFINITY_TRIGGER
	{
		get
		{
			if( m_InfinityTrigger == null )
				m_InfinityTrigger = FindObjectOfType< InfinityTrigger >();

			return m_InfinityTrigger;
		}
	}

	#region Main Action function
	protected override void Update()
	{
		base.Update();

		UpdateSkipButtonAndSpawnTime();
	}
	#endregion Main Action function

	//-------------------------------------------------------------------------------------------------------
	#region	UI Control function

	public	void	RefreshMonsterIcon()
	{
		if( m_MonsterIconSprite == null )
			return;

		// Without a trigger, the default icon is shown and the name label is left as it is.
		if( INFINITY_TRIGGER == null )
		{
			m_MonsterIconSprite.spriteName = "Icon_Mon_Next_a";
			return;
		}

		string iconName = INFINITY_TRIGGER.GetNextMonsterIcon();
		if( string.IsNullOrEmpty(iconName) )
		{
			m_MonsterIconSprite.spriteName = "Icon_Mon_Next_a";
		}
		else
		{
			m_MonsterIconSprite.spriteName = iconName;
		}

		if( m_NameLabel != null && INFINITY_TRIGGER != null )
		{
			m_NameLabel.text = BaseManager<StringTable>.Instance.GetString( INFINITY_TRIGGER.NAME_KEY );
		}
	}

	public	void	UpdateSkipButtonAndSpawnTime()
	{
		// Elapsed time grows before the sprite check, so the cooldown still runs when no cooldown
		// sprite is assigned.
		m_fElapsedNextTime += Time.smoothDeltaTime;

		if( m_CooltimeSprite == null ) return;

		float ratio = 0f;
		// With elapsed 0.5 and limit 2, ratio is 0.25 and the fill is 0.75. The fill drains to 0
		// once the limit is reached.
		if( m_fElapsedNextTime >= m_fLimitNextTime )
			ratio = 1f;
		else if( m_fElapsedNextTime != 0f )
			ratio = m_fElapsedNextTime / m_fLimitNextTime;

		m_CooltimeSprite.fillAmount = 1f - ratio;

		if( m_MonsterSpawnTimeLabel != null )
		{
			if( INFINITY_TRIGGER != null )
			{
				float fSpawnTimer = INFINITY_TRIGGER.GetNextMonsterSpawn();

				// For 125.7 seconds, minutes is 2 and seconds is FloorToInt(5.7) = 5, which shows
				// as "2:05".
				int minutes = Mathf.FloorToInt( fSpawnTimer / 60f );
				int seconds = Mathf.FloorToInt( fSpawnTimer - minutes * 60);

				string timeValue = string.Format( "{0:0}:{1:00}", minutes, seconds );
				m_MonsterSpawnTimeLabel.text = timeValue;
			}
			else
			{
				string timeValue = string.Format( "{0:0}:{1:00}", 0, 0 );
				m_MonsterSpawnTimeLabel.text = timeValue;
				
			}
		}

		// The icon and name are re-read every frame through this call.
		RefreshMonsterIcon();
	}
	#endregion

	//-------------------------------------------------------------------------------------------------------
	#region	UI EventHandler function

	public void	OnClickSkipButton()
	{
		// Presses before the cooldown ends are ignored, and elapsed is reset only after a spawn is
		// actually forced.
		if( m_fElapsedNextTime < m_fLimitNextTime )
			return;

		if( INFINITY_TRIGGER == null )
			return;

		INFINITY_TRIGGER.ForceMonsterSpawn();
		m_fElapsedNextTime = 0f;
	}
	#endregion UI EventHandler function


}
