/*
 * Drives the UISprite on the same GameObject for a support-skill slot. It can hide the sprite,
 * show a character's face icon, or show the icon of the local player's reserve skill at a given
 * sub-character index. Each method returns without doing anything when the object has no UISprite.
 */
using UnityEngine;

public class InGameSupportSkill_EventHandler : MonoBehaviour
{
	public void ClearSkillIcon()
	{
		UISprite sprite		=	gameObject.GetComponent<UISprite>();
		if(sprite == null)
			return;

		sprite.gameObject.SetActive(false);
	}

	public void UpdateSubFace(CharacterTemplateData characterTemplateData)
	{
		UISprite sprite		=	gameObject.GetComponent<UISprite>();
		if(sprite == null)
			return;

		string iconStr = BaseManager<CharacterManager>.Instance.GetCharacterInfo(characterTemplateData, eCharacterInfoDataType.ICON);
		sprite.spriteName	=	iconStr;
	}

	public void UpdateInGameSupportSkillIcon(int nSubCharIndex)
	{
		UISprite uiSprite = gameObject.GetComponent<UISprite>();
		if (uiSprite == null)
			return;

		GameCharacter gameCharacter = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
		if (gameCharacter == null)
			return;

		// When there is no reserve skill at this index, the icon is hidden. When the skill-data
		// lookup below fails, the sprite is left exactly as it was.
		SkillInstance skill = gameCharacter.GetReserveSkill(nSubCharIndex);
		if (skill == null)
		{
			uiSprite.gameObject.SetActive(false);

			return;
		}

		int nSkillDataIndex = skill.SkillDataIndex;
		SkillDataSet skillDataSet;
		if (!BaseManager<SkillManager>.Instance.TryGetSkillDataSet(nSkillDataIndex, out skillDataSet))
		{
			return;
		}
		string iconStr = skillDataSet.ICON;

		uiSprite.gameObject.SetActive(true);
		uiSprite.spriteName = iconStr;
	}

}
