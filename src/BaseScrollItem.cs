/*
 * Scroll list entry that carries three untyped user-data slots and an ordering Index, and sets an
 * NGUI label's text or sprite's name on a child that BaseObject.GetChildByName finds by the given
 * ID. Either setter does nothing if the child or its component is missing.
 */
using UnityEngine;

public class BaseScrollItem : BaseObject {

	private int m_nIndex = 0;

	public object UserData_1
	{
		set; get;
	}

	public object UserData_2
	{
		set; get;
	}

	public object UserData_3
	{
		set; get;
	}

	public int Index
	{
		set { m_nIndex = value; }
		get { return m_nIndex; }
	}

	public void SetLabelText(string ID, string strLabel)
	{
		var Label_Control = BaseObject.GetChildByName(this.SelfTransform, ID);
		if (Label_Control != null)
		{
			var label = Label_Control.GetComponent<UILabel>();
			if (label != null)
				label.text = strLabel;
		}
	}

	public void SetSpriteImage(string ID, string strSpriteName)
	{
		var Label_Control = BaseObject.GetChildByName(this.SelfTransform, ID);
		if (Label_Control != null)
		{
			var sprite = Label_Control.GetComponent<UISprite>();
			if (sprite != null)
				sprite.spriteName = strSpriteName;
		}
	}
}
