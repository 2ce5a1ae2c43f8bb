/*
 * Drives an in-game debug panel that toggles cheat options and shows live readouts for a main
 * character, up to three master characters, a shared Havana gauge and a world boss. Each button
 * handler flips a boolean with XOR and shows or hides the matching UI objects. Update then
 * redraws, every frame, only the readouts whose flag is on. Per-character readouts live in the
 * nested CharacterStat, which builds stat, damage, passive, buff and crowd-state text from factor
 * tables and skill stats. Havana gauge contributions arrive through SetHavanaGageLabel, are
 * matched to a CharacterStat by GetCharacter, queued, and written alternately into two label
 * slots.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public  class IngameCheat_EventHandler : CacheObject
{
    /// <summary>
    /// One serialized panel per tracked character. It holds the panel's UI references, the
    /// GameCharacter it controls, text buffers rebuilt by RefreshLabel, and a queue of Havana gauge
    /// entries consumed by SetHavanaFactorLabel.
    /// </summary>
    [System.Serializable]
    public class CharacterStat
    {
        public GameObject   selfObject;
        public GameObject   OffButton;
        public UILabel      CharacterName;
        public UILabel      StatLabel;
        public UILabel      DamageLabel;
        public UILabel      PassiveLabel;
        public UILabel      BuffLabel;
        public UILabel      CrowdStateLabel;
        public GameObject   AutoAttackButton;
        /// <summary>
        /// SetAutoAttack and SkillCoolTimeInit act on this character, and GetCharacter compares
        /// attackers against it. RefreshLabel instead takes its character as an argument.
        /// </summary>
        public GameCharacter gamecharacter;

        /// <summary>
        /// Text buffers for the labels. RefreshLabel replaces strDamage whole and appends to the
        /// others within one call.
        /// </summary>
        string strStat = string.Empty;
        string strDamage = string.Empty;
        string strPassive = string.Empty;
        string strBuff = string.Empty;
        string strCrowd = string.Empty;


        /// <summary>
        /// Blanks every label and the damage buffer, then shows OffButton. The other buffers need
        /// no reset here because RefreshLabel empties them itself.
        /// </summary>
        public void Init()
        {
            if( StatLabel != null )
                StatLabel.text = string.Empty;
            if (PassiveLabel != null)
                PassiveLabel.text = string.Empty;
            if( BuffLabel != null )
                BuffLabel.text = string.Empty;
            if (CrowdStateLabel != null)
                CrowdStateLabel.text = string.Empty;
            if (DamageLabel != null)
                DamageLabel.text = string.Empty;
            strDamage = string.Empty;

            if (OffButton != null)
                OffButton.SetActive(true);
        }

        /// <summary>
        /// Rebuilds all readouts for the given character; a null character leaves the labels
        /// untouched. Stat and damage text come from the factor table and the character's counters,
        /// while passive, buff and crowd text come from skill stats sorted entry by entry.
        /// </summary>
        public void RefreshLabel(GameCharacter _character)
        {
            if (_character == null)
                return;

            if(CharacterName != null)
            {
                // The name label shows the string-table entry keyed by the template's NAME info,
                // not the raw info value.
                string CharName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(_character.CHAR_INSTANCE_DATA.CharacterTemplate, eCharacterInfoDataType.NAME);
                this.CharacterName.text = BaseManager<StringTable>.Instance.GetString( CharName );
            }

            // The stat, buff, passive and crowd buffers are rebuilt from empty each call, so their text
            // never piles up between frames.
            strStat = string.Empty;
            strBuff = string.Empty;
            strPassive = string.Empty;
            strCrowd = string.Empty;

            // Without a factor table the stat label keeps its last text, because the assignment to
            // it sits inside this block.
            CharacterFactorTable factorTable = _character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE) as CharacterFactorTable;
            if (factorTable != null)
            {
                float fAttack = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, factorTable);
                // Truncation followed by the "#,##0" format drops the fraction and adds group
                // separators, so 12345.9 becomes 12345 and prints as 12,345.
                fAttack = (float)Math.Truncate((double)fAttack);
                strStat = StringUtils.Append(strStat, BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_MENU_ATTACK)), " : ", fAttack.ToString("#,##0"), "\\n");

                float fDef = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, factorTable);
                fDef = (float)Math.Truncate((double)fDef);
                strStat = StringUtils.Append(strStat, BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_MENU_DEFENCE)), " : ", fDef.ToString("#,##0"), "\\n");

                float fHPMax = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP_VIEW, factorTable);
                fHPMax = (float)Math.Truncate((double)fHPMax);
                // Current HP is not truncated, so "#,##0" rounds it instead: 99.6 prints as 100.
                float fCurHP = factorTable.GetValue(eGrowStatusType.CURRENT_HP);
                // The HP line reads max first, then current, followed by three coloured counters
                // from the character: heal with a plus sign, then normal and critical damage with
                // minus signs. The colours use NGUI markup with RRGGBBAA hex values.
                strStat = StringUtils.Append(strStat, BaseManager<StringTable>.Instance.GetString(BaseManager<GameSetting>.Instance.GetDetailMenuData(eDetailSettingData.DETAIL_MENU_HP)), " : ", fHPMax.ToString("#,##0"), " / ", fCurHP.ToString("#,##0"),
                                                       "[c][00FF37FF]+", _character.HealValue.ToString(), " (H)[/c] ",
                    "[c][FF0000FF]-", _character.DamageValue.ToString(), " (N)[/c] ",
                    "[c][FF9A1AFF]-", _character.CriticalValue.ToString(), " (C)[/c]", "\\n");

                if (StatLabel != null)
                    StatLabel.text = strStat;
            }

            if(DamageLabel != null)
            {
                // Damage text is built without the old buffer and shows the character's
                // AttackDamageValue and AttackCriticalValue.
                strDamage = StringUtils.Append("[c][FF0000FF]", _character.AttackDamageValue.ToString(), " (N)[/c] ",
                    "[c][FF9A1AFF]", _character.AttackCriticalValue.ToString(), " (C)[/c]");

                DamageLabel.text = strDamage;
            }

            // Main skill stats split into three kinds, tested in this order: a RestTime of exactly
            // -1 marks a passive, otherwise a non-zero CROWD_STATE marks a crowd state, and
            // anything else counts as a buff. Sub-skill stats further down are all written as
            // passives.
            List<SkillStat> _skillStat = BaseManager<SkillManager>.Instance.GetSkillStat(_character);
            List<SkillStat> _subskillStat = BaseManager<SkillManager>.Instance.GetSubSkillStat(_character);
            if (_skillStat != null)
            {
                for(int i = 0; i < _skillStat.Count; i++)
                {
                    if (_skillStat[i] == null)
                        continue;

                    string Per_Symbol = string.Empty;
                    // Passive
                    if (_skillStat[i].RestTime == -1.0f)
                    {
                        GrowTemplateData Data = _skillStat[i].StatData;
                        foreach(var data in Data.VALUES)
                        {
                            string StatusType = BaseManager<StringTable>.Instance.GetString(StringUtils.Append("STRING_", data.statusType.ToString("F")));
                            // A "%" is added when the status type's enum name contains PER. Each
                            // value prints with two decimals, so a per-type value of 12.5 shows as
                            // 12.50%.
                            if(data.statusType.ToString("F").Contains("PER"))
                            {
                                Per_Symbol = "%";
                            }
                            else
                            {
                                Per_Symbol = string.Empty;
                            }
                            strPassive = StringUtils.Append(strPassive, StatusType, " : ", data.fValue.ToString("F2"), Per_Symbol, "\\n");
                        }
                    }
                    // Crowd State
                    else if(_skillStat[i].CROWD_STATE != 0)
                    {

                        string statestring = string.Empty;
                        // A CROWD_STATE below 100 is read as an eHavanaObjectState. A value of 100
                        // or above is cast to eCharacterState and shifted down by 100 before its
                        // name is taken, so 103 uses the name of the eCharacterState whose value
                        // is 3. Either name becomes a STRING_ key for the string table.
                        if (_skillStat[i].CROWD_STATE < 100)
                        {
                            eHavanaObjectState state = (eHavanaObjectState)_skillStat[i].CROWD_STATE;
                            statestring = BaseManager<StringTable>.Instance.GetString(StringUtils.Append("STRING_", state.ToString("F")));
                        }
                        else
                        {
                            eCharacterState state = (eCharacterState)_skillStat[i].CROWD_STATE;
                            statestring = BaseManager<StringTable>.Instance.GetString(StringUtils.Append("STRING_", (state - 100).ToString("F")));
                        }

                        // Crowd RestTime uses default float formatting here, unlike the
                        // two-decimal format in the world boss readout.
                        strCrowd = StringUtils.Append(strCrowd, statestring, " RestTime : ", _skillStat[i].RestTime.ToString(), "\\n");
                    }
                    // Buff
                    else
                    {
                        GrowTemplateData Data = _skillStat[i].StatData;
                        foreach (var data in Data.VALUES)
                        {
                            string StatusType = BaseManager<StringTable>.Instance.GetString(StringUtils.Append("STRING_", data.statusType.ToString("F")));
                            if (data.statusType.ToString("F").Contains("PER"))
                            {
                                Per_Symbol = "%";
                            }
                            else
                            {
                                Per_Symbol = string.Empty;
                            }
                            strBuff = StringUtils.Append(strBuff, StatusType, " : ", data.fValue.ToString("F2"), Per_Symbol, "\\n");
                        }
                    }
                }
            }

            // Sub-skill entries skip the RestTime and CROWD_STATE tests. They are appended to the
            // same passive buffer, after the main skills' passives.
            if(_subskillStat != null)
            {
                for( int i =0; i<_subskillStat.Count; i++)
                {
                    if (_subskillStat[i] == null)
                        continue;

                    string Per_Symbol = string.Empty;
                    // Passive
                    GrowTemplateData Data = _subskillStat[i].StatData;
                    foreach (var data in Data.VALUES)
                    {
                        string StatusType = BaseManager<StringTable>.Instance.GetString(StringUtils.Append("STRING_", data.statusType.ToString("F")));
                        if (data.statusType.ToString("F").Contains("PER"))
                        {
                            Per_Symbol = "%";
                        }
                        else
                        {
                            Per_Symbol = string.Empty;
                        }
                        strPassive = StringUtils.Append(strPassive, StatusType, " : ", data.fValue.ToString("F2"), Per_Symbol, "\\n");
                    }
                }
            }


            // Labels are written only after both lists are processed, so each frame shows the full
            // combined text.
            if (PassiveLabel != null)
                PassiveLabel.text = strPassive;
            if (BuffLabel != null)
                BuffLabel.text = strBuff;
            if (CrowdStateLabel != null)
                CrowdStateLabel.text = strCrowd;
        }

        /// <summary>
        /// Stores the flag on the bound character and hides AutoAttackButton while auto attack is
        /// on. With no bound character nothing changes, not even the button.
        /// </summary>
        public void SetAutoAttack(bool bAutoAttack)
        {
            if (gamecharacter == null)
                return;

            gamecharacter.InGameCheatAutoAttack = bAutoAttack;

            if (AutoAttackButton != null)
                AutoAttackButton.SetActive(!bAutoAttack);
        }

        /// <summary>
        /// Request reused by every cooldown cheat on this panel; SkillCoolTimeInit overwrites all
        /// eight members before passing it on.
        /// </summary>
        SkillManager.stSkillCoolTimeInfo m_cooltimeinfo;
        public void SkillCoolTimeInit()
        {
            if (gamecharacter == null)
                return;

            // All four skill groups get type 2 and value 100 before SkillCoolTime_Decrease
            // receives the request. The call is skipped when no character is bound.
            m_cooltimeinfo.nMainActiveType = 2;
            m_cooltimeinfo.nMainHavanaActiveType = 2;
            m_cooltimeinfo.nMasterActiveType = 2;
            m_cooltimeinfo.nMasterSocialActiveType = 2;
            m_cooltimeinfo.fMainActiveCoolTimeValue = 100;
            m_cooltimeinfo.fHavanaCoolTimeValue = 100;
            m_cooltimeinfo.fMasterActiveCoolTimeValue = 100;
            m_cooltimeinfo.fMasterSocialCoolTimeValue = 100;
            gamecharacter.SkillCoolTime_Decrease(m_cooltimeinfo);
        }

        /// <summary>
        /// Pending gauge entries for this character. SetHavanaGageLabel enqueues one and
        /// immediately has SetHavanaFactorLabel consume it, and OnDestroy clears the queue.
        /// </summary>
        public Queue<sthavanaFactor> havanaFactorQueue = new Queue<sthavanaFactor>();

        public UILabel HavanaFactorName;

        /// <summary>
        /// Each of these slot lists must hold exactly two labels for SetHavanaFactorLabel to write
        /// into it.
        /// </summary>
        public List<UILabel> listHavanaFactor_NoramlLabel;

        public List<UILabel> listHavanaFactor_SocialSkillLabel;
    
        public List<UILabel> listHavanaFactor_SkillLabel;

        /// <summary>
        /// Per-group slot selectors: false writes the next entry into slot 0 and true into slot 1,
        /// and each write flips the selector.
        /// </summary>
        bool bnormal = false, bActive = false, bSocial = false;

        /// <summary>
        /// Shows the bound character's localized name, or blanks the name when none is bound, and
        /// empties every slot label, skipping null entries. Slot selectors and the queue are left
        /// as they are, so the next entry may still go into slot 1.
        /// </summary>
        public void InitHavanaFactorview() {

            if (gamecharacter != null)
            {
                string CharName = BaseManager<CharacterManager>.Instance.GetCharacterInfo(gamecharacter.CHAR_INSTANCE_DATA.CharacterTemplate, eCharacterInfoDataType.NAME);

                if(HavanaFactorName != null)
                 HavanaFactorName.text = BaseManager<StringTable>.Instance.GetString(CharName); 
            }
            else
            {
                if(HavanaFactorName != null)
                HavanaFactorName.text = string.Empty;
            }



            if (listHavanaFactor_NoramlLabel != null) {
                for (int i = 0; i < listHavanaFactor_NoramlLabel.Count; i++) {
                    if (listHavanaFactor_NoramlLabel[i] == null)
                        continue;
                    listHavanaFactor_NoramlLabel[i].text = string.Empty;
                }
            }
            if (listHavanaFactor_SocialSkillLabel != null) { 
            for (int i = 0; i < listHavanaFactor_SocialSkillLabel.Count; i++) {
                if (listHavanaFactor_SocialSkillLabel[i] == null)
                    continue;
                    listHavanaFactor_SocialSkillLabel[i].text = string.Empty;
                }
            }
            if (listHavanaFactor_SkillLabel != null) { 
            for (int i = 0; i < listHavanaFactor_SkillLabel.Count; i++) {
                if (listHavanaFactor_SkillLabel[i] == null)
                    continue;
                    listHavanaFactor_SkillLabel[i].text = string.Empty;
                }
            }
        }

        /// <summary>
        /// Consumes one queued entry per call. It peeks at the head, writes its label into the slot
        /// chosen by its attack-type group, flips that group's selector, then dequeues. An empty
        /// queue does nothing.
        /// </summary>
        public void SetHavanaFactorLabel()
        {
            bool Bool = true;

            if (havanaFactorQueue.Count != 0) {
                switch (havanaFactorQueue.Peek().attack_type)
                {
                    case eFactorHavana_AttackType.HERO_NORMAL:
                case eFactorHavana_AttackType.MASTER_NORMAL:
                    // With a slot count other than two, the switch breaks early. The entry is
                    // still dequeued below, so it is dropped without being shown and the selector
                    // does not flip.
                    if (listHavanaFactor_NoramlLabel.Count != 2)
                        break;
                    if (!bnormal)
                    {
                        listHavanaFactor_NoramlLabel[0].text = havanaFactorQueue.Peek().label;
                    }
                    else
                    {
                        listHavanaFactor_NoramlLabel[1].text = havanaFactorQueue.Peek().label;   
                    }

                    // XOR with true flips the selector, so consecutive normal entries go to slots
                    // 0, 1, 0, 1 and the two slots hold the two most recent entries.
                    bnormal ^= Bool;
                    break;
                case eFactorHavana_AttackType.MASTER_SOCIAL:
                    if (listHavanaFactor_SocialSkillLabel.Count != 2)
                        break;
                    if(! bSocial)
                    { 
                    listHavanaFactor_SocialSkillLabel[0].text = havanaFactorQueue.Peek().label;
                    }
                    else
                    {
                        listHavanaFactor_SocialSkillLabel[1].text = havanaFactorQueue.Peek().label;
                    }
                    bSocial ^= Bool;
                    break;
                case eFactorHavana_AttackType.HERO_ACTIVE:
                case eFactorHavana_AttackType.MASTER_ACTIVE:
                    if (listHavanaFactor_SkillLabel.Count != 2)
                        break;
                    if (!bActive)
                    {
                        listHavanaFactor_SkillLabel[0].text = havanaFactorQueue.Peek().label;

                    }
                    else
                    {
                        listHavanaFactor_SkillLabel[1].text = havanaFactorQueue.Peek().label;
                    }
                    bActive ^= Bool;
                    break;

            }
            // Dequeue runs for every attack type, including ones no case matches, so such entries
            // are discarded.
            havanaFactorQueue.Dequeue();
            }


        }
    }

    /// <summary>
    /// Cheat buttons that ClickCheatButton shows and hides together; null entries are skipped.
    /// </summary>
    [SerializeField]
    List<GameObject> m_CheatButtonObject = null;
    /// <summary>
    /// Panels for the main character and three masters. Update and GetCharacter pair the master
    /// panels with master array indices 0, 1 and 2.
    /// </summary>
    [SerializeField]
    CharacterStat m_MaincharacterStat;
    [SerializeField]
    CharacterStat m_Mastercharacter1_Stat;
    [SerializeField]
    CharacterStat m_Mastercharacter2_Stat;
    [SerializeField]
    CharacterStat m_Mastercharacter3_Stat;
    [SerializeField]
    private GameObject m_OffAttackAutoButton = null;
    [SerializeField]
    private GameObject m_OffGoblinButton = null;
    [SerializeField]
    private GameObject m_OffHavanaGageFactorViewButton = null;
    [SerializeField]
    private GameObject m_HavanaGageFactorView = null;
    [SerializeField]
    private UILabel HavanaGageLabel = null;
    [SerializeField]
    private GameObject m_WorldBossStateView = null;
    [SerializeField]
    private UILabel m_WorldBossStateLabel = null;


    /// <summary>
    /// Whether the cheat buttons are shown. It starts false, matching a closed panel.
    /// </summary>
    bool m_bCheatOn = false;

    GameCharacter m_Maincharacter = null;
    /// <summary>
    /// Characters whose panels Update refreshes. The master array is indexed 0 to 2 against the
    /// three master panels.
    /// </summary>
    GameCharacter[] m_arrMasterCharacter = null;

    /// <summary>
    /// Static, so these toggles can be read without a reference to this panel. Awake resets both to
    /// false for each new instance.
    /// </summary>
    public static bool AutoAttackMode = false;
    public static bool GoldGoblinOn = false;

    /// <summary>
    /// Running sequence number shown in brackets in each Havana gauge entry, starting at 1.
    /// </summary>
    int nAttackNumber = 1;
    bool m_bHavanaGageFactorViewOn = false;

    GameCharacter m_WorldBossCharacter = null;

    bool m_bMainState = false;
    bool m_bMasterState_1 = false;
    bool m_bMasterState_2 = false;
    bool m_bMasterState_3 = false;
    bool m_bWorldBossOn = false;

    /// <summary>
    /// Static auto-attack toggles, one per panel. Unlike AutoAttackMode, Awake does not reset them.
    /// </summary>
    public static bool bMainAttackAuto = false;
    public static bool bMaster1AttackAuto = false;
    public static bool bMaster2AttackAuto = false;
    public static bool bMaster3AttackAuto = false;



    /// <summary>
    /// Resets the static flags and hides this object so the panel starts closed.
    /// </summary>
    void Awake()
    {
        AutoAttackMode = false;
        GoldGoblinOn = false;
        SelfObject.SetActive(false);
    }

    void Start()
    {
        SelfObject.SetActive(false);
    }
    /// <summary>
    /// Flips m_bCheatOn and sets every non-null cheat button to the new state. Without a button
    /// list the flag stays unchanged.
    /// </summary>
    public void ClickCheatButton()
    {
        bool Bool = false;

        bool tempBool = true;

        if (null == m_CheatButtonObject)
        {
            return;
        }

        Bool = m_bCheatOn;
        Bool ^= tempBool;

        m_bCheatOn = Bool;

        for (int i = 0; i < m_CheatButtonObject.Count; i++)
        {
            if (null == m_CheatButtonObject[i])
            {
                continue;
            }
            m_CheatButtonObject[i].SetActive(m_bCheatOn);
        }
    }

    /// <summary>
    /// Sends an E_THROW_EVENT_TYPE_SET_HP throw event carrying 0 in Temp_Int1 to the main
    /// character's parent object. Does nothing without a main character.
    /// </summary>
    public void OnClickMainDie()
    {
        if (m_Maincharacter == null)
            return;

        stGetCustomData Data = new stGetCustomData();
        Data.Temp_Int1 = 0;
        BaseObject.ThrowObject(m_Maincharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, Data);
    }

    /// <summary>
    /// Sends the same request for master index 0. The length check keeps the index in range before
    /// the element is read.
    /// </summary>
    public void OnClickMaster1Die()
    {
        if (m_arrMasterCharacter.Length <= 0 || m_arrMasterCharacter[0] == null)
            return;

        stGetCustomData Data = new stGetCustomData();
        Data.Temp_Int1 = 0;
        BaseObject.ThrowObject(m_arrMasterCharacter[0].Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, Data);
    }

    public void OnClickMaster2Die()
    {
        if (m_arrMasterCharacter.Length <= 1 || m_arrMasterCharacter[1] == null)
            return;

        stGetCustomData Data = new stGetCustomData();
        Data.Temp_Int1 = 0;
        BaseObject.ThrowObject(m_arrMasterCharacter[1].Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, Data);
    }

    public void OnClickMaster3Die()
    {
        if (m_arrMasterCharacter.Length <= 2 || m_arrMasterCharacter[2] == null)
            return;

        stGetCustomData Data = new stGetCustomData();
        Data.Temp_Int1 = 0;
        BaseObject.ThrowObject(m_arrMasterCharacter[2].Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, Data);
    }

    /// <summary>
    /// Flips the main panel's visibility. The same flag gates the per-frame refresh in Update, and
    /// OffButton follows the panel's state.
    /// </summary>
    public void OnClickMainState()
    {
        bool tempBool = true;
        bool bMain = m_bMainState;

        if (m_Maincharacter == null || m_MaincharacterStat == null)
            return;

        bMain ^= tempBool;
        m_bMainState = bMain;

        if(m_MaincharacterStat.selfObject != null)
        {
            m_MaincharacterStat.selfObject.SetActive(bMain);
        }

        if(m_MaincharacterStat.OffButton != null)
        {
            m_MaincharacterStat.OffButton.SetActive(bMain);
        }
    }

    /// <summary>
    /// Same toggle for master panel 1. It returns unless the master array has more than three
    /// entries and both index 0 and the panel are set.
    /// </summary>
    public void OnClickMaster1State()
    {
        bool tempBool = true;
        bool bMaster1State = m_bMasterState_1;
        if (m_arrMasterCharacter.Length <= 3 || m_arrMasterCharacter[0] == null || m_Mastercharacter1_Stat == null)
            return;

        bMaster1State ^= tempBool;

        m_bMasterState_1 = bMaster1State;

        if (m_Mastercharacter1_Stat.selfObject != null)
        {
            m_Mastercharacter1_Stat.selfObject.SetActive(bMaster1State);
        }
        if(m_Mastercharacter1_Stat.OffButton != null)
        {
            m_Mastercharacter1_Stat.OffButton.SetActive(bMaster1State);
        }
    }

    /// <summary>
    /// Toggle for master panel 2, guarded by the same array-length test against index 1.
    /// </summary>
    public void OnClickMaster2State()
    {
        bool tempBool = true;
        bool bMaster2State = m_bMasterState_2;
        if (m_arrMasterCharacter.Length <= 3 || m_arrMasterCharacter[1] == null)
            return;

        bMaster2State ^= tempBool;

        m_bMasterState_2 = bMaster2State;

        if (m_Mastercharacter2_Stat.selfObject != null)
        {
            m_Mastercharacter2_Stat.selfObject.SetActive(bMaster2State);
        }

        if (m_Mastercharacter2_Stat.OffButton != null)
        {
            m_Mastercharacter2_Stat.OffButton.SetActive(bMaster2State);
        }
    }

    public void OnClickMaster3State()
    {
        bool tempBool = true;
        bool bMaster3State = m_bMasterState_3;
        if (m_arrMasterCharacter.Length <= 3 || m_arrMasterCharacter[2] == null)
            return;

        bMaster3State ^= tempBool;

        m_bMasterState_3 = bMaster3State;

        if (m_Mastercharacter3_Stat.selfObject != null)
        {
            m_Mastercharacter3_Stat.selfObject.SetActive(bMaster3State);
        }

        if (m_Mastercharacter3_Stat.OffButton != null)
        {
            m_Mastercharacter3_Stat.OffButton.SetActive(bMaster3State);
        }
    }





    /// <summary>
    /// Flips the static AutoAttackMode, then shows the off-button only while the mode is off.
    /// </summary>
    public void OnClickMonAutoAttackMode()
    {
        ClickMonAutoAttackMode();

        if(m_OffAttackAutoButton != null)
        {
            m_OffAttackAutoButton.SetActive(!AutoAttackMode);
        }
    }

    /// <summary>
    /// Static, so the mode can be flipped without a panel instance; XOR with true inverts the flag.
    /// </summary>
    public static void ClickMonAutoAttackMode()
    {
        bool Bool = false;

        bool tempBool = true;

        Bool = AutoAttackMode;

        Bool ^= tempBool;

        AutoAttackMode = Bool;
    }


    /// <summary>
    /// Flips GoldGoblinOn and shows the goblin off-button only while the flag is off.
    /// </summary>
    public void OnClickGoblinOn()
    {
        ClickClickGoblinOn();
        if (m_OffGoblinButton != null)
        {
            m_OffGoblinButton.SetActive(!GoldGoblinOn);
        }
    }

    static void ClickClickGoblinOn()
    {
        bool Bool = false;

        bool tempBool = true;

        Bool = GoldGoblinOn;

        Bool ^= tempBool;

        GoldGoblinOn = Bool;
    }


    /// <summary>
    /// Asks HaObjectManager for the world boss only while none is cached, so a boss that was found
    /// is reused on later clicks. The flag flips even if the lookup returns null, and in that case
    /// Update shows nothing.
    /// </summary>
    public void OnClickWorldBoss()
    {
        bool bTemp = true;

        if(m_WorldBossCharacter == null)
        {
            m_WorldBossCharacter = BaseManager<HaObjectManager>.Instance.GetWorldBossMonster() as GameCharacter;
        }

        m_bWorldBossOn ^= bTemp;
        
        // The world boss toggle drives the same off-button object as the goblin toggle, so
        // whichever handler runs last decides its state.
        if (m_OffGoblinButton != null)
        {
            m_OffGoblinButton.SetActive(!m_bWorldBossOn);
        }
        if (m_WorldBossStateView != null)
            m_WorldBossStateView.SetActive(m_bWorldBossOn);
    }

    /// <summary>
    /// Flips the static flag and passes it to the panel, which sets it on its bound character.
    /// Requires both the panel and the main character.
    /// </summary>
    public void OnClickMainAttackAuto()
    {
        bool tempBool = true;

        if (m_MaincharacterStat == null || m_Maincharacter == null)
            return;
    
        bMainAttackAuto ^= tempBool;
        m_MaincharacterStat.SetAutoAttack(bMainAttackAuto);
    }

    public void OnClickMaster1AttackAuto()
    {
        bool tempBool = true;

        if (m_arrMasterCharacter.Length <= 3 || m_arrMasterCharacter[0] == null || m_Mastercharacter1_Stat == null)
            return;

        bMaster1AttackAuto ^= tempBool;
        m_Mastercharacter1_Stat.SetAutoAttack(bMaster1AttackAuto);
    }

    public void OnClickMaster2AttackAuto()
    {
        bool tempBool = true;

        if (m_arrMasterCharacter.Length <= 3 || m_arrMasterCharacter[1] == null || m_Mastercharacter2_Stat == null)
            return;

        bMaster2AttackAuto ^= tempBool;
        m_Mastercharacter2_Stat.SetAutoAttack(bMaster2AttackAuto);
    }

    public void OnClickMaster3AttackAuto()
    {
        bool tempBool = true;

        if (m_arrMasterCharacter.Length <= 3 || m_arrMasterCharacter[2] == null || m_Mastercharacter3_Stat == null)
            return;

        bMaster3AttackAuto ^= tempBool;
        m_Mastercharacter3_Stat.SetAutoAttack(bMaster3AttackAuto);
    }

    /// <summary>
    /// Forwards to the panel's cooldown request; the panel itself skips the request when no
    /// character is bound.
    /// </summary>
    public void OnClickMainSkillCool()
    {
        if (m_MaincharacterStat == null)
            return;
        m_MaincharacterStat.SkillCoolTimeInit();
    }

    public void OnClickMaster1SkillCool()
    {
        if (m_Mastercharacter1_Stat == null)
            return;
        m_Mastercharacter1_Stat.SkillCoolTimeInit();
    }

    public void OnClickMaster2SkillCool()
    {
        if (m_Mastercharacter2_Stat == null)
            return;
        m_Mastercharacter2_Stat.SkillCoolTimeInit();
    }

    public void OnClickMaster3SkillCool()
    {
        if (m_Mastercharacter3_Stat == null)
            return;
        m_Mastercharacter3_Stat.SkillCoolTimeInit();
    }

    public void MonsterAllDie()
    {

    }

    public void SetHealAmount(GameCharacter _character, int _nHeal)
    {
    }

    public void SetDamageAmount(GameCharacter _character, int _nDamage, int _nCriticalDamage)
    {
    }

    /// <summary>
    /// Redraws each visible character panel, then the Havana gauge, then the world boss crowd
    /// states, every frame.
    /// </summary>
    void Update()
    {
        if (m_bMainState == true && m_MaincharacterStat != null && m_Maincharacter != null)
        {
            m_MaincharacterStat.RefreshLabel(m_Maincharacter);
        }

        if(m_bMasterState_1 == true && m_Mastercharacter1_Stat != null && m_arrMasterCharacter[0] != null)
        {
            m_Mastercharacter1_Stat.RefreshLabel(m_arrMasterCharacter[0]);
        }

        if (m_bMasterState_2 == true && m_Mastercharacter2_Stat != null && m_arrMasterCharacter[1] != null)
        {
            m_Mastercharacter2_Stat.RefreshLabel(m_arrMasterCharacter[1]);
        }

        if (m_bMasterState_3 == true && m_Mastercharacter3_Stat != null && m_arrMasterCharacter[2] != null)
        {
            m_Mastercharacter3_Stat.RefreshLabel(m_arrMasterCharacter[2]);
        }

        if(m_bHavanaGageFactorViewOn)
        {
           // This return leaves Update entirely. While the gauge view is on without a Havana
           // instance, the world boss readout below is not refreshed either.
           if (BaseManager<HavanaFactorManager>.Instance.HAVANA_INSTANCE == null)
                return;

            if (HavanaGageLabel != null)
            {
                // Elapsed time is the total cooldown minus the rest cooldown. With a total of 60
                // and a rest of 15, the label reads "45 / 60 75%".
                float coolTime = BaseManager<HavanaFactorManager>.Instance.HAVANA_INSTANCE.GetCooltime() - BaseManager<HavanaFactorManager>.Instance.HAVANA_INSTANCE.GetRestCooltime();
                float percent = coolTime / BaseManager<HavanaFactorManager>.Instance.HAVANA_INSTANCE.GetCooltime() * 100;

                HavanaGageLabel.text = string.Format("{0:F0} / {1:F0} {2:F0}%",
                    coolTime, BaseManager<HavanaFactorManager>.Instance.HAVANA_INSTANCE.GetCooltime(), percent);
            }
        }

        // Lists only entries with a non-zero CROWD_STATE, decoded with the same below-100 and
        // 100-plus split as RefreshLabel. RestTime prints with two decimals.
        if(m_bWorldBossOn && m_WorldBossCharacter != null)
        {
            List<SkillStat> _skillStat = BaseManager<SkillManager>.Instance.GetSkillStat(m_WorldBossCharacter);
            if (_skillStat != null)
            {
                string strText = string.Empty;
                for (int i = 0; i < _skillStat.Count; i++)
                {
                    if (_skillStat[i] == null)
                        continue;

                    if (_skillStat[i].CROWD_STATE == 0)
                        continue;

                    string statestring = string.Empty;
                    if (_skillStat[i].CROWD_STATE < 100)
                    {
                        eHavanaObjectState state = (eHavanaObjectState)_skillStat[i].CROWD_STATE;
                        statestring = BaseManager<StringTable>.Instance.GetString(StringUtils.Append("STRING_", state.ToString("F")));
                    }
                    else
                    {
                        eCharacterState state2 = (eCharacterState)_skillStat[i].CROWD_STATE;
                        statestring = BaseManager<StringTable>.Instance.GetString(StringUtils.Append("STRING_", (state2 - 100).ToString("F")));
                    }

                    strText = StringUtils.Append(strText, statestring, " RestTime : ", _skillStat[i].RestTime.ToString("F2"), "\\n");
                }

                // The label is written only when skill stats exist, so a null list leaves the
                // previous text in place.
                if(m_WorldBossStateLabel != null)
                {
                    m_WorldBossStateLabel.text = strText;
                }
            }
        }

    }

    /// <summary>
    /// Toggles the gauge view only when a Havana instance exists. The off-button is shown while the
    /// view is hidden.
    /// </summary>
    public void OnClickHavanaFactorView()
    {
        bool bTemp = true;

        if (BaseManager<HavanaFactorManager>.Instance.HAVANA_INSTANCE == null)
            return;

        m_bHavanaGageFactorViewOn ^= bTemp;

        if (m_OffHavanaGageFactorViewButton != null)
        {
            m_OffHavanaGageFactorViewButton.SetActive(!m_bHavanaGageFactorViewOn);
        }

        if (m_HavanaGageFactorView != null)
        {
            m_HavanaGageFactorView.SetActive(m_bHavanaGageFactorViewOn);
        }
    }

    /// <summary>
    /// Formats one gauge contribution and hands it to the attacker's panel. Nothing happens without
    /// a Havana instance, or while the view object is missing or destroyed, which Unity's
    /// object-to-bool conversion reports as false.
    /// </summary>
    public void SetHavanaGageLabel(GameCharacter Attacker, float fRatio, eFactorHavana_AttackType _attackType)
    {
        if (BaseManager<HavanaFactorManager>.Instance.HAVANA_INSTANCE == null)
            return;

        if (!m_HavanaGageFactorView)
            return;


        // The contribution is fRatio percent of the full cooldown. With a cooldown of 60 and
        // fRatio 5 this gives 3, shown as "+3.00  5.00(1)" for the first entry.
        float accumulateCooltime = BaseManager<HavanaFactorManager>.Instance.HAVANA_INSTANCE.GetCooltime() * fRatio / 100;
        string strLabel = string.Format("+{0:F2}  {1:F2}({2})", accumulateCooltime, fRatio, nAttackNumber);
        // The counter advances even when no panel matches the attacker, which leaves a gap in the
        // numbers shown.
        nAttackNumber++;
        CharacterStat Character = GetCharacter(Attacker);

        if (Character != null)
        {
            sthavanaFactor havanaFactor = new sthavanaFactor();

            havanaFactor.attack_type = _attackType;

            havanaFactor.label = strLabel;

            Character.havanaFactorQueue.Enqueue(havanaFactor);
            Character.SetHavanaFactorLabel();

        }

    }

    /// <summary>
    /// Any character of the main category maps to the main panel, whatever that panel's bound
    /// character is. Masters are matched by reference against each panel's bound character, and an
    /// unmatched attacker yields null.
    /// </summary>
    CharacterStat GetCharacter(GameCharacter _Character)
    {
        if (_Character.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN)
        {
            return m_MaincharacterStat;
        } else
        if (_Character == m_Mastercharacter1_Stat.gamecharacter)
        {
            return m_Mastercharacter1_Stat;
        }
        if (_Character == m_Mastercharacter2_Stat.gamecharacter)
        {
            return m_Mastercharacter2_Stat;
        }
        if (_Character == m_Mastercharacter3_Stat.gamecharacter)
        {
            return m_Mastercharacter3_Stat;
        }
        return null;
    }

    /// <summary>
    /// Empties each panel's pending gauge entries when this component is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (m_MaincharacterStat != null)
            m_MaincharacterStat.havanaFactorQueue.Clear();

        if(m_Mastercharacter1_Stat != null)
            m_Mastercharacter1_Stat.havanaFactorQueue.Clear();

        if (m_Mastercharacter2_Stat != null)
            m_Mastercharacter2_Stat.havanaFactorQueue.Clear();

        if (m_Mastercharacter3_Stat != null)
            m_Mastercharacter3_Stat.havanaFactorQueue.Clear();
    }

}
