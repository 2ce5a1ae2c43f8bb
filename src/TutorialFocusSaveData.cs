/*
 * Holds serializable layout data for a tutorial focus overlay: a touch finger, an arrow and a
 * description panel. Each part has an active flag and placement values. All three parts are
 * created with their defaults, so none is null after construction.
 */
using UnityEngine;

[System.Serializable]
public class TutorialFocusSaveData
{
	[System.Serializable]
	public class TouchFinger
	{
		public bool active = false;
		/// <summary>
		/// This field is excluded from serialization, so the finger position is not saved with the
		/// other values.
		/// </summary>
		[System.NonSerialized]
		public Vector3 position = new Vector3();
		/// <summary>
		/// new Quaternion() is all zeros rather than identity, so an unset rotation is not a valid
		/// orientation.
		/// </summary>
		public Quaternion rotation = new Quaternion();
		public bool tweenPositionEnable = false;
		public bool tweenMainCharacterFrom = false;
		public bool tweenBossMonsterTo = false;
		public bool tweenPosTo = false;
		public Vector3 from = new Vector3();
		public Vector3 to = new Vector3();
		public Vector3 vecTweenPosTo = new Vector3();
		public Vector3 scale = Vector3.one;
		public float duration = 0;
		public bool offset = false;
		public Vector3 offsetPosition = new Vector3();
	}
	[System.Serializable]
	public class Arrow
	{
		public bool active = false;
		public Vector3 position = new Vector3();
		public Quaternion rotation = new Quaternion();
		public Vector3 scale = Vector3.one;
	}
	[System.Serializable]
	public class Description
	{
		public bool active = false;
		public Vector3 position= new Vector3();
		public Vector3 backPosition = new Vector3();
		public int backWidth = 0;
		public int backHeight = 0;
		public Vector3 titlePosition = new Vector3();
		public int titleFontSize = 0;
		public int titleWidth = 0;
		public int titleHeight = 0;
		public Vector3 descPosition = new Vector3();
		public int descFontSize = 0;
		public int descWidth = 0;
		public int descHeight = 0;
		public Vector3 scale = Vector3.one;
	}

	public TouchFinger m_TouchFinger = new TouchFinger();
	public Arrow m_Arrow = new Arrow();
	public Description	m_Description = new Description();
}
