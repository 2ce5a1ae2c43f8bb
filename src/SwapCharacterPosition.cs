/*
 * Holds a formation's slot transforms and answers position queries for it: the slot for a sub
 * index, the main character's slot, the center, and the main slot's offset from the center. Each
 * lookup falls back to this object's own transform, or to a zero distance, when a slot is missing
 * or null.
 */
using UnityEngine;

public class SwapCharacterPosition : CacheObject {
	[SerializeField]
	private Transform m_CenterPosition;

	[SerializeField]
	private Transform[] m_arrSubPosition;
	private int m_nMainCharacterIndex;

	private System.Collections.Generic.Dictionary<GameCharacter, Vector3> m_dicCustomRevivalPosition = new System.Collections.Generic.Dictionary<GameCharacter, Vector3>();


	public int MAIN_CHARACTER_INDEX {
		get { return m_nMainCharacterIndex; }
		set { m_nMainCharacterIndex = value; }
	}

	public System.Collections.Generic.Dictionary<GameCharacter, Vector3> CustomRevivalPosition {
		get { return m_dicCustomRevivalPosition; }
	}

	public Transform GetFormation(int nIndex) {
		// Sub indices skip the main slot; for example, with main index 1, sub 0 maps to slot 0,
		// sub 1 to slot 2 and sub 2 to slot 3.
		if (nIndex >= m_nMainCharacterIndex) {
			++nIndex;
		}

		if (m_arrSubPosition == null || m_arrSubPosition.Length <= nIndex) {
			return SelfTransform;
		}

		if (m_arrSubPosition[nIndex] == null) {
			return SelfTransform;
		}

		return m_arrSubPosition[nIndex];
	}

	public Transform GetMainCharacterFormation() {
		if (m_arrSubPosition == null || m_arrSubPosition.Length <= m_nMainCharacterIndex) {
			return SelfTransform;
		}

		if (m_arrSubPosition[m_nMainCharacterIndex] == null) {
			return SelfTransform;
		}

		return m_arrSubPosition[m_nMainCharacterIndex];
	}

	public Transform GetCenterPosition() {
		if (m_CenterPosition == null) {
			return SelfTransform;
		}

		return m_CenterPosition;
	}

	public float GetDistancePositionToCenter(int nIndex) {
		// Here the index is used as given, without skipping the main slot.
		if (m_arrSubPosition == null || m_arrSubPosition.Length <= nIndex) {
			return 0.0f;
		}

		if (m_arrSubPosition[nIndex] == null) {
			return 0.0f;
		}

		Vector3 vBasePosition = SelfTransform.localPosition;
		if (m_CenterPosition != null) {
			vBasePosition = m_CenterPosition.localPosition;
		}

		return Vector3.Distance(m_arrSubPosition[nIndex].localPosition, vBasePosition);
	}

	public Vector3 GetOffsetMainPoint() {
		Vector3 vOffset = Vector3.zero;
		Vector3 vBasePosition = SelfTransform.localPosition;
		if (m_CenterPosition != null) {
			vBasePosition = m_CenterPosition.localPosition;
		}

		Vector3 vFormation = GetMainCharacterFormation().localPosition - vBasePosition;
		float fDistance = GetDistancePositionToCenter(MAIN_CHARACTER_INDEX);

		// When the main slot exists, this equals the main slot minus the center; for example,
		// center (0, 0, 0) and slot (0, 0, 2) give (0, 0, 2). A missing main slot gives a
		// zero-length offset.
		vOffset = vFormation.normalized * fDistance;
		return vOffset;
	}

	/// <summary> 스왑 캐릭터의 소환 위치를 재정렬합니다. </summary>
	public void SetCustomWarpPosision(GameCharacter _Character, Vector3 Pos) {
		// Only the first position given for a character is kept; later calls for it are ignored.
		if (!m_dicCustomRevivalPosition.ContainsKey(_Character)) {
			m_dicCustomRevivalPosition.Add(_Character, Pos);
		}
	}
}
