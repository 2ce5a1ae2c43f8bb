using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the game's objects (characters, skills, AI, moves, boards, triggers, managers). On top
/// of the cached GameObject and Transform of CacheObject it keeps what every object shares: the
/// object it belongs to (Parent), its state, UUID and frozen mode, and loose user data; it answers
/// custom-data queries and takes thrown events. The base answers every query with the default
/// value and ignores every event; subclasses override what they handle.
/// </summary>
public class BaseObject : CacheObject
{
	/// <summary>Name of the root bone of a character model (HavanaGlobal.BONE_ROOT).</summary>
	private const string BONE_ROOT = "Bone_Root";

	protected BaseObject m_Parent = null;
	protected eBaseObjectState m_objectState = eBaseObjectState.E_OBJECT_STATE_ACTIVE;
	protected CharacterTemplateData m_objectData = null;

	private Dictionary<string, object> m_dicUserData = new Dictionary<string, object>();

	/// <summary>The object this one belongs to (a character's HaObject, for example).</summary>
	public BaseObject Parent
	{
		get { return m_Parent; }
		set { m_Parent = value; }
	}

	public eBaseObjectState ObjectState
	{
		get { return m_objectState; }
		set { m_objectState = value; }
	}

	/// <summary>The template row of the character this object is (null for objects that are none).</summary>
	public CharacterTemplateData ObjectData
	{
		get { return m_objectData; }
	}

	public string UUID { get; set; } = string.Empty;

	public eFrozenMode isFrozen { get; set; } = eFrozenMode.e_FREE;

	public virtual void Init()
	{
	}

	public virtual eObjectType GetObjectType()
	{
		return eObjectType.E_OBJECT_TYPE_NONE;
	}

	public virtual void SetState(eBaseObjectState objectState)
	{
		m_objectState = objectState;
	}

	#region User Data
	/// <summary>Keeps a value under the key (a value already there is replaced).</summary>
	public void AddUserData(string strKey, object value)
	{
		m_dicUserData[strKey] = value;
	}

	/// <summary>The value under the key, or null.</summary>
	public object GetUserData(string strKey)
	{
		object value = null;
		m_dicUserData.TryGetValue(strKey, out value);
		return value;
	}

	public void RemoveUserData(string strKey)
	{
		m_dicUserData.Remove(strKey);
	}
	#endregion

	#region Custom Data
	public virtual object GetCustomData(eCustomDataType customData, object TempData1 = null, object TempData2 = null, object TempData3 = null)
	{
		return null;
	}

	public virtual int GetCustomDataInt(eCustomDataType customData, stGetCustomData stgetCustomData = new stGetCustomData())
	{
		return 0;
	}

	public virtual float GetCustomDataFloat(eCustomDataType customData, stGetCustomData stgetCustomData = new stGetCustomData())
	{
		return 0f;
	}

	public virtual bool GetCustomDataBool(eCustomDataType customData, stGetCustomData stgetCustomData = new stGetCustomData())
	{
		return false;
	}

	public virtual object GetCustomDataObject(eCustomDataType customData, stGetCustomData stgetCustomData = new stGetCustomData())
	{
		return null;
	}
	#endregion

	#region Event
	protected virtual void ThrowEvent(eThrowEventType eventType, stGetCustomData stThrowData = new stGetCustomData())
	{
	}

	/// <summary>Hands the event to this object.</summary>
	public void ThrowObject(eThrowEventType eventType, stGetCustomData stThrowData = new stGetCustomData())
	{
		ThrowEvent(eventType, stThrowData);
	}

	/// <summary>Hands the event to the object; a null (or destroyed) object takes nothing.</summary>
	public static void ThrowObject(BaseObject targetObject, eThrowEventType eventType, stGetCustomData stThrowData = new stGetCustomData())
	{
		if (targetObject == null)
			return;

		targetObject.ThrowEvent(eventType, stThrowData);
	}
	#endregion

	#region Utility
	/// <summary>
	/// Where the animated root bone (Bone_Root) is now: with bLocal its offset from this object along
	/// the object's own axes (what root motion has moved it), else its world position. Zero when the
	/// model has no such bone.
	/// </summary>
	public Vector3 GetAnimationPosition(bool bLocal)
	{
		Transform boneRoot = GetChildByName(SelfTransform, BONE_ROOT);
		if (boneRoot == null)
			return Vector3.zero;

		if (bLocal == false)
			return boneRoot.position;

		return SelfTransform.InverseTransformDirection(boneRoot.position - SelfTransform.position);
	}

	protected void printWarning(string strMessage)
	{
		UnityEngine.Debug.LogWarning(string.Format("[{0}] {1}", name, strMessage));
	}

	/// <summary>The first transform named strName under parent (parent itself included), searched depth first; null if none.</summary>
	public static Transform GetChildByName(Transform parent, string strName)
	{
		if (parent == null)
			return null;

		if (parent.name == strName)
			return parent;

		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform found = GetChildByName(parent.GetChild(i), strName);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>As GetChildByName, for the first name that contains strName.</summary>
	public static Transform GetChildByNameContains(Transform parent, string strName)
	{
		if (parent == null || strName == null)
			return null;

		if (parent.name.Contains(strName))
			return parent;

		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform found = GetChildByNameContains(parent.GetChild(i), strName);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>Shows or hides every renderer of the object and its children; the object stays active.</summary>
	public static void VisibleObject(GameObject targetObject, bool bVisible)
	{
		if (targetObject == null)
			return;

		Renderer[] renderers = targetObject.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; ++i)
		{
			renderers[i].enabled = bVisible;
		}
	}
	#endregion
}
