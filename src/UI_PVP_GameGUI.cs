/*
 * Drives the arena PVP in-game HUD on top of UI_Boss_Base. _Refresh reads the defending
 * character's template to set the icons, picks a skill gauge sprite by element, caches skill
 * instance 1 with its cooldown, and fills both nicknames. Once the stage start animation has
 * finished, Update counts down the remaining time from PlayStageInfo's start tick and limit. It
 * shows that time as m:ss, turns the label into a looping white-to-red tween in the last 10% and
 * fills the gauge from the cached cooldown. _Refresh must run first for the gauge to update,
 * because Update depends on the skill fields it sets.
 */
using UnityEngine;

/// <summary>
/// 아레나GUI를 이곳에
/// </summary>
/// 

public class UI_PVP_GameGUI : UI_Boss_Base
{
    [Header("Arena_PVP_Ingame GUI")]
    [SerializeField]
    private UISprite TowerIcon;        //캐릭터 아이콘
    [SerializeField]
    private UISprite TowerPropertyIcon;        //캐릭터 성격 아이콘
    [SerializeField]
    private UISprite TowerSkillGage;        //방어 타워 스킬 게이지
    [SerializeField]
    private UILabel PVP_TimeLabel;      //타이머 라벨
    [SerializeField]
    private UILabel m_SelfNickName;     // 본인 닉네임
    [SerializeField]
    private UILabel m_EnemyNickName;    // 상대 닉네임

    /// <summary>
    /// Keeps the color tween from being set up again each frame once the warning threshold is
    /// reached.
    /// </summary>
    private bool m_bRunTimeTineAnimation = false;       //타이머 애니메이션이 실행되었는지 확인

    private SkillInstance DefenceTowerSkillInstance = null;     //방어 타워(캐릭터) 스킬 인스턴스
    /// <summary>
    /// Full cooldown cached in _Refresh; Update divides by it to get the gauge fill.
    /// </summary>
    private float m_fSkillCoolTime = 0f;        //쿨타임 저장

