/*
 * Decides whether a notification indicator is on for one category of user data: missions, guide
 * missions, skill points, masters, gacha bonuses, equipment slots, attendance events or friend
 * requests. A caller sets RED_POINT_TYPE, which preloads the master list or the selected main
 * character for the categories that need them, and may fill mission groups with SetMission or
 * AddMission. IsOn or UpdateConvenience then sends control to the check for that type and stores
 * the boolean in m_bOn. The auto-equip check rebuilds per-slot candidate lists and picks the best
 * item per slot with a comparer that scores items by the sort type AutoEquipSortItem sets just
 * before each scan.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Keeps one indicator category in m_RedPointType and the result of its last evaluation in m_bOn;
/// most other fields are inputs or scratch lists for particular categories.
/// </summary>
public class RedPointConvenience : BaseConvenience
{
    /// <summary>
    /// Target of the single-master categories (awakening, destiny, rank up, rune, skill); while it
    /// is null each of those checks returns false.
    /// </summary>
    private CharacterInstanceData m_SelectMaster;
    /// <summary>
    /// Character at the user's selected tree index, loaded when the type is set to an equipment
    /// category; each equipment check returns false while it is null.
    /// </summary>
    private CharacterInstanceData m_MainCharacter;
    private eRedPointType m_RedPointType;
    /// <summary>
    /// Mission group ids; _Mission casts each one to eMissionInfoType. Filled by SetMission or
    /// AddMission.
    /// </summary>
    private List<int> m_ListData      = new List<int>();
    /// <summary>
    /// Tree indices scanned by _MasterAll: owned masters first, then implemented masters the user
    /// does not own, with no duplicates. Rebuilt each time the type is set to MASTER_ALL.
    /// </summary>
    private List<int> m_listMasterTreeIndex = new List<int>();
    private int m_nMileageLevel;

    /// <summary>
    /// Result of the last UpdateConvenience; IsOn(false) returns it without recomputing.
    /// </summary>
    private bool m_bOn;
    /// <summary>
    /// The name of this value is the lookup key in _GuideMission; it stays Count until AddMission
    /// adds a new group with another type.
    /// </summary>
    private eGuideMissionType m_GuideMissionType = eGuideMissionType.Count;
    /// <summary>
    /// Written by AutoEquipSortItem just before each slot's scan and read by
    /// _SortAutoEquipComparer, so the comparer scores items for whichever slot is being scanned.
    /// </summary>
    private eAutoEquipSortType m_eAutoEquipSortType;
    private ItemInstanceInfo m_EquipHavanaStoneInfo;
    private ItemInstanceInfo m_AfterEquipHavanaStoneInfo;
    /// <summary>
    /// Sign used by _sortEventID; with -1, events sort by ascending GAME_EVENT_ID.
    /// </summary>
    private int eventOrderValue = -1;

    /// <summary>
    /// Per-slot candidate buckets rebuilt by ShowAutoEquip on every auto-equip check; boots items
    /// go into the Part list.
    /// </summary>
    private List<ItemInstanceInfo> m_listWeaponItemInstanceInfo = new List<ItemInstanceInfo>();
    private List<ItemInstanceInfo> m_listBodyItemInstanceInfo = new List<ItemInstanceInfo>();
    private List<ItemInstanceInfo> m_listPartItemInstanceInfo = new List<ItemInstanceInfo>();
    private List<ItemInstanceInfo> m_listHeadItemInstanceInfo = new List<ItemInstanceInfo>();
    private List<ItemInstanceInfo> m_listNeckItemInstanceInfo = new List<ItemInstanceInfo>();
    private List<ItemInstanceInfo> m_listRingItemInstanceInfo = new List<ItemInstanceInfo>();
    private List<ItemInstanceInfo> m_listHavanaStoneItemInstanceInfo = new List<ItemInstanceInfo>();
    private List<ItemInstanceInfo> m_listEquipedItemInstanceInfo = new List<ItemInstanceInfo>();
    /// <summary>
    /// Items that would beat what is worn, at most one per slot; CheckEquipAuto is on when this
    /// list is not empty.
    /// </summary>
    private List<ItemInstanceInfo> m_listAutoEquipedItemInstanceInfo = new List<ItemInstanceInfo>();

    /// <summary>
    /// Setting the type also runs InitData, so master and main-character data reflect the moment of
    /// assignment; setting it again refreshes them.
    /// </summary>
    public eRedPointType RED_POINT_TYPE
    {
        get { return m_RedPointType; }
        set {
            m_RedPointType = value;
            InitData();
        }
    }

    /// <summary>
    /// Only MASTER_ALL and the HERO_EQUIP types preload anything; every other type reads live user
    /// data during the check itself.
    /// </summary>
    private void InitData()
    {
        switch(m_RedPointType)
        {
            case eRedPointType.MASTER_ALL:
                {
                    SetAllMaster();
                }
                break;
            case eRedPointType.HERO_EQUIP_ALL:
            case eRedPointType.HERO_EQUIP_EQUIPMENT:
            case eRedPointType.HERO_EQUIP_WEAPON:
            case eRedPointType.HERO_EQUIP_DEFENCE:
            case eRedPointType.HERO_EQUIP_ACC:
            case eRedPointType.HERO_EQUIP_HAVANA:
            case eRedPointType.HERO_EQUIP_AUTO:
            case eRedPointType.HERO_EQUIP_COSTUME:
                {
                    SetMainCharacter();
                }
                break;
        }
    }

    /// <summary>
    /// Rebuilds m_listMasterTreeIndex from owned sub characters, then appends implemented masters
    /// the user lacks, so _MasterAll can treat owned and unowned masters differently.
    /// </summary>
    private void SetAllMaster()
    {
        m_listMasterTreeIndex.Clear();

        List<int> listAll = BaseManager<CharacterManager>.Instance.GetImplementedMaster();

        List<CharacterInstanceData> listMastserInstanceData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetSubCharacterList(false);

        for(int i=0; i < listMastserInstanceData.Count; i++)
        {
            CharacterInstanceData targetMasterInstance = listMastserInstanceData[i];

            // Removing the owned index before the filters below means an owned master that is
            // skipped (category NONE) is also kept out of the unowned pass.
            listAll.Remove(targetMasterInstance.TreeIndex);

            if (targetMasterInstance == null) continue;
            // Owned characters whose category is NONE are not scanned as masters.
            if (targetMasterInstance.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY) == (int)eCharacterCategory.E_CHARACTER_CATEGORY_NONE) continue;
            // Guards against the same tree index appearing twice among owned characters.
            if (m_listMasterTreeIndex.Contains(targetMasterInstance.TreeIndex) == true) continue;

            m_listMasterTreeIndex.Add(targetMasterInstance.TreeIndex);
        }

        // listAll now holds only implemented masters the user does not own. Example: implemented
        // {1,2,3} and owned {2} give the final list {2,1,3}.
        for(int i=0; i < listAll.Count; i++)
        {
            if (m_listMasterTreeIndex.Contains(listAll[i])) continue;

            m_listMasterTreeIndex.Add(listAll[i]);
        }
    }

    

    /// <summary>
    /// Resolves the character at the user's SelectTreeIndex; when the UserManager instance is null
    /// the previous m_MainCharacter is kept.
    /// </summary>
    private void SetMainCharacter()
    {
        if(BaseManager<UserManager>.Instance != null)
        {
            int TreeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;
            m_MainCharacter = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(TreeIndex);
        }
    }

    

    /// <summary>
    /// Only assigns the target used by the MASTER_AWAKENING, DESTINY, RANK_UP, RUNE and SKILL
    /// checks.
    /// </summary>
    private void SetMaster(CharacterInstanceData instanceData)
    {
        m_SelectMaster = instanceData;
    }

    /// <summary>
    /// Replaces the group list with exactly one group; m_GuideMissionType is left as it was.
    /// </summary>
    public void SetMission(int nMissionGroup)
    {
        if(m_ListData == null)
        {
            m_ListData = new List<int>();
        }

        m_ListData.Clear();
        m_ListData.Add(nMissionGroup);
    }

    /// <summary>
    /// Appends a group only when it is new. A duplicate returns early, so neither the list nor
    /// m_GuideMissionType changes for it.
    /// </summary>
    public void AddMission(int nMissionGroup, eGuideMissionType _GuideMissionType = eGuideMissionType.Count)
    {
        if(m_ListData == null)
        {
            m_ListData = new List<int>();
        }

        if(m_ListData.Contains(nMissionGroup))
        {
            return;
        }

        m_ListData.Add(nMissionGroup);
        m_GuideMissionType = _GuideMissionType;
    }





    /// <summary>
    /// With bRefresh true (the default) the check runs again before returning; with false the
    /// cached m_bOn from the last run is returned.
    /// </summary>
    public bool IsOn(bool bRefresh = true)
    {
        if (bRefresh)
        {
            UpdateConvenience();
        }

        return m_bOn;
    }

    /// <summary>
    /// Types with no case here leave bOn false, and the result always overwrites m_bOn, so an
    /// unhandled type reads as off.
    /// </summary>
    public override void UpdateConvenience()
    {
        bool bOn = false;

        switch (RED_POINT_TYPE)
        {
            case eRedPointType.MISSION:
                bOn = _Mission();
                break;
            case eRedPointType.MAIN_CHARACTER_SKILL:
                bOn = _MainCharacterSkill();
                break;
            case eRedPointType.MASTER_ALL:
                bOn = _MasterAll();
                break;
            case eRedPointType.MASTER_AWAKENING:
                // These five single-master checks all read m_SelectMaster rather than the main
                // character.
                bOn = CheckMasterAwakning(m_SelectMaster);
                break;
            case eRedPointType.MASTER_DESTINY:
                bOn = CheckMasterDestiny(m_SelectMaster);
                break;
            case eRedPointType.MASTER_RANK_UP:
                bOn = CheckMasterRankUp(m_SelectMaster);
                break;
            case eRedPointType.MASTER_RUNE:
                bOn = CheckMasterRune(m_SelectMaster);
                break;
            case eRedPointType.MASTER_SKILL:
                bOn = CheckMasterSkill(m_SelectMaster);
                break;
            case eRedPointType.GACHA_SHOP_ALL:
                bOn = CheckGachaShop();
                break;
            case eRedPointType.HERO_EQUIP_ALL:
                bOn = CheckEquipAll();
                break;
            case eRedPointType.HERO_EQUIP_EQUIPMENT:
                bOn = CheckEquipEquipment();
                break;
            case eRedPointType.HERO_EQUIP_WEAPON:
                bOn = CheckWeapon();
                break;
            case eRedPointType.HERO_EQUIP_DEFENCE:
                bOn = CheckDefence();
                break;
            case eRedPointType.HERO_EQUIP_ACC:
                bOn = CheckAcc();
                break;
            case eRedPointType.HERO_EQUIP_HAVANA:
                bOn = CheckHavana();
                break;
            case eRedPointType.HERO_EQUIP_AUTO:
                bOn = CheckEquipAuto();
                break;
            case eRedPointType.HERO_EQUIP_COSTUME:
                bOn = CheckEquipCostume();
                break;
            case eRedPointType.LOBBY_LEFT_SIDEMENU_ALL:
                bOn = CheckLobbyLeftSideMenuAll();
                break;
            // All three guide types share one check, whose lookup key is m_GuideMissionType rather
            // than the indicator type.
            case eRedPointType.GUIDEMISSION_REVOLUTION:
            case eRedPointType.GUIDEMISSION_EXPEDITION:
            case eRedPointType.GUIDEMISSION_UNSUCCESSFUL:
                bOn = _GuideMission();
                break;
            // The three mileage types run the same check, so they share one result.
            case eRedPointType.GUIDEMISSION_REVOLUTION_MILEAGE_1:
            case eRedPointType.GUIDEMISSION_REVOLUTION_MILEAGE_2:
            case eRedPointType.GUIDEMISSION_REVOLUTION_MILEAGE_3:
                bOn = _GuideMileageMission();
                break;
            case eRedPointType.ATTENDANCE_ONLINEREWARD:
                bOn = CheckAttendance_Online();
                break;
            case eRedPointType.FRIEND_RECV_REQUEST:
                bOn = CheckFriend_RecvRequest();
                break;
        }

        m_bOn = bOn;
    }

    /// <summary>
    /// Returns true when any group in m_ListData has a mission that is not yet complete, is visible
    /// for the selected tree index and reports IsCurrentComplete; an empty or null list gives
    /// false.
    /// </summary>
    private bool _Mission()
    {
        if (m_ListData == null || m_ListData.Count == 0) return false;

        bool isValid = false;

        foreach (int nMissionGroup in m_ListData)
        {
            // Each stored group int is read directly as a mission info type.
            eMissionInfoType type = (eMissionInfoType)nMissionGroup;

            List<MissionInstanceData> listMissionInstanceData = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetMissionList(type);

            if (listMissionInstanceData == null || listMissionInstanceData.Count == 0) continue;

            for (int i = 0; i < listMissionInstanceData.Count; i++)
            {
                if (listMissionInstanceData[i] == null) continue;
                // COMPLETE == 1 marks a mission already finished, so it cannot raise the
                // indicator.
                if (listMissionInstanceData[i].COMPLETE == 1) continue;

                // Missions not shown for the currently selected tree index are ignored.
                if (!listMissionInstanceData[i].IsViewMission(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex)) continue;

                // Missions of the Google featured type count only while Google Play login is
                // active.
                if (type == eMissionInfoType.E_MISSION_INFO_TYPE_GOOGLE_FEATURED && !BaseManager<PublisherManager>.Instance.IsGooglePlayLogin())
                {
                    continue;
                }

                // The first ready mission stops both the inner scan and the loop over groups.
                if (listMissionInstanceData[i].IsCurrentComplete())
                {
                    isValid = true;
                    break;
                }
            }

            if(isValid)
            {
                break;
            }
        }

        return isValid;
    }

    /// <summary>
    /// Gathers the mission instances listed in the guide data for m_GuideMissionType and returns
    /// true when one is ready, applying the same filters as _Mission.
    /// </summary>
    private bool _GuideMission()
    {
        bool isValid = false;

        // No guide data for the key gives false straight away.
        stGuideMissionData? guideMissionData = BaseManager<GuideMissionDataManager>.Instance.GetGuidMissionData(m_GuideMissionType.ToString());

        if (!guideMissionData.HasValue)
        {
            return false;
        }

        List<MissionInstanceData> listMissionInstanceData = new List<MissionInstanceData>();

        if(guideMissionData.Value.m_listMissionData != null)
        {
            for (int i = 0; i < guideMissionData.Value.m_listMissionData.Count; i++)
            {
                MissionInstanceData missionInstanceData = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetMissionByDataId(guideMissionData.Value.m_listMissionData[i]);

                if (missionInstanceData == null) continue;
                // Ids that resolve to the same instance are kept once.
                if (listMissionInstanceData.Contains(missionInstanceData)) continue;

                listMissionInstanceData.Add(missionInstanceData);
            }
        }
       

        // If no id resolved to an instance, the result is false.
        if (listMissionInstanceData == null || listMissionInstanceData.Count == 0) return false;

        for (int i = 0; i < listMissionInstanceData.Count; i++)
        {
            if (listMissionInstanceData[i] == null) continue;
            if (listMissionInstanceData[i].COMPLETE == 1) continue;

            if (!listMissionInstanceData[i].IsViewMission(BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex)) continue;

            // Here the Google featured filter is read from each mission's INFO_TYPE instead of a
            // group id.
            if (listMissionInstanceData[i].INFO_TYPE == (int)eMissionInfoType.E_MISSION_INFO_TYPE_GOOGLE_FEATURED && !BaseManager<PublisherManager>.Instance.IsGooglePlayLogin())
            {
                continue;
            }

            if (listMissionInstanceData[i].IsCurrentComplete())
            {
                isValid = true;
                break;
            }
            else
            {
                // For the revolution type, a viewable, unfinished mission that is not yet ready
                // triggers the mileage check. That check does not depend on the current mission,
                // so it gives the same answer on each pass.
                if (RED_POINT_TYPE == eRedPointType.GUIDEMISSION_REVOLUTION && _GuideMileageMission())
                {
                    isValid = true;
                    break;
                }
            }
        }

        return isValid;
    }

    /// <summary>
    /// Always looks up the mileage mission of the main guide type, whatever mileage type is being
    /// checked. A missing id or instance, or a completed mission, gives false; otherwise the result
    /// is IsCurrentComplete.
    /// </summary>
    private bool _GuideMileageMission()
    {
        string nMissionID = BaseManager<GuideMissionDataManager>.Instance.GetGuideMileageMissionID(eGuideMissionType.GUIDE_MISSION_MAIN.ToString());

        if (string.IsNullOrEmpty(nMissionID))
        {
            return false;
        }

        MissionInstanceData missionInstanceData = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetMissionByDataId(nMissionID);

        if (missionInstanceData == null)
        {
            return false;
        }

        if (missionInstanceData.COMPLETE == 1)
        {
            return false;
        }

        if (missionInstanceData.IsCurrentComplete())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when the selected character has unspent skill points; a missing character gives
    /// false.
    /// </summary>
    private bool _MainCharacterSkill()
    {
        int nSelectMasterTreeIndex = BaseManager<UserManager>.Instance.GetSelf().User_Instance.SelectTreeIndex;

        CharacterInstanceData characterInstanceData = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(nSelectMasterTreeIndex);

        if (characterInstanceData == null)
            return false;

        SkillTreePointData skillTreePointData = BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.GetSkillTreePointData(characterInstanceData.UUID);

        int nTotalSkillPoint = 0;
        int nLeftSkillPoint = 0;

        // Without skill tree point data both counts stay 0, so the result is false.
        if (skillTreePointData != null)
        {
            stCharacterCreateData createDatam;
            BaseManager<CharacterCreateManager>.Instance.GetCreateData(nSelectMasterTreeIndex, out createDatam);


            // Total = level + bought points + initial points from create data. Example: level 30,
            // 5 bought, 3 initial give 38; with 36 used, 2 are left and the result is true.
            nTotalSkillPoint = characterInstanceData.LEVEL + BaseManager<UserManager>.Instance.GetSelf().Skill_Tree_Instance.BUY_SKILL_POINT + createDatam.INIT_SKILLPOINT;
            nLeftSkillPoint = nTotalSkillPoint - skillTreePointData.USE_SKILL_POINT;
        }

        return nLeftSkillPoint > 0 ? true : false;
    }

    /// <summary>
    /// Walks the prepared tree-index list and returns true on the first master with any available
    /// action; an empty or null list gives false.
    /// </summary>
    private bool _MasterAll()
    {
        if (m_listMasterTreeIndex == null || m_listMasterTreeIndex.Count == 0) return false;

        for (int i=0; i < m_listMasterTreeIndex.Count; i++)
        {
            // Tree index 0 is skipped.
            if (m_listMasterTreeIndex[i] == 0) continue;

            CharacterInstanceData targetMaster = BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetCharacterData(m_listMasterTreeIndex[i]);

            // A master the user does not own is on only when enough souls are held to obtain it.
            if(targetMaster == null)
            {
                if(CheckHasEnoughSoul(m_listMasterTreeIndex[i]) == true)
                {
                    return true;
                }
            }
            else
            {
                // Owned masters are tested in this order: skill, rank up, awakening, rune,
                // destiny; the first true stops the whole scan.
                if(CheckMasterSkill(targetMaster) == true)
                {
                    return true;
                }
                else if(CheckMasterRankUp(targetMaster) == true)
                {
                    return true;
                }
                else if(CheckMasterAwakning(targetMaster) == true)
                {
                    return true;
                }
                else if(CheckMasterRune(targetMaster) == true)
                {
                    return true;
                }
                else if(CheckMasterDestiny(targetMaster) == true)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// On when the current soul count reaches the required count. Example: required 50 and current
    /// 50 give true; current 49 gives false. Index 0 is always false.
    /// </summary>
    private bool CheckHasEnoughSoul(int nTreeIndex)
    {
        if (nTreeIndex == 0) return false;

        if (BaseManager<CharTreeManager>.Instance.GetReqSoulCount(nTreeIndex) <= BaseManager<CharTreeManager>.Instance.GetCurSoulCount(nTreeIndex))
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Returns false when there is no target or no TroopManager instance; otherwise TroopManager
    /// decides.
    /// </summary>
    private bool CheckMasterSkill(CharacterInstanceData target)
    {
        if (target == null) return false;
        if(BaseManager<TroopManager>.Instance == null) return false;

        return BaseManager<TroopManager>.Instance.IsCanSkill(target);
    }

    /// <summary>
    /// Asks the character's enhance template whether its current rank can be enhanced with the
    /// user's item inventory.
    /// </summary>
    private bool CheckMasterRankUp(CharacterInstanceData target)
    {
        if (target == null) return false;

        return target.ENHANCE_TEMPLATE.IsAbleEnhance(target.Rank, target, BaseManager<UserManager>.Instance.GetSelf().Item_Instance, false);
    }

    private bool CheckMasterAwakning(CharacterInstanceData target)
    {
        if (target == null) return false;

        return BaseManager<TroopManager>.Instance.IsCanAwakeningRank(target);
    }

    private bool CheckMasterRune(CharacterInstanceData target)
    {
        if (target == null) return false;

        return BaseManager<TroopManager>.Instance.IsCanRune(target);
    }

    private bool CheckMasterDestiny(CharacterInstanceData target)
    {
        if (target == null) return false;

        return BaseManager<TroopManager>.Instance.IsCanDestiny(target);
    }
    

    /// <summary>
    /// Forwards to CheckGachaShopDataList.
    /// </summary>
    private bool CheckGachaShop()
    {
        if (CheckGachaShopDataList())
            return true;

        return false;
    }

    /// <summary>
    /// Scans every gacha data type below MAX and returns true at the first entry with a held bonus
    /// item or a ready, unfinished linked mission.
    /// </summary>
    private bool CheckGachaShopDataList()
    {
        List<GachaShopData> listGachaData = null;
        for (int i = 0; i < (int)eGachaDataType.MAX; i++)
        {
            // ToString("F") passes the enum name as the key; the same list variable is refilled by
            // ref for each type.
            BaseManager<GachaShopManager>.Instance.GetGachaDataList(((eGachaDataType)i).ToString("F"), ref listGachaData, true);

            // A null list returns false at once, so the remaining gacha types are not examined.
            if (listGachaData == null) return false;

            for (int j = 0; j < listGachaData.Count; j++)
            {
                //보너스 쓸거있습니까?
                if (listGachaData[j].HasBonusDailyTemplate())
                {
                    // A bonus entry counts only when the user holds at least one of its bonus
                    // item.
                    int nHave = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemCount(listGachaData[j].GetBonusItemID());
                    if (nHave > 0)
                    {
                        return true;
                    }
                }

                GachaShopTemplate gachaShopTemplate = listGachaData[j].GetGachaShopTemplate();
                // Entries tied to a mission are on when that mission exists, is not complete and
                // reports IsCurrentComplete.
                if (gachaShopTemplate != null
                    && !string.IsNullOrEmpty(gachaShopTemplate.MISSION_ID))
                {
                    MissionInstanceData missionInstanceData = BaseManager<UserManager>.Instance.GetSelf().Mission_Instance.GetMissionByDataId(gachaShopTemplate.MISSION_ID);
                    if (missionInstanceData == null)
                    {
                        continue;
                    }

                    if (missionInstanceData.COMPLETE == 1)
                    {
                        continue;
                    }

                    if (missionInstanceData.IsCurrentComplete())
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// On when the equipment slots, the auto-equip check or the costume slot would be on, tested in
    /// that order.
    /// </summary>
    private bool CheckEquipAll()
    {
        if (CheckEquipEquipment()) return true;
        if (CheckEquipAuto()) return true;
        if (CheckEquipCostume()) return true;
        
        return false;
    }

    /// <summary>
    /// Tests weapon, defence, accessory and havana stone slots, then auto equip, stopping at the
    /// first true.
    /// </summary>
    private bool CheckEquipEquipment()
    {
        if (m_MainCharacter == null) return false;
        if (CheckWeapon()) return true;
        if (CheckDefence()) return true;
        if (CheckAcc()) return true;
        if (CheckHavana()) return true;
        if (CheckEquipAuto()) return true;
        
        return false;   
    }

    /// <summary>
    /// On only when the weapon slot is empty and the inventory holds an item of that subtype for
    /// the character's class.
    /// </summary>
    private bool CheckWeapon()
    {
        if (m_MainCharacter == null) return false;

        ItemInstanceInfo mItemInstanceInfo = null;
        mItemInstanceInfo = m_MainCharacter.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON);
        if (mItemInstanceInfo == null && _HasEquipItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON))
            return true;

        return false;
    }

    /// <summary>
    /// Tests head, body and boots in turn; the first empty slot with a matching owned item returns
    /// true.
    /// </summary>
    private bool CheckDefence()
    {
        if (m_MainCharacter == null) return false;

        ItemInstanceInfo mItemInstanceInfo = null;
        mItemInstanceInfo = m_MainCharacter.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD);
        if (mItemInstanceInfo == null && _HasEquipItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD))
            return true;

        mItemInstanceInfo = m_MainCharacter.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY);
        if (mItemInstanceInfo == null && _HasEquipItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY))
            return true;

        mItemInstanceInfo = m_MainCharacter.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS);
        if (mItemInstanceInfo == null && _HasEquipItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS))
            return true;

        return false;        
    }

    /// <summary>
    /// Tests ring then neck; both draw candidates from the common accessory pool.
    /// </summary>
    private bool CheckAcc()
    {
        if (m_MainCharacter == null) return false;

        ItemInstanceInfo mItemInstanceInfo = null;
        mItemInstanceInfo = m_MainCharacter.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING);
        if (mItemInstanceInfo == null && _HasEquipItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING))
            return true;

        mItemInstanceInfo = m_MainCharacter.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK);
        if (mItemInstanceInfo == null && _HasEquipItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK))
            return true;

        return false;        
    }

    /// <summary>
    /// On when the havana stone slot is empty and a class-matching stone is owned.
    /// </summary>
    private bool CheckHavana()
    {
        if (m_MainCharacter == null) return false;

        ItemInstanceInfo mItemInstanceInfo = null;
        mItemInstanceInfo = m_MainCharacter.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE);
        if (mItemInstanceInfo == null && _HasEquipItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE))
            return true;

        return false;        
    }

    /// <summary>
    /// Returns true when the inventory holds at least one item of the given subtype in the pool the
    /// main character may wear.
    /// </summary>
    private bool _HasEquipItem(eItemSubTypeData _subType)
    {
        if (m_MainCharacter == null || m_MainCharacter.CharacterTemplate == null) return false;

        IEnumerable<ItemInstanceInfo> _list = null;
        switch (_subType)
        {
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE:
                {
                    // Class picks the restricted pool: knight, archer and mage each have their
                    // own; any other class leaves the list null.
                    switch ((eCharacterClass)m_MainCharacter.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS))
                    {
                        case eCharacterClass.E_CHARACTER_CLASS_KNIGHT:
                            _list = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.ONLY_KEI);
                            break;
                        case eCharacterClass.E_CHARACTER_CLASS_ARCHER:
                            _list = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.ONLY_IRENE);
                            break;
                        case eCharacterClass.E_CHARACTER_CLASS_MAGE:
                            _list = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.ONLY_LEAH);
                            break;
                    }
                }
                break;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
                {
                    // Ring and neck come from one common pool shared by every class.
                    _list = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COMMON_ACCESSORY);
                }
                break;
            case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME:
                {
                    // Costumes use separate per-class costume pools.
                    switch ((eCharacterClass)m_MainCharacter.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS))
                    {
                        case eCharacterClass.E_CHARACTER_CLASS_KNIGHT:
                            _list = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COSTUME_ONLY_KEI);
                            break;
                        case eCharacterClass.E_CHARACTER_CLASS_ARCHER:
                            _list = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COSTUME_ONLY_IRENE);
                            break;
                        case eCharacterClass.E_CHARACTER_CLASS_MAGE:
                            _list = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COSTUME_ONLY_LEAH);
                            break;
                    }
                }
                break;
        }

        // A null list (unmapped class or subtype) means nothing can be equipped, so false.
        if (_list == null) return false;

        // The pool is filtered to the requested subtype; Count() then walks the filtered sequence
        // and any match gives true.
        _list = _list.Where(iInfo => iInfo.Template.ItemSubType == _subType);

        if (_list != null && _list.Count() > 0)
            return true;

        return false;
    }

    /// <summary>
    /// ShowAutoEquip must run first: it rebuilds the buckets and the auto-equip list that the next
    /// two checks read.
    /// </summary>
    private bool CheckEquipAuto()
    {
        if (m_MainCharacter == null) return false;

        ShowAutoEquip();

        // With no candidates in any bucket there is nothing to suggest.
        if (!_IsHaveEquipItem()) return false;

        // A non-empty list means some slot has an item scoring above the worn one.
        if (m_listAutoEquipedItemInstanceInfo.Count == 0) return false;

        return true;
    }

    /// <summary>
    /// On when the costume slot is empty and a class-matching costume is owned.
    /// </summary>
    private bool CheckEquipCostume()
    {
        if (m_MainCharacter == null) return false;

        ItemInstanceInfo mItemInstanceInfo = null;
        mItemInstanceInfo = m_MainCharacter.GetPartItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME);
        if (mItemInstanceInfo == null && _HasEquipItem(eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME))
            return true;

        return false;
    }

    /// <summary>
    /// Combines missions, the main mileage mission and online attendance, stopping at the first
    /// true.
    /// </summary>
    private bool CheckLobbyLeftSideMenuAll()
    {
        if (_Mission())
        {
            return true;
        }
        else if (_GuideMileageMission())
        {
            return true;
        }
        else if (CheckAttendance_Online())
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// On when any step-by-step event has a non-zero DO_TIME and its reward not yet taken; a null
    /// list gives false.
    /// </summary>
    private bool CheckAttendance_Online()
    {
        List<GameEventInstance> tempGameEventList = BaseManager<UserManager>.Instance.GetSelf().GameEvent_Instance_manager.GetGameEventList(GameEventType.EVENT_TYPE_STEP_BY_STEP);

        if (tempGameEventList == null) return false;

        // Sorts the returned list in place by ascending event id.
        tempGameEventList.Sort(_sortEventID);

        if (tempGameEventList != null && tempGameEventList != null)
        {
            // Scans from the highest id down; the loop returns on any match, so the order only
            // changes which event is found first, not the result.
            for (int i = tempGameEventList.Count - 1; i >= 0; i--)
            {
                if (tempGameEventList[i] == null) continue;

                if (tempGameEventList[i].DO_TIME != 0 && tempGameEventList[i].GET_REWARD == false)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// With eventOrderValue -1, ids 5 vs 3 return 1 and 3 vs 5 return -1, giving ascending order;
    /// the same reference or equal ids return 0.
    /// </summary>
    int _sortEventID(GameEventInstance Data1, GameEventInstance Data2)
    {
        if (Data1 == Data2) { return 0; }

        int rv = eventOrderValue;

        if (Data1.GAME_EVENT_ID > Data2.GAME_EVENT_ID)
        {
            return -rv;
        }
        else if (Data1.GAME_EVENT_ID < Data2.GAME_EVENT_ID)
        {
            return rv;
        }

        return 0;
    }

    /// <summary>
    /// On when at least one received friend request exists.
    /// </summary>
    private bool CheckFriend_RecvRequest()
    {
        List<FriendInstanceData> friendList = BaseManager<UserManager>.Instance.GetSelf().Friend_Instance.GetFriendDataList(eFriendInstanceType.RECV_REQUEST);
        if (friendList != null && friendList.Count > 0)
            return true;

        return false;
    }

    /// <summary>
    /// Rebuilds every per-slot bucket from the main character's pools, then runs AutoEquipSortItem
    /// once per slot to fill m_listAutoEquipedItemInstanceInfo.
    /// </summary>
    private void ShowAutoEquip()
    {
        m_listWeaponItemInstanceInfo.Clear();
        m_listBodyItemInstanceInfo.Clear();
        m_listPartItemInstanceInfo.Clear();
        m_listHeadItemInstanceInfo.Clear();
        m_listNeckItemInstanceInfo.Clear();
        m_listRingItemInstanceInfo.Clear();
        m_listHavanaStoneItemInstanceInfo.Clear();
        m_listAutoEquipedItemInstanceInfo.Clear();
        
        // Takes the character's worn item list; the per-slot comparison below reads worn items
        // through GetPartItem.
        m_listEquipedItemInstanceInfo = m_MainCharacter.ListItemInfo;

        eItemRestrictCategory? category = null;
        // An unmapped class returns with every bucket and the auto-equip list already cleared, so
        // CheckEquipAuto then gives false.
        int _classType = m_MainCharacter.CharacterTemplate.GetInteger(eCharacterTemplateDataType.TYPE_CLASS);
        switch ((eCharacterClass)_classType)
        {
            case eCharacterClass.E_CHARACTER_CLASS_KNIGHT:
                category = eItemRestrictCategory.ONLY_KEI;
                break;
            case eCharacterClass.E_CHARACTER_CLASS_ARCHER:
                category = eItemRestrictCategory.ONLY_IRENE;
                break;
            case eCharacterClass.E_CHARACTER_CLASS_MAGE:
                category = eItemRestrictCategory.ONLY_LEAH;
                break;
        }

        if (!category.HasValue)
            return;

        // Class items are sorted into buckets by subtype; other subtypes in the pool are ignored.
        IEnumerable<ItemInstanceInfo> _temp = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(category.Value);
        foreach (ItemInstanceInfo item in _temp)
        {
            switch (item.Template.ItemSubType)
            {
                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON:
                    m_listWeaponItemInstanceInfo.Add(item);
                    break;
                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY:
                    m_listBodyItemInstanceInfo.Add(item);
                    break;
                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS:
                    m_listPartItemInstanceInfo.Add(item);
                    break;
                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD:
                    m_listHeadItemInstanceInfo.Add(item);
                    break;
                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE:
                    m_listHavanaStoneItemInstanceInfo.Add(item);
                    break;
            }
        }

        // Neck and ring candidates come from the common accessory pool.
        IEnumerable<ItemInstanceInfo> _temp2 = BaseManager<UserManager>.Instance.GetSelf().Item_Instance.GetItemAll(eItemRestrictCategory.COMMON_ACCESSORY);
        foreach (ItemInstanceInfo item in _temp2)
        {
            switch (item.Template.ItemSubType)
            {
                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK:
                    m_listNeckItemInstanceInfo.Add(item);
                    break;
                case eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING:
                    m_listRingItemInstanceInfo.Add(item);
                    break;
            }
        }


        // Each call sets its own sort type before scanning, so the calls may run in any order;
        // only their effect on the auto-equip list is used here.
        AutoEquipSortItem(m_listWeaponItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_WEAPON, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_WEAPON);
        AutoEquipSortItem(m_listBodyItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_BODY, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY);
        AutoEquipSortItem(m_listPartItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_PARTS, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BOOTS);
        AutoEquipSortItem(m_listHeadItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_HEAD, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HEAD);
        AutoEquipSortItem(m_listNeckItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_NECK, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_NECK);
        AutoEquipSortItem(m_listRingItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_RING, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_RING);
        AutoEquipSortItem(m_listHavanaStoneItemInstanceInfo, eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_HAVANASTONE, eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_HAVANASTONE);
    }

    /// <summary>
    /// False only when all seven buckets are empty.
    /// </summary>
    private bool _IsHaveEquipItem()
    {
        if (m_listWeaponItemInstanceInfo.Count == 0 && m_listBodyItemInstanceInfo.Count == 0 && m_listPartItemInstanceInfo.Count == 0 && m_listHeadItemInstanceInfo.Count == 0 && m_listNeckItemInstanceInfo.Count == 0 && m_listRingItemInstanceInfo.Count == 0 && m_listHavanaStoneItemInstanceInfo.Count == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// With -1 the comparer returns -1 when Data1 scores higher, so better items sort first and
    /// AutoEquipSortItem keeps the higher scorer.
    /// </summary>
    protected int OrderValue = -1;
    /// <summary>
    /// Scores both items by m_eAutoEquipSortType, then breaks ties with the sub-stat value from
    /// ItemManager.
    /// </summary>
    protected int _SortAutoEquipComparer(ItemInstanceInfo Data1, ItemInstanceInfo Data2)
    {
        // 동일하면 리턴
        if (Data1 == Data2) { return 0; }

        int rv = OrderValue;

        GrowTemplateData GrowTemplate_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
        GrowTemplateData GrowTemplate_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_NORMAL);
        GrowTemplateData LevelTemplate_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
        GrowTemplateData LevelTemplate_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_LEVEL);
        GrowTemplateData ReinforceTemplate_Data1 = Data1.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);
        GrowTemplateData ReinforceTemplate_Data2 = Data2.GetGrowTypeData(eItemGrowType.E_ITEM_GROW_TYPE_REINFORCE);

        // attack = (normal + level base damage) × (1 + reinforce damage × 0.01). Example: 100 + 20
        // with reinforce 50 gives 120 × 1.5 = 180.
        float attack1 = (GrowTemplate_Data1.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) + LevelTemplate_Data1.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE)) * (1 + ((ReinforceTemplate_Data1.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) * 0.01f)));
        float attack2 = (GrowTemplate_Data2.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) + LevelTemplate_Data2.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE)) * (1 + ((ReinforceTemplate_Data2.GetValue(eGrowStatusType.ITEM_BASE_DAMAGE) * 0.01f)));

        // Defence uses the same shape with the base defense stat.
        float defence1 = (GrowTemplate_Data1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + LevelTemplate_Data1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)) * (1 + ((ReinforceTemplate_Data1.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) * 0.01f)));
        float defence2 = (GrowTemplate_Data2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) + LevelTemplate_Data2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE)) * (1 + ((ReinforceTemplate_Data2.GetValue(eGrowStatusType.ITEM_BASE_DEFENSE) * 0.01f)));

        float data1 = 0;
        float data2 = 0;

        switch (m_eAutoEquipSortType)
        {
            // DPS, attack, defence and battle compare truncated ints, so 10.9 and 10.2 tie at 10
            // and fall through to the sub-stat comparison.
            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_DPS:
                {
                    data1 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, Data1.ITEM_GROWTEMPLATE);
                    data2 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, Data2.ITEM_GROWTEMPLATE);

                    if ((int)data1 > (int)data2)
                    {
                        return rv;
                    }
                    else if ((int)data1 < (int)data2)
                    {
                        return -rv;
                    }
                }
                break;
            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_ATTACK:
                {
                    data1 = attack1;
                    data2 = attack2;

                    if ((int)data1 > (int)data2)
                    {
                        return rv;
                    }
                    else if ((int)data1 < (int)data2)
                    {
                        return -rv;
                    }
                }
                break;
            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_DEFFENCE:
                {
                    data1 = defence1;
                    data2 = defence2;

                    if ((int)data1 > (int)data2)
                    {
                        return rv;
                    }
                    else if ((int)data1 < (int)data2)
                    {
                        return -rv;
                    }
                }
                break;
            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_BATTLE:
                {
                    // Battle score is the first normal grow value plus the reinforce value of the
                    // same stat; if either item has no grow values, both scores stay 0 and the
                    // comparison passes to the sub-stat.
                    if ((GrowTemplate_Data1.VALUES.Count > 0) && (GrowTemplate_Data2.VALUES.Count > 0))
                    {
                        stGrowValue stGrowValue1 = GrowTemplate_Data1.VALUES[0];
                        stGrowValue stGrowValue2 = GrowTemplate_Data2.VALUES[0];

                        float _temp1 = ReinforceTemplate_Data1.GetValue(stGrowValue1.statusType);
                        float _temp2 = ReinforceTemplate_Data2.GetValue(stGrowValue2.statusType);

                        data1 = (stGrowValue1.fValue + _temp1);
                        data2 = (stGrowValue2.fValue + _temp2);
                    }

                    if ((int)data1 > (int)data2)
                    {
                        return rv;
                    }
                    else if ((int)data1 < (int)data2)
                    {
                        return -rv;
                    }
                }
                break;
            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_WEAPON:
                {
                    // Weapon = attack × (1 + attack speed × 0.01) × (1 + crit × 0.01 × crit damage
                    // × 0.01). Example: attack 180, speed 10, crit 20, crit damage 150 give 180 ×
                    // 1.1 × 1.3 = 257.4.
                    data1 = attack1 * ((1 + ((GrowTemplate_Data1.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED) + LevelTemplate_Data1.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED)) * 0.01f)))
                        * (1 + (((GrowTemplate_Data1.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI) + LevelTemplate_Data1.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI)) * 0.01f)
                        * ((GrowTemplate_Data1.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE) + LevelTemplate_Data1.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE)) * 0.01f)));

                    data2 = attack2 * ((1 + ((GrowTemplate_Data2.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED) + LevelTemplate_Data2.GetValue(eGrowStatusType.ITEM_BASE_PER_ATTACK_SPEED)) * 0.01f)))
                        * (1 + (((GrowTemplate_Data2.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI) + LevelTemplate_Data2.GetValue(eGrowStatusType.ITEM_BASE_PER_CRI)) * 0.01f)
                        * ((GrowTemplate_Data2.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE) + LevelTemplate_Data2.GetValue(eGrowStatusType.ITEM_BASE_PER_CRITICAL_DAMAGE)) * 0.01f)));

                    if (data1 > data2)
                    {
                        return rv;
                    }
                    else if (data1 < data2)
                    {
                        return -rv;
                    }
                }
                break;
            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_BODY:
                {
                    // Body = defence × (HP × 0.01) × (1 + CC resist × 0.01); the HP factor has no
                    // added 1, so an item with HP 0 scores 0 whatever its defence.
                    data1 = defence1 * (((GrowTemplate_Data1.GetValue(eGrowStatusType.ITEM_BASE_HP) + LevelTemplate_Data1.GetValue(eGrowStatusType.ITEM_BASE_HP)) * 0.01f))
                        * (1 + ((GrowTemplate_Data1.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST) + LevelTemplate_Data1.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)) * 0.01f));

                    data2 = defence2 * (((GrowTemplate_Data2.GetValue(eGrowStatusType.ITEM_BASE_HP) + LevelTemplate_Data2.GetValue(eGrowStatusType.ITEM_BASE_HP)) * 0.01f))
                        * (1 + ((GrowTemplate_Data2.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST) + LevelTemplate_Data2.GetValue(eGrowStatusType.ITEM_OPTION_PER_CC_RESIST)) * 0.01f));

                    if (data1 > data2)
                    {
                        return rv;
                    }
                    else if (data1 < data2)
                    {
                        return -rv;
                    }
                }
                break;
            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_HEAD:
                {
                    // Head scales defence by the ENHANCE_PER_ATK percentage, 1 + value × 0.01.
                    data1 = defence1 * (1 + ((GrowTemplate_Data1.GetValue(eGrowStatusType.ENHANCE_PER_ATK) + LevelTemplate_Data1.GetValue(eGrowStatusType.ENHANCE_PER_ATK)) * 0.01f));

                    data2 = defence2 * (1 + ((GrowTemplate_Data2.GetValue(eGrowStatusType.ENHANCE_PER_ATK) + LevelTemplate_Data2.GetValue(eGrowStatusType.ENHANCE_PER_ATK)) * 0.01f));

                    if (data1 > data2)
                    {
                        return rv;
                    }
                    else if (data1 < data2)
                    {
                        return -rv;
                    }
                }
                break;
            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_PARTS:
                {
                    // Boots scale defence by the evade percentage, 1 + value × 0.01.
                    data1 = defence1 * (1 + ((GrowTemplate_Data1.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE) + LevelTemplate_Data1.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE)) * 0.01f));

                    data2 = defence2 * (1 + ((GrowTemplate_Data2.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE) + LevelTemplate_Data2.GetValue(eGrowStatusType.ITEM_OPTION_PER_EVADE)) * 0.01f));

                    if (data1 > data2)
                    {
                        return rv;
                    }
                    else if (data1 < data2)
                    {
                        return -rv;
                    }
                }
                break;
            // Rings are compared on the same attack value as above, without truncation.
            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_RING:
                {
                    // 공격력 높은거
                    data1 = attack1;
                    data2 = attack2;

                    if (data1 > data2)
                    {
                        return rv;
                    }
                    else if (data1 < data2)
                    {
                        return -rv;
                    }
                }
                break;
            // Necks are compared on the shared defence value, without truncation.
            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_NECK:
                {
                    // 방어력 높은거
                    data1 = defence1;
                    data2 = defence2;

                    if (data1 > data2)
                    {
                        return rv;
                    }
                    else if (data1 < data2)
                    {
                        return -rv;
                    }
                }
                break;
            // Havana stones are scored by the formula table's AUTO_EQUIP_HAVANASTONE calculation
            // over each item's grow template.
            case eAutoEquipSortType.E_AUTO_EQUIP_SORT_TYPE_HAVANASTONE:
                {
                    // 기본능력치 총합수치가 높은거
                    data1 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.AUTO_EQUIP_HAVANASTONE, Data1.ITEM_GROWTEMPLATE);
                    data2 = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.AUTO_EQUIP_HAVANASTONE, Data2.ITEM_GROWTEMPLATE);

                    if (data1 > data2)
                    {
                        return rv;
                    }
                    else if (data1 < data2)
                    {
                        return -rv;
                    }
                }
                break;
        }

        // 전투력이 둘다 같으면, 최대치를 비교후 리턴
        float subData1 = BaseManager<ItemManager>.Instance.GetSubStatValue(Data1, Data1.ITEM_GROWTEMPLATE);
        float subData2 = BaseManager<ItemManager>.Instance.GetSubStatValue(Data2, Data2.ITEM_GROWTEMPLATE);

        // Reached when slot scores tie or the sort type has no case; a full tie returns 0, which
        // AutoEquipSortItem treats as keeping its current pick.
        if (subData1 > subData2)
        {
            return rv;
        }
        else if (subData1 < subData2)
        {
            return -rv;
        }

        return 0;
    }

    /// <summary>
    /// Finds the best item for one slot, starting from the worn item, and records it in the
    /// auto-equip list unless it is the worn item itself.
    /// </summary>
    private ItemInstanceInfo AutoEquipSortItem(List<ItemInstanceInfo> Itemlist, eAutoEquipSortType SortType, eItemSubTypeData SubType)
    {
        // Must be set before the scan, because the comparer reads this field for every comparison.
        m_eAutoEquipSortType = SortType;
        // 현재 장착되 장비
        ItemInstanceInfo iter = null;

        if(m_MainCharacter != null)
        {
            // The worn item is the starting pick, so a candidate must score strictly higher to
            // replace it.
            iter = m_MainCharacter.GetPartItem(SubType);
        }

        if (Itemlist != null)
        {
            foreach (ItemInstanceInfo item in Itemlist)
            {
                if (iter == null)
                {
                    iter = item;
                    continue;
                }
                // A result ≤ 0 keeps the current pick. Example: worn attack 180 vs candidate 200
                // returns 1, so the candidate is taken; equal scores keep the earlier item.
                iter = (_SortAutoEquipComparer(iter, item) <= 0) ? iter : item;
            }
        }

        // 장착된 장비와 비교후 같으면 null
        if (iter == m_MainCharacter.GetPartItem(SubType))
        {
            iter = null;
        }

        // Each chosen item is added once, even across repeated calls within one rebuild.
        if (iter != null && !m_listAutoEquipedItemInstanceInfo.Contains(iter))
        {
            m_listAutoEquipedItemInstanceInfo.Add(iter);
        }

        return iter;
    }
}
