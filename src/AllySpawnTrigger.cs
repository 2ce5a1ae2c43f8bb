/*
 * Spawns this trigger's child objects as player-team characters and then waits for all of them to
 * die. InitTrigger prepares the children (shader reallocation and visibility). The first OK pass
 * of UpdateTrigger builds each character, passes it to HaObjectManager and TriggerManager and adds
 * up its max HP. Updates after that only poll death states. m_SpawnCharacter and m_AllCharacterHP
 * are shared with GetSpawnCharacterPer, which reports the HP still left as a fraction. While
 * m_PlayCount is above 1 the children are cloned; otherwise they are detached and spawned
 * themselves.
 */
using System.Collections.Generic;
using UnityEngine;

public class AllySpawnTrigger : HavanaTrigger {
  /// <summary>
  /// Effect taken from the effect pool at each spawn position and at each linked object's position;
  /// when null, neither effect is played.
  /// </summary>
  [SerializeField] GameObject m_ParticlePrefab = null;

  /// <summary>
  /// Passed to the spawned character in the game mode event; when true, the effect at the spawn
  /// position is skipped, but effects at linked objects still play.
  /// </summary>
  public bool m_SpawnAnimationShow = false;
  public bool m_bHideCharacter = false;

  /// <summary>
  /// Characters spawned by this trigger, kept until the END result so their death state and HP can
  /// be polled.
  /// </summary>
  List<HaObject> m_SpawnCharacter = new List<HaObject>();
  /// <summary>
  /// Sum of the max HP of every spawned character; used as the denominator in GetSpawnCharacterPer.
  /// </summary>
  float m_AllCharacterHP = 0.0f;
  /// <summary>
  /// Limits the world boss skill helper call to once per instance; InitTrigger does not reset it.
  /// </summary>
  bool bSetWorldBoss = false;

  public GameObject ParticlePrefab {
    get {
      return m_ParticlePrefab;
    }
    set {
      m_ParticlePrefab = value;
    }
  }
  public override eHavanaTriggerType GetTriggerType() {
    return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_ALLY_SPAWN;
  }

  public override eHavanaTriggerMode GetTriggerMode() {
    return eHavanaTriggerMode.E_HAVANA_TRIGGER_MODE_NONE;
  }

  public override void InitTrigger() {
    base.InitTrigger();
    // Clears the spawn bookkeeping so the HP fraction starts from an empty set.
    m_SpawnCharacter.Clear();
    m_AllCharacterHP = 0.0f;
    Transform child = null;
    // Children that carry their own HavanaTrigger are nested triggers, not characters, so this
    // loop and the spawn loop both skip them.
    for(int i=0; i < SelfTransform.childCount; i++) {
      child = SelfTransform.GetChild(i);
      HavanaTrigger trigger = child.GetComponent<HavanaTrigger>();
      if(trigger != null) continue;
      GameObject Child = child.gameObject;
      if(Child != null) {
        HavanaGlobal.ReAllocShader(Child);

        // Hidden children stay inactive until the spawn step calls SetActive(true) on them.
        if(m_bHideCharacter == true) {
          Child.SetActive(false);
        } else {
           Child.SetActive(true);
        }
      }
    }
  }

