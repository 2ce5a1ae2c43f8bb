using UnityEngine;

/// <summary>
/// Owns every swap team. Teams are matched by name, so names that share a substring can hit the
/// wrong team in the Contains-based lookups.
/// </summary>
public class SwapCharacterManager : BaseManager<SwapCharacterManager> {
	// Swap Character List
	private System.Collections.Generic.List<BaseSwapCharacter> m_listSwapCharacter = new System.Collections.Generic.List<BaseSwapCharacter>();

	private stSwapCharacterInfo m_SwapCharacterInfo = new stSwapCharacterInfo();
	public stSwapCharacterInfo SWAP_CHARACTER_INFO {
		get { return m_SwapCharacterInfo; }
	}

	// Swap Character의 리스트
	public System.Collections.Generic.List<BaseSwapCharacter> LIST_SWAP_CHARACTER {
		get { return m_listSwapCharacter; }
	}

	/// <summary>
	/// BaseManager 초기화
	/// </summary>
	public override void Init() {
	}

	/// <summary>
	/// 연산 갱신
	/// </summary>
	private void Update() {
		// While paused, no team gets its per-frame update.
		if (m_PauseUpdate == true) {
			return;
		}

		BaseSwapCharacter baseSwap = null;
		for (int i = 0; i < m_listSwapCharacter.Count; ++i) {
			baseSwap = m_listSwapCharacter[i];
			baseSwap.UpdateSwapCharacter();
		}
	}

	/// <summary>
	/// Swap Character 리스트에 추가 
	/// </summary>
	public BaseSwapCharacter AddSwapCharacter(string strName, eSwapType swapType, GameCharacter baseObject1 = null, GameCharacter baseObject2 = null, GameCharacter baseObject3 = null) {
		// Swap Character 생성 
		BaseSwapCharacter baseSwap = _CreateSwap(strName, swapType);
		// The first character starts as the visible leader. The others are sent a disable event so
		// only one hero of the team is shown at a time.
		if (baseObject1 != null) {
			baseSwap.AddSwapCharacter(baseObject1);
			stGetCustomData customData = new stGetCustomData();
			customData.Temp_Bool1 = false;

			// Throw 이벤트
			BaseObject.ThrowObject(baseObject1.Parent, eThrowEventType.E_THROW_EVENT_TYPE_ENABLE, customData);
		}

		if (baseObject2 != null) {
			baseSwap.AddSwapCharacter(baseObject2);
			// Throw 이벤트
			BaseObject.ThrowObject(baseObject2.Parent, eThrowEventType.E_THROW_EVENT_TYPE_DISABLE, new stGetCustomData());

			// Object Get_Left
			Transform objLeft = BaseObject.GetChildByName(baseSwap.SwapPrefab.transform, "Left");
		}

		if (baseObject3 != null) {
			baseSwap.AddSwapCharacter(baseObject3);
			// Throw 이벤트
			BaseObject.ThrowObject(baseObject3.Parent, eThrowEventType.E_THROW_EVENT_TYPE_DISABLE, new stGetCustomData());

			// Object Get_Right
			Transform objRight = BaseObject.GetChildByName(baseSwap.SwapPrefab.transform, "Right");
		}

		// The team is added even when all three characters are null, so an empty team can be
		// listed and reach the rotation code.
		m_listSwapCharacter.Add(baseSwap);
		return baseSwap;
	}

	public bool IsEmptyInListSwapCharacter() {
		return (m_listSwapCharacter.Count > 0) ? false : true;
	}

	/// <summary>
	/// Swap Character 모두 삭제
	/// </summary>
	public void Clear() {
		// Only the GameObjects are destroyed here. The list is emptied right after, so no
		// destroyed entry stays reachable through the manager.
		foreach (BaseSwapCharacter character in m_listSwapCharacter) {
			if (character != null && character.gameObject != null) {
				UnityEngine.Object.Destroy(character.gameObject);
			}
		}
		m_listSwapCharacter.Clear();
	}

