/*
 * Shows a stage's monster lineup and the details of one featured monster. Refresh rebuilds the
 * grid from the stage template's boss, elite and normal ID and level lists. It then picks one
 * monster from those lists and fills the detail panel from character, property, soldier, grade,
 * formula and skill data. Both steps read m_StageTemplate from the base class and stop early when
 * it is null. Portrait textures load through coroutines, while names, stats and skill slots are
 * set in the same call.
 */
using System.Collections.Generic;
using UnityEngine;


public class UI_Stage_MonsterInfo_EventHandler:BaseStageMonsterInfo
{
    [SerializeField]
    private ScrollGridView m_MonsterListGrid = null;
    [SerializeField]
    private GameObject m_MonsterGridItem = null;

    [SerializeField]
    private UILabel m_BossNamaLabel = null;
    [SerializeField]
    private UISprite m_BossGradSprite = null;
    [SerializeField]
    private UILabel m_BossHPLabel = null;
    [SerializeField]
    private UILabel m_BossATKLabel = null;
    [SerializeField]
    private UILabel m_BossDEFLabel = null;
    [SerializeField]
    private UILabel m_TooltipLabel = null;
    [SerializeField]
    private UISprite m_BossPropertySprite = null;
    [SerializeField]
    private UITexture m_BossTexture = null;
    [SerializeField]
    private UITexture m_BossBackTexture = null;

    [SerializeField]
    private CharacterSkillInfo_Popup_EventHandler[] m_SkillInfo = null;

    protected override void Refresh()
    {
        // The base refresh runs first, and the monster list is rebuilt only if a stage template is
        // set afterwards.
        base.Refresh();
        if (m_StageTemplate == null)
        {
            return;
        }
        RefreshMonsterList();
    }

    void RefreshMonsterList()
    {
        if (m_StageTemplate == null)
        {
            return;
        }

        // The grid is emptied before rows are added, so repeated refreshes do not stack entries.
        m_MonsterListGrid.ClearData();

        // Each ID list pairs by index with the level list of the same tier, e.g. VIEW_BOSS_TID[0]
        // uses VIEW_BOSS_LV[0].
        List<int> _BossTidList = m_StageTemplate.VIEW_BOSS_TID;
        List<int> _EliteTidList = m_StageTemplate.VIEW_ELITE_TID;
        List<int> _NormalTidList = m_StageTemplate.VIEW_NORMAL_TID;

        List<int> _BossLV = m_StageTemplate.VIEW_BOSS_LV;
        List<int> _EliteLV = m_StageTemplate.VIEW_ELITE_LV;
        List<int> _NormalLV = m_StageTemplate.VIEW_NORMAL_LV;
        
        if (m_MonsterListGrid != null && m_MonsterGridItem != null)
        {
            // Boss rows are added first, then elite, then normal, all with the same 1.2f argument.
            _AddMonsterGridItem(_BossTidList, _BossLV, m_MonsterListGrid, m_MonsterGridItem, 1.2f);
            _AddMonsterGridItem(_EliteTidList, _EliteLV, m_MonsterListGrid, m_MonsterGridItem, 1.2f);
            _AddMonsterGridItem(_NormalTidList, _NormalLV, m_MonsterListGrid, m_MonsterGridItem, 1.2f);
        }
        // Defaults used when every tier is empty: TID 0 and level 1.
        int _MainBossTID = 0;
        int _MainBossLV = 1;
        // The featured monster is the first boss, else the first elite, else the first normal.
        // Example: bosses empty, elites [3001, 3002], elite levels [5] gives TID 3001 at level 5.
        // If that tier's level list is empty, the level stays 1.
        if(_BossTidList != null && _BossTidList.Count > 0)
        {
            _MainBossTID = _BossTidList[0];
            if(_BossLV != null && _BossLV.Count > 0)
            {
                _MainBossLV = _BossLV[0];
            }
        }
        else if(_EliteTidList != null && _EliteTidList.Count > 0)
        {
            _MainBossTID = _EliteTidList[0];
            if(_EliteLV != null && _EliteLV.Count > 0)
            {
                _MainBossLV = _EliteLV[0];
            }
        }
        else if(_NormalTidList != null && _NormalTidList.Count > 0)
        {
            _MainBossTID = _NormalTidList[0];
            if (_NormalLV != null && _NormalLV.Count > 0)
            {
                _MainBossLV = _NormalLV[0];
            }
        }
        RefreshMainBoss(_MainBossTID, _MainBossLV);
    }

