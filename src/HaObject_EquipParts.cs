/*
 * Builds and tears down a character's visible equipment and rebuilds the stat factors that
 * equipped items give. The equip coroutines read attach entries from JSON, load prefabs from asset
 * bundles, rebind skinned meshes onto the character's own bones through m_dicBone, and parent the
 * results under named bones. Default parts fill the sub types in the 3000 to 3004 range that
 * equipped items leave free. m_listEquipItem and m_listDefaultPart are the shared state these
 * routines read and edit, and _GetBone must fill m_dicBone before any skinned prefab is rebound.
 * The other methods write the selected skill's or social data into Animator parameters.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using LitJson;
using uLink;
using uZone;
using SimpleJSON;

/**
 * 
 * @file     HaObject.cs
 * @brief    캐릭터 기본 클래스
 
 */

//! 캐릭터 기본 클래스.
/*!
  캐릭터 기본 클래스 입니다
 */
public partial class HaObject : BaseObject
{
	//! 장착된 아이템을 매새제너리얼 형태로 붙이기.
	/*!
	  캐릭터 본의 형태를 참고하여 장착된 아이템들을 붙여줍니다
	*/
	private IEnumerator _AttachEquipItem(ItemClientInfo itemClientInfo, int ItemResourceID, eItemSubTypeData equipSubType, int itemLevel, string AssetBundleName)
	{
		// A null info or a resource ID of zero ends the coroutine before anything loads, so
		// nothing is attached and CheckObject is not called.
		if(itemClientInfo == null || ItemResourceID == 0)
		{
			yield break;
		}

        // The prefab name keys the JSON lookup, so an ORIGINAL_PREFAB override makes this
        // character read the attach data of that prefab instead of its own.
        string strName = GetObjectOriginalName();
        if (string.IsNullOrEmpty(ORIGINAL_PREFAB) == false)
            strName = ORIGINAL_PREFAB;

		// Without an attach description for this resource on this prefab, the item gets no visual
		// on this character.
		JSONNode nodeData = BaseManager<ItemManager>.Instance.GetPrefabInfoNode(ItemResourceID, strName);
		if(nodeData == null)
		{
			yield break;
		}

        int nItemLevel = itemLevel;


        List<GameObject> arrayAttach = new List<GameObject>();

        List<string> arrayList = new List<string>();
        List<string> arrayEffectList = new List<string>();
        JSONDataStruct.GetDataArrayString(nodeData, "OBJECT_INFO", ref arrayList);
        // Effects and the body material are chosen per item level. Level 3, for example, reads
        // EFFECT_INFO_3 and MATERIAL_INFO_3, while OBJECT_INFO is shared by all levels.
        JSONDataStruct.GetDataArrayString(nodeData, "EFFECT_INFO_" + nItemLevel.ToString(), ref arrayEffectList);
        int nMaterialID = JSONDataStruct.GetDataInt(nodeData, "MATERIAL_INFO_" + nItemLevel.ToString());

		string strBundleName = AssetBundleName;

        // Each entry splits on '@' into bone name, asset name, position and rotation. Fields 2 and
        // 3 are read only when something is attached, so an entry with fewer than four fields
        // throws at that point.
        foreach (string strTemp in arrayList)
        {
            string[] strSplit = strTemp.Split('@');
            if (strSplit == null)
                continue;
            // The literal NULL in the bone or asset field marks an empty slot, and the entry is
            // skipped.
            if (strSplit[0].CompareTo("NULL") == 0)
                continue;
            if (strSplit[1].CompareTo("NULL") == 0)
                continue;

            // attachTransform starts as an existing child of that name under the bone. A
            // successful bundle load below replaces it with the new instance.
            Transform boneTransform = GetChildByName(SelfTransform, strSplit[0]);
            Transform attachTransform = GetChildByName(boneTransform, strSplit[1]);
            Vector3 scale = Vector3.zero;

			// 원본 로드하는 아이템
			{
				string bundleName = string.Empty;
				bundleName = strBundleName;

				// The load is asynchronous, and polling at the end of each frame keeps the
				// coroutine from blocking while the asset finishes loading.
				AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, strSplit[1], typeof(GameObject));							
				while (!operation.IsDone())
				{
					yield return new WaitForEndOfFrame();
				}

				GameObject prefabObject = operation.GetAsset<GameObject>();
				if (prefabObject != null)
				{
					GameObject instantiateObject = (GameObject)Instantiate(prefabObject);
					if (instantiateObject != null)
					{
						// The bundle is unloaded only after Instantiate has made a copy, so each
						// entry loads and releases the bundle on its own.
						AssetBundleManager.UnloadAssetBundle(bundleName);

						HavanaGlobal.ReAllocShader(instantiateObject);

						// Stripping (Clone) gives the instance the prefab's own name, which
						// name-based lookups such as GetChildByName can then match.
						instantiateObject.name = instantiateObject.name.Replace("(Clone)", string.Empty);
						attachTransform = instantiateObject.transform;
						// The prefab's own local scale is saved here because setting parent below
						// changes localScale to keep the world scale. This value is written back
						// afterwards.
						scale = attachTransform.localScale;


						//본을 교체합니다
						SkinnedMeshRenderer Origin_Mesh_Renderer = instantiateObject.GetComponentInChildren<SkinnedMeshRenderer>();    // 스킨매쉬 셋팅
						if (Origin_Mesh_Renderer != null)
						{
							// 리깅 처리
							if (Origin_Mesh_Renderer.rootBone != null)
							{
								// The mesh's root bone and each of its bones are swapped by name
								// for the character's bones from m_dicBone, so the item deforms
								// with the character's skeleton. Each name must exist in
								// m_dicBone, or the dictionary indexer throws
								// KeyNotFoundException.
								Origin_Mesh_Renderer.rootBone = m_dicBone[Origin_Mesh_Renderer.rootBone.name];
							}

							if (Origin_Mesh_Renderer.bones != null)
							{
								// A new array of the same length is filled and assigned back in
								// one step. Null slots stay null at their index, so the index each
								// bone weight refers to is unchanged.
								Transform[] dummyBones = new Transform[Origin_Mesh_Renderer.bones.Length];
								for (int nCount = 0; nCount < Origin_Mesh_Renderer.bones.Length; nCount++)
								{
									if (Origin_Mesh_Renderer.bones[nCount] == null)
										continue;

									dummyBones[nCount] = m_dicBone[Origin_Mesh_Renderer.bones[nCount].name];
								}
								Origin_Mesh_Renderer.bones = dummyBones;
							}

						}
						
						// With the mesh now bound to the character's bones, the prefab's own
						// skeleton under BONE_ROOT is destroyed so it does not stay in the
						// hierarchy.
						Transform dummyBone = GetChildByName(instantiateObject.transform, HavanaGlobal.BONE_ROOT);
						if (dummyBone != null)
						{
							Destroy(dummyBone.gameObject);
						}
					}
				}

			}


            // This runs for both a newly loaded instance and an existing child found by name.
            // Either one is moved under the bone and placed from the entry's fields.
            if (attachTransform != null)
            {
                attachTransform.parent = boneTransform;

                // Substring(1, Length - 2) strips one leading and one trailing bracket, so
                // "(0.1,0,2)" becomes "0.1,0,2" and then three floats. Convert.ToSingle uses
                // the invariant culture, so the dot is always read as the decimal separator.
                string[] strData = strSplit[2].Substring(1, strSplit[2].Length - 2).Split(',');
                attachTransform.localPosition = new Vector3(Convert.ToSingle(strData[0], CultureInfo.InvariantCulture), Convert.ToSingle(strData[1], CultureInfo.InvariantCulture), Convert.ToSingle(strData[2], CultureInfo.InvariantCulture));

                strData = strSplit[3].Substring(1, strSplit[3].Length - 2).Split(',');
                Vector3 vecRotation = new Vector3(Convert.ToSingle(strData[0], CultureInfo.InvariantCulture), Convert.ToSingle(strData[1], CultureInfo.InvariantCulture), Convert.ToSingle(strData[2], CultureInfo.InvariantCulture));
                // Euler angles in degrees become a quaternion. For example, (0,90,0) turns the
                // part a quarter turn about the bone's local Y axis.
                Quaternion quatRotation = new Quaternion();
                quatRotation.eulerAngles = vecRotation;
                attachTransform.localRotation = quatRotation;
                // Writing back the saved scale undoes the scale change that reparenting applied.
                attachTransform.localScale = scale;

                // The collected objects are handed to the item info by CheckObject at the end.
                arrayAttach.Add(attachTransform.gameObject);

            }
        }

