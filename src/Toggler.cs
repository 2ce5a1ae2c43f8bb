/*
 * Static, null-tolerant helpers for NGUI widgets that write a value only when it differs from the
 * current one.
 */
using UnityEngine;

public class Toggler: MonoBehaviour
{
	public static void ToggleObject( GameObject gameObj, bool bOn )
	{
		if( gameObj == null )
			return;

		// Activation checks activeInHierarchy while deactivation checks activeSelf, so an object
		// under an inactive parent still gets SetActive(true).
		if( bOn == true )
		{
			if( gameObj.activeInHierarchy == false )
				gameObj.SetActive( true );
		}
		else
		{
			if( gameObj.activeSelf == true )
				gameObj.SetActive( false );
		}	
	}

	public static void SetLabel( UILabel label, string strText )
	{
		if( label == null )
			return;
		if( label.text != strText )
			label.text = strText;
	}

	public static void SetSprite( UISprite sprite, string spriteName )
	{
		if( sprite == null )
			return;
		if( sprite.spriteName != spriteName )
			sprite.spriteName = spriteName;
	}

	/// <summary>
	/// Clamps the value to 0..1 before using it as the fill amount: 1.3 fills fully and -0.2
	/// empties.
	/// </summary>
	public static void SetGraph( UISprite sprite, float value )
	{
		if( sprite == null )
			return;

        if( value < 0 )
            value = 0;
        else if( value > 1f )
            value = 1;

		sprite.fillAmount = value;
	}
}
