/*
 * Loads emergence raids and their join members from the game database into
 * EmergenceInstanceManager, and writes changes back in batches. _LoadEmergenceData is a coroutine
 * that waits on each database bucket, parses every stored string into a raid or join record, and
 * registers which raids each user belongs to. _Save queues writes for raids and joiners flagged
 * FreshData, and deletions for raids in DELETE_RAID_LIST, into m_stringBuilder. _Flush sends
 * whatever has accumulated there as one bulk message to the raid database.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

internal class RealEmergenceRaidManager :  VirtualEmergenceRaidManager
{
	StringBuilder m_stringBuilder = new StringBuilder();

    public RealEmergenceRaidManager()
    {
    }

	protected override IEnumerator _LoadEmergenceData()
	{
		GameDBBucket EmergenceRaidBucket = BaseManager<GameDatabaseManager>.Instance.GetEmergenceRaidAll();
		// A null bucket ends loading here, so join members are not loaded either.
		if(EmergenceRaidBucket == null)
			yield break;
				
		// Values are read only after the coroutine resumes from yielding the bucket.
		yield return EmergenceRaidBucket;	
		for(int i =0; i< EmergenceRaidBucket.GetValueCount(); i++)
		{
			string ValueString = string.Empty;
			// Entries that cannot be read are skipped.
			if(EmergenceRaidBucket.TryGetValue(i  , out ValueString) == false )
				continue;
			
			EmergenceRaidInfo RaidInfo = EmergenceRaidInfo.ParseToInstance(ValueString);
			BaseManager<EmergenceInstanceManager>.Instance.AddEmergenceInstance(RaidInfo);
			// The discoverer lists his raid, joined or not, as its registration listed it.
			BaseManager<EmergenceInstanceManager>.Instance.AddUserRaidUUID(RaidInfo.Discoverer_UUID, RaidInfo.UUID);
		}
		
		GameDBBucket EmergenceRaidJoinMember = BaseManager<GameDatabaseManager>.Instance.GetEmergenceRaidJoinMember();
		if(EmergenceRaidJoinMember == null)
			yield break;
		
		yield return EmergenceRaidJoinMember;
		for(int i =0; i< EmergenceRaidJoinMember.GetValueCount(); i++)
		{
			string ValueString = string.Empty;
			if(EmergenceRaidJoinMember.TryGetValue(i  , out ValueString) == false )
				continue;
			
			EmergenceJoinMember Member = EmergenceJoinMember.ParseToInstance(ValueString);
			BaseManager<EmergenceInstanceManager>.Instance.AddUserRaidUUID(Member.USER_UUID , Member.EMERGENCE_ID);
		}

		// Only the raid bucket's values are cleared; the join-member bucket keeps its values.
		EmergenceRaidBucket.ClearValue();
	}


	protected  override void _Save()
	{
		var Enumerator = BaseManager<EmergenceInstanceManager>.Instance.GetEmergenceEnumerator();
		while(Enumerator.MoveNext())
		{
			if(Enumerator.Current.Value == null)
				continue;

			// Raids without FreshData are skipped whole, so their joiners are not visited in this
			// pass even when a joiner is flagged.
			if(Enumerator.Current.Value.FreshData == false)
				continue;
			
				//Instance를 생성한 사람의 UUid가 Key
				//Raid 데이터 갱신
				BaseManager<GameDatabaseManager>.Instance.SetData(GameDatabaseManager.RaidDBIndex , eRaidBucketType.EmergenceRaidInfo , 
																	Enumerator.Current.Value.UUID , Enumerator.Current.Value , eRedisStoreType.String ,
																	m_stringBuilder);
				// Cleared after queuing, so this raid is not written again until FreshData is set
				// again.
				Enumerator.Current.Value.FreshData = false;
			
				//이머전스 당시 참가자 리스트 갱신
				for(int i =0; i<Enumerator.Current.Value.JOIN_MEMEBER_LIST.Count; i++)
				{
					var Joiner = Enumerator.Current.Value.JOIN_MEMEBER_LIST[i];
					if(Joiner == null)
						continue;

					if(Joiner.FreshData == false)
						continue;

                    BaseManager<GameDatabaseManager>.Instance.SetData(GameDatabaseManager.RaidDBIndex, eRaidBucketType.EmergenceRaidJoiner,
                                                                        Joiner.EMERGENCE_ID, Joiner, eRedisStoreType.String,
                                                                        m_stringBuilder);
                    Joiner.FreshData = false;
                }
		}


		for(int i =0; i< BaseManager<EmergenceInstanceManager>.Instance.DELETE_RAID_LIST.Count; i++)
		{
			var DeleteInfo = BaseManager<EmergenceInstanceManager>.Instance.DELETE_RAID_LIST[i];
			if(DeleteInfo == null)
				continue;
				
			// Both the raid record and its joiner record are removed by EmergenceID. The list is
			// cleared afterward, so each deletion is queued once.
			BaseManager<GameDatabaseManager>.Instance.DeleteData(GameDatabaseManager.RaidDBIndex , eRaidBucketType.EmergenceRaidInfo , string.Empty , 
																DeleteInfo.EmergenceID , eRedisStoreType.String , m_stringBuilder);
			BaseManager<GameDatabaseManager>.Instance.DeleteData(GameDatabaseManager.RaidDBIndex , eRaidBucketType.EmergenceRaidJoiner , string.Empty , 
																DeleteInfo.EmergenceID , eRedisStoreType.String , m_stringBuilder);
		}
		BaseManager<EmergenceInstanceManager>.Instance.DELETE_RAID_LIST.Clear();

		// READY is set only after all writes and deletions have been queued.
		READY = true;
	}


	protected  override void _Flush()
	{
		string RawSendMessage = m_stringBuilder.ToString();
		// Setting Length to 0 empties the builder for the next batch while keeping its buffer.
		m_stringBuilder.Length = 0 ;
		
		// An empty builder means nothing was queued, so nothing is sent.
		if(string.IsNullOrEmpty(RawSendMessage))
			return;
		
		BaseManager<GameDatabaseManager>.Instance.SendBulkData(RawSendMessage , GameDatabaseManager.RaidDBIndex);
	}
}
