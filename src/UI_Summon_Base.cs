/*
 * Supplies the shared base for summon popups: it shows the character's name, rank stars and
 * tooltip, and builds a dummy copy of the character to display at a marker transform. Init picks
 * the character data and Refresh draws the labels and stars from it. One of two coroutine builders
 * makes the dummy, waits until ShowSummonCharacter clears bWait, then parents it under
 * m_MasterPosition, freezes its movement and calls DestroyTouchDisableObject. The WaitLoadDone
 * wrappers run a builder and, three frames later, apply the placement again through SetPos.
 * Subclasses override DestroyTouchDisableObject and ShowSummonCharacter to add their own UI on top
 * of these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UI_Summon_Base : BasePopup
{
	[SerializeField] private Transform m_MasterPosition;
	[SerializeField] protected BoxCollider m_NoClickBoxColl;
	[SerializeField] protected UILabel m_MasterName_Label;
	[SerializeField] private GameObject m_RankStarPrefab;
	[SerializeField] private UIGrid m_Grid;
	[SerializeField] protected UILabel m_ToolTip_1_Label;

	/// <summary>
	/// Stays NONE unless a subclass sets it; Refresh uses it to decide whether the stars are drawn
	/// here.
	/// </summary>
	protected eSummonPopupType m_PopupType = eSummonPopupType.NONE;
	/// <summary>
	/// Set only once a builder has finished waiting; until then every method that checks it skips
	/// its work.
	/// </summary>
	protected HaObject m_objDummyCharacter = null;

	protected CharacterInstanceData m_CharacterInstanceData;

	protected string m_strName = string.Empty;
	/// <summary>
	/// Starts true, so each builder holds the finished dummy until ShowSummonCharacter clears it;
	/// nothing here sets it back to true, so builds started later are placed as soon as they are
	/// ready.
	/// </summary>
	protected bool bWait = true;

	public virtual void Init(eSummonPopupType _popupType)
	{
		// The popup type argument is not read here.
		m_CharacterInstanceData = BaseManager<TroopManager>.Instance.CHARACTER_INST_DATA;
	}

	protected override void Refresh()
	{
		if (m_CharacterInstanceData == null)
			return;

		if (m_MasterName_Label != null)
		{
			m_strName = BaseManager<StringTable>.Instance.GetString(BaseManager<CharacterManager>.Instance.GetCharacterInfo(m_CharacterInstanceData.CharacterTemplate, eCharacterInfoDataType.NAME));
			m_MasterName_Label.text = m_strName;
		}

		int nRank = 1;
		int nAwakeningRank = 0;
		bool bRankStarVisible = true;

		// Both gacha modes hide the stars here, so subclasses draw them if needed; any other mode
		// shows rank and awakening stars, for example rank 4 with awakening 1.
		if(m_PopupType == eSummonPopupType.GACHA_SUMMON_MASTER
			|| m_PopupType == eSummonPopupType.GACHA_SUMMON_STONE)
		{
			nRank = m_CharacterInstanceData.Rank;
			nAwakeningRank = 0;
			bRankStarVisible = false;
		}
		else
		{
			nRank = m_CharacterInstanceData.Rank;
			nAwakeningRank = m_CharacterInstanceData.AwakeningRank;
		}

		if (m_Grid != null && bRankStarVisible)
			BaseManager<UIManager>.Instance.SetCharacterStarRank(nRank, nAwakeningRank, m_Grid, m_RankStarPrefab, true);
		
	}

	public void SetRankStar(int nRank, int nAwakeingRank)
	{
		BaseManager<UIManager>.Instance.SetCharacterStarRank(nRank, nAwakeingRank, m_Grid, m_RankStarPrefab, true);
	}

	public void SetActiveGrid( bool _Active)
	{
		if (m_Grid != null)
		{
			m_Grid.gameObject.SetActive(_Active);
		}
	}

	


	/// <summary>
	/// Builds from the troop manager's gacha summon prefab when one exists, otherwise asks the
	/// object manager for a new character; every early exit still releases the touch blocker.
	/// </summary>
	public IEnumerator MakeDummyCharacter()
	{
		if( m_CharacterInstanceData == null )
		{
			DestroyTouchDisableObject();
			yield break;
		}

        HaObject summonObject = BaseManager<TroopManager>.Instance.GetGachaSummonPrefab(m_CharacterInstanceData.TreeIndex);
        HaObjectResult result = null;

        if(summonObject == null)
        {
            // Created at (100,100,100), out of view; the loop polls once per frame until the
            // result carries its object.
            result = BaseManager<HaObjectManager>.Instance.MakeCharacter(m_CharacterInstanceData, eHavanaTeamType.E_TEAM_PLAYER, Vector3.one * 100.0f, Quaternion.identity, eAIType.E_AI_TYPE_DEFAULT, false);
            while (result.m_Data == null)
            {
                yield return new WaitForEndOfFrame();
	        }
        }
        else
        {
            GameObject tempSummoObject = Instantiate(summonObject.SelfObject, Vector3.zero, Quaternion.identity);
            m_objDummyCharacter = tempSummoObject.GetComponent<HaObject>();
            m_objDummyCharacter.TreeIndex = summonObject.TreeIndex;
            m_objDummyCharacter.InstanceData = summonObject.InstanceData;

            m_objDummyCharacter.InitObject(summonObject.FactorTable, summonObject.CharacterTemplateID, summonObject.TeamType, eLanlefenObjectType.E_OBJECT_TYPE_CHARACTER, eAIType.E_AI_TYPE_SUB_CHARACTER, true, false, true);
        }
        

        // Holds the ready dummy off-screen until ShowSummonCharacter clears bWait.
        while (bWait)
		{
			yield return new WaitForEndOfFrame();
		}

        if (summonObject == null)
        {
            // In the prefab path the dummy was assigned right after instantiation; here it is
            // taken from the finished result.
            m_objDummyCharacter = result.m_Data;
        }

        // Movement is disabled, the dummy is parented at the marker with zero local offset, and a
        // TroopRotator is added; AI movement is locked as well when an AI exists.
        m_objDummyCharacter.MOVE_COMPONENT.enabled = false;
		m_objDummyCharacter.SelfTransform.position = Vector3.zero;
		m_objDummyCharacter.SelfTransform.SetParent(m_MasterPosition, false);
		m_objDummyCharacter.SelfTransform.localPosition = Vector3.zero;
		m_objDummyCharacter.SelfObject.AddComponent<TroopRotator>();

        if (m_objDummyCharacter.AI != null)
        {
            m_objDummyCharacter.AI.LockMove = true;
        }

		DestroyTouchDisableObject();
	}

	/// <summary>
	/// Puts the dummy back at the marker's origin and copies the marker's rotation; a missing dummy
	/// or transform is skipped.
	/// </summary>
	public virtual void DestroyTouchDisableObject()
	{
		if (m_objDummyCharacter != null && m_objDummyCharacter.SelfTransform != null)
		{
			m_objDummyCharacter.SelfTransform.localPosition = Vector3.zero;
			m_objDummyCharacter.SelfTransform.rotation = m_MasterPosition.rotation;
		}
	}

	public virtual void ShowSummonCharacter()
	{
		// Releases whichever builder is waiting on bWait.
		bWait = false;
	}

	protected virtual void ShowSummonToolTip()
	{
		if (m_ToolTip_1_Label != null)
		{
			string strTextSummonToolTip = BaseManager<GachaShopManager>.Instance.GachaShopSetting.m_strSummonTooltip_1;
			string strResultString = BaseManager<StringTable>.Instance.GetString(strTextSummonToolTip);

			// Rank falls back to 1 when there is no character data.
			int nRank = 1;
			if (m_CharacterInstanceData != null)
			{
				nRank = m_CharacterInstanceData.Rank;
			}

			string strResult = string.Empty;
			// The two '$' values are passed in a different order for Thai: name then rank, while
			// other languages get rank then name, such as {"3", name} for rank 3.
			if(BaseManager<OptionManager>.Instance.LANGUAGESETTINGTYPE == eHavanaLanguageSetting.E_LANGUAGE_THAI)
            {
				strResult = StringUtils.Replace(strResultString, '$', new string[] { m_strName, nRank.ToString() });
			}
			else
            {
				strResult = StringUtils.Replace(strResultString, '$', new string[] { nRank.ToString(), m_strName });
			}

			m_ToolTip_1_Label.text = strResult;
		}

	}

	public override void OnOkClick()
	{
		base.OnOkClick();

		DeleteSelfObject();
	}

	public IEnumerator _MakeDummyCharacter()
	{
		if (m_CharacterInstanceData == null)
		{
			DestroyTouchDisableObject();
			yield break;
		}

        GameObject summonGameObject = BaseManager<TroopManager>.Instance._MakeCopySummonCharacter(m_CharacterInstanceData.TreeIndex);

        // When there is no cached copy, one is built and the copy is then fetched again; if it is
        // still missing the coroutine releases the touch blocker and stops.
        if (summonGameObject == null)
        {
            yield return BaseManager<TroopManager>.Instance._MakeDummyCharacter(m_CharacterInstanceData);
            summonGameObject = BaseManager<TroopManager>.Instance._MakeCopySummonCharacter(m_CharacterInstanceData.TreeIndex);
        }

        if (summonGameObject == null)
        {
            DestroyTouchDisableObject();
            yield break;
        }


        HaObject summonObject = summonGameObject.GetComponent<HaObject>();
        if (summonObject != null)
        {
            CharacterTemplateData templateData = BaseManager<CharacterManager>.Instance.GetTemplateTreeIndex(m_CharacterInstanceData.TreeIndex);
            CharacterFactorTable returnInstanceFactor = null;
            // The stats come from the template plus the instance's level, reinforce, rank, enhance
            // groups and awakening rank, and PARENT links them back to the instance.
            returnInstanceFactor = BaseManager<CharacterManager>.Instance.GetGrowFactor(templateData, m_CharacterInstanceData.LEVEL, m_CharacterInstanceData.Reinforce, m_CharacterInstanceData.Rank,
                m_CharacterInstanceData.ENHANCE_GROUP, m_CharacterInstanceData.EX_ENHANCE_GROUP, 0, m_CharacterInstanceData.AwakeningRank);
            returnInstanceFactor.PARENT = m_CharacterInstanceData;

            summonObject.TreeIndex = m_CharacterInstanceData.TreeIndex;
            summonObject.InstanceData = m_CharacterInstanceData;


            bool bDecal = !BaseManager<BattleTutorialManager>.Instance.PLAY_BATTLE_TUTORIAL;
            // The copy is initialized with these computed stats and the sub-character AI type, not
            // with the copy's own factor table.
            summonObject.DisableDecal(false);
            summonObject.InitObject(returnInstanceFactor, summonObject.CharacterTemplateID, summonObject.TeamType, eLanlefenObjectType.E_OBJECT_TYPE_CHARACTER, eAIType.E_AI_TYPE_SUB_CHARACTER, true, false, true);
        }


        // As in the other builder, the dummy is kept unplaced until ShowSummonCharacter clears
        // bWait.
        while (bWait)
		{
			yield return new WaitForEndOfFrame();
		}

		m_objDummyCharacter = summonObject;

		m_objDummyCharacter.MOVE_COMPONENT.enabled = false;
		m_objDummyCharacter.SelfTransform.position = Vector3.zero;
		m_objDummyCharacter.SelfTransform.SetParent(m_MasterPosition, false);
		m_objDummyCharacter.SelfObject.AddComponent<TroopRotator>();
		m_objDummyCharacter.SelfTransform.localPosition = Vector3.zero;
		if (m_objDummyCharacter.AI != null)
			m_objDummyCharacter.AI.LockMove = true;
		DestroyTouchDisableObject();
	}


	public void showlog()
	{
		if (m_objDummyCharacter == null)
		{
			Debug.ForceLogError("showlog m_objDummyCharacter : null");
			return;
		}

		if (m_objDummyCharacter.SelfTransform.parent != null)
		{
			Debug.ForceLogError("showlog parent : " + m_objDummyCharacter.SelfTransform.parent);
		}
		else
		{
			Debug.ForceLogError("showlog parent : null");
		}

		Debug.ForceLogError("showlog m_objDummyCharacter.position  : " + m_objDummyCharacter.SelfTransform.position);
		Debug.ForceLogError("showlog m_objDummyCharacter.localposition  : " + m_objDummyCharacter.SelfTransform.localPosition);
	}

	public void SetPos()
	{
		if (m_MasterPosition == null)
		{
			Debug.ForceLogError("SetPos m_MasterPosition : null");
			return;
		}

		if (m_objDummyCharacter == null)
		{
			Debug.ForceLogError("SetPos m_objDummyCharacter : null");
			return;
		}

		m_objDummyCharacter.SelfTransform.SetParent(m_MasterPosition, false);
		m_objDummyCharacter.SelfTransform.localPosition = Vector3.zero;
		m_objDummyCharacter.SelfTransform.rotation = m_MasterPosition.rotation;
	}

	/// <summary>
	/// After the builder finishes, three end-of-frame waits pass before SetPos sets the parent,
	/// position and rotation again, overwriting any transform changes made in those frames.
	/// </summary>
	public IEnumerator _WaitLoadDone()
	{
		yield return _MakeDummyCharacter();

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		SetPos();
	}

	public IEnumerator WaitLoadDone()
	{
		yield return MakeDummyCharacter();

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		SetPos();
	}
}