        // Effect entries use only the bone and asset fields. An existing child of that name is
        // reused; otherwise the asset is loaded synchronously through DataLoader.
        foreach (string strTemp in arrayEffectList)
        {
            string[] strSplit = strTemp.Split('@');
            if (strSplit == null)
                continue;
            if (strSplit[0].CompareTo("NULL") == 0)
                continue;
            if (strSplit[1].CompareTo("NULL") == 0)
                continue;

			Transform boneTransform = GetChildByName(SelfTransform, strSplit[0]);
			Transform attachTransform = GetChildByName(boneTransform, strSplit[1]);
			if (attachTransform == null)
			{
				GameObject asset = DataLoader.Load<GameObject>(strSplit[1]);
				if (asset != null)
				{
					GameObject instantiateObject = (GameObject)Instantiate(asset);
					if (instantiateObject != null)
					{
						instantiateObject.name = instantiateObject.name.Replace("(Clone)", string.Empty);
						attachTransform = instantiateObject.transform;
					}
				}
			}

			if (attachTransform != null)
			{
				// The local pose is saved before reparenting and restored after, so the effect
				// keeps the offset authored in its prefab, now relative to the bone, rather than
				// its previous world pose.
				Vector3 position = attachTransform.localPosition;
				Quaternion rotation = attachTransform.localRotation;

				attachTransform.parent = boneTransform;

				attachTransform.localPosition = position;
				attachTransform.localRotation = rotation;

				arrayAttach.Add(attachTransform.gameObject);
			}
        }

