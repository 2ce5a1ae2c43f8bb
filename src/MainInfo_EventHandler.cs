/*
 * Shows the in-game main character's portrait, HP bar and swap-cooldown overlay. Update polls the
 * swap team for the local login id, or for the most recently added enemy id, on every frame and
 * redraws the cooldown fill and its seconds label. Refresh is called with a character from outside
 * and sets the portrait, the button sprites and the HP fill. Refresh reads GAME_GUI, which is
 * found once in the parent objects and then cached.
 */
using System;
using UnityEngine;

//
// 인게임 하단에 나오는 메인 캐릭터 정보 UI
//
public class MainInfo_EventHandler : MonoBehaviour
{
	[SerializeField]
	private UISprite m_spriteIcon;

	[SerializeField]
	private UISprite m_spriteHPBar;

	[SerializeField]
	private UIButton m_button;

	[SerializeField]
	private UISprite m_spriteCool;

	[SerializeField]
	private UILabel m_labelCool;

	[SerializeField]
	private eSelectSwapCharacterType m_SwapCharacterType = eSelectSwapCharacterType.SELF_LOGIN_ID;

    [SerializeField]
    private int m_nIndex = -1;

	[NonSerialized]
	private GameGUI m_gameGUI = null;
	/// <summary>
	/// Searches the parents only while the cache is null, so a missing GameGUI is searched for
	/// again on each access. Refresh dereferences the result, so this component has to sit under a
	/// GameGUI.
	/// </summary>
	public GameGUI GAME_GUI {
		get {
			if (m_gameGUI == null)
				m_gameGUI = this.gameObject.GetComponentInParent<GameGUI>();
			return m_gameGUI;
		}
	}

	private int m_nTreeIndex = 0;
    private BaseSwapCharacter m_swapChar = null;
    private GameCharacter m_gameChar = null;

	public eSelectSwapCharacterType SWAP_CHARACTER_TYPE { get { return m_SwapCharacterType; } }
    public int INDEX { get { return m_nIndex; } }

	private void Update()
	{
		UpdateCoolTime();
	}

    /// <summary>
    /// Runs every frame. Own reads the local login id, any other type reads the most recently added
    /// enemy id; the swap team is cached on first success, its current main character is read
    /// every frame.
    /// </summary>
    private void UpdateCoolTime()
    {
        string strLoginId = string.Empty;

        if (m_SwapCharacterType == eSelectSwapCharacterType.SELF_LOGIN_ID)
            strLoginId = BaseManager<UserManager>.Instance.SELF_LOGIN_ID;
        else
            strLoginId = BaseManager<UserManager>.Instance.ENEMY_LAST_ADD_LOGIN_ID;

        // Once found, the swap team is kept even if the login id changes later. The main character
        // is looked up again on every frame.
        if (m_swapChar == null)
            m_swapChar = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(strLoginId);

        m_gameChar = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(strLoginId);

        if (m_swapChar == null || m_gameChar == null)
            return;

        var globalCooltime = m_swapChar.GLOBAL_SWAP_COOLTIME;
        var currentCooltime = m_swapChar.GetSwapCooltime(m_gameChar);
        // The character's own cooldown is measured against 10 and the global swap cooldown against
        // 2. For example, own 4 and global 0 gives a fill of 0.4 and the label "4". Global 1.2
        // against own 0.8 takes the global value: 1.2/2 gives a fill of 0.6 and the label "1".
        var maxCooltime = 10f;

        if (globalCooltime > currentCooltime)
        {
            currentCooltime = globalCooltime;
            maxCooltime = 2f;
        }

        // A dead character shows no cooldown, so the fill becomes 0 and the label is hidden below.
        if (m_swapChar.IsDieCheck(m_gameChar))
            currentCooltime = 0f;

        float cooltimePercent = 0f;

        if (currentCooltime != 0f && maxCooltime != 0f)
            cooltimePercent = currentCooltime / maxCooltime;

        m_spriteCool.fillAmount = cooltimePercent;

        if (cooltimePercent == 0f)
            m_labelCool.enabled = false;
        else
        {
            m_labelCool.enabled = true;
            // The "0" format rounds to whole seconds.
            m_labelCool.text = currentCooltime.ToString("0");
        }
    }

	/// <summary>
	/// Without the icon or HP sprite nothing is touched. A null character only resets the bar to
	/// full. Without a button everything after that check is skipped, the HP bar included.
	/// </summary>
	public void Refresh(GameCharacter gameChar)
	{
		if (m_spriteIcon == null)
			return;

		if (m_spriteHPBar == null)
			return;

		if (gameChar == null) {
			m_spriteHPBar.fillAmount = 1f;
			return;
		}

		if (m_button == null)
			return;

        // The icon and all three button states get the same in-game image, so pressing or hovering
        // shows no other sprite.
        m_spriteIcon.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(gameChar.ObjectData, eCharacterInfoDataType.INGAME_IMAGE);
        m_button.normalSprite = BaseManager<CharacterManager>.Instance.GetCharacterInfo(gameChar.ObjectData, eCharacterInfoDataType.INGAME_IMAGE);
        m_button.pressedSprite = BaseManager<CharacterManager>.Instance.GetCharacterInfo(gameChar.ObjectData, eCharacterInfoDataType.INGAME_IMAGE);
        m_button.hoverSprite = BaseManager<CharacterManager>.Instance.GetCharacterInfo(gameChar.ObjectData, eCharacterInfoDataType.INGAME_IMAGE);

		stGetCustomData stdata = new stGetCustomData();

		// The HP values come from the parent's custom data as ints and are held in floats, so the
		// division below gives a fraction.
		float maxHP = gameChar.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);
		float	currentHP = gameChar.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP);
		m_nTreeIndex = gameChar.TreeIndex;

		// Replaces the portrait set above with the death image once HP is 0 or less.
		if (currentHP <= 0)
			m_spriteIcon.spriteName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(gameChar.ObjectData, eCharacterInfoDataType.INGAME_DIE_IMAGE);

		// The bar stays full while a game-start animation exists. Otherwise it shows current over
		// max, for example 30/120 = 0.25, and falls back to full when max is 0 or less.
		if (GAME_GUI.GAME_START_ANIMATION == null)
			m_spriteHPBar.fillAmount = maxHP > 0 ? currentHP / maxHP : 1f;
		else
			m_spriteHPBar.fillAmount = 1f;
	}
}
