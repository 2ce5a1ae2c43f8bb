/*
 * Keeps the server-side registry of emergence raids and drives each raid through its states,
 * producing JSON update packets per user. Raids live in m_dicEmergenceInfo by raid UUID, while
 * m_dicEmergenceListByUser indexes which raid UUIDs each user can see. The two are kept apart, so
 * a user's list can still hold the UUID of a removed raid, and list building skips such entries.
 * UpdateCheck can move a raid to TIMEOVER, MakeModifierInfo acts on the current state, returns a
 * dictionary from recipient id to payload and queues finished raids, and EndRaidProcess removes
 * queued raids whose state is END.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

internal class EmergenceInstanceManager : BaseManager<EmergenceInstanceManager>
{
    /// <summary>
    /// Keyed by raid UUID; AddEmergenceInstance refuses a second raid with the same UUID.
    /// </summary>
    private Dictionary<string, EmergenceRaidInfo>           m_dicEmergenceInfo              = new Dictionary<string, EmergenceRaidInfo>();              //긴급토벌 정보 리스트    
    /// <summary>
    /// Keyed by user identifier: member USER_UUID, the discoverer's UUID, or FRIEND_NICK_NAME for
    /// spread friends. Each list holds raid UUIDs without duplicates and stays in the dictionary
    /// even after its last entry is removed.
    /// </summary>
    private Dictionary<string, List<string>>                m_dicEmergenceListByUser        = new Dictionary<string, List<string>>();                   //긴급토벌 정보를 가지고 있는 유저 리스트    
    /// <summary>
    /// Raids marked END wait here until EndRaidProcess removes them from m_dicEmergenceInfo, and
    /// AddDeleteRaidInfo keeps each raid in it at most once.
    /// </summary>
    private List<EmergenceRaidInfo>                         m_listDeleteRaid                = new List<EmergenceRaidInfo>();                            //삭제될 레이드 리스트
    
    public EmergenceInstanceManager()
    {

    }

    /// <summary>
    /// 긴급토벌 이넘 얻기 
    /// </summary>
    public Dictionary<string, EmergenceRaidInfo>.Enumerator GetEmergenceEnumerator()
    {
        // The enumerator walks the live dictionary, so adding or removing raids while it is in use
        // invalidates it; ended raids are queued in the delete list and removed after the walk.
        return m_dicEmergenceInfo.GetEnumerator();
    }

    /// <summary>
    /// 삭제 되어야 할 RAID 리스트 
    /// </summary>
    public List<EmergenceRaidInfo> DELETE_RAID_LIST
    {
        // Returns the live list, so callers see and can change the same entries that
        // EndRaidProcess reads.
        get { return m_listDeleteRaid; }
    }
     
    /// <summary>
    /// 유저가 가지고 있는 레이드 UUID를 담는다.
    /// </summary>
    public void AddUserRaidUUID(string userUUID, string emergenceUUID)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(emergenceUUID))
            return;

        List<string> userRaidList = null;

        // A user's first raid creates their list, and later calls reuse it.
        if(m_dicEmergenceListByUser.TryGetValue(userUUID , out userRaidList) == false)
        {
            userRaidList = new List<string>();
            m_dicEmergenceListByUser.Add(userUUID, userRaidList);
        }

        if(userRaidList.Contains(emergenceUUID) == false)
            userRaidList.Add(emergenceUUID);
    }

    /// <summary>
    /// 유저가 가지고 있는 레이드 UUID를 삭제한다.
    /// </summary>
    public void RemoveUserRaidUUID(string userUUID, string emergenceUUID)
    {
        if (string.IsNullOrEmpty(userUUID) || string.IsNullOrEmpty(emergenceUUID))
            return;

        List<string> userRaidList = null;

        if (m_dicEmergenceListByUser.TryGetValue(userUUID, out userRaidList) == false)
            return;

        if(userRaidList.Contains(emergenceUUID) == false)
            return;

        // An emptied list is left in place, so GetUserRaidUUIDList then returns an empty list
        // rather than null.
        userRaidList.Remove(emergenceUUID);
    }

    /// <summary>
    /// 유저가 보유하고 있는 긴급토벌 리스트
    /// </summary>
    public List<string> GetUserRaidUUIDList(string userUUID)
    {
        if (string.IsNullOrEmpty(userUUID))
            return null;

        List<string> userRaidList = null;

        if (m_dicEmergenceListByUser.TryGetValue(userUUID, out userRaidList) == false)
            return null;
      
        // The live list is returned, not a copy, so changes made by the caller alter the index.
        return userRaidList;
    }

    /// <summary>
    /// 긴급토벌 Raid 정보
    /// </summary>
    public EmergenceRaidInfo GetEmergenceRaidInfo(string uuid)
    {
        if (string.IsNullOrEmpty(uuid))
            return null;

        if (!m_dicEmergenceInfo.ContainsKey(uuid))
            return null;

        return m_dicEmergenceInfo[uuid];
    }

    //#################################################
    // 긴급토벌 등록 관련 처리

    /// <summary>
    /// 긴급토벌 신규 등록 처리
    /// </summary>
    public EmergenceRaidInfo RegistNewEmergenceInstance(int episodeID, int stageID, int maxHP, string discoverUUID, RepresentInstance representInfo)
    {
        EmergenceRaidInfo newRaidInfo = new EmergenceRaidInfo();

        newRaidInfo.SetEmergenceInfo(discoverUUID, episodeID, stageID, maxHP , representInfo);
        // New raids start in the register state, and MakeModifierInfo keeps them there until the
        // discoverer-only entry time has passed.
        newRaidInfo.RAID_STATE = eEmergenceRaidState.EMERGENCE_RAID_STATE_REGISTGER;

        //긴급토벌 정보 등록 
        this.AddEmergenceInstance(newRaidInfo);

        //유저에 대한 레이드 등록 
        this.AddUserRaidUUID(discoverUUID, newRaidInfo.UUID);

        // If a raid with the same UUID is already stored, AddEmergenceInstance keeps the existing
        // one, yet this new object is still linked to the discoverer and returned.
        return newRaidInfo;
    }

    /// <summary>
    /// 긴급토벌 정보 등록
    /// </summary>
    public void AddEmergenceInstance(EmergenceRaidInfo raidInstance)
    {
        if (raidInstance == null)
            return;

        if (m_dicEmergenceInfo.ContainsKey(raidInstance.UUID))
            return;

        m_dicEmergenceInfo.Add(raidInstance.UUID, raidInstance);
    }

    /// <summary>
    /// 긴급토벌 정보 삭제
    /// </summary>
    public void RemoveEmergenceInstance(EmergenceRaidInfo raidInstance)
    {
        if (null == raidInstance)
            return;
        if (!m_dicEmergenceInfo.ContainsKey(raidInstance.UUID))
            return;
        m_dicEmergenceInfo.Remove(raidInstance.UUID);
    }

    public void AddDeleteRaidInfo(EmergenceRaidInfo raidData)
    {
        if (raidData == null)
            return;

        if (m_listDeleteRaid.Contains(raidData))
            return;

        m_listDeleteRaid.Add(raidData);
    }

    /// <summary>
    /// 긴급토벌 상태확인
    /// </summary>
    public void UpdateCheck(EmergenceRaidInfo raidData)
    {
        if (raidData == null)
            return;

        //레이드 시간이 종료시 레이드 시간 초과 상태로 변경한다.
        if (DateTime.Now.Ticks >= raidData.EndTimeTicks)
        {
            // Local-clock ticks are compared with EndTimeTicks and the state is overwritten
            // whatever it was, so a CLEAR raid checked after its end time is handled as TIMEOVER
            // by MakeModifierInfo.
            raidData.RAID_STATE = eEmergenceRaidState.EMERGENCE_RAID_STATE_TIMEOVER;
        }
    }    
    /// <summary>
    /// 긴급토벌 종료 처리
    /// </summary>
    public void EndRaidProcess()
    {
        // Only queued raids in state END are removed from m_dicEmergenceInfo; their user indexes
        // were already updated when they ended.
        List<EmergenceRaidInfo> endRaidList = m_listDeleteRaid;

        for(int i =0; i < endRaidList.Count; ++i)
        {
            if (endRaidList[i].RAID_STATE != eEmergenceRaidState.EMERGENCE_RAID_STATE_END)
                continue;

            this.RemoveEmergenceInstance(endRaidList[i]);            
        }
    }

    /// <summary>
    /// 해당 긴급토벌 정보의 업데이트 정보 구하기 
    /// </summary>
    public JSONObject MakeModifierInfo(EmergenceRaidInfo raidData)
    {
        if (raidData == null)
            return null;

        // Each state maps to one handler, and any state without a case, such as END, yields null.
        switch(raidData.RAID_STATE)
        {
            // 최초 등록 처리 
            case eEmergenceRaidState.EMERGENCE_RAID_STATE_REGISTGER:
                {
                    return this._CheckSpreadRaidToFriends(raidData);
                }
            // 토벌이 클리어 되었을때 
            case eEmergenceRaidState.EMERGENCE_RAID_STATE_CLEAR:
                {
                    return this._ClearRaidProcess(raidData);
                }
            // 시간이 초과되었을때 
            case eEmergenceRaidState.EMERGENCE_RAID_STATE_TIMEOVER:
                {
                    return this._TimeOverRaidProcess(raidData);
                }
            // 체력이 변경되었을때 
            case eEmergenceRaidState.EMERGENCE_RAID_STATE_REST_HP:
                {
                    return this._ModifyRaidInfoProcess(raidData);
                }
        }

        return null;
    }    

    /// <summary>
    /// 긴급토벌 정보를 구한다.
    /// </summary>
    private JSONObject _MakeEmergenceListPacket(string playerID)
    {
        // Wraps the requester's current raid list under EMERGENCE_RAID_LIST, and since it reads
        // the user index, callers update the index before building the packet.
        JSONObject result = JSONDataStruct.MakeDictionary();
        JSONArray raidList = this._MakeEmergenceRaidList(playerID);

        result.Add("EMERGENCE_RAID_LIST", raidList);

        return result;
    }

    /// <summary>
    /// 원정대 정보 생성시 
    /// </summary>
    private JSONObject _CheckSpreadRaidToFriends(EmergenceRaidInfo raidData)
    {
        if (raidData == null)
            return null;

        JSONObject result = JSONDataStruct.MakeDictionary();

        // Until the discoverer-only window ends, an empty dictionary is returned and the state
        // stays at register, so the next call checks again.
        if (DateTime.Now.Ticks >= raidData.DiscovererOnlyEnterTimeTicks)
        {
            // Switching to REST_HP means the spread happens once, because later MakeModifierInfo
            // calls route to _ModifyRaidInfoProcess.
            raidData.RAID_STATE = eEmergenceRaidState.EMERGENCE_RAID_STATE_REST_HP;

            for (int i = 0; i < raidData.SPREAD_FRIEND_LIST.Count; ++i)
            {
                FriendInstanceData friendData = raidData.SPREAD_FRIEND_LIST[i];
                if (friendData == null)
                    continue;

                //리스트에 생성 
                this.AddUserRaidUUID(friendData.FRIEND_NICK_NAME, raidData.UUID);                
                // The raid UUID was added to this friend's index just before, so the packet
                // already lists this raid; friends are keyed by FRIEND_NICK_NAME both in the index
                // and in the result.
                JSONObject friendPacket = this._MakeEmergenceListPacket(friendData.FRIEND_NICK_NAME);
                result.Add(friendData.FRIEND_NICK_NAME, friendPacket);
            }
        }

        return result;
    }

    /// <summary>
    /// 레이드 클리어 시의 처리 
    /// </summary>
    private JSONObject _ClearRaidProcess(EmergenceRaidInfo raidData)
    {
        if (raidData == null)
            return null;

        // Only a CLEAR raid is processed, and once this method sets END a repeated call returns
        // null instead of sending packets again.
        if (raidData.RAID_STATE != eEmergenceRaidState.EMERGENCE_RAID_STATE_CLEAR)
            return null;

        JSONObject result = JSONDataStruct.MakeDictionary();

        for (int i =0; i < raidData.JOIN_MEMEBER_LIST.Count; ++i)
        {
            // Removing the UUID before building the packet makes each recipient's refreshed list
            // leave out this raid.
            this.RemoveUserRaidUUID(raidData.JOIN_MEMEBER_LIST[i].USER_UUID, raidData.UUID);
            JSONObject friendPacket = this._MakeEmergenceListPacket(raidData.JOIN_MEMEBER_LIST[i].USER_UUID);
            result.Add(raidData.JOIN_MEMEBER_LIST[i].USER_UUID, friendPacket);
        }       

        for(int j =0; j < raidData.SPREAD_FRIEND_LIST.Count; ++j)
        {
            // Friends for whom IsEmergenceRaidJointMember is true are taken as covered by the
            // member loop and skipped.
            if (raidData.IsEmergenceRaidJointMember(raidData.SPREAD_FRIEND_LIST[j].FRIEND_NICK_NAME))
                continue;

            this.RemoveUserRaidUUID(raidData.SPREAD_FRIEND_LIST[j].FRIEND_NICK_NAME, raidData.UUID);
            JSONObject friendPacket = this._MakeEmergenceListPacket(raidData.SPREAD_FRIEND_LIST[j].FRIEND_NICK_NAME);
            result.Add(raidData.SPREAD_FRIEND_LIST[j].FRIEND_NICK_NAME, friendPacket);
        }

        // The discoverer gets a packet here only when not a join member, since the member loop
        // already sent one otherwise.
        if (raidData.IsEmergenceRaidJointMember(raidData.Discoverer_UUID) == false)
        {
            this.RemoveUserRaidUUID(raidData.Discoverer_UUID, raidData.UUID);
            JSONObject discovererRaidInfo = this._MakeEmergenceListPacket(raidData.Discoverer_UUID);
            result.Add(raidData.Discoverer_UUID, discovererRaidInfo);
        }


        // Marking END and queuing the raid lets EndRaidProcess remove it from the registry later,
        // outside any enumeration.
        raidData.RAID_STATE = eEmergenceRaidState.EMERGENCE_RAID_STATE_END;
        this.AddDeleteRaidInfo(raidData);

        return result;
    }

    /// <summary>
    /// 레이드 시간 초과 시의 처리 
    /// </summary>
    private JSONObject _TimeOverRaidProcess(EmergenceRaidInfo raidData)
    {
        if (raidData == null)
            return null;

        if (raidData.RAID_STATE != eEmergenceRaidState.EMERGENCE_RAID_STATE_TIMEOVER)
            return null;

        // Unlike the clear path, the state becomes END before packets are built; the packets
        // depend only on the user index, so this order does not change them.
        raidData.RAID_STATE = eEmergenceRaidState.EMERGENCE_RAID_STATE_END;
        this.AddDeleteRaidInfo(raidData);

        JSONObject result = JSONDataStruct.MakeDictionary();

        for (int i = 0; i < raidData.JOIN_MEMEBER_LIST.Count; ++i)
        {
            this.RemoveUserRaidUUID(raidData.JOIN_MEMEBER_LIST[i].USER_UUID, raidData.UUID);
            JSONObject friendPacket = this._MakeEmergenceListPacket(raidData.JOIN_MEMEBER_LIST[i].USER_UUID);
            result.Add(raidData.JOIN_MEMEBER_LIST[i].USER_UUID, friendPacket);
        }

        for (int j = 0; j < raidData.SPREAD_FRIEND_LIST.Count; ++j)
        {
            if (raidData.IsEmergenceRaidJointMember(raidData.SPREAD_FRIEND_LIST[j].FRIEND_NICK_NAME))
                continue;

            this.RemoveUserRaidUUID(raidData.SPREAD_FRIEND_LIST[j].FRIEND_NICK_NAME, raidData.UUID);
            JSONObject friendPacket = this._MakeEmergenceListPacket(raidData.SPREAD_FRIEND_LIST[j].FRIEND_NICK_NAME);
            result.Add(raidData.SPREAD_FRIEND_LIST[j].FRIEND_NICK_NAME, friendPacket);
        }

        if (raidData.IsEmergenceRaidJointMember(raidData.Discoverer_UUID) == false)
        {
            this.RemoveUserRaidUUID(raidData.Discoverer_UUID, raidData.UUID);
            JSONObject discovererRaidInfo = this._MakeEmergenceListPacket(raidData.Discoverer_UUID);
            result.Add(raidData.Discoverer_UUID, discovererRaidInfo);
        }

        return result;
    }

    /// <summary>
    /// 레이드의 체력 상태를 갱신하는 처리 
    /// </summary>
    private JSONObject _ModifyRaidInfoProcess(EmergenceRaidInfo raidData)
    {
        if (raidData == null)
            return null;

        // Nothing is sent unless the raid's modifier flag is set, and it is cleared at the end, so
        // each change produces one broadcast.
        if (raidData.IsModifier() == false)
            return null;

        JSONObject result = JSONDataStruct.MakeDictionary();
        // One raidList object, holding only this raid's info under EMERGENCE_RAID_INFO, is the
        // value for every recipient, unlike the full lists sent by the clear and time-over paths.
        JSONObject raidList = JSONDataStruct.MakeDictionary();

        for(int i =0; i < raidData.JOIN_MEMEBER_LIST.Count; ++i)
        {
            raidList.Add("EMERGENCE_RAID_INFO", raidData.ToDictionary());
            result.Add(raidData.JOIN_MEMEBER_LIST[i].USER_UUID, raidList);
        }

        for(int j =0; j < raidData.SPREAD_FRIEND_LIST.Count; ++j)
        {
            if (raidData.IsEmergenceRaidJointMember(raidData.SPREAD_FRIEND_LIST[j].FRIEND_NICK_NAME))
                continue;

            raidList.Add("EMERGENCE_RAID_INFO", raidData.ToDictionary());
            result.Add(raidData.SPREAD_FRIEND_LIST[j].FRIEND_NICK_NAME, raidList);
        }

        if (raidData.IsEmergenceRaidJointMember(raidData.Discoverer_UUID) == false)
        {
            raidList.Add("EMERGENCE_RAID_INFO", raidData.ToDictionary());
            result.Add(raidData.Discoverer_UUID, raidList);
        }    

        raidData.SetModifier(false);

        return result;
    }

    /// <summary>
    /// 요청자에 따른 긴급토벌 리스트 만들기 
    /// </summary>
    public JSONArray MakeEmergenceRaidList(string requester)
    {
        // Null or empty requesters get null here, while the private builder always returns an
        // array.
        if (string.IsNullOrEmpty(requester))
            return null;

        return this._MakeEmergenceRaidList(requester);
    }

    /// <summary>
    /// 긴급토벌 리스트 만들기 
    /// </summary>
    private JSONArray _MakeEmergenceRaidList(string requester)
    {
        JSONArray raidList = JSONDataStruct.MakeArray();

        List<string> emergenceUIDList = this.GetUserRaidUUIDList(requester);
        if(emergenceUIDList != null)
        {            
            foreach(string emergenceUID in emergenceUIDList)
            {
                EmergenceRaidInfo raidInfo = this.GetEmergenceRaidInfo(emergenceUID);
                // UUIDs whose raid is gone from m_dicEmergenceInfo are skipped, so stale index
                // entries do not break the list.
                if (raidInfo == null)
                    continue;

                raidList.Add(raidInfo.ToDictionary());
            }
        }

        // A user with no index entry gets an empty array, not null.
        return raidList;
    }

    /// <summary> 
    /// 긴급토벌 등록 알림 처리  
    /// </summary>
    public void CheckAndSharingEmergence()
    {
        foreach(var raidData in m_dicEmergenceInfo)
        {
        }
    }
}
