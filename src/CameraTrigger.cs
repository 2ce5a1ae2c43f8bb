/*
 * Configures the shared CameraController from a scene trigger. The serialized fields below are
 * packed into a JSON dictionary and passed to ChangeDefaultAction, and the controller's target
 * object and fixed position and rotation are set at the same time. A trigger marked m_StartCamera
 * applies itself once in InitTrigger with a forced start. Any other trigger applies itself through
 * ApplyCameraTrigger on its first UpdateTrigger whose base check returns OK. MakeJSON returns the
 * same dictionary as a string without applying it. OnDrawGizmos places a preview camera in the
 * editor from the same rotation, distance and offset values.
 */
using UnityEngine;

public class CameraTrigger : HavanaTrigger
{
	/// <summary>
	/// Each serialized value reaches the controller only as a string in the action JSON.
	/// InitTrigger, MakeJSON and ApplyCameraTrigger each write the same keys, so adding or renaming
	/// a key means changing all three builders.
	/// </summary>
	[SerializeField]
	public Vector3 m_Rotation = Vector3.zero;
	[SerializeField]
	public float m_Distance = 5f;
	[SerializeField]
	public float m_startDistance = 5f;
	[SerializeField]
	public float m_minDistance = 5f;
	[SerializeField]
	public float m_RotateSpeed = 5f;
	[SerializeField]
	public float m_DistanceSpeed = 5f;
	[SerializeField]
	public float m_MoveSpeed = 5f;
	[SerializeField]
	public Vector3 m_Offset = Vector3.zero;
	[SerializeField]
	public Vector3 m_LookOffset = Vector3.zero;
	[SerializeField]
	public float m_IdleOffsetApplyTime = 1f;
	[SerializeField]
	public bool m_RotateAnimation = true;
	[SerializeField]
	public bool m_DistanceAnimation = true;
	[SerializeField]
	public bool m_MoveAnimation = true;
	[SerializeField]
	public bool m_WorldSpace = true;
	[SerializeField]
	public bool m_RenderTerrain = true;
	/// <summary>
	/// m_Camera and m_TargetObject are read only by OnDrawGizmos, so they affect the editor preview
	/// and not the runtime camera.
	/// </summary>
	[SerializeField]
	public Camera m_Camera;
	[SerializeField]
	public GameObject m_TargetObject;
	/// <summary>
	/// Used as the follow target in UpdateTrigger; when it is null, ApplyCameraTrigger falls back
	/// to the current main character.
	/// </summary>
	[SerializeField]
	public GameObject m_CameraTarget;
	[SerializeField]
	public float m_IdleOffsetDistance;
	[SerializeField]
	public bool m_StartCamera;
	[SerializeField]
	public bool m_bCameraPositionUse;
	/// <summary>
	/// Sent under the key "Check_SmartCamera_Use", not under a key named for the center position.
	/// </summary>
	[SerializeField]
	public bool m_bCheckCameraCenterPos;
	[SerializeField]
	public bool m_bCheckSmartCameraRangeUse;
	[SerializeField]
	public float m_fSmartCameraMoveRange = 5f;
	[SerializeField]
	public float m_fCheckStartTime;
	[SerializeField]
	public float m_fCheckTime = 0.3f;
	[SerializeField]
	public float m_fWidthValue = 2f;
	[SerializeField]
	public float m_fHeightValue = 2f;
	/// <summary>
	/// The Range attribute limits this to 0..1 only in the Inspector; the code sends whatever value
	/// is stored as "CenterPosRate".
	/// </summary>
	[Range(0f, 1f)]
	[SerializeField]
	public float m_fCenterPointRate = 0.3f;
	[SerializeField]
	public float m_fSmartDistanceSpeed = 2.5f;
	[SerializeField]
	public float m_fSmartMoveSpeed = 1.2f;
	/// <summary>
	/// Read only by OnDrawGizmos: 0 previews the camera at m_Distance, and any other value previews
	/// it at m_minDistance.
	/// </summary>
	[SerializeField]
	public int m_nGizmoApplyDistanceType;

	public override eHavanaTriggerType GetTriggerType()
	{
		return eHavanaTriggerType.E_HAVANA_TRIGGER_TYPE_CAMERA;
	}

