/*
 * Shows or hides a sub-character icon and sets its sprite from the character's icon info, using
 * the UISprite on the same GameObject.
 */
using UnityEngine;
using System;

public class SubCharacterIcon_EventHandler : MonoBehaviour
{
	public void ToggleSubCharacterIcon( bool bOn )
	{
		if( bOn )
		{
			this.gameObject.SetActive( true );
		}
		else
		{
			this.gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Without a UISprite nothing happens; a null character clears the sprite name.
	/// </summary>
	public void UpdateSubCharacterIcon( BaseObject subCharacter )
	{


		UISprite uiSprite = this.gameObject.GetComponent< UISprite >();
		if( uiSprite == null )
			return;

		if( subCharacter == null )
		{
			uiSprite.spriteName = String.Empty;
		}
		else
		{
			string strIcon = BaseManager< CharacterManager >.Instance.GetCharacterInfo(subCharacter.ObjectData, 
					eCharacterInfoDataType.ICON);

				uiSprite.spriteName = strIcon; 
		}


	}
}
