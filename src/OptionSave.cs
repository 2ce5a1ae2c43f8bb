/*
 * Reads, writes and applies game options for each player. Boolean options are stored in player
 * prefs under a key built from the player ID, the current stage type, the main character's
 * TreeIndex and the option name, so each combination keeps its own value. ApplyOption reads the
 * stage's option setting and may force a stored value. It then pushes the result to the auto-skill
 * manager, the option manager or the game GUI. ApplyAllOptions runs ApplyOption for the enum
 * values 0 through 5.
 */
using UnityEngine;

public class OptionSave
{
    public static void ApplyAllOptions()
    {
        // Casts the integers 0 to 5 to keys, so only the enum members with those values are
        // applied.
        for (int i = 0; i < 6; i++)
        {
            ApplyOption((eSavedOptionKey)i);
        }
    }

    public static string GenerateHeroKey(eSavedOptionKey optKey)
    {
        // Returns null when there is no current main character or no stage template.
        int slotIdx = 0;
        GameCharacter character = BaseManager<SwapCharacterManager>.Instance.GetCurrentMainCharacter(BaseManager<UserManager>.Instance.SELF_LOGIN_ID);
        if (null == character)
        {
            return null;
        }

        slotIdx = character.TreeIndex; 

        var info = BaseManager<UserManager>.Instance.PlayStageInfo;
        if (null == info.m_playStageTemplate)
        {
            return null;
        }

        // Joins the parts with underscores. For example, player ID P, stage type 2, slot 1 and
        // GAME_SPEED_ACCEL give P_2_1_GAME_SPEED_ACCEL. The stage type is written as its integer
        // and the option key by its enum name.
        string retKey = StringUtils.Append(BaseManager<PublisherManager>.Instance.GetPlayerID(), "_"
                        , ((int)info.m_playStageTemplate.STAGE_TYPE).ToString(), "_", slotIdx.ToString(), "_", optKey.ToString());

        return retKey;
    }

    public static bool GetSavedOption_Bool(eSavedOptionKey optKey)
    {
        switch (optKey)
        {
            // 일단 이 3개만 Save Option 으로 한다.
            case eSavedOptionKey.GAME_SPEED_ACCEL:
            case eSavedOptionKey.SKILL_RENDER_EFFECT:
            case eSavedOptionKey.INGAME_ORDER_BUTTON:
                break;
            // Any other key reads as false without touching player prefs.
            default:
                return false;
        }

        string key = GenerateHeroKey(optKey);
        return HavanaGlobal.GetBoolPlayerPrefs(key);
    }

    public static void SetSavedOption_Bool(eSavedOptionKey optKey, bool value)
    {
        switch (optKey)
        {
            // 일단 이 3개만 Save Option 으로 한다.
            case eSavedOptionKey.GAME_SPEED_ACCEL:
            case eSavedOptionKey.SKILL_RENDER_EFFECT:
            case eSavedOptionKey.INGAME_ORDER_BUTTON:
                break;
            // Writes for any other key are ignored, matching the filter in GetSavedOption_Bool.
            default:
                return;
        }

        string key = GenerateHeroKey(optKey);
        HavanaGlobal.SetBoolPlayerPrefs(key, value);
    }

    public static void ApplyOption(eSavedOptionKey optKey)
    {
		StageBaseTemplateData templateData = BaseManager<UserManager>.Instance.PlayStageInfo.m_playStageTemplate;

        stStageOptionSetting stageOption;
        // When the stage type has no configured option, a default setting tagged with that stage
        // type is used, so the switches below see its default field values.
        if (!BaseManager<StageTemplateManager>.Instance.TryGetStageOption(templateData.STAGE_TYPE, out stageOption))
        {
            stageOption = new stStageOptionSetting();
            stageOption.StageType = templateData.STAGE_TYPE;
        }

        switch (optKey)
        {
            case eSavedOptionKey.AUTO_SKILL:
                // FORCE_ENABLE saves hero and master auto on with master indices 0 to 2, and
                // FORCE_DISABLE saves both off. Any other value leaves the stored setting
                // unchanged, and the stored setting is then loaded and applied in every case.
                switch(stageOption.AUTO_SKILL)
                {
                    case eOptionType.FORCE_ENABLE:
                        AutoOptionSave save = new AutoOptionSave();
                        save.isHeroAuto = save.isMasterAuto = true;
                        for (int i = 0; i < 3; i++)
                        {
                            save.Master_index.Add(i);
                        }
                        BaseManager<AutoSkillManager>.Instance.SaveAutoOption(save);
                        break;

                    case eOptionType.FORCE_DISABLE:
                        AutoOptionSave save2 = new AutoOptionSave();
                        save2.isHeroAuto = save2.isMasterAuto = false;
                        BaseManager<AutoSkillManager>.Instance.SaveAutoOption(save2);
                        break;
                }
                BaseManager<AutoSkillManager>.Instance.Load_Apply_Option();
                // The GUI can be null, and then the refresh is skipped.
                if (null != BaseManager<UIManager>.Instance.GAME_GUI)
                {
                    BaseManager<UIManager>.Instance.GAME_GUI.RefreshAutoMode();
                }
                break;
            case eSavedOptionKey.GAME_SPEED_ACCEL:
                // A forced value overwrites the saved prefs value before it is read back below, so
                // the GUI shows the forced state; otherwise the player's saved choice is used.
                switch (stageOption.ACCEL_TIME)
                {
                    case eOptionType.FORCE_ENABLE:
                        SetSavedOption_Bool(eSavedOptionKey.GAME_SPEED_ACCEL, true);
                        break;
                    case eOptionType.FORCE_DISABLE:
                        SetSavedOption_Bool(eSavedOptionKey.GAME_SPEED_ACCEL, false);
                        break;
                }
                if (null != BaseManager<UIManager>.Instance.GAME_GUI)
                {
                    bool bOn = OptionSave.GetSavedOption_Bool(eSavedOptionKey.GAME_SPEED_ACCEL);
					BaseManager<UIManager>.Instance.GAME_GUI.SetGameAccel(bOn);
                    BaseManager<UIManager>.Instance.GAME_GUI.STAGE_OPTION = stageOption;
                }
                break;
            case eSavedOptionKey.SKILL_HAVANA_EFFECT:
                // Nothing
                break;
            case eSavedOptionKey.SKILL_SOCIAL_EFFECT:
                // Nothing
                break;
            case eSavedOptionKey.SKILL_RENDER_EFFECT:
                {
                    // When true, skill rendering is turned on; when false, false is written back
                    // to prefs and rendering is turned off.
                    bool bRenderEffect = OptionSave.GetSavedOption_Bool(eSavedOptionKey.SKILL_RENDER_EFFECT);
                    if (bRenderEffect)
                    {
                        BaseManager<OptionManager>.Instance.SKILL_RENDER_ON = true;
                    }
                    else
                    {
						OptionSave.SetSavedOption_Bool(eSavedOptionKey.SKILL_RENDER_EFFECT, false);
                        BaseManager<OptionManager>.Instance.SKILL_RENDER_ON = false;
                    }
                }
                break;
            case eSavedOptionKey.INGAME_ORDER_BUTTON:
                // Nothing
                break;
            default:
                break;
        }
    }
}