	public override void InitTrigger()
	{
		// Enumerating a Transform visits only its direct children, so deeper descendants keep
		// their active state. The children are hidden whether or not this is a start camera.
		foreach (Transform child in SelfTransform)
		{
			GameObject childObject = child.gameObject;
			if (childObject != null)
			{
				childObject.SetActive(false);
			}
		}
		// Start cameras are applied here instead of in UpdateTrigger, which returns END
		// immediately for them.
		if (m_StartCamera)
		{
			SimpleJSON.JSONObject actionData = JSONDataStruct.MakeDictionary();
			// duration and loop are constant strings, not fields; only the other keys vary from
			// trigger to trigger.
			actionData.Add("duration", "-1.0");
			actionData.Add("rotation", m_Rotation.ToString());
			actionData.Add("distance", m_Distance.ToString());
			actionData.Add("start_distance", m_startDistance.ToString());
			actionData.Add("min_distance", m_minDistance.ToString());
			actionData.Add("RotateSpeed", m_RotateSpeed.ToString());
			actionData.Add("DistanceSpeed", m_DistanceSpeed.ToString());
			actionData.Add("MoveSpeed", m_MoveSpeed.ToString());
			actionData.Add("loop", "true");
			actionData.Add("offset", m_Offset.ToString());
			actionData.Add("lookoffset", m_LookOffset.ToString());
			actionData.Add("RotateAnimation", m_RotateAnimation.ToString());
			actionData.Add("DistanceAnimation", m_DistanceAnimation.ToString());
			actionData.Add("MoveAnimation", m_MoveAnimation.ToString());
			actionData.Add("IdleOffsetDistance", m_IdleOffsetDistance.ToString());
			actionData.Add("IdleOffsetApplyTime", m_IdleOffsetApplyTime.ToString());
			actionData.Add("RenderTerrain", m_RenderTerrain.ToString());
			actionData.Add("WorldSpace", m_WorldSpace.ToString());
			actionData.Add("CameraPosUse", m_bCameraPositionUse.ToString());
			actionData.Add("Check_SmartCamera_Use", m_bCheckCameraCenterPos.ToString());
			actionData.Add("Check_SmartCamera_Range_Use", m_bCheckSmartCameraRangeUse.ToString());
			actionData.Add("SmartCamera_Range", m_fSmartCameraMoveRange.ToString());
			actionData.Add("CheckStartTime", m_fCheckStartTime.ToString());
			actionData.Add("CheckTime", m_fCheckTime.ToString());
			actionData.Add("WidthValue", m_fWidthValue.ToString());
			actionData.Add("HeightValue", m_fHeightValue.ToString());
			actionData.Add("CenterPosRate", m_fCenterPointRate.ToString());
			actionData.Add("SmartDistanceSpeed", m_fSmartDistanceSpeed.ToString());
			actionData.Add("SmartMoveSpeed", m_fSmartMoveSpeed.ToString());
			// The start is forced here. This branch does not assign m_target, so the controller
			// keeps whatever target it already had.
			CameraController.Instance.ChangeDefaultAction(actionData.ToString(), true);
			if (this != null && SelfTransform != null)
			{
				// The start pose is taken from SelfTransform, while the fixed target pose below
				// comes from base.transform.
				CameraController.Instance.m_StartCameraPosition = SelfTransform.position;
				CameraController.Instance.m_StartCameraRotation = SelfTransform.rotation;
				if (m_bCameraPositionUse)
				{
					CameraController.Instance.m_targetPosition = base.transform.position;
					CameraController.Instance.m_targetRotation = base.transform.rotation;
					CameraController.Instance.USE_TARGET_POS = true;
				}
				else
				{
					// Only the position is cleared here; m_targetRotation keeps its previous
					// value.
					CameraController.Instance.m_targetPosition = Vector3.zero;
					CameraController.Instance.USE_TARGET_POS = false;
				}
			}
		}
	}

	public override eHavanaTriggerUpdateResult UpdateTrigger()
	{
		// A start camera skips the base checks entirely and falls through to END, because
		// InitTrigger has already applied it.
		if (!m_StartCamera)
		{
			eHavanaTriggerUpdateResult eHavanaTriggerUpdateResult = base.UpdateTrigger();
			if (eHavanaTriggerUpdateResult != eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_OK)
			{
				return eHavanaTriggerUpdateResult;
			}
			// With neither an explicit target nor a fixed position, the camera needs the main
			// character to follow. Until GetCurrentMainCharacter returns one, the method returns
			// CONDITION_FALSE and applies nothing.
			if (m_CameraTarget == null && !m_bCameraPositionUse)
			{
				GameCharacter currentMainCharacter = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
				if (currentMainCharacter == null)
				{
					return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_CONDITION_FALSE;
				}
			}
			// bForceStart is always false here, because this branch runs only when m_StartCamera
			// is false.
			ApplyCameraTrigger(m_CameraTarget, m_StartCamera);
			RunCallTime = true;
		}
		// Every path that gets past the base check ends with END.
		return eHavanaTriggerUpdateResult.E_HAVANA_TRIGGER_UPDATE_RESULT_END;
	}