    protected override void _Refresh()
    {
        base._Refresh();

        if (BaseManager<UIManager>.Instance.GAME_GUI != null)
        {
            // Turns off the shared GAME_GUI timer, since this HUD draws its own PVP_TimeLabel.
            BaseManager<UIManager>.Instance.GAME_GUI.SetOffTimeLabel();
        }

        // 방어타워 정보 / 방어 타워 스킬 게이지
        if (m_Gamecharacter != null)
        {
            CharacterTemplateData CharacterData = m_Gamecharacter.CHAR_INSTANCE_DATA.CharacterTemplate;
            eCharacterProperty   PropertyType    = (eCharacterProperty)(CharacterData.GetInteger(eCharacterTemplateDataType.PROPERTY));
            eCharacterSoldier    SoldierType     = (eCharacterSoldier)(CharacterData.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER));

            CharacterPropertyInfo property  = BaseManager<CharacterManager>.Instance.GetPropertyInfo(PropertyType.ToString());
            CharacterSoldierInfo soldier    = BaseManager<CharacterManager>.Instance.GetSoldierInfo(SoldierType.ToString());

            // This return also skips the gauge, the skill caching and both nickname labels below.
            if (property == null || soldier == null) return;

            string propertyIconSprite = property.GetString(eCharacterPropertyInfo.ICON_2);      //캐릭터의 성질
            string soldierIconSprite = soldier.GetString(eCharacterSoldierInfo.ICON_1);         //캐릭터의 클래스 or 동물 or 곤충

            // The property icon sprite name is the soldier icon string followed by the property
            // icon string.
            string combineString = StringUtils.Append(soldierIconSprite, propertyIconSprite);
            if (TowerPropertyIcon != null)
                TowerPropertyIcon.spriteName = combineString;

            string characterIconSprite = string.Empty;
            // Ranks below 4 use the ICON entry; rank 4 and above use ICON2.
            if (m_Gamecharacter.CHAR_INSTANCE_DATA.Rank < 4)
            {
                characterIconSprite = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CharacterData, eCharacterInfoDataType.ICON);
            }
            else
            {
                characterIconSprite = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CharacterData, eCharacterInfoDataType.ICON2);
            }

            if (TowerIcon != null)
                TowerIcon.spriteName = characterIconSprite;

            //아레나 방어타워 스킬게이지
            if (TowerSkillGage != null)
            {
                string towerSkillGageSprite = string.Empty;
                // For NONE or any unlisted property the string stays empty, so the gauge keeps its
                // current sprite but its fill is still reset to 0.
                switch (PropertyType)
                {
                    case eCharacterProperty.E_CHARACTER_PROPERTY_NONE:
                        break;
                    case eCharacterProperty.E_CHARACTER_PROPERTY_FIRE:
                        towerSkillGageSprite = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_TOWER_FIRE_GAGE;
                        break;
                    case eCharacterProperty.E_CHARACTER_PROPERTY_WATER:
                        towerSkillGageSprite = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_TOWER_WATER_GAGE;
                        break;
                    case eCharacterProperty.E_CHARACTER_PROPERTY_NATURE:
                        towerSkillGageSprite = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_TOWER_NATURE_GAGE;
                        break;
                }
                
                if (!string.IsNullOrEmpty(towerSkillGageSprite))
                    TowerSkillGage.spriteName = towerSkillGageSprite;

                TowerSkillGage.fillAmount = 0;
            }

            //방어 타워 스킬
            DefenceTowerSkillInstance = m_Gamecharacter.GetSkillInstance(1);
            if (DefenceTowerSkillInstance != null)
            {
                m_fSkillCoolTime = DefenceTowerSkillInstance.GetCooltime();
            }
        }

        // Self Nick
        string viewNick = BaseManager<UserManager>.Instance.GetSelf().User_Instance.VIEW_NICKNAME;
        if (!string.IsNullOrEmpty(viewNick) && m_SelfNickName != null)
        {
            m_SelfNickName.text = viewNick;
        }

        // Enemy Nick
        string enemyNick = BaseManager<UserManager>.Instance.GetSelf().Arena_Instance.GetBattleTargetViewNickName();
        if (!string.IsNullOrEmpty(enemyNick) && m_EnemyNickName != null)
        {
            m_EnemyNickName.text = enemyNick;
        }
    }

    protected override void Update()
    {
        base.Update();

        if (!BaseManager<UserManager>.Instance.PlayStageInfo.m_bCompleteStartAnimation)
        {
            return;
        }

        long lBeforeClearTick = BaseManager<UserManager>.Instance.PlayStageInfo.lStartTime;
        bool IsChangeTimeColor = false;
        int iMinutes = 0;
        int iSeconds = 0;
        float limitTime = BaseManager<UserManager>.Instance.PlayStageInfo.fLimitTime;
        // Casting to long drops fractional seconds: a limit of 90.7 counts as 90 s, or 900,000,000
        // ticks at 10,000,000 per second.
        long limutTimeTick = lBeforeClearTick + ((long)limitTime * System.TimeSpan.TicksPerSecond);
        // Compares against local DateTime.Now ticks, so lStartTime must be recorded on the same
        // clock.
        long lRestTick = limutTimeTick - System.DateTime.Now.Ticks;

        if (lRestTick < 0)
            lRestTick = 0;

        // TimeSpan.Minutes is only the minutes part, so hours drop out: 3725 s remaining (1 h 2 m
        // 5 s) shows as "2:05".
        iMinutes = System.TimeSpan.FromTicks(lRestTick).Minutes;
        iSeconds = System.TimeSpan.FromTicks(lRestTick).Seconds;

        // The warning starts at 10% of the limit: with 180 s, it turns on when 18 s or less
        // remain, including at 0.
        if ((limitTime * 0.1f) * System.TimeSpan.TicksPerSecond >= lRestTick)
        {
            IsChangeTimeColor = true;
        }
        string _str = string.Format("{0:0}:{1:00}", iMinutes, iSeconds);

        //타이머 라벨 갱신
        PVP_TimeLabel.text = _str;
        if (IsChangeTimeColor && !m_bRunTimeTineAnimation)
        {
            // AddMissingComponent reuses an existing TweenColor on the label, and the flag makes
            // these settings apply only once.
            TweenColor tc = NGUITools.AddMissingComponent<TweenColor>(PVP_TimeLabel.gameObject);
            if (tc != null)
            {
                tc.from = new Color(1, 1, 1, 1);
                tc.to = new Color(1, 0, 0, 1);
                tc.style = TweenAlpha.Style.Loop;
                tc.duration = 0.6f;
                m_bRunTimeTineAnimation = true;
            }
        }

        //스킬 쿨타임 처리
        if (DefenceTowerSkillInstance != null)
        {
            float restSkillCoolTime = DefenceTowerSkillInstance.GetRestCooltime();
            float skillGageCurValue = 0f;

            // A zero cooldown would divide by zero, so the gauge is held empty instead.
            if (m_fSkillCoolTime == 0)
            {
                skillGageCurValue = 0;
            }
            else
            {
                // Fill is the elapsed share of the cooldown: cooldown 10 s with 4 s left gives (10
                // − 4) / 10 = 0.6.
                skillGageCurValue = (m_fSkillCoolTime - restSkillCoolTime) / m_fSkillCoolTime;
            }

            if (TowerSkillGage != null)
                TowerSkillGage.fillAmount = skillGageCurValue;
        }

    }

    public void OnClickArenaTouchArea()
    {
        // The tooltip key comes from SpriteNameInfo and is then looked up in StringTable for the
        // displayed text.
        string str = BaseManager<ArenaTemplateManager>.Instance.SpriteNameInfo.ARENA_AUTO_PLAY_TOOLTIP;
        BaseManager<UIManager>.Instance.ShowVolatilePopup(BaseManager<StringTable>.Instance.GetString(str), null);
   }
}