	/// <summary>
	/// 주어진 이름으로 Swap Character 얻기 
	/// </summary>
	public BaseSwapCharacter GetSwapCharacterByName(string strName) {
		BaseSwapCharacter baseSwap = null;
		for (int i = 0; i < m_listSwapCharacter.Count; ++i) {
			baseSwap = m_listSwapCharacter[i];
			if (baseSwap == null)
				continue;

			// This is a substring match, not equality. With "ab" requested, a team named "cab"
			// also matches, and the first such team in list order wins.
			if (baseSwap.SWAP_NAME.Contains(strName) == true) {
				return baseSwap;
			}
		}

		return null;
	}

	/// <summary>
	/// OBject가 포함되어 있는 Swap Character 얻기 
	/// </summary>
	public BaseSwapCharacter GetSwapCharacter(GameCharacter baseObject) {
		BaseSwapCharacter baseSwap = null;
		for (int i = 0; i < m_listSwapCharacter.Count; ++i) {
			baseSwap = m_listSwapCharacter[i];
			// Unlike the name lookup, null entries are not skipped here, so every listed team must
			// be non-null.
			if (baseSwap.HasCharacter(baseObject) == true) {
				return baseSwap;
			}
		}

		return null;
	}

	/// <summary>
	/// Swap Character 제거 
	/// </summary>
	public void RemoveSwap(BaseSwapCharacter swapCharacter) {
		m_listSwapCharacter.Remove(swapCharacter);
	}

	/// <summary>
	/// Swap Character 제거 (Name으로 제거)
	/// </summary>
	public void RemoveSwap(string strSwapName) {
		for (int i = 0; i < m_listSwapCharacter.Count; ++i) {
			BaseSwapCharacter baseSwap = m_listSwapCharacter[i];
			if (baseSwap == null)
				continue;

			// Exact name match, unlike the lookups. Only the first team with that name is removed.
			if (baseSwap.SWAP_NAME == strSwapName) {
				m_listSwapCharacter.Remove(baseSwap);
				break;
			}
		}
	}

	/// <summary>
	/// Character를 이용하여 Swap Character 제거 
	/// </summary>
	public void RemoveSwapByObject(GameCharacter baseObject) {
		BaseSwapCharacter baseSwap = null;
		for (int i = 0; i < m_listSwapCharacter.Count; ++i) {
			baseSwap = m_listSwapCharacter[i];
			// Only the first team containing the character is removed. Breaking right away also
			// avoids iterating a list that has just shrunk.
			if (baseSwap.HasCharacter(baseObject) == true) {
				m_listSwapCharacter.Remove(baseSwap);
				break;
			}
		}
	}

	/// <summary>
	/// 현재 메인 캐릭터 얻기 
	/// </summary>
	public GameCharacter GetCurrentMainCharacter(string strLoginID = "") {
		// An empty list returns null. Without a login ID, or when no team name contains it, the
		// first team is treated as the main one.
		if (m_listSwapCharacter.Count <= 0) {
			return null;
		}

		// Login ID가 주어지면 해당 Swap Character 찾기
		if (string.IsNullOrEmpty(strLoginID) == false) {
			for (int i = 0; i < m_listSwapCharacter.Count; ++i) {
				if (m_listSwapCharacter[i].SWAP_NAME.Contains(strLoginID) == true) {
					return m_listSwapCharacter[i].GetCurrentSwapCharacter();
				}
			}
		}

		return m_listSwapCharacter[0].GetCurrentSwapCharacter();
	}

	/// <summary>
	/// 메인 스왑 얻기
	/// </summary>
	public BaseSwapCharacter GetMainSwap(string strLoginID = "") {
		// Same fallback rule as GetCurrentMainCharacter: null when empty, otherwise the team whose
		// name contains the ID, else the first team.
		if (m_listSwapCharacter.Count <= 0) {
			return null;
		}

		// Login ID가 주어지면 해당 Swap Character 찾기
		if (string.IsNullOrEmpty(strLoginID) == false) {
			for (int i = 0; i < m_listSwapCharacter.Count; ++i) {
				if (m_listSwapCharacter[i].SWAP_NAME.Contains(strLoginID) == true) {
					return m_listSwapCharacter[i];
				}
			}
		}

		return m_listSwapCharacter[0];
	}