	/// <summary>
	/// Builds the same dictionary as ApplyCameraTrigger but leaves all CameraController state
	/// untouched.
	/// </summary>
	public string MakeJSON()
	{
		SimpleJSON.JSONObject actionData = JSONDataStruct.MakeDictionary();
		actionData.Add("duration", "-1.0");
		actionData.Add("rotation", m_Rotation.ToString());
		actionData.Add("distance", m_Distance.ToString());
		actionData.Add("start_distance", m_startDistance.ToString());
		actionData.Add("min_distance", m_minDistance.ToString());
		actionData.Add("RotateSpeed", m_RotateSpeed.ToString());
		actionData.Add("DistanceSpeed", m_DistanceSpeed.ToString());
		actionData.Add("MoveSpeed", m_MoveSpeed.ToString());
		actionData.Add("loop", "true");
		actionData.Add("offset", m_Offset.ToString());
		actionData.Add("lookoffset", m_LookOffset.ToString());
		actionData.Add("RotateAnimation", m_RotateAnimation.ToString());
		actionData.Add("DistanceAnimation", m_DistanceAnimation.ToString());
		actionData.Add("MoveAnimation", m_MoveAnimation.ToString());
		actionData.Add("IdleOffsetDistance", m_IdleOffsetDistance.ToString());
		actionData.Add("IdleOffsetApplyTime", m_IdleOffsetApplyTime.ToString());
		actionData.Add("RenderTerrain", m_RenderTerrain.ToString());
		actionData.Add("WorldSpace", m_WorldSpace.ToString());
		actionData.Add("CameraPosUse", m_bCameraPositionUse.ToString());
		actionData.Add("Check_SmartCamera_Use", m_bCheckCameraCenterPos.ToString());
		actionData.Add("Check_SmartCamera_Range_Use", m_bCheckSmartCameraRangeUse.ToString());
		actionData.Add("SmartCamera_Range", m_fSmartCameraMoveRange.ToString());
		actionData.Add("CheckStartTime", m_fCheckStartTime.ToString());
		actionData.Add("CheckTime", m_fCheckTime.ToString());
		actionData.Add("WidthValue", m_fWidthValue.ToString());
		actionData.Add("HeightValue", m_fHeightValue.ToString());
		actionData.Add("CenterPosRate", m_fCenterPointRate.ToString());
		actionData.Add("SmartDistanceSpeed", m_fSmartDistanceSpeed.ToString());
		actionData.Add("SmartMoveSpeed", m_fSmartMoveSpeed.ToString());
		return actionData.ToString();
	}

	/// <summary>
	/// Updates only the fixed-position state. In follow mode it also resets the rotation to
	/// identity and retargets the controller at the main character; if there is no main character,
	/// m_target is left unchanged.
	/// </summary>
	public void ApplyUseTargetPosition()
	{
		CameraController instance = CameraController.Instance;
		if (m_bCameraPositionUse)
		{
			instance.m_targetPosition = base.transform.position;
			instance.m_targetRotation = base.transform.rotation;
			instance.USE_TARGET_POS = true;
		}
		else
		{
			instance.m_targetPosition = Vector3.zero;
			instance.m_targetRotation = Quaternion.identity;
			instance.USE_TARGET_POS = false;
			GameCharacter currentMainCharacter = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
			if (currentMainCharacter != null)
			{
				instance.m_target = currentMainCharacter.SelfObject;
			}
		}
	}

