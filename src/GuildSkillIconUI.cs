/*
 * Drives one skill icon in the guild skill UI: the icon sprite, the current and max level labels,
 * and the lock, upgradable and selected markers. SetData stores the template and the guild, then
 * redraws. Refresh first blanks everything through Init, then chooses what to show by comparing
 * the guild's current step on the template's line with the template's step. A guild must be set
 * through SetData before Refresh runs, because Refresh reads it without a null check.
 */
using System;
using UnityEngine;

[Serializable]
public class GuildSkillIconUI
{
    [SerializeField]
    public UISprite IconSprite;
    [SerializeField]
    public UILabel CurLevelLabel;
    [SerializeField]
    public UILabel MaxLevelLabel;
    [SerializeField]
    public GameObject LockObject;           // 잠기말    RED #ff5050
    [SerializeField]
    public GameObject AbledObject;          // 강화가능  BLUE #b4d1ff
    [SerializeField]
    public GameObject SelectedObject;       // 선택

    private BaseGuildData GuildData;        // 길드 정보 
    public GuildSkillTemplate SkillTemplate;// 표시할 정보

    public void Init()
    {
        if (IconSprite != null) {
            IconSprite.spriteName = string.Empty;
        }

        if (CurLevelLabel != null) {
            CurLevelLabel.text = string.Empty;
        }

        if (MaxLevelLabel != null) {
            MaxLevelLabel.text = string.Empty;
        }

        if (LockObject != null) {
            LockObject.SetActive(false);
        }

        if (AbledObject != null) {
            AbledObject.SetActive(false);
        }

        if (SelectedObject != null) {
            SelectedObject.SetActive(false);
        }
    }

    public void Refresh()
    {
        Init();
        if (SkillTemplate == null) {
            return;
        }

        if (IconSprite != null) {
            IconSprite.spriteName = SkillTemplate.IconName;
        }

        int getStep, getLv;
        int displayLevel = 0;
        bool isAble = false;
        bool isLock = false;

        // If the guild is past this step, the step is finished and shows its max level; at this
        // step, the stored level is shown. If the guild is behind this step, 0 is shown and
        // GuildSettings.IsGuildAbleImproveSkill marks the icon either upgradable or locked. A line
        // with no data shows 0 with neither marker. Example: a guild at step 2 level 3 viewing a
        // step 2 template with max 5 shows 3 and 5.
        if (GuildData.GetSkillData(SkillTemplate.SkillLineType, out getStep, out getLv)) {
            if (getStep > SkillTemplate.Step) {
                displayLevel = SkillTemplate.MaxLevel;
            } else if (getStep == SkillTemplate.Step) {
                displayLevel = getLv;
            } else {
                isAble = GuildSettings.IsGuildAbleImproveSkill(SkillTemplate.SkillLineType, SkillTemplate.Step, GuildData.Level, getStep, getLv);
                isLock = !isAble;
            }
        } else {
            displayLevel = 0;
        }

        if (CurLevelLabel != null) {
            CurLevelLabel.text = displayLevel.ToString();
        }

        if (MaxLevelLabel != null) {
            MaxLevelLabel.text = SkillTemplate.MaxLevel.ToString();
        }

        if (LockObject != null) {
            LockObject.SetActive(isLock);
        }

        if (AbledObject != null) {
            AbledObject.SetActive(isAble);
        }
    }

    public void SetData(GuildSkillTemplate skillTemplate, BaseGuildData gData)
    {
        SkillTemplate = skillTemplate;
        GuildData = gData;
        Refresh();
    }

    /// <summary>
    /// Only toggles the selected marker. Refresh turns it off again through Init, so call this
    /// after Refresh.
    /// </summary>
    public void EnableSelected(bool isAbled)
    {
        if (SelectedObject != null) {
            SelectedObject.SetActive(isAbled);
        }
    }
}
