/*
 * Changes the shared deck formation screen for world boss camps. Grid slots send clicks to a local
 * handler that removes the clicked sub character from the camp. Each refresh first puts the main
 * character back in place, trims slots beyond the grid and drops sub characters whose world boss
 * HP has reached zero, and only then runs the base refresh. Auto place fills the grid with living
 * candidates only.
 */
using System.Collections.Generic;

public class WorldBoss_DeckSetting_Formation_EventHandler : DeckSetting_Formation_EventHandler
{
	public WorldBoss_DeckSetting_Formation_EventHandler()
	{
	}

    protected override void OnEnable()
    {
        base.OnEnable();

        if (m_MasterGridItem == null)
            return;

        // Re-binds the callback on every non-null slot after the base setup, so clicks go to
        // OnClickFormationItem.
        for(int i = 0; i < m_MasterGridItem.Length; i++)
        {
            if (m_MasterGridItem[i] == null)
                continue;

            m_MasterGridItem[i].SetCallBack(OnClickFormationItem);
        }
    }

    private void OnClickFormationItem(DeckSetting_Formation_EventHandler.eFormationPosType ePosType, DeckSetting_MasterGridItem_EventHandler gridItem)
    {
        CampDataInfo data = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_eCampIndex, true);
        if (data == null)
            return;

        if (gridItem == null || gridItem.CHARACTER_INSTANCE_DATA == null)
            return;

        // Only a character that is actually in the camp's sub slots is removed; the slot index is
        // the clicked position's enum value.
        if (data.HasSubCharacter(gridItem.CHARACTER_INSTANCE_DATA.TreeIndex) == false)
            return;

        data.RemoveSlot(gridItem.CHARACTER_INSTANCE_DATA.TreeIndex.ToString(), (int)(ePosType));
        if (m_MasterGridItem[(int)(ePosType)] != null)
            m_MasterGridItem[(int)(ePosType)].CHARACTER_INSTACE_DATA = null;
        
        _Refresh();
    }

    protected override void _Refresh()
    {
        CampDataInfo data = BaseManager<UserManager>.Instance.GetSelf().SwapDataInfo.GetCamp(m_eCampIndex, true);
        if (data == null)
            return;
        
        List<string> listMainChar = data.GetMainCharacter();

        // 메인 캐릭터 체크
        if (MAIN_CHARACTER != null && listMainChar.Contains(MAIN_CHARACTER.UUID) == false)
            data.ChangeMainCharacter(MAIN_CHARACTER.UUID);

        List<int> listLockSubCharacterTreeIndex = data.GetAllSubSlots();

        for(int i = 0; i < listLockSubCharacterTreeIndex.Count; i++)
        {
            // Overflow case: with 6 grid items and 7 slot entries, i = 6 removes the entry at
            // index 6 (unless it is 0) and returns, so the base refresh is skipped on that call.
            if(m_MasterGridItem.Length <= i)
            {
                int nID = listLockSubCharacterTreeIndex[i];
                int nSlotIndex = data.GetSubSlotIndex(nID);

                if(nID == 0)
                {
                    continue;
                }

                data.RemoveSlot(nID.ToString(), nSlotIndex);
                return;
            }

            int treeIndex = listLockSubCharacterTreeIndex[i];

            // A tree index of 0 is skipped here, as in the overflow branch.
            if (treeIndex == 0)
                continue;

            // hp 가 없으면 슬롯에서 빼버린다 
            if(BaseManager<WorldBossManager>.Instance.WorldBossTotalSubCharacterHPState.ContainsKey(treeIndex))
            {
                // Characters with no recorded HP state are kept; only a recorded value of 0 or
                // less removes them.
                if(BaseManager<WorldBossManager>.Instance.WorldBossTotalSubCharacterHPState[treeIndex] <= 0f)
                {
                    int nSlotIndex = data.GetSubSlotIndex(treeIndex);
                    data.RemoveSlot(treeIndex.ToString(), nSlotIndex);
                }
            }
        }

        base._Refresh();
    }

    public override void OnAutoPlace()
    {
        RemoveAllCharacter();

        List<CharacterInstanceData> listAutoPlaceMasters = GetAutoPlaceMasters(BaseManager<UserManager>.Instance.GetSelf().Character_Instance.GetSubCharacterList(false));
        if (listAutoPlaceMasters == null || listAutoPlaceMasters.Count == 0)
            return;

        // Places at most 6 characters and never more than the grid length; for a 5 slot grid the
        // loop stops after 5.
        for (int i = 0, count = 0; i < listAutoPlaceMasters.Count && count < 6; i++)
        {
            if (count >= m_MasterGridItem.Length)
                break;

            if(listAutoPlaceMasters[i] != null)
            {
                float currentSubHP = BaseManager<WorldBossManager>.Instance.GetSubCharacterHP(listAutoPlaceMasters[i].TreeIndex);
                // Candidates with 0 or less HP are skipped and do not count toward the limit.
                if (currentSubHP <= 0)
                    continue;

                // 6마리 초과시 처리하지 않음 
                AddCharacter(listAutoPlaceMasters[i]);
                count++;
            }
        }
    }
}