        // 우리의 평점을 책임지는 바디는 머테리얼을 교체해준다.
        if (equipSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY && m_Material != null && m_Material.Length > nMaterialID && m_SkinMesh != null)
        {
            // Only body items change the character's skin material. The length check keeps the
            // index in range: nMaterialID 2 needs at least three entries in m_Material, and
            // otherwise the current material stays.
            m_SkinMesh.material = m_Material[nMaterialID];
        }
		// The item info receives every object attached in this call, both mesh parts and effects,
		// under the sub type they were attached for.
		itemClientInfo.CheckObject(equipSubType,arrayAttach);
		yield break;
	}

    //! 장착된 아이템을 다시 갱신하기.
	/*!
	  장착된 아이템들을 다시 갱신합니다.
	*/
	private IEnumerator _RefreshEquipItem(ItemInstanceInfo instanceInfo)
    {
        if (instanceInfo == null)
        {
            yield break;
        }
		bool bValid = false;
		ItemClientInfo itemInfo = null;
		// The instance must already be in m_listEquipItem. It is matched by reference, and the
		// first match supplies the ItemClientInfo that receives the attached objects.
		foreach(ItemClientInfo iterInfo in m_listEquipItem)
		{
			if(iterInfo == null)
			{
				continue;
			}
			if(iterInfo.ItemInstance == instanceInfo)
			{
				itemInfo = iterInfo;
				bValid = true;
                break;
			}
		}
		// 동일한게 존재하지 않으면 중지한다
		if(bValid == false)
		{
			yield break;
		}

		// In test mode the item is attached directly, with no check of worn costumes or costume
		// view settings.
		if(StateManager.GameMode == eGameMode.E_GAME_MODE_TEST)
		{
			yield return _AttachEquipItem(itemInfo, instanceInfo.Template.ItemResourceID, instanceInfo.Template.ItemSubType, instanceInfo.ItemLevel, instanceInfo.Template.AssetBundleName);
			yield break;
		}

        if (instanceInfo.Template.ItemSubType != eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME)
        {
            // When a costume is worn over this part, the plain item gets no visual here.
            if (InstanceData.IsWearCostumeAtParts(instanceInfo.Template.ItemSubType) == true)
                yield break;

            yield return _AttachEquipItem(itemInfo, instanceInfo.Template.ItemResourceID, instanceInfo.Template.ItemSubType, instanceInfo.ItemLevel, instanceInfo.Template.AssetBundleName);
        }
        else
        {
            // A costume whose template is not a CostumeItemTemplate attaches nothing.
            CostumeItemTemplate costumeTemplate = instanceInfo.Template as CostumeItemTemplate;
            if (costumeTemplate == null)
                yield break;

            // LIST_RESOURCE_ID and LIST_REPLACE_SUB_TYPE are read at the same index, so each
            // resource is attached as the sub type it replaces. The second list must be at least
            // as long as the first.
            for (int nCount = 0; nCount < costumeTemplate.LIST_RESOURCE_ID.Count; nCount++)
            {
                // Without InstanceData, every resource is attached. With it, resources whose
                // replaced sub type has costume view turned off are skipped.
                if(InstanceData != null)
                {
                    // 코스튬 표시 여부
                    if (InstanceData.IsCostumeView(costumeTemplate.LIST_REPLACE_SUB_TYPE[nCount]) == false)
                        continue;
                }

                // Each resource is awaited in turn, and all of them share the costume's item level
                // and asset bundle name.
                yield return _AttachEquipItem(itemInfo, costumeTemplate.LIST_RESOURCE_ID[nCount], costumeTemplate.LIST_REPLACE_SUB_TYPE[nCount], instanceInfo.ItemLevel, instanceInfo.Template.AssetBundleName);
            }
        }
		
		yield break;
	}

    public void RefreshItemStat()
	{
		// Stats are rebuilt from scratch. Set data and the grow template of every sub type name
		// are cleared before the equipped items add theirs back.
		FactorTable.ClearSetItemData();

		string[] subTypeNames = Enum.GetNames(typeof(eItemSubTypeData));
		if(subTypeNames != null)
		{
			for(int nCount = 0; nCount < subTypeNames.Length; nCount++)
			{
				FactorTable.RemoveGrowTemplateData(subTypeNames[nCount]);
			}	
		}

		Dictionary<string, List<int>> setIDData = new Dictionary<string, List<int>>();

		foreach(ItemClientInfo iterInfo in m_listEquipItem)
		{
			if(iterInfo == null)
			{
				continue;
			}
			// Flag items and runes add no grow template here; runes are handled by
			// _RefreshRuneItemFactor.
			if(iterInfo.ItemInstance.Template.ItemSubType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_FLAG)
			{
				continue;
			}

            if (BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(iterInfo.ItemInstance.Template.ItemSubType) == true)
                continue;

            // ToString("F") gives the enum member name, the same string Enum.GetNames gave above,
            // so the next refresh removes exactly this entry.
            FactorTable.AddGrowTemplateData(iterInfo.ItemInstance.Template.ItemSubType.ToString("F"), iterInfo.ItemInstance.ITEM_GROWTEMPLATE);

			// 세트ID 갱신
			string strSetID = iterInfo.ItemInstance.Template.SetID;
			if(string.IsNullOrEmpty(strSetID) == false)
			{
				List<int> itemTemplateIDData = null;
				if(setIDData.ContainsKey(strSetID) == false)
				{
					itemTemplateIDData = new List<int>();
					setIDData.Add(strSetID, itemTemplateIDData);
				}
				else
				{
					setIDData.TryGetValue(strSetID, out itemTemplateIDData);
				}

				itemTemplateIDData.Add(iterInfo.ItemInstance.Template.ItemTemplateID);
			}
		}

		foreach(KeyValuePair<string, List<int>> pair in setIDData)
		{
			SetItemTemplate setItemTemplate = BaseManager<SetItemManager>.Instance.GetSetItemTemplate(pair.Key);
			if(setItemTemplate == null)
			{
				continue;
			}
			// GetCheckSet turns the equipped template IDs of one set into a set level. A level of
			// 0, or a level with no ability strings, adds nothing.
			int nLevel = setItemTemplate.GetCheckSet(pair.Value);
			if(nLevel == 0)
			{
				continue;
			}

			List<string> arrayAbility = setItemTemplate.GetSetAbility(nLevel);
			if(arrayAbility.Count == 0)
			{
				continue;
			}
            // The set's ability strings become one GrowTemplateData, stored under the set ID.
            GrowTemplateData growTemplateData = new GrowTemplateData(arrayAbility, eGrowAbilityTableType.E_ABILITY_TABLE_TYPE_ITEM);

            FactorTable.AddSetItemData(pair.Key, growTemplateData);
		}

        // Runes are refreshed last, after the set data was cleared at the start, so rune set
        // bonuses go into the same set table as the others.
        _RefreshRuneItemFactor();
	}

    public void _RefreshRuneItemFactor()
    {
        Dictionary<string, List<int>> setIDData = new Dictionary<string, List<int>>();

        // Only rune grow data is cleared here; set data is cleared only by RefreshItemStat.
        FactorTable.ClearRuneGrowTemplateData();

        foreach (ItemClientInfo iterInfo in m_listEquipItem)
        {
            // Every entry of m_listEquipItem is dereferenced here, so the list must hold no null
            // entries when this runs.
            if (BaseManager<ItemManager>.Instance.IsCheckSubTypeRune(iterInfo.ItemInstance.Template.ItemSubType) == false)
                continue;

            FactorTable.AddRuneGrowTemplateData(iterInfo.ItemInstance.ITEM_GROWTEMPLATE);

            // 세트ID 갱신
            string strSetID = iterInfo.ItemInstance.Template.SetID;
            if (string.IsNullOrEmpty(strSetID) == false)
            {
                List<int> itemTemplateIDData = null;
                if (setIDData.ContainsKey(strSetID) == false)
                {
                    itemTemplateIDData = new List<int>();
                    setIDData.Add(strSetID, itemTemplateIDData);
                }
                else
                {
                    setIDData.TryGetValue(strSetID, out itemTemplateIDData);
                }

                itemTemplateIDData.Add(iterInfo.ItemInstance.Template.ItemTemplateID);
            }
        }

        foreach (KeyValuePair<string, List<int>> pair in setIDData)
        {
            SetItemTemplate setItemTemplate = BaseManager<SetItemManager>.Instance.GetSetItemTemplate(pair.Key);
            if (setItemTemplate == null)
            {
                continue;
            }

            // For rune sets, the template builds the grow data directly from the equipped IDs. A
            // null result means the set grants nothing.
            GrowTemplateData growTemplateData = setItemTemplate.CreateGrowTemplateData(pair.Value);
            if (growTemplateData == null)
                continue;

            FactorTable.AddSetItemData(pair.Key, growTemplateData);
        }
    }


    void _ChangeAniState(Animator animator, int nState)
    {
        if (animator == null)
            return;

        // While the object is active and paralysed, the animator is frozen at speed 0 and State is
        // not changed, so the current pose holds.
        if(ObjectState == eBaseObjectState.E_OBJECT_STATE_ACTIVE && GetHavanaState() == eHavanaObjectState.E_HAVANA_STATE_PARALYSIS)
        {
            animator.speed = 0f;
            return;
        }
        animator.SetInteger(HavanaGlobal.GetAnimatorStringToHash("State"), nState);

        // 죽는 애니가 한대 맞아서 전조행위로 가는중에 공격 애니가 나오는문제로 공격상태는 1타가 넘어가면 속도가 절대 1로 올라가지 않게 수정
        if (nState == (int)eAIStatus.E_AI_STATUS_SKILL)
        {
            // The selected skill is passed in stGetCustomData, so the attack speed read next is
            // looked up for that skill.
            SkillInstance skillInstance = GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;

            stGetCustomData info = new stGetCustomData();
            info.Temp_Object1 = skillInstance;

            // A skill plays at the skill's attack speed, and 0 from the table falls back
            // to 1.
            float speed = GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_ATTACK_SPEED, info);

            if (speed == 0f)
                speed = 1f;

            // For example, an attack speed of 1.3 plays the skill clip 30 percent faster. The
            // attack and other states below reset the speed to 1.
            animator.speed = speed;
        }
        else if((int)eAIStatus.E_AI_STATUS_ATTACK == nState)
        {
            // 공격 모드면 데이터 테이블에 값이 0일것이다...
            animator.speed = 1.0f;
        }
        else
        {
            // 죽을때 강제로 어택스피드 1로 세팅해줌. 어택속도 버프 받는 상태에서 사망하면 애니메이션만 가속되서 보이는 문제 수정용
            animator.speed = 1.0f;
        }
    }

    void _ChangeSocialState(Animator animator,eSocialType socialType, int socialNumber)
    {
        if (animator == null)
            return;


        // SocialNumber is a float parameter, so the int is cast; 4 becomes 4.0.
        int hash = HavanaGlobal.GetAnimatorStringToHash("SocialNumber");
        // Normal socials use the given number. Action socials ignore it and take the first or last
        // social number from the selected skill's client data, chosen by SkillAction. Any other
        // type or action leaves the parameter as it was.
        if(socialType == eSocialType.E_SOCIAL_TYPE_NORMAL)
        {
            animator.SetFloat(hash, (float)socialNumber);
        }
        else if(socialType == eSocialType.E_SOCIAL_TYPE_ACTION)
        {
            SkillInstance skillInstance = GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;

            if (skillInstance != null)
            {
                if (skillInstance.ClientDataSet.HasValue)
                {
                    SkillClientDataSet clientData = skillInstance.ClientDataSet.Value;
                    if(skillInstance.SkillAction == eSkillAction.E_SKILL_ACTION_FIRST)
                    {
                        int first = clientData.FIRST_SOCIAL_NUMBER;
                        animator.SetFloat(hash, (float)first);
                    }
                    else if(skillInstance.SkillAction == eSkillAction.E_SKILL_ACTION_LAST)
                    {
                        int last = clientData.LAST_SOCIAL_NUMBER;
                        animator.SetFloat(hash, (float)last);
                    }
                }
            }
        }
    }

    // 이벤트 무비 체인지
    void _ChangeEventMovieState(Animator animator, eEventMovieType eventMovieType, int eventMovieNumber)
    {
        if (animator == null)
            return;
        
        // Only the number is written; eventMovieType is not read.
        int hash = HavanaGlobal.GetAnimatorStringToHash("EventNumber");
        animator.SetFloat(hash, (float)eventMovieNumber);
    }

    void _ChangeSkillState(Animator animator, bool bInit)
    {
        if (animator == null)
            return;


        int hashType = HavanaGlobal.GetAnimatorStringToHash("SkillType");
        int hashIndex = HavanaGlobal.GetAnimatorStringToHash("SkillNumber");
        // Initialising sets SkillType to 0 and leaves SkillNumber untouched.
        if (bInit == true)
        {
            animator.SetInteger(hashType, 0);
        }
        else
        {
            // OBJECT_DATA is only checked for null here; the skill itself comes from custom data.
            GameCharacter gameObject = OBJECT_DATA;
            if (gameObject != null)
            {
                SkillInstance skillInstance = GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_SELECT_SKILL) as SkillInstance;
                if (skillInstance != null)
                {


                    if (skillInstance.ClientDataSet.HasValue)
                    {
                        SkillClientDataSet clientData = skillInstance.ClientDataSet.Value;
                        // Skill instances put ANI_TYPE in SkillType. Other instance types set
                        // SkillType to 0 and carry ANI_TYPE in the float SkillNumber instead.
                        if (skillInstance.SkillInstanceType == eSkillInstanceType.E_SKILL_INSTANCE_SKILL)
                        {
                            int animaType = clientData.ANI_TYPE;
                            animator.SetInteger(hashType, animaType);
                        }
                        else
                        {
                            int skillNumber = clientData.ANI_TYPE;
                            
                            animator.SetInteger(hashType, 0);
                            animator.SetFloat(hashIndex, (float)skillNumber);
                        }
                    }
                }
            }
        }        
    }

    IEnumerator _RefreshDefaultPart(eItemSubTypeData subType)
    {
        // With default parts disabled nothing changes, including the show and hit material steps
        // at the end.
        if (EnableDefaultParts == false)
            yield break;
        
        // 기본 파츠에서 삭제여부 확인해야함.
        bool bDelete = false;
        // The first equipped item of this sub type decides the branch. If one is found, default
        // parts are removed; if none is found, default parts are restored.
        ItemClientInfo itemClientInfo = null;
        foreach (var p in m_listEquipItem)
        {
            if (subType == p.ItemInstance.Template.ItemSubType)
            {
                bDelete = true;
                itemClientInfo = p;
                break;
            }
        }

        if (bDelete == true)
        {
            // 코스튬계열일 경우..
            // 코스튬이 가지고 있는 리소스들중 코스튬정보보기가 false인경우는 기본파트리스트에 추가해야함.
            if (subType != eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME)
            {
                // A plain item removes only the default part of its own sub type.
                _DeleteDefaultParts(subType);
            }
            else
            {
                CostumeItemTemplate costumeTemplate = itemClientInfo.ItemInstance.Template as CostumeItemTemplate;
                if (costumeTemplate != null)
                {
                    // A costume removes the default part of each sub type it replaces, except
                    // those whose costume view is off. With no InstanceData, all of them are
                    // removed.
                    for (int nCount = 0; nCount < costumeTemplate.LIST_REPLACE_SUB_TYPE.Count; nCount++)
                    {
                        // 각 서브타입 별로 하나씩 들어온 아이템 정보로 검사를 한다.
                        // 모든 코스튬이 있는 서브 타입을 검사하여
                        // 해당되는 리소스를 기본 파트에서 지운다.

                        if (InstanceData == null || InstanceData.IsCostumeView(costumeTemplate.LIST_REPLACE_SUB_TYPE[nCount]) == true)
                            _DeleteDefaultParts(costumeTemplate.LIST_REPLACE_SUB_TYPE[nCount]);
                    }
                }
            }
        }
        else
        {
            if (subType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_COSTUME)
            {
                // When no costume is equipped, each equipped item not covered by a worn costume is
                // re-attached, and then the default parts are rebuilt. A copy of m_listEquipItem
                // is iterated because these coroutines run across frames while the list may
                // change.
                foreach (var p in new List<ItemClientInfo>(m_listEquipItem))
                {
                    if (InstanceData == null || InstanceData.IsWearCostumeAtParts(p.ItemInstance.Template.ItemSubType) == false)
                        yield return StartCoroutine(_RefreshEquipItem(p.ItemInstance));
                }

                yield return StartCoroutine(_RefreshDefaultParts());
            }
            else
            {
                if (InstanceData == null || InstanceData.IsWearCostumeAtParts(subType) == false)
                {
                    // 코스튬 파츠가 아닌 다른녀석을 장착하는 경우면 리셋을 해줘야지..
                    if (subType == eItemSubTypeData.E_ITEM_SUB_TYPE_EQUIP_BODY && m_SkinMesh != null && m_Material != null)
                    {
                        // Removing a body item resets the skin to the first material, undoing the
                        // level material set by _AttachEquipItem. m_Material must hold at least
                        // one entry here.
                        m_SkinMesh.material = m_Material[0];
                    }

                    // The sub type value doubles as the default part's type number.
                    yield return StartCoroutine(_AddDefaultPart((int)subType));
                }
            }
        }

        // Every branch that gets this far shows the default parts and refreshes the hit material.
        _DealyShowDefaultPart();

        _GetHitMaterial();
        yield break;
    }
    #region DefaultParts
    /// <summary>
    /// Only the first default part of the sub type is removed. The break right after Remove is
    /// needed because changing the list would invalidate the running foreach.
    /// </summary>
    void _DeleteDefaultParts(eItemSubTypeData eSubType)
    {
        foreach (var p in m_listDefaultPart)
        {
            if (p.SUB_TYPE == eSubType)
            {
                p.DeleteObject();
                m_listDefaultPart.Remove(p);
                break;
            }
        }
    }

    /// <summary>
    /// Deletes only the objects the worn costume attached for this sub type. The costume itself
    /// stays in m_listEquipItem.
    /// </summary>
    void _DeleteCostumeReplaceParts(eItemSubTypeData eSubType)
    {
        if (InstanceData == null)
            return;

        ItemInstanceInfo ItemInstance = InstanceData.GetCostumeItem(eSubType);
        foreach (var p in m_listEquipItem)
        {
            if (ItemInstance == p.ItemInstance)
            {
                p.DeleteObject(eSubType);
                break;
            }
        }
    }

    /// <summary>
    /// Unlike the single-type overload, this removes every match. Matches are collected in the
    /// reused tempListPart and removed in a second pass, so the list is not changed while it is
    /// being enumerated.
    /// </summary>
    void _DeleteDefaultParts(List<eItemSubTypeData> listSubType)
    {
        if (tempListPart == null)
            tempListPart = new List<DefaultPartInfo>();

        tempListPart.Clear();
        foreach (var p in m_listDefaultPart)
        {
            if (listSubType.Contains(p.SUB_TYPE) == true)
            {
                p.DeleteObject();
                tempListPart.Add(p);
            }
        }

        foreach (var p in tempListPart)
        {
            m_listDefaultPart.Remove(p);
        }
    }

    // 실제 착용해 있는 아이템 SubType 리스트 제거
    void _DeleteEquipParts(eItemSubTypeData eSubType)
    {
        // The first equipped item of this sub type is set to state NONE, dropped from the list and
        // has all its objects deleted. The break after Remove keeps the foreach from going on over
        // the changed list.
        foreach (var p in m_listEquipItem)
        {
            if (p == null)
            {
                continue;
            }
            if (p.ItemInstance.Template.ItemSubType == eSubType)
            {
                p.ItemInstance.ItemState = eItemInstanceState.E_ITEM_INSTANCE_STATE_NONE;
                m_listEquipItem.Remove(p);
                p.DeleteObjectAll();
                break;
            }
        }
    }

    /// <summary>
    /// Returns the first equipped item of the sub type, skipping null entries, or null if there is
    /// none.
    /// </summary>
    ItemClientInfo _GetEquipParts(eItemSubTypeData eSubType)
    {
        foreach (var p in m_listEquipItem)
        {
            if (p == null)
            {
                continue;
            }
            if (p.ItemInstance.Template.ItemSubType == eSubType)
            {                
                return p;
            }
        }
        return null;
    }

    IEnumerator _RefreshDefaultParts()
    {
        if (EnableDefaultParts == false)
            yield break;

        // 혹시나 해서 추가해본다.
        List<int> arrayData = new List<int>();
        List<DefaultPartInfo> arrayDeleteData = new List<DefaultPartInfo>();

        // 현재 파츠 가질 수 있는건 3000 ~ 3004
        // 그러면서 캐릭터가 장착가능할 약 5개의 파츠가 있을텐데..
        // 이것들을 기본 파츠 리스트에 넣어줘야한다.

        for (int nCount = 3000; nCount <= 3004; nCount++)
        {
            arrayData.Add(nCount);
        }

        foreach (ItemClientInfo itemInfo in m_listEquipItem)
        {
            // 기본 파츠중 장착가능한 리스트를 가지고 있는 마당이면 제거
            // 여기서 설정하는 리스트는 아이템 모델링을 위해 쓰이는것이니.. 코스튬이 아닌 slot만 검사하면 된다.
            if (arrayData.Contains((int)itemInfo.ItemInstance.Template.ItemSubType) == true)
            {
                arrayData.Remove((int)itemInfo.ItemInstance.Template.ItemSubType);
            }
        }

        // For example, with an item equipped at 3001 the candidates are 3000, 3002, 3003 and 3004.
        // An existing default part at 3001 is marked for deletion, and one at 3002 is kept and
        // struck out, leaving 3000, 3003 and 3004 to add.
        foreach (DefaultPartInfo defaultPart in m_listDefaultPart)
        {
            if (arrayData.Contains((int)defaultPart.SUB_TYPE) == false)
            {
                arrayDeleteData.Add(defaultPart);
            }
            else
            {
                arrayData.Remove((int)defaultPart.SUB_TYPE);
            }
        }

        // 디폴트 파츠 리스트에서 삭제
        foreach (DefaultPartInfo defaultPart in arrayDeleteData)
        {
            // Deletion happens after the scan, because removing from m_listDefaultPart inside the
            // foreach above would break its enumerator.
            defaultPart.DeleteObject();
            m_listDefaultPart.Remove(defaultPart);
        }

        foreach (int AddPartType in arrayData)
        {
            // 보관함에서 처리한 레이어 또는 코스튬의 정보보기 상태값을 비교
            // 보관함에서 처리할 녀석인 경우는 pass
            // 코스튬정보보기 상태값이 true 일 경우는 기본파트 리스트에 추가해줄 필요 없음
            if (InstanceData != null)
            {
                // A part covered by a worn costume gets no default part. Without InstanceData,
                // every remaining candidate is added.
                if (InstanceData.IsWearCostumeAtParts((eItemSubTypeData)AddPartType) == false)
                {
                    yield return StartCoroutine(_AddDefaultPart(AddPartType));
                }
            }
            else
            {
                // 오리지날 레이어는 다 추가해준다
                yield return StartCoroutine(_AddDefaultPart(AddPartType));
            }
        }

        // Parts are shown only after every added part's coroutine has finished, then the hit
        // material is refreshed.
        _DealyShowDefaultPart();

        _GetHitMaterial();

        yield break;
    }

    void _ClearDefaultParts()
    {
        // Null entries are skipped when deleting, and the list is emptied afterwards. The hit
        // material is refreshed because the rendered parts changed.
        foreach (DefaultPartInfo defaultPart in m_listDefaultPart)
        {
            if (defaultPart != null)
            {
                defaultPart.DeleteObject();
            }
        }
        m_listDefaultPart.Clear();

        _GetHitMaterial();
    }

    /// <summary>
    /// Adds the default part for one sub type. It reuses or creates the DefaultPartInfo, attaches
    /// the objects listed in the default-part JSON for this prefab and records them in
    /// m_DefaultPartInfoList.
    /// </summary>
    IEnumerator _AddDefaultPart(int partType)
    {
        string strName = GetObjectOriginalName();
        if (string.IsNullOrEmpty(ORIGINAL_PREFAB) == false)
            strName = ORIGINAL_PREFAB;

        
        DefaultPartInfo defaultPart = null;
        // An existing info of this type is reused, so repeated calls for one sub type keep a
        // single entry in m_listDefaultPart.
        foreach (var p in m_listDefaultPart)
        {
            if ((int)p.SUB_TYPE == partType)
            {
                defaultPart = p;
                break;
            }
        }
        
        // 기본 파츠 리스트가 없을경우 새로 생성하여 추가
        if (defaultPart == null)
        {
            defaultPart = new DefaultPartInfo();
            defaultPart.SUB_TYPE = (eItemSubTypeData)partType;
            m_listDefaultPart.Add(defaultPart);
        }

        JSONNode nodeData = BaseManager<HaObjectManager>.Instance.GetDefaultParts(strName, defaultPart.SUB_TYPE);        
        List<GameObject> arrayAttach = new List<GameObject>();

        List<string> arrayList = new List<string>();
        List<string> arrayEffectList = new List<string>();
        JSONDataStruct.GetDataArrayString(nodeData, "OBJECT_INFO", ref arrayList);
        // Unlike equipped items, default-part effects have no level suffix.
        JSONDataStruct.GetDataArrayString(nodeData, "EFFECT_INFO", ref arrayEffectList);

        foreach (string strTemp in arrayList)
        {
            string[] strSplit = strTemp.Split('@');
            if (strSplit == null)
                continue;
            if (strSplit[0].CompareTo("NULL") == 0)
                continue;
            if (strSplit[1].CompareTo("NULL") == 0)
                continue;

            Transform boneTransform = GetChildByName(SelfTransform, strSplit[0]);
            Transform attachTransform = GetChildByName(boneTransform, strSplit[1]);

            Vector3 scale = Vector3.zero;

            {
                string bundleName = string.Empty;

                // The bundle name is picked from a substring of the asset name, and the first
                // match in this order wins.
                if (strSplit[1].Contains("Kei") == true)
                    bundleName = "pc_kei";
                else if (strSplit[1].Contains("Irene") == true)
                    bundleName = "pc_irene";
                else if (strSplit[1].Contains("Leah") == true)
                    bundleName = "pc_leah";

                AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync(bundleName, strSplit[1], typeof(GameObject));
                while (!operation.IsDone())
                {
                    yield return new WaitForEndOfFrame();
                }

                GameObject prefabObject = operation.GetAsset<GameObject>();
                if (prefabObject != null)
                {
                    GameObject instantiateObject = (GameObject)Instantiate(prefabObject);
                    if (instantiateObject != null)
                    {
                        AssetBundleManager.UnloadAssetBundle(bundleName);


                        HavanaGlobal.ReAllocShader(instantiateObject);

                        instantiateObject.name = instantiateObject.name.Replace("(Clone)", string.Empty);
                        attachTransform = instantiateObject.transform;
                        scale = attachTransform.localScale;
                        
                        //본을 교체합니다
                        SkinnedMeshRenderer Origin_Mesh_Renderer = instantiateObject.GetComponentInChildren<SkinnedMeshRenderer>();
                        if (Origin_Mesh_Renderer != null)
                        {
                            // 리깅 처리
                            if (Origin_Mesh_Renderer.rootBone != null)
                            {
                                Origin_Mesh_Renderer.rootBone = m_dicBone[Origin_Mesh_Renderer.rootBone.name];
                            }

                            if (Origin_Mesh_Renderer.bones != null)
                            {
                                Transform[] dummyBones = new Transform[Origin_Mesh_Renderer.bones.Length];
                                for (int nCount = 0; nCount < Origin_Mesh_Renderer.bones.Length; nCount++)
                                {
                                    if (Origin_Mesh_Renderer.bones[nCount] == null)
                                        continue;

                                    dummyBones[nCount] = m_dicBone[Origin_Mesh_Renderer.bones[nCount].name];
                                }
                                Origin_Mesh_Renderer.bones = dummyBones;
                            }

                        }
                        

                        Transform dummyBone = GetChildByName(instantiateObject.transform, HavanaGlobal.BONE_ROOT);
                        if (dummyBone != null)
                        {
                            Destroy(dummyBone.gameObject);
                        }
                        // Default-part instances are left inactive here, unlike equipped parts.
                        instantiateObject.SetActive(false);
                    }
                }

            }

            if (attachTransform != null)
            {
                attachTransform.parent = boneTransform;

                // The position and rotation fields use the same bracketed x,y,z form as the
                // entries of equipped items.
                string[] strData = strSplit[2].Substring(1, strSplit[2].Length - 2).Split(',');
                attachTransform.localPosition = new Vector3(Convert.ToSingle(strData[0], CultureInfo.InvariantCulture), Convert.ToSingle(strData[1], CultureInfo.InvariantCulture), Convert.ToSingle(strData[2], CultureInfo.InvariantCulture));

                strData = strSplit[3].Substring(1, strSplit[3].Length - 2).Split(',');
                Vector3 vecRotation = new Vector3(Convert.ToSingle(strData[0], CultureInfo.InvariantCulture), Convert.ToSingle(strData[1], CultureInfo.InvariantCulture), Convert.ToSingle(strData[2], CultureInfo.InvariantCulture));
                Quaternion quatRotation = new Quaternion();
                quatRotation.eulerAngles = vecRotation;
                attachTransform.localRotation = quatRotation;
                attachTransform.localScale = scale;

                arrayAttach.Add(attachTransform.gameObject);
            }
        }

        foreach (string strTemp in arrayEffectList)
        {
            string[] strSplit = strTemp.Split('@');
            if (strSplit == null)
                continue;
            // The NULL marker skips an effect entry the same way it skips object entries.
            if (strSplit[0] == "NULL")
                continue;
            if (strSplit[1] == "NULL")
                continue;

            Transform boneTransform = GetChildByName(SelfTransform, strSplit[0]);
            Transform attachTransform = GetChildByName(boneTransform, strSplit[1]);
            if (attachTransform == null)
            {
                GameObject asset = DataLoader.Load<GameObject>(strSplit[1]);
                if (asset != null)
                {
                    GameObject instantiateObject = (GameObject)Instantiate(asset);
                    if (instantiateObject != null)
                    {
                        instantiateObject.name = instantiateObject.name.Replace("(Clone)", string.Empty);
                        attachTransform = instantiateObject.transform;
                    }
                }
            }

            if (attachTransform != null)
            {
                Vector3 position = attachTransform.localPosition;
                Quaternion rotation = attachTransform.localRotation;

                attachTransform.parent = boneTransform;


                attachTransform.localPosition = position;
                attachTransform.localRotation = rotation;

                arrayAttach.Add(attachTransform.gameObject);
            }
        }

        // Each call appends a new pairing of the attached objects with the part info, even when
        // the info was reused.
        m_DefaultPartInfoList.Add(new ArrayDefaultPartInfo(arrayAttach, defaultPart));
    }

    #endregion
    /// <summary>
    /// Fills dicBone with every transform under transformData, adding children before their parent.
    /// When names repeat, the first transform added keeps the key. Children tagged Idle_Effect are
    /// also moved to the Character layer and added once to OBJECT_DATA.ListIdleEffect.
    /// </summary>
    protected void _GetBone(Dictionary<string, Transform> dicBone, Transform transformData)
    {
        if (transformData == null)
            return;

        // Transform 하위에 또 Transform있으면 그점도 재귀적으로 파악한다.
        foreach (Transform childTransform in transformData)
        {
            _GetBone(dicBone, childTransform);

            if(childTransform.tag == "Idle_Effect")
            {
                // OBJECT_DATA is dereferenced for each Idle_Effect child, so it must be set before
                // the bone scan runs.
                if(OBJECT_DATA.ListIdleEffect.Contains(childTransform.gameObject) == false)
                {
                    childTransform.gameObject.layer = LayerMask.NameToLayer("Character");
                    OBJECT_DATA.ListIdleEffect.Add(childTransform.gameObject);
                }
            }
        }

        if (dicBone.ContainsKey(transformData.name))
            return;

        dicBone.Add(transformData.name, transformData);

    }


    public void ApplySpecializeSkill(SkillSpecializeInstanceInfo specializeInstanceInfo)
    {
        if (specializeInstanceInfo == null)
            return;


    }

}
