/*
 * Shows the bubble gauge during play: a count label and a row of bubble sprites, one filled per
 * current bubble. On Awake it finds the player's main swap character, picks the mode from the
 * stage type and registers _OnBubbleMessage as the swap character's bubble callback; OnDestroy
 * clears that callback. Each bubble change redraws the sprites and label and passes the new count
 * to every master and master-order widget. The gauge's slot count and widths come from the bubble
 * system's maximum and the mode.
 */
using UnityEngine;

public class UI_InGame_Bubble_EventHandler : CacheObject
{
	public enum eInGameMode
	{
        Default,
        WorldBoss,
		Max
	}

    #region field
    public eInGameMode m_eInGameMode = eInGameMode.Default;

    [SerializeField]
    UISprite[] m_arrBubbleSprite = null;

    [SerializeField]
    UILabel m_BubbleCountLabel = null;

    [SerializeField]
    GameObject[] m_arrFongEffect = null;

    [SerializeField]
    UI_InGame_Master[] m_arrMaster = null;

    [SerializeField]
    CharacterOrder_UI[] m_arrMasterOrder = null;

    BaseSwapCharacter m_swapCharacter = null;

    [SerializeField]
    UIGrid m_Grid;

    /// <summary>
    /// Indices 0 to 3 are Default cell widths for a maximum of 6 to 9 bubbles, and 4 to 7 are the
    /// WorldBoss widths for the same maxima.
    /// </summary>
    [SerializeField]
    float[] m_GridWidth;

    /// <summary>
    /// Sprite width for a maximum of 6 to 9 bubbles, shared by both modes.
    /// </summary>
    [SerializeField]
    int[] m_SpriteWidth;

    /// <summary>
    /// Maximum used by the BubbleGauge context menu in place of the bubble system value.
    /// </summary>
    [Header("[Test]")]
    public int Test_bubbleGaugeCount = 6;
    #endregion field

    #region method
    /// <summary>
    /// Looks up the main swap character for the logged-in player on first use and caches it; a null
    /// result is looked up again on the next access.
    /// </summary>
    public BaseSwapCharacter SWAP_CHARACTER
    {
        get
        {
            if (m_swapCharacter == null && BaseManager<SwapCharacterManager>.Instance != null)
                m_swapCharacter = BaseManager<SwapCharacterManager>.Instance.GetMainSwap(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);

            return m_swapCharacter;
        }
    }

    void Awake()
    {
        // Without a swap character nothing is set up: no mode, callback or gauge layout.
        if (SWAP_CHARACTER == null)
            return;

		_InitInGameMode();

        SWAP_CHARACTER.BUBBLE_MESSAGE_CB = new OnBubbleMessage(_OnBubbleMessage);
        // A count of 0 hides every bubble and plays the effect for any sprite that starts enabled.
        _RefreshBubble(0, 0);

        // Runs after _InitInGameMode because the layout depends on the mode.
        _InitBubbleGauge();
    }

	void _InitInGameMode()
	{
		StageBaseTemplateData stageBaseTemplateData = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;
        if (stageBaseTemplateData == null)
			return;

        if (stageBaseTemplateData.STAGE_TYPE == eStageTemplateTypeData.STAGE_TYPE_WORLD_BOSS)
		    m_eInGameMode = eInGameMode.WorldBoss;
		else
		    m_eInGameMode = eInGameMode.Default;
	}

    void _InitBubbleGauge()
    {
        if (m_Grid == null)
            return;

		int nMaxCount = BaseManager<BubbleSystemManager>.Instance.BUBBLE_MAX_COUNT;
		// Below six the grid keeps its authored layout.
		if (nMaxCount < 6)
            return;

        int nSpriteWidth = 0;
		switch(m_eInGameMode)
		{
            case eInGameMode.Default:
                if (m_GridWidth.Length < 4)
                    return;

                // Example: a maximum of 7 uses cell width index 1 and sprite width index 1; in
                // WorldBoss the cell width comes from index 5.
                m_Grid.cellWidth = m_GridWidth[nMaxCount - 6];
                nSpriteWidth = m_SpriteWidth[nMaxCount - 6];
                break;
            case eInGameMode.WorldBoss:
                if (m_GridWidth.Length < 8)
                    return;

                m_Grid.cellWidth = m_GridWidth[(nMaxCount - 6) + 4];
                nSpriteWidth = m_SpriteWidth[nMaxCount - 6];
                break;
		}

        // WorldBoss shows twice the maximum, so a maximum of 7 activates 14 slots.
        if (m_eInGameMode == eInGameMode.WorldBoss)
            nMaxCount *= 2;

		// Active marks a slot that exists, while _RefreshBubble toggles enabled to show whether it
		// is filled.
		for (int i = 0; i < m_arrBubbleSprite.Length; i++)
		{
			if (i < nMaxCount)
			{
                m_arrBubbleSprite[i].width = nSpriteWidth;
				m_arrBubbleSprite[i].gameObject.SetActive(true);
			}
			else
			{
				m_arrBubbleSprite[i].gameObject.SetActive(false);
			}
		}

		m_Grid.Reposition();
    }