	/// <summary>
	/// A null objectData is replaced by the main character's SelfObject. If there is no main
	/// character either, the controller's m_target is set to null.
	/// </summary>
	public void ApplyCameraTrigger(GameObject objectData = null, bool bForceStart = false)
	{
		SimpleJSON.JSONObject actionData = JSONDataStruct.MakeDictionary();
		actionData.Add("duration", "-1.0");
		actionData.Add("rotation", m_Rotation.ToString());
		actionData.Add("distance", m_Distance.ToString());
		actionData.Add("start_distance", m_startDistance.ToString());
		actionData.Add("min_distance", m_minDistance.ToString());
		actionData.Add("RotateSpeed", m_RotateSpeed.ToString());
		actionData.Add("DistanceSpeed", m_DistanceSpeed.ToString());
		actionData.Add("MoveSpeed", m_MoveSpeed.ToString());
		actionData.Add("loop", "true");
		actionData.Add("offset", m_Offset.ToString());
		actionData.Add("lookoffset", m_LookOffset.ToString());
		actionData.Add("RotateAnimation", m_RotateAnimation.ToString());
		actionData.Add("DistanceAnimation", m_DistanceAnimation.ToString());
		actionData.Add("MoveAnimation", m_MoveAnimation.ToString());
		actionData.Add("IdleOffsetDistance", m_IdleOffsetDistance.ToString());
		actionData.Add("IdleOffsetApplyTime", m_IdleOffsetApplyTime.ToString());
		actionData.Add("RenderTerrain", m_RenderTerrain.ToString());
		actionData.Add("WorldSpace", m_WorldSpace.ToString());
		actionData.Add("CameraPosUse", m_bCameraPositionUse.ToString());
		actionData.Add("Check_SmartCamera_Use", m_bCheckCameraCenterPos.ToString());
		actionData.Add("Check_SmartCamera_Range_Use", m_bCheckSmartCameraRangeUse.ToString());
		actionData.Add("SmartCamera_Range", m_fSmartCameraMoveRange.ToString());
		actionData.Add("CheckStartTime", m_fCheckStartTime.ToString());
		actionData.Add("CheckTime", m_fCheckTime.ToString());
		actionData.Add("WidthValue", m_fWidthValue.ToString());
		actionData.Add("HeightValue", m_fHeightValue.ToString());
		actionData.Add("CenterPosRate", m_fCenterPointRate.ToString());
		actionData.Add("SmartDistanceSpeed", m_fSmartDistanceSpeed.ToString());
		actionData.Add("SmartMoveSpeed", m_fSmartMoveSpeed.ToString());
		if (objectData == null)
		{
			GameCharacter currentMainCharacter = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
			if (currentMainCharacter != null)
			{
				objectData = currentMainCharacter.SelfObject;
			}
		}
		CameraController instance = CameraController.Instance;
		// When there is no controller instance, nothing is applied and the built JSON is
		// discarded.
		if (instance != null)
		{
			// m_target is assigned before ChangeDefaultAction is called with the new action.
			instance.m_target = objectData;
			instance.ChangeDefaultAction(actionData.ToString(), bForceStart);
			if (m_bCameraPositionUse)
			{
				instance.m_targetPosition = base.transform.position;
				instance.m_targetRotation = base.transform.rotation;
				instance.USE_TARGET_POS = true;
			}
			else
			{
				instance.m_targetPosition = Vector3.zero;
				instance.USE_TARGET_POS = false;
			}
		}
	}

	/// <summary>
	/// Editor preview. It needs m_Camera, plus either a target object or fixed-position mode, and
	/// it rewrites the preview camera's local position and rotation on every gizmo draw.
	/// </summary>
	private void OnDrawGizmos()
	{
		if (m_Camera == null)
		{
			return;
		}
		if (m_TargetObject == null && !m_bCameraPositionUse)
		{
			return;
		}
		Quaternion cameraRotation = Quaternion.Euler(m_Rotation);
		Vector3 cameraPosition = Vector3.zero;
		if (m_nGizmoApplyDistanceType == 0)
		{
			// The camera sits along the rotated back axis. For example, with m_Rotation (30,0,0)
			// and m_Distance 5, back*5 is (0,0,-5), and the 30 degree pitch turns it into (0, 2.5,
			// -4.33).
			cameraPosition = cameraRotation * (Vector3.back * m_Distance);
		}
		else
		{
			cameraPosition = cameraRotation * (Vector3.back * m_minDistance);
		}
		cameraPosition += m_Offset;
		m_Camera.transform.localPosition = cameraPosition;
		if (m_bCameraPositionUse)
		{
			// In fixed-position mode the camera aims at m_LookOffset in local space. With the
			// camera at (0,0,-5) and a zero look offset, the look direction is (0,0,5).
			m_Camera.transform.localRotation = Quaternion.LookRotation(m_LookOffset - cameraPosition);
		}
		else if (m_TargetObject != null)
		{
			// The aim point is the target's localPosition shifted by m_LookOffset, taken as a
			// direction from the computed camera position.
			m_Camera.transform.localRotation = Quaternion.LookRotation(m_TargetObject.transform.localPosition + m_LookOffset - cameraPosition);
		}
	}
}