  public override eHavanaTriggerUpdateResult UpdateTrigger() {
    eHavanaTriggerUpdateResult triggerState = base.UpdateTrigger();
    if(triggerState != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK) return triggerState;

    // Both spawning and the world boss helper wait until the game GUI exists.
    if(BaseManager<UIManager>.Instance.GAME_GUI == null) 
      return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;

    // Once spawning is done, each update only polls; an empty list, or one holding only nulls,
    // counts as all dead.
    if(EventComplete) {
      bool allDie = true;
      HaObject haObj = null;
      for(int i=0; i < m_SpawnCharacter.Count; i++) {
        haObj = m_SpawnCharacter[i];

        if(haObj == null) continue;
        if(haObj.ObjectState != eBaseObjectState.E_OBJECT_STATE_DIE) allDie = false;
      }
      if(bSetWorldBoss == false) {
        if(BaseManager<UIManager>.Instance.GAME_GUI != null) {
          BaseManager<UIManager>.Instance.GAME_GUI.SetWorldBossSkillHelper();
        }
        bSetWorldBoss = true;
      }
      // Ends only when every spawned character is dead and m_PlayCount is 0; in every other case
      // it keeps waiting.
      if(allDie == true && m_PlayCount == 0) { 
        m_SpawnCharacter.Clear();
        return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
      }
      return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_WAIT;
    }
    
    bool preventObjectDestroy = true;

    // With more than one play left, the children act as templates and are cloned; with m_PlayCount
    // at 1 or less, the children themselves are spawned.
    if(m_PlayCount <= 1) {
      preventObjectDestroy = false;
    }

    Transform child = null;
    for(int i=0; i < SelfTransform.childCount; i++) {
      child = SelfTransform.GetChild(i);
      HavanaTrigger trigger = child.GetComponent<HavanaTrigger>();
      if(trigger != null) continue;
      GameObject Child = child.gameObject;
      if(Child != null) {
        GameObject SpawnObject = null;
        if(preventObjectDestroy) {
          SpawnObject = (GameObject)GameObject.Instantiate(Child, Child.transform.position, Child.transform.rotation);
          HavanaGlobal.ReAllocShader(SpawnObject);
        } else {
          SpawnObject = Child;
          // End 되고 활성되지 않는 동안 Unload 되면 원복 이슈 발생.
          child.SetParent(null, true);
          // Detaching removes the child from SelfTransform, so the next child moves into index i.
          // With children A, B, C, detaching A at i=0 leaves B at index 0, and i-- followed by i++
          // visits index 0 again.
          i--;
        }
        
        SpawnObject.SetActive(true);
        
        Vector3 SpawnPos = SpawnObject.transform.position;
        Quaternion SpawnRot = SpawnObject.transform.rotation;

        HaObject haObj = SpawnObject.GetComponent<HaObject>();
        // Objects without a HaObject are activated but are not registered or counted.
        if(haObj == null) continue;

        // The UUID is the spawn position to one decimal plus the play count; for example, position
        // (1.23, 0, 4.56) with m_PlayCount 2 gives "(1.2, 0.0, 4.6)_2".
        haObj.UUID = StringUtils.Append(SpawnPos.ToString("F1"), "_", m_PlayCount.ToString());


        CharacterTemplateData data = BaseManager<CharacterManager>.Instance.GetTemplate(haObj.CharacterTemplateID);
        string grow_table = data.GetString(eCharacterTemplateDataType.GROW_TEMPLATE_ID);

        CharacterFactorTable orgData = new CharacterFactorTable(grow_table, haObj.MonsterLevel, 0, 
          1, null, null, haObj.MonsterDifficulty, 1);

        orgData.ChangeAttribute(haObj.MonsterAttribute);
        eAIType aiType = (eAIType)data.GetInteger(eCharacterTemplateDataType.AI_ID);

        // Only the host uses the template's AI; every other client drives the character as a
        // network object.
        if(!BaseManager<UserManager>.Instance.SelfHost) {
          aiType = eAIType.E_AI_TYPE_NETWORK;
        }
        haObj.InitObject(orgData, haObj.CharacterTemplateID, 
          eHavanaTeamType.E_TEAM_PLAYER, eLanlefenObjectType.E_OBJECT_TYPE_CHARACTER, 
          aiType, true, true, true);
        
        if(BaseManager<UserManager>.Instance.SelfHost && BaseManager<UserManager>.Instance.MultiPlaying) {
          NGUITools.AddMissingComponent<HaObjectNeworkCharacter>(haObj.SelfObject);
        }
        // Initialises link components anywhere under the character; objLink is used again below to
        // send events and place effects.
        HaObjectLink[] objLink = haObj.GetComponentsInChildren<HaObjectLink>();
        if(objLink != null) {
          for(int j=0; j < objLink.Length; j++) {
            if(objLink[j] == null) continue;
            objLink[j].InitLink();
          }
        }

        HaObjectWBLink[] objWBLink = haObj.GetComponentsInChildren<HaObjectWBLink>();
        if(objWBLink != null) {
          for(int j = 0; j < objWBLink.Length; j++) {
            if(objWBLink[j] == null) continue;
            objWBLink[j].InitLink();
          }
        }

        BaseManager<CharacterManager>.Instance.SetDefaultMaterialColor(haObj.OBJECT_DATA);
        BaseManager<HaObjectManager>.Instance.AddObject(haObj);

        m_SpawnCharacter.Add(haObj);
        // Adds this character's max HP to the total used by GetSpawnCharacterPer.
        m_AllCharacterHP += haObj.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);
        // Pairs the child's HaObject with the spawned one; on the last play these are the same
        // object.
        BaseManager<TriggerManager>.Instance.MonsterHPInvokeSet(Child.GetComponent<HaObject>(), haObj);

        // The game mode event, the boss event and the particles all run only when not in server
        // mode.
        if(BaseManager<TriggerManager>.Instance.SERVER_MODE == false) {
          BaseObject.ThrowObject(haObj, eThrowEventType.E_THROW_EVENT_TYPE_GAME_MODE, new stGetCustomData { Temp_Object1 = m_SpawnAnimationShow });

		  	  int iBossEvent = data.GetInteger(eCharacterTemplateDataType.BOSS_EVENT);
          // A boss event is shown only when the template defines one and UIManager reports that it
          // has one.
          if(iBossEvent !=  (int)eCharacterBossEventPlayType.E_BOSS_EVENT_NONE && BaseManager<UIManager>.Instance.HasBossEvent() == true) {       	        
			      BaseManager<UIManager>.Instance.ShowBossEvent(haObj.OBJECT_DATA, (eCharacterBossEventPlayType)iBossEvent );
		      }

          if(m_ParticlePrefab != null && !m_SpawnAnimationShow) {
            GameObject go = null;
            go = BaseManager<EffectPoolManager>.Instance.GetEffect(ParticlePrefab, Vector3.zero, Quaternion.identity);
            if(go != null) {
              go.transform.position = SpawnPos;
            }
          }

          if(objLink != null) {
            for(int j=0; j < objLink.Length; j++) {
              if(objLink[j] == null) continue;
              BaseObject.ThrowObject(objLink[j], eThrowEventType.E_THROW_EVENT_TYPE_GAME_MODE);

              if(m_ParticlePrefab != null) {
                GameObject fx = null;
                fx = BaseManager<EffectPoolManager>.Instance.GetEffect(ParticlePrefab, Vector3.zero, Quaternion.identity);
                if(fx != null) {
                  fx.transform.position = objLink[j].SelfTransform.position;
                }
              }
            }
          }
        }
      }
    }

    // Marks the spawn as done, so later updates take the polling branch.
    EventComplete = true;
    RunCallTime = true;
    PlayDataDecrease();
    return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK;
  }

  /// <summary>
  /// Before spawning, this returns the base value. After spawning, it returns the summed current HP
  /// of living characters divided by the total max HP. For example, with max HP of 1000 and 500 the
  /// total is 1500; if the first is dead and the second has 300, the result is 0.2. A total of zero
  /// or less, or an empty list, gives 0.
  /// </summary>
  public override float GetSpawnCharacterPer() {
    if(!EventComplete) return base.GetSpawnCharacterPer();
    float ret = 0.0f;
    float nCurrentHp = 0.0f;
    if(m_AllCharacterHP <= 0.0f) return ret;
    if(m_SpawnCharacter != null && m_SpawnCharacter.Count > 0) {
      for(int i=0; i < m_SpawnCharacter.Count; i++) {
        if(m_SpawnCharacter[i].ObjectState != eBaseObjectState.E_OBJECT_STATE_DIE) {
          nCurrentHp += m_SpawnCharacter[i].GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP);
        }
      }
      ret = nCurrentHp / m_AllCharacterHP;
    }

    return ret;
  }
}