	/// <summary>
	/// Swap으로 등록된 캐릭터를 롤백한다.
	/// </summary>
	public void RollbackSwap(BaseSwapCharacter swapCharacter) {
		if (swapCharacter == null) {
			return;
		}

		swapCharacter.RollbackSwapSequence();
	}

	public void WarpMasterSkill(BaseSwapCharacter swapCharacter) {
		if (swapCharacter == null)
			return;

		swapCharacter.WarpMasterSkill();
	}

	/// <summary>
	/// 스왑한다
	/// </summary>
	public BaseSwapCharacter NextSwapCharacter(BaseObject baseObject, int nIndex = 0, int nUseSkill = 0) {
		if (baseObject == null) {
			// A null argument falls back to the first team, so the list must not be empty here.
			baseObject = m_listSwapCharacter[0];
		}

		BaseSwapCharacter swapCharacter = baseObject as BaseSwapCharacter;
		if (swapCharacter) {
			GameCharacter[] characterArray = swapCharacter.GetCharacterArray();
			foreach (GameCharacter testCharacter in characterArray) {
				// 특수 상태는 스왑 하지 않음 
				if (testCharacter.ObjectState == eBaseObjectState.E_OBJECT_STATE_RUSH) {
					return swapCharacter;
				}
			}

			int nCharacterCount = swapCharacter.GetSwapCharacterCount();
			// A team of zero or one characters has nothing to rotate to.
			if (nCharacterCount <= 1) {
				return swapCharacter;
			}

			// 현재 메인 캐릭터 얻기
			GameCharacter curMainCharacter = swapCharacter.GetCurrentSwapCharacter();
			GameCharacter newMainCharacter = swapCharacter.NextSwapCharacter(nIndex) as GameCharacter;

			// The old leader's pose is captured so the new leader appears exactly where it stood.
			// This reads curMainCharacter before the null check below.
			Vector3 vOldBasePosition = curMainCharacter.SelfTransform.position;
			Quaternion qRotation = curMainCharacter.SelfTransform.rotation;

			if (curMainCharacter != null) {
				Transform socialTransform = BaseObject.GetChildByNameContains(curMainCharacter.SelfTransform, "SwapCharacter");
				if (socialTransform != null) {
					BaseObject.ThrowObject(curMainCharacter.Parent, eThrowEventType.E_THROW_EVENT_TYPE_DISABLE_MAIN_SOCIAL, new stGetCustomData());
				}
			}

			if (newMainCharacter != null) {
				// 트랜스폼 정리하자 
				newMainCharacter.SelfTransform.localPosition = Vector3.zero;
				newMainCharacter.SelfTransform.localRotation = Quaternion.identity;
				newMainCharacter.SelfTransform.rotation = qRotation;

				BaseMove nextMove = newMainCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_MOVABLE, null, null, null) as BaseMove;
				if (nextMove != null) {
					nextMove.Warp(vOldBasePosition);
				}

				newMainCharacter.CompleteRefreshSkill(false);
				// Camera and main-character ownership move only when the team belongs to the local
				// player, found by login-ID substring.
				if (swapCharacter.SWAP_NAME.Contains(BaseManager<UserManager>.Instance.SELF_LOGIN_ID)) {
					// 카메라 찾기  
					CameraController curCamController = GameObject.FindObjectOfType<CameraController>();
					// If no camera exists in the scene, one is created from the "GameCamera"
					// resource at this manager's position.
					if (curCamController == null) {
						UnityEngine.Object camPrefab = DataLoader.Load<UnityEngine.Object>("GameCamera");
						GameObject camObject = GameObject.Instantiate(camPrefab, transform.position, Quaternion.identity) as GameObject;
						curCamController = camObject.GetComponent<CameraController>();
					}

					curCamController.m_target = newMainCharacter.SelfObject;
					BaseManager<CharacterManager>.Instance.MainCharacter = newMainCharacter.Parent as HaObject;
				}

				Transform childBoard = BaseObject.GetChildByName(newMainCharacter.SelfTransform, "Board");
				if (childBoard != null) {
					// The team root is reparented under the new leader's board. It is offset by
					// the negated main formation slot, so that slot lands on the leader. Example:
					// slot at (1,0,2) gives a root at (-1,0,-2).
					swapCharacter.SwapPrefab.transform.parent = childBoard;
					swapCharacter.SwapPrefab.transform.localPosition = swapCharacter.GetFormation(null).GetMainCharacterFormation().localPosition * -1.0f;
					swapCharacter.SwapPrefab.transform.localRotation = Quaternion.identity;
				}

				// Skill 정보 갱신
				swapCharacter.RefreshSkill();

				BaseObject[] subCharacters = swapCharacter.GetSubCharacter();
				MainCharacterAI mainAI = newMainCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI, null, null, null) as MainCharacterAI;
				if (mainAI != null) {
					// Main 정보 갱신 
					for (int i = 0; i < subCharacters.Length; ++i) {
						if (subCharacters[i] == null)
							continue;

						SubCharacterAI subAI = subCharacters[i].Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI, null, null, null) as SubCharacterAI;
						if (subAI != null) {
							subAI.SUB_INDEX = i;
							subAI.Parent_AI = mainAI;

							mainAI.Child_AI.Add(subAI);
						}
					}
				}
			}

			// Every completed rotation restarts the global swap cooldown from the loaded data.
			swapCharacter.GLOBAL_SWAP_COOLTIME = SWAP_CHARACTER_INFO.nGlobalCoolTime;
		}

		return swapCharacter;
	}

	/// <summary>
	/// Swap Character 생성
	/// </summary>
	private BaseSwapCharacter _CreateSwap(string strName, eSwapType swapType) {
		BaseSwapCharacter baseSwap = null;
		// Any other swap type creates nothing and returns null, which AddSwapCharacter then
		// dereferences.
		switch (swapType) {
			case eSwapType.E_SWAP_TYPE_SEQUENCE: {
					GameObject swapObject = new GameObject();
					swapObject.name = typeof(SequenceSwapCharacter).Name;

					swapObject.gameObject.transform.parent = SwapCharacterManager.Instance.transform;
					baseSwap = swapObject.AddComponent(typeof(SequenceSwapCharacter)) as SequenceSwapCharacter;
				}
				break;

			case eSwapType.E_SWAP_TYPE_RANDOM: {
					GameObject swapObject = new GameObject();
					swapObject.name = typeof(RandomSwapCharacter).Name;

					swapObject.gameObject.transform.parent = SwapCharacterManager.Instance.transform;
					baseSwap = swapObject.AddComponent(typeof(RandomSwapCharacter)) as RandomSwapCharacter;
				}
				break;
		}

		if (baseSwap != null) {
			baseSwap.SWAP_NAME = strName;

			// 초기화
			baseSwap.Init();
		}

		return baseSwap;
	}

	private void _LoadSwapCharacterInfo(string strFileName) {
		JSONDataStruct jsonData = new JSONDataStruct();
		if (jsonData.LoadJSONFile(strFileName) == false) {
			return;
		}

		SimpleJSON.JSONObject objRoot = jsonData.RootNode as SimpleJSON.JSONObject;
		if (objRoot == null) {
			return;
		}

		// Each top-level entry overwrites the same fields, so the last non-empty array in
		// iteration order decides both cooldowns. Only its first element is read.
		foreach (System.Collections.Generic.KeyValuePair<string, SimpleJSON.JSONNode> itPair in objRoot) {
			SimpleJSON.JSONArray arrayData = itPair.Value as SimpleJSON.JSONArray;
			if (arrayData == null || arrayData.Count == 0) {
				continue;
			}

			int nGlobalCoolTime = JSONDataStruct.GetDataInt(arrayData[0], "GLOBAL_COOLTIME");
			int nCoolTime = JSONDataStruct.GetDataInt(arrayData[0], "COOLTIME");

			m_SwapCharacterInfo.nGlobalCoolTime = nGlobalCoolTime;
			m_SwapCharacterInfo.nCoolTime = nCoolTime;
		}
	}
}