    void OnDestroy()
    {
        if (SWAP_CHARACTER == null)
            return;

        // Clears the callback so the swap character stops calling into this destroyed handler.
        SWAP_CHARACTER.BUBBLE_MESSAGE_CB = null;
    }

    /// <summary>
    /// nPrev is not used for drawing; each sprite is compared with its own enabled state instead.
    /// </summary>
    void _OnBubbleMessage(int nPrev, int nCurrent)
    {
        if (SWAP_CHARACTER == null)
            return;

        _RefreshBubble(nPrev, nCurrent);

        if (m_arrMaster != null)
        {
            for (int i = 0; i < m_arrMaster.Length; i++)
            {
                if (m_arrMaster[i] == null)
                    continue;

                m_arrMaster[i].RefreshBubble(nCurrent);
            }
        }

        if (m_arrMasterOrder != null)
        {
            for (int i = 0; i < m_arrMasterOrder.Length; i++)
            {
                if (m_arrMasterOrder[i] == null)
                    continue;

                m_arrMasterOrder[i].RefreshBubble(nCurrent);
            }
        }
    }

    void _FongEffect(int number)
    {
        if (m_arrFongEffect == null ||
            m_arrFongEffect.Length <= number ||
            m_arrFongEffect[number] == null)
            return;

        // Turning the effect off and then on restarts it even if it was already showing.
        m_arrFongEffect[number].SetActive(false);
        m_arrFongEffect[number].SetActive(true);
    }

    void _RefreshBubble(int nPrev, int nCurrent)
    {
        if (m_BubbleCountLabel != null)
            m_BubbleCountLabel.text = nCurrent.ToString();

        if (m_arrBubbleSprite != null)
        {
            for (int i = 0; i < m_arrBubbleSprite.Length; i++)
            {
                if (m_arrBubbleSprite[i] == null)
                    continue;

                // Example: with 3 bubbles, sprites 0 to 2 are enabled, and the effect plays on any
                // sprite whose state changes, whether filling or emptying.
                if (i < nCurrent)
                {
                    if (!m_arrBubbleSprite[i].enabled)
                        _FongEffect(i);

                    m_arrBubbleSprite[i].enabled = true;
                }
                else
                {
                    if (m_arrBubbleSprite[i].enabled)
                        _FongEffect(i);

                    m_arrBubbleSprite[i].enabled = false;
                }
            }
        }
    }

    //editor menu item
    [ContextMenu("BubbleGauge")]
    void _InitBubbleGaugeMenuItem()
    {
        if (m_Grid == null)
            return;

        if (m_GridWidth.Length < 8)
            return;

        int nMaxCount = Test_bubbleGaugeCount;
        if (nMaxCount < 6)
            return;

        int nSpriteWidth = 0;
        switch (m_eInGameMode)
        {
            case eInGameMode.Default:
                m_Grid.cellWidth = m_GridWidth[nMaxCount - 6];
                nSpriteWidth = m_SpriteWidth[nMaxCount - 6];
                break;
            case eInGameMode.WorldBoss:
                m_Grid.cellWidth = m_GridWidth[(nMaxCount - 6) + 4];
                nSpriteWidth = m_SpriteWidth[nMaxCount - 6];
                break;
        }

        for (int i = 0; i < m_arrBubbleSprite.Length; i++)
        {
            if (i < nMaxCount)
            {
                m_arrBubbleSprite[i].width = nSpriteWidth;
                m_arrBubbleSprite[i].gameObject.SetActive(true);
            }
            else
            {
                m_arrBubbleSprite[i].gameObject.SetActive(false);
            }
        }

        m_Grid.Reposition();
    }
    #endregion method
}