    void RefreshMainBoss(int bossTID, int bossLevel)
    {
        if(bossTID == 0 && m_StageTemplate == null)
        {
            return;
        }

        string EpisodeName = m_StageTemplate.EPISODE_NAME;

        // Everything below depends on the template; if no template exists for the TID, the panel
        // is left unchanged.
        CharacterTemplateData CTD = BaseManager<CharacterManager>.Instance.GetTemplate(bossTID);
        if (CTD == null)
        {
            return;
        }

        eMonsterGradeSprieName MonsterGradeType = (eMonsterGradeSprieName)CTD.GetInteger(eCharacterTemplateDataType.TYPE_GRADE);
        eCharacterProperty PropertyType = (eCharacterProperty)CTD.GetInteger(eCharacterTemplateDataType.PROPERTY);
        eCharacterSoldier SoldierType = (eCharacterSoldier)CTD.GetInteger(eCharacterTemplateDataType.TYPE_SOLDIER);
        CharacterPropertyInfo CPI = BaseManager<CharacterManager>.Instance.GetPropertyInfo(PropertyType.ToString());
        CharacterSoldierInfo CSI = BaseManager<CharacterManager>.Instance.GetSoldierInfo(SoldierType.ToString());
        
        // Both property and soldier info are needed for the icon name, so the whole panel update
        // stops if either is missing.
        if ( CPI == null || CSI == null )
        {
            return;
        }

        string propertySite = CPI.GetString(eCharacterPropertyInfo.ICON_2);
        string SoldierIconSite = CSI.GetString(eCharacterSoldierInfo.ICON_1);

        // The property sprite name is built from the soldier icon string followed by the property
        // icon string.
        string PropertyIconName = StringUtils.Append(SoldierIconSite, propertySite);
        if (m_BossTexture != null)
        {
            string ImagePath = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CTD, eCharacterInfoDataType.CHAR_IMAGE);

            // The texture is loaded by a coroutine, so it may appear in a later frame than the
            // labels.
            StartCoroutine(LoadTexture(ImagePath, EpisodeName, m_BossTexture));
        }

        if (m_BossBackTexture != null)
        {
            // The background image is chosen by episode name, not by monster.
            string backImagePath = BaseManager<StageTemplateManager>.Instance.GetEpisodeMonsterBackImage(EpisodeName);

            StartCoroutine(LoadTexture(backImagePath, EpisodeName, m_BossBackTexture));
        }

        if (m_BossGradSprite != null)
        {
            MonsterGradeInfo gradeInfo = BaseManager<CharacterManager>.Instance.GetMonsterGradeInfo(MonsterGradeType.ToString());
            string gradeSpriteName = gradeInfo.GetPropertyString(eMonsterGradeInfoPropertyType.GRADE_IMAGE);
            m_BossGradSprite.spriteName = gradeSpriteName;
        }
        if (m_BossPropertySprite != null)
        {
            m_BossPropertySprite.spriteName = PropertyIconName;
        }

        if (m_BossNamaLabel != null)
        {
            string strBossInfo = BaseManager<CharacterManager>.Instance.GetCharacterInfo(CTD, eCharacterInfoDataType.NAME);
            string strBossName = BaseManager<StringTable>.Instance.GetString(strBossInfo);
            m_BossNamaLabel.text = strBossName;
        }

        // Growth factors are computed for the chosen level. If no table is returned, the HP, ATK
        // and DEF labels keep their previous text.
        CharacterFactorTable MonsterFactorTable = BaseManager<CharacterManager>.Instance.GetGrowFactor(CTD, bossLevel, 0, 1, null, null, 0, 0);
        if (MonsterFactorTable != null)
        {
            float BossHP = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, MonsterFactorTable);
            float BossAD = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.ATTACK_DAMAGE, MonsterFactorTable);
            float BossDefence = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, MonsterFactorTable);
            if (m_BossHPLabel != null)
            {
                // "F0" rounds to a whole number, e.g. 1234.6 shows as "1235".
                m_BossHPLabel.text = BossHP.ToString("F0");
            }
            if (m_BossATKLabel != null)
            {
                m_BossATKLabel.text = BossAD.ToString("F0");
            }
            if (m_BossDEFLabel != null)
            {
                m_BossDEFLabel.text = BossDefence.ToString("F0");
            }
        }


        if(m_SkillInfo != null)
        {
            // Every slot is hidden first, so slots left over from a monster with more skills do
            // not stay visible.
            for (int i = 0; i < m_SkillInfo.Length; ++i)
            {
                m_SkillInfo[i].SelfObject.SetActive(false);
            }
        }
        
        string SkillID = CTD.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);
        CharacterSkillData CSD = BaseManager<CharacterManager>.Instance.GetCharacterSkillList(SkillID);
        if(CSD != null)
        {
            List<string> SkillIDList = CSD.GetListString(eCharacterSkillProperty.SKILL);
            for (int i = 0; i < SkillIDList.Count; ++i)
            {
                if (m_SkillInfo.Length <= i || m_SkillInfo[i] == null)
                {
                    continue;
                }

                int SID = 0;
                // A skill ID that is not numeric parses to 0.
                int.TryParse(SkillIDList[i], out SID);
                SkillDataSet SDS;
                // A slot receives data and Init only when its skill data set is found; otherwise
                // it stays hidden from the loop above.
                if (BaseManager<SkillManager>.Instance.TryGetSkillDataSet(SID, out SDS))
                {
                    m_SkillInfo[i].SkillDataNode = SDS;
                    m_SkillInfo[i].Init(false);
                }
            }
        }
    }
}
