/*
 * Keeps the registry of live GameCharacter components for a battle and answers other systems'
 * questions about them. Init loads template, skill, info and ability tables from JSON and fills
 * the multi-target dispatch tables, so lookups and GetMultiTargetCharacter depend on it having
 * run. AddCharacter builds a character, seeds its HP and registers it in m_listCharacter and with
 * AggroManager. RemoveCharacter takes it out, either at once or queued for the next Update. The
 * render toggles, colour and layer changes, the HP recovery coroutine and every target finder all
 * walk that shared list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Init, LoadDataFile and the m_PauseUpdate flag read by Update come from BaseManager. Other code
/// reaches this object as BaseManager&lt;CharacterManager&gt;.Instance, and several methods here
/// also call back through that instance.
/// </summary>
public class CharacterManager : BaseManager<CharacterManager>
{
    /// <summary>
    /// Signatures for the three dispatch tables. By-order entries receive the caster and the whole
    /// target info. By-soldier entries only filter a candidate list already built by
    /// GetTargetGroupList. By-stat entries filter the same kind of list and also receive the
    /// SORT_BY value that decides between largest and smallest.
    /// </summary>
    private delegate GameCharacter GetMultiTarget_ByOrderFun(BaseObject _selfObject, Skill_MulitTargetInfoData _targetInfoData);
    private delegate GameCharacter GetMultiTarget_BySoldierTypeFun(List<GameCharacter> listTargetGroup);
    private delegate GameCharacter GetMultiTarget_ByStatTypeFun(List<GameCharacter> listTargetGroup, int _nSortBy);

    /// <summary>
    /// Backing field for MainCharacter; it holds whatever object was last assigned, including null.
    /// </summary>
    HaObject m_mainCharacter = null;
    public HaObject MainCharacter
    {
        get { 
            return m_mainCharacter; 
        }
        // Every assignment makes AutoSkillManager reload and apply its options, even when the same
        // object or null is assigned again. Assigning in a loop therefore repeats that reload each
        // time.
        set
        {
            m_mainCharacter = value;
            BaseManager<AutoSkillManager>.Instance.Load_Apply_Option();
        }
    }
    /// <summary>
    /// Set on the first SetDefaultMaterialColor call that finds Material_Controller_In_SkillArea,
    /// then kept. While it is null, SetDefaultMaterialColor appends nothing and the area overload
    /// of ChangeCastMaterialColor returns at once.
    /// </summary>
    Material m_SkillCastMaterial = null;
    /// <summary>
    /// UseColor gates only ApplyColor. ApplyDefaultColor and the direct
    /// ColorChange/DefaultColorChange calls ignore it.
    /// </summary>
    bool m_bUseColor = true;    
    public bool UseColor { get { return m_bUseColor; } set { m_bUseColor = value; } }
    /// <summary>
    /// The colour ColorChange writes into the _DiffuseScatteringColor property of every material
    /// that has it.
    /// </summary>
    public Color AlbedoColor { get; set; }
    /// <summary>
    /// Tints every registered character by walking its SelfObject hierarchy. To restore colours
    /// later with ApplyDefaultColor, DefaultColorSave must already have recorded that character's
    /// original colours.
    /// </summary>
    public void ApplyColor()
    {
        if (UseColor == false) return;
        foreach (var kernel in m_listCharacter)
        {
            // Material Color Change            
            ColorChange(kernel.SelfObject);
        }
    }
    /// <summary>
    /// Restores the recorded colours on every registered character. A character whose
    /// DefaultColorSave never ran has an empty dictionary, so nothing changes for it.
    /// </summary>
    public void ApplyDefaultColor()
    {
        foreach (var kernel in m_listCharacter)
        {
            // Material Color Change            
            DefaultColorChange(kernel);
        }
    }
    /// <summary>
    /// Writes back each colour stored in m_dicDefaultShadowColor by DefaultColorSave. The null test
    /// on the key skips materials that Unity has since destroyed, because a destroyed Unity object
    /// compares equal to null.
    /// </summary>
    public void DefaultColorChange(GameCharacter gameCharacter)
    {
        foreach(var kernel in gameCharacter.m_dicDefaultShadowColor)
        {
            if (kernel.Key == null) continue;
            kernel.Key.SetColor("_DiffuseScatteringColor", kernel.Value);
        }
    }
    /// <summary>
    /// Sets AlbedoColor on every material of every SkinnedMeshRenderer under objectData.
    /// Renderer.materials hands back per-renderer material instances, so shared material assets are
    /// not changed. GetComponentsInChildren already includes all descendants, and the recursion
    /// below then revisits each child subtree. Descendant materials are therefore set more than
    /// once, which gives the same result because the same colour is written each time.
    /// </summary>
    public void ColorChange(GameObject objectData)
    {
        SkinnedMeshRenderer[] skinnedMeshRenderer = objectData.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (skinnedMeshRenderer != null)
        {
            int propertyID = HavanaGlobal.GetShaderPropertyID("_DiffuseScatteringColor");


            for (int nNumList = 0; nNumList < skinnedMeshRenderer.Length; ++nNumList)
            {
                Material[] listMat = skinnedMeshRenderer[nNumList].materials;
                if (listMat != null)
                {
                    for (int nMatNum = 0; nMatNum < listMat.Length; ++nMatNum)
                    {
                        if (listMat[nMatNum] == null) continue;
                        // Materials whose shader lacks the property are left alone. Calling
                        // SetColor on them would have no effect on that shader.
                        if (listMat[nMatNum].HasProperty(propertyID) == true)
                        {
                            listMat[nMatNum].SetColor(propertyID, AlbedoColor);
                        }
                    }
                }
            }
        }

        foreach (Transform child in objectData.transform)
        {
            ColorChange(child.gameObject);
        }
    }
    /// <summary>
    /// Records each material's current _DiffuseScatteringColor into the character's
    /// m_dicDefaultShadowColor, keyed by the material instance. It has to run before ColorChange.
    /// Otherwise the tinted colour, not the original, is what DefaultColorChange would later
    /// restore.
    /// </summary>
    public void DefaultColorSave(GameCharacter gameCharacter, GameObject objectData)
    {
        SkinnedMeshRenderer[] skinnedMeshRenderer = objectData.GetComponentsInChildren<SkinnedMeshRenderer>();
        if (skinnedMeshRenderer != null)
        {
            int propertyID = HavanaGlobal.GetShaderPropertyID("_DiffuseScatteringColor");

            for (int nNumList = 0; nNumList < skinnedMeshRenderer.Length; ++nNumList)
            {
                Material[] listMat = skinnedMeshRenderer[nNumList].materials;
                if (listMat != null)
                {
                    for (int nMatNum = 0; nMatNum < listMat.Length; ++nMatNum)
                    {
                        if (listMat[nMatNum] == null) continue;
                        // GetComponentsInChildren plus the recursion over children meets the same
                        // descendant materials again at each level. This check keeps
                        // Dictionary.Add from throwing on a key already stored, and keeps the
                        // first recorded colour.
                        if (gameCharacter.m_dicDefaultShadowColor.ContainsKey(listMat[nMatNum]) == true) continue;
                        if (listMat[nMatNum].HasProperty(propertyID) == true)
                        {
                            Color originColor = listMat[nMatNum].GetColor(propertyID);
                            gameCharacter.m_dicDefaultShadowColor.Add(listMat[nMatNum], originColor);
                        }
                    }
                }
            }
        }

        foreach (Transform child in objectData.transform)
        {
            DefaultColorSave(gameCharacter, child.gameObject);
        }
    }
    /// <summary>
    /// Picks the character's StageDamageFactor from the stage settings. Type 1 matches the
    /// character's PropertyType against the stage's property lists; type 2 matches its SoldierType
    /// against the soldier-type lists. Any other type value leaves that side unused.
    /// </summary>
    public void SetApplyStageDamageFactor(GameCharacter gameCharacter, StageSettingData settingData)
    {
        int nAdvantageType = settingData.ADVANTAGE_TYPE;
        int nDisadvantageType = settingData.DISADVANTAGE_TYPE;

        List<int> listAdvantage = new List<int>();
        List<int> listDisadvantage = new List<int>();

        // Reset first, so a character that matches neither list ends with a neutral factor of 1
        // instead of keeping the value from an earlier stage.
        gameCharacter.StageDamageFactor = 1f;
        if (nAdvantageType == 1) //property
        {
            listAdvantage = settingData.ADVANTAGE_CHARACTER_PROPERTY;
            if (listAdvantage.Contains((int)gameCharacter.PropertyType) == true)
            {
                gameCharacter.StageDamageFactor = settingData.ADVANTAGE_DAMAGE_FACTOR;
            }
        }
        else if (nAdvantageType == 2) //type
        {
            listAdvantage = settingData.ADVANTAGE_CHARACTER_TYPE_SOLDIER;
            if (listAdvantage.Contains((int)gameCharacter.SoldierType) == true)
            {
                gameCharacter.StageDamageFactor = settingData.ADVANTAGE_DAMAGE_FACTOR;
            }
        }

        // The disadvantage check runs after the advantage check and overwrites the factor.
        // Example: advantage factor 1.5 and disadvantage factor 0.7, with the character's property
        // in both lists, ends at 0.7.
        if (nDisadvantageType == 1) //property
        {
            listDisadvantage = settingData.DISADVANTAGE_CHARACTER_PROPERTY;
            if (listDisadvantage.Contains((int)gameCharacter.PropertyType) == true)
            {
                gameCharacter.StageDamageFactor = settingData.DISADVANTAGE_DAMAGE_FACTOR;
            }
        }
        else if (nDisadvantageType == 2) //type
        {
            listDisadvantage = settingData.DISADVANTAGE_CHARACTER_TYPE_SOLDIER;
            if (listDisadvantage.Contains((int)gameCharacter.SoldierType) == true)
            {
                gameCharacter.StageDamageFactor = settingData.DISADVANTAGE_DAMAGE_FACTOR;
            }
        }
    }
    /// <summary>
    /// Appends the shared skill-cast material as an extra slot on every SkinnedMeshRenderer of the
    /// character, inactive ones included. That slot is what the area overload of
    /// ChangeCastMaterialColor later finds by name.
    /// </summary>
    public void SetDefaultMaterialColor(GameCharacter gameCharacter)
    {
        // The material is fetched lazily because Material_Controller_In_SkillArea may not exist
        // yet. In that case the call returns and a later call retries.
        if (m_SkillCastMaterial == null)
        {
            if (Material_Controller_In_SkillArea.Instance == null)
            {
                return;
            }
            m_SkillCastMaterial = Material_Controller_In_SkillArea.Instance.DefaultMaterial;    
        }

        if (m_SkillCastMaterial == null) return;

        if (gameCharacter == null) return;
        if (gameCharacter.SelfObject == null) return;

        SkinnedMeshRenderer[] listRenderer = gameCharacter.SelfObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        if ( listRenderer == null || listRenderer.Length == 0 ) return;

        for( int ix = 0; ix < listRenderer.Length; ++ix )
        {
            Material[] listMat = listRenderer[ix].materials;
            // Renderer.materials returns a copy of the array, so the enlarged array has to be
            // assigned back for the new slot to exist. Each call adds one more slot: a renderer
            // with 2 materials has 3 after one call and 4 after a second.
            Array.Resize<Material>(ref listMat, listMat.Length + 1);
            listMat[listMat.Length - 1] = m_SkillCastMaterial;
            listRenderer[ix].materials = listMat;
        }
    }
    /// <summary>
    /// Pushes m_fAllPower into the _AllPower property of the cast-material slots that
    /// SetDefaultMaterialColor appended. Before that has run, m_SkillCastMaterial is null and
    /// nothing happens.
    /// </summary>
    public void ChangeCastMaterialColor(GameCharacter gameCharacter, stAreaInMaterialDataInfo _MaterialDataInfo)
    {
        if (m_SkillCastMaterial == null) return;

        if (gameCharacter == null) return;
        if (gameCharacter.SelfObject == null) return;

        Renderer[] listRenderer = gameCharacter.SelfObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        if (listRenderer == null || listRenderer.Length == 0) return;

        int nRenderCount = listRenderer.Length;
        int nCastMaterial_AllPower = HavanaGlobal.GetShaderPropertyID("_AllPower");
        for (int nListIx = 0; nListIx < nRenderCount; ++nListIx)
        {
            Material[] arrayMaterial = listRenderer[nListIx].materials;
            int nMaterialCount = arrayMaterial.Length;
            for (int nArrayIx = 0; nArrayIx < nMaterialCount; ++nArrayIx)
            {
                // Matching uses Contains on the name, not equality. Material instances obtained
                // through Renderer.materials get " (Instance)" appended to the source name, so an
                // exact comparison would not match.
                if (arrayMaterial[nArrayIx].name.Contains(m_SkillCastMaterial.name) == true && arrayMaterial[nArrayIx].HasProperty(nCastMaterial_AllPower) )
                {
                    arrayMaterial[nArrayIx].SetFloat(nCastMaterial_AllPower, _MaterialDataInfo.m_fAllPower);
                }
            }
        }
    }

    /// <summary>
    /// Sets _MatCapBlendFactor on each base material from the entry at the same index in
    /// ChangeMaterialData. ChangeMaterialData needs at least as many entries as m_BaseMaterial. The
    /// objectData argument is not read.
    /// </summary>
    public void ChangeCastMaterialColor(GameCharacter gameCharacter, GameObject objectData, stSkillCastMaterialData[] ChangeMaterialData)
    {
        if (gameCharacter.m_BaseMaterial != null)
        {
            int propertyID = HavanaGlobal.GetShaderPropertyID("_MatCapBlendFactor");
            for (int i = 0; i < gameCharacter.m_BaseMaterial.Length; ++i)
            {
                if (gameCharacter.m_BaseMaterial[i].HasProperty(propertyID))
                {
                    gameCharacter.m_BaseMaterial[i].SetFloat(propertyID, ChangeMaterialData[i].m_BlendFactor);
                }
            }
        }
    }

    /// <summary>
    /// Moves every renderer under charObj onto the named layer. Renderers on Effect or SkillArea
    /// stay where they are, and so do Tutorial ones while the tutorial dark screen is shown.
    /// NameToLayer returns -1 for an unknown name.
    /// </summary>
    public void ChangeLayerInAreaRenderer(GameObject charObj, string name)
    {
        Renderer[] renderers = charObj.GetComponentsInChildren<Renderer>();
        foreach (Renderer renderer in renderers)
        {
            string layerName = LayerMask.LayerToName(renderer.gameObject.layer);
            if (layerName.Equals("Effect")) continue;       //not change effect            
            if (layerName.Equals("SkillArea")) continue;    //Do not change the top of the projector positioned in the center of the character
            if (BaseManager<BattleTutorialManager>.Instance.SHOW_CAMERA_BLACK_BRIGHT == true )
            {
                if (layerName.Equals("Tutorial")) continue;    //In the tutorial black screen does not affect the overall effect.
            }
            renderer.gameObject.layer = LayerMask.NameToLayer(name);
        }
    }
    	/// <summary>
    	/// Applies the same layer rule as ChangeLayerInAreaRenderer to every registered character's
    	/// parent object.
    	/// </summary>
    	public void ChangeLayerCharacterList( string layerName )
	{
		for (int i = 0; i < m_listCharacter.Count; i++) 
		{
			// Characters driven by MovieActorAI keep their layers, so cutscene actors are not
			// affected by battle layer changes.
			MovieActorAI data = m_listCharacter[i].Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI, null, null, null) as MovieActorAI;
            if (data != null)
            {
                continue;
            }

			Renderer[] renderers = m_listCharacter[i].Parent.SelfObject.GetComponentsInChildren<Renderer>();
			foreach (Renderer renderer in renderers) 
			{
                string name = LayerMask.LayerToName(renderer.gameObject.layer);
                if (name.Equals("Effect")) continue;       //not change effect            
                if (name.Equals("SkillArea")) continue;    //Do not change the top of the projector positioned in the center of the character
                if (BaseManager<BattleTutorialManager>.Instance.SHOW_CAMERA_BLACK_BRIGHT == true )
                {
                    if (name.Equals("Tutorial")) continue;    //In the tutorial black screen does not affect the overall effect.
                }
				renderer.gameObject.layer	= LayerMask.NameToLayer(layerName);
			}
		}
	}
    /// <summary>
    /// Data tables filled once by the loaders below. Each is keyed by the JSON key string of its
    /// row, so GetTemplate(int) has to turn its ID into a string before looking it up.
    /// </summary>
    Dictionary<string, CharacterTemplateData> m_dicCharacterData = new Dictionary<string, CharacterTemplateData>();
    Dictionary<string, CharacterPropertyInfo> m_dicCharacterPropertyInfo = new Dictionary<string, CharacterPropertyInfo>();
    Dictionary<string, CharacterClassInfo> m_dicCharacterClassInfo = new Dictionary<string, CharacterClassInfo>();
    Dictionary<string, CharacterSoldierInfo> m_dicCharacterSoldierInfo = new Dictionary<string, CharacterSoldierInfo>();
    Dictionary<string, CharacterSkillData> m_dicCharacterSkillData = new Dictionary<string, CharacterSkillData>();
    Dictionary<string, CharacterInfoData> m_dicCharacterInfoData = new Dictionary<string, CharacterInfoData>();
    /// <summary>
    /// The only table keyed by int, using the INDEX field of each ability row.
    /// LoadCharacterAbilityData keeps the first row for an ID that appears twice.
    /// </summary>
    Dictionary<int, CharacterAbilityData> m_dicCharacterAbilityData = new Dictionary<int, CharacterAbilityData>();

    Dictionary<string, MonsterGradeInfo> m_dicMonsterGradeInfo = new Dictionary<string, MonsterGradeInfo>();
    Dictionary<string, CharacterGuardianPlanetInfo> m_dicCharacterGuardianPlanetInfo = new Dictionary<string, CharacterGuardianPlanetInfo>();
    Dictionary<string, CharacterRarityInfo> m_dicCharacterRarityInfo = new Dictionary<string, CharacterRarityInfo>();

    /// <summary>
    /// Row keys of the CHA_MERCENARY_INFO_TABLE sub-table, in load order. GetImplementedMaster
    /// reads them as tree indices.
    /// </summary>
    List<string> m_ListMasterIndex = new List<string>(); // Connection with master table

    /// <summary>
    /// The live registry. Entries are added only through AddCharacter(GameCharacter), which skips
    /// duplicates, and removed by RemoveCharacter with force or cleared by ClearCharacter.
    /// </summary>
    List<GameCharacter> m_listCharacter = new List<GameCharacter>();
    /// <summary>
    /// Characters queued by RemoveCharacter(bForce: false). Update removes them on the next frame
    /// so that callers iterating m_listCharacter are not disturbed by a removal mid-loop.
    /// </summary>
    List<GameCharacter> m_listDeleteCharacter = new List<GameCharacter>();

    // Created the template ID quickly to obtain the. Get using the prefab name as a key.
    Dictionary<string, int> m_dicCharacterTemplateNode = new Dictionary<string, int>();    
    /// <summary>
    /// Raw animation-effect JSON for each prefab. GetAnimationEffect and
    /// GetAnimationEffectName_PossibleToBeCalled read it through GetDataSet.
    /// </summary>
    JSONDataStruct m_AnimationEffectData = new JSONDataStruct();

    public JSONDataStruct AnimationEffect { get { return m_AnimationEffectData; } }

    /// <summary>
    /// Registers each table loader with its load priority, then fills the dispatch tables. The
    /// loaders fill dictionaries that every Get* lookup here reads, so those lookups return null or
    /// defaults until the matching file has loaded.
    /// </summary>
    public override void Init()
    {
        LoadDataFile("CHARACTER_TEMPLATE", LoadCharacterTemplateFile, eLoadDataPriority.HIGH);
        LoadDataFile("CHARACTER_TEMPLATE_SKILL", LoadCharacterTemplateSkill, eLoadDataPriority.HIGH);
        LoadDataFile("CHARACTER_TEMPLATE_ID", LoadCharacterTemplateIDFile, eLoadDataPriority.HIGH);
        LoadDataFile("CHARACTER_ANIMATION_EFFECT", LoadCharacterAnimationEffect, eLoadDataPriority.LOW);
        LoadDataFile("CHARACTER_ABILITY_DATA", LoadCharacterAbilityData, eLoadDataPriority.NORMAL);
        LoadDataFile("CHARACTER_INFO_TABLE", LoadCharacterInfo, eLoadDataPriority.NORMAL);
        delegateInit();
    }

    /// <summary>
    /// Dispatch by order type and by stat type. The array index is the integer order value from
    /// LIST_ORDER or the integer STAT_TYPE. An index past the table size throws
    /// IndexOutOfRangeException at the call site.
    /// </summary>
    GetMultiTarget_ByOrderFun[] m_GetMultiTarget_Order = new GetMultiTarget_ByOrderFun[4];
    GetMultiTarget_ByStatTypeFun[] m_GetMultiTarget_Stat = new GetMultiTarget_ByStatTypeFun[4];
    int m_nSortby = -1;
    /// <summary>
    /// Fills the three dispatch tables. Slot 0 of each holds a function that always returns null,
    /// so a zero "none" value yields no target and the caller moves on to the next entry.
    /// </summary>
    void delegateInit()
    {
        m_GetMultiTarget_Order[0] = _GetTarget_By_None;
        m_GetMultiTarget_Order[1] = _GetTarget_By_StatType;
        m_GetMultiTarget_Order[2] = _GetTarget_By_StateType;
        m_GetMultiTarget_Order[3] = _GetTarget_By_SoldierType;

        m_GetMultiTarget_Stat[0] = _GetTarget_By_None;
        m_GetMultiTarget_Stat[1] = _GetTarget_By_CurrentHP;
        m_GetMultiTarget_Stat[2] = _GetTarget_By_Attack;
        m_GetMultiTarget_Stat[3] = _GetTarget_By_Defence;

        m_GetMultiTarget_SoldierType[0] = _GetTarget_By_SoldierType_None;
        m_GetMultiTarget_SoldierType[1] = _GetTarget_By_SoldierType_Defence;
        m_GetMultiTarget_SoldierType[2] = _GetTarget_By_SoldierType_Attack;
        m_GetMultiTarget_SoldierType[3] = _GetTarget_By_SoldierType_Range;
        m_GetMultiTarget_SoldierType[4] = _GetTarget_By_SoldierType_Support;
    }

    /// <summary>
    /// Looks up the skill row by its key; returns null when the key is absent.
    /// </summary>
    public CharacterSkillData GetCharacterSkillList(string strCharacterSkill)
    {
        CharacterSkillData CharacterSkillList = null;
        m_dicCharacterSkillData.TryGetValue(strCharacterSkill, out CharacterSkillList);

        return CharacterSkillList;
    }
    /// <summary>
    /// Same result as GetCharacterSkillList, by the same lookup.
    /// </summary>
    public CharacterSkillData GetCharacterSkill(string strCharacterSkill)
    {
        CharacterSkillData CharacterSkillList = GetCharacterSkillList(strCharacterSkill);

        return CharacterSkillList;
    }
    /// <summary>
    /// Turns a skill tag into a skill ID for the named skill row. For the SKILL, PASSIVE and ATTACK
    /// families the tag's last character is a 1-based position into that family's list.
    /// CAMP_PASSIVE, RUSH_ACTION and ACTIVE_RUSH_ACTION must match exactly and read a single
    /// integer. An unknown row or tag gives 0.
    /// </summary>
    public int GetCharacterSkillByTag(string strCharacterSkill, string strSkillTag)
    {
        CharacterSkillData CharacterSkillList = GetCharacterSkill(strCharacterSkill);
        if (CharacterSkillList == null) return 0;

        // The order of these branches matters, because they test with Contains. The first family
        // whose name appears anywhere in the tag wins.
        if (strSkillTag.Contains(eCharacterSkillProperty.SKILL.ToString("F")) == true)
        {
            List<string> List_Skill = CharacterSkillList.GetListString(eCharacterSkillProperty.SKILL);

            // Only one digit is read. Example: the tag "SKILL2" gives "2", position 2, and index 1
            // of the SKILL list; with a 1-entry list, Count 1 <= 1 returns 0. A non-digit last
            // character makes Convert.ToInt32 throw FormatException.
            string cutString = strSkillTag.Substring(strSkillTag.Length - 1);
            int forTagSkillNum = Convert.ToInt32(cutString);
            if (forTagSkillNum < 1 || List_Skill == null)
            {
                return 0;
            }

            if (List_Skill.Count <= forTagSkillNum - 1)
            {
                return 0;
            }

            return Convert.ToInt32(List_Skill[forTagSkillNum - 1]);
        }
        else if (strSkillTag.Contains(eCharacterSkillProperty.PASSIVE.ToString()) == true
            && strSkillTag != eCharacterSkillProperty.CAMP_PASSIVE.ToString()    )
        {
            // CAMP_PASSIVE is excluded from this branch because its name contains PASSIVE. Without
            // the exclusion it would be read as an indexed passive instead of reaching its own
            // exact-match branch below.
            List<string> List_Skill = CharacterSkillList.GetListString(eCharacterSkillProperty.PASSIVE);

            string cutString = strSkillTag.Substring(strSkillTag.Length - 1);
            int forTagSkillNum = Convert.ToInt32(cutString);

            if (forTagSkillNum < 1 || List_Skill == null)
            {
                return 0;
            }

            if (List_Skill.Count <= forTagSkillNum - 1)
            {
                return 0;
            }

            return Convert.ToInt32(List_Skill[forTagSkillNum - 1]);
        }
        else if (strSkillTag.Contains(eCharacterSkillProperty.ATTACK.ToString("F")) == true)
        {
            List<string> List_Skill = CharacterSkillList.GetListString(eCharacterSkillProperty.ATTACK);

            string cutString = strSkillTag.Substring(strSkillTag.Length - 1);
            int forTagSkillNum = Convert.ToInt32(cutString);
            if (forTagSkillNum < 1 || List_Skill == null)
            {
                return 0;
            }

            if (List_Skill.Count <= forTagSkillNum - 1)
            {
                return 0;
            }

            return Convert.ToInt32(List_Skill[forTagSkillNum - 1]);
        }
        else if (strSkillTag == eCharacterSkillProperty.CAMP_PASSIVE.ToString() )
        {
            // These three tags are compared for exact equality and each maps to a single integer
            // column of the skill row, not a list.
            return CharacterSkillList.GetInteger(eCharacterSkillProperty.CAMP_PASSIVE);
        }
        else if (strSkillTag == eCharacterSkillProperty.RUSH_ACTION.ToString())
        {
            return CharacterSkillList.GetInteger(eCharacterSkillProperty.RUSH_ACTION);
        }
        else if (strSkillTag == eCharacterSkillProperty.ACTIVE_RUSH_ACTION.ToString())
        {
            return CharacterSkillList.GetInteger(eCharacterSkillProperty.ACTIVE_RUSH_ACTION);
        }

        return 0;
    }
    /// <summary>
    /// Template rows are keyed by their ID as a string, so 1001 is looked up as "1001". Returns
    /// null when there is no such row.
    /// </summary>
    public CharacterTemplateData GetTemplate(int nTemplateID)
    {
        CharacterTemplateData templateNode = null;
        m_dicCharacterData.TryGetValue(nTemplateID.ToString(), out templateNode);

        return templateNode;
    }
    /// <summary>
    /// Resolves a character-tree index to its template through the tree's CHARACTER_TEMPLATE field.
    /// Returns null when the tree table is missing, the index is absent, or the template ID has no
    /// row.
    /// </summary>
    public CharacterTemplateData GetTemplateTreeIndex(int nTreeIndex)
    {
        Dictionary<int, CharTreeTemplateData> dicData = BaseManager<CharTreeManager>.Instance.m_templates;

        CharacterTemplateData templateNode = null;
        int nCharTemplateIndex = -1;
        if (dicData != null && dicData.ContainsKey(nTreeIndex) == true)
        {              
            nCharTemplateIndex = dicData[nTreeIndex].CHARACTER_TEMPLATE;
            m_dicCharacterData.TryGetValue(nCharTemplateIndex.ToString(), out templateNode);                   
        }
        return templateNode;
    }

    /// <summary>
    /// Returns the tree entry's OPEN_RANK, or 1 when the tree table or the index is missing.
    /// </summary>
    public int GetCharacterInitRank(int nTreeIndex)
    {
        int rank = 1;

        Dictionary<int, CharTreeTemplateData> dicData = BaseManager<CharTreeManager>.Instance.m_templates;

        if (dicData != null && dicData.ContainsKey(nTreeIndex) == true)
        {
            rank = dicData[nTreeIndex].OPEN_RANK;
        }

        return rank;
    }

    /// <summary>
    /// Always returns null; the username is not read.
    /// </summary>
    public Dictionary<string, float> GetDic_Friendship(string strUsername)
    {
        Dictionary<string, float> dicFriendShip = null;
        return dicFriendShip;
    }

    /// <summary>
    /// Maps a prefab name to a template ID through the CHARACTER_TEMPLATE_ID table. An unknown name
    /// leaves nTemplate at 0, so the result is whatever row "0" holds, normally null.
    /// </summary>
    public CharacterTemplateData GetTemplate(string strPrefabName)
    {
        int nTemplate = 0;
        m_dicCharacterTemplateNode.TryGetValue(strPrefabName, out nTemplate);

        return GetTemplate(nTemplate);
    }
    /// <summary>
    /// This lookup and the five below follow one pattern: a TryGetValue on the table filled by
    /// LoadCharacterTemplateFile, returning null for an unknown key.
    /// </summary>
    public CharacterPropertyInfo GetPropertyInfo(string strProperty)
    {
        CharacterPropertyInfo propertyInfo = null;
        m_dicCharacterPropertyInfo.TryGetValue(strProperty, out propertyInfo);

        return propertyInfo;
    }
    public CharacterClassInfo GetClassInfo(string strClass)
    {
        CharacterClassInfo classInfo = null;
        m_dicCharacterClassInfo.TryGetValue(strClass, out classInfo);

        return classInfo;
    }

    public CharacterSoldierInfo GetSoldierInfo(string strSoldier)
    {
        CharacterSoldierInfo soldierInfo = null;
        m_dicCharacterSoldierInfo.TryGetValue(strSoldier, out soldierInfo);

        return soldierInfo;
    }

    public MonsterGradeInfo GetMonsterGradeInfo(string strGrade)
    {
        MonsterGradeInfo gradeInfo = null;
        m_dicMonsterGradeInfo.TryGetValue(strGrade, out gradeInfo);

        return gradeInfo;
    }

    public CharacterGuardianPlanetInfo GetGuardianPlanetInfo(string strGuardianplanet)
    {
        CharacterGuardianPlanetInfo guardianplanetInfo = null;
        m_dicCharacterGuardianPlanetInfo.TryGetValue(strGuardianplanet, out guardianplanetInfo);

        return guardianplanetInfo;
    }

    public CharacterRarityInfo GetRarityInfo(string strRarity)
    {
        CharacterRarityInfo rarityInfo = null;
        m_dicCharacterRarityInfo.TryGetValue(strRarity, out rarityInfo);

        return rarityInfo;
    }

    /// <summary>
    /// Returns 0 both when the prefab name is unknown and when no template row exists for its ID. A
    /// TEMPLATE_INDEX that is not numeric makes Convert.ToInt32 throw.
    /// </summary>
    public int GetTemplateIDByPrefabName(string strPrefabName)
    {
        CharacterTemplateData templateNode = GetTemplate(strPrefabName);
        if (templateNode == null) return 0;

        return Convert.ToInt32(templateNode.TEMPLATE_INDEX);
    }
    /// <summary>
    /// Sends a render-disable event to every registered character's parent, movie actors included.
    /// AllRenderEnable is the matching reverse.
    /// </summary>
    public void AllRenderDisable()
    {
        foreach (var element in m_listCharacter)
        {
            if (element == null) continue;

            BaseObject.ThrowObject(element.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RENDER_DISABLE);
        }
    }
    public void AllRenderEnable()
    {
        foreach (var element in m_listCharacter)
        {
            if (element == null) continue;

            BaseObject.ThrowObject(element.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RENDER_ENABLE);
        }
    }
    /// <summary>
    /// Like AllRenderDisable but limited to parents that are HaObject and not movie actors, so
    /// cutscene actors keep their current render state.
    /// </summary>
    public void AllRenderDisableInGameCharacter()
    {
        foreach (var element in m_listCharacter)
        {
            if (element == null) continue;

            HaObject haObject = element.Parent as HaObject;
            if (haObject == null) continue;

            if (haObject.IS_MOVIE_ACTOR) continue;

            BaseObject.ThrowObject(element.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RENDER_DISABLE);
        }
    }
    public void AllRenderEnableInGameCharacter()
    {
        foreach (var element in m_listCharacter)
        {
            if (element == null) continue;

            HaObject haObject = element.Parent as HaObject;
            if (haObject == null) continue;

            if (haObject.IS_MOVIE_ACTOR) continue;

            BaseObject.ThrowObject(element.Parent, eThrowEventType.E_THROW_EVENT_TYPE_RENDER_ENABLE);
        }
    }
    /// <summary>
    /// Disables living in-game characters, skipping movie actors and parents that are not HaObject.
    /// Dead ones are skipped, so they are left as their death handling set them.
    /// </summary>
    public void DisableInGameCharacter()
    {
        foreach (var element in m_listCharacter)
        {
            if (element == null) continue;

            HaObject haObject = element.Parent as HaObject;
            if (haObject != null && haObject.IS_MOVIE_ACTOR == false)
            {
                if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE) continue;

                BaseObject.ThrowObject(element.Parent, eThrowEventType.E_THROW_EVENT_TYPE_DISABLE);
            }				
        }
    }
    /// <summary>
    /// Hides movie actors by deactivating their Bone_Root children rather than sending an event.
    /// Their other components stay active.
    /// </summary>
    public void DisableMovieChracters()
    {
        foreach (var element in m_listCharacter)
        {
            if (element == null) continue;

            HaObject haObject = element.Parent as HaObject;
            if (haObject != null && haObject.IS_MOVIE_ACTOR)
            {
                SetRenderEnable(haObject, false);
            }
        }
    }

    /// <summary>
    /// Toggles every descendant named exactly "Bone_Root", inactive ones included. The true
    /// argument to GetComponentsInChildren is what lets a hidden Bone_Root be found and re-enabled.
    /// </summary>
    public void SetRenderEnable(HaObject haObject, bool renderEnable)
    {
        Transform[] pTransform = haObject.GetComponentsInChildren<Transform>(true);

        for (int i = 0; i < pTransform.Length; ++i)
        {
            if (pTransform[i].name.Equals("Bone_Root") == true)
            {
                pTransform[i].gameObject.SetActive(renderEnable);
            }
        }
    }

    /// <summary>
    /// Reverse of the cutscene setup: living in-game characters are enabled, with Temp_Bool1 set to
    /// false in the event data, and living movie actors are disabled. Dead characters of either
    /// kind are left as they are.
    /// </summary>
    public void EnableInGameCharacter()
    {
        foreach (var element in m_listCharacter)
        {
            if (element == null) continue;

            HaObject haObject = element.Parent as HaObject;
            if (haObject != null)
            {
                stGetCustomData customDataParam = new stGetCustomData();
                if (haObject.IS_MOVIE_ACTOR == false)
                {
                    if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE) continue;

                    customDataParam.Temp_Bool1 = false;
                    BaseObject.ThrowObject(element.Parent, eThrowEventType.E_THROW_EVENT_TYPE_ENABLE, customDataParam);
                }
                else
                {
                    if (haObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE) continue;
                    BaseObject.ThrowObject(element.Parent, eThrowEventType.E_THROW_EVENT_TYPE_DISABLE);
                }
            }
        }
    }

    
    /// <summary>
    /// Resolves the template by ID and defers to the template overload. An unknown ID makes that
    /// overload return null.
    /// </summary>
    public CharacterFactorTable GetGrowFactor(
        int templateId,
        int nLevel,
        int nReinforce = 0,
        int nRank = 1,
        List<stEnhanceLevelGroup> listGroup = null,
        List<stEnhanceLevelGroup> listExGroup = null,
        int nDifficulty = 0,
        int nAwakeningRank = 0)
    {
        CharacterTemplateData CHARACTER_TEMPLATE = BaseManager<CharacterManager>.Instance.GetTemplate(templateId);

        return GetGrowFactor(CHARACTER_TEMPLATE, nLevel, nReinforce, nRank, listGroup, listExGroup, nDifficulty, nAwakeningRank);
    }

    /// <summary>
    /// Builds a fresh CharacterFactorTable for each call from the template's GROW_TEMPLATE_ID and
    /// the level, reinforce, rank, difficulty and awakening values. Null enhance-group lists are
    /// replaced with empty ones, so the table never receives null lists. A null template returns
    /// null.
    /// </summary>
    public CharacterFactorTable GetGrowFactor(
        CharacterTemplateData template,
        int nLevel,
        int nReinforce = 0,
        int nRank = 1,
        List<stEnhanceLevelGroup> listGroup = null,
        List<stEnhanceLevelGroup> listExGroup = null,
        int nDifficulty = 0,
        int nAwakeningRank = 0)
    {
        if (template == null) return null;

        string strGrowTemplateID = template.GetString(eCharacterTemplateDataType.GROW_TEMPLATE_ID);
        List<stEnhanceLevelGroup> iListGroup = listGroup != null ? listGroup : new List<stEnhanceLevelGroup>();
        List<stEnhanceLevelGroup> iListExGroup = listExGroup != null ? listExGroup : new List<stEnhanceLevelGroup>();

        CharacterFactorTable gameGrowFactor = new CharacterFactorTable(
            strGrowTemplateID,
            nLevel,
            nReinforce,
            nRank,
            iListGroup,
            iListExGroup,
            nDifficulty,
            nAwakeningRank);

        return gameGrowFactor;
    }

    /// <summary>
    /// Drains the deferred-delete queue once per frame, unless server mode is on or updates are
    /// paused, in which case the queue keeps growing until updates resume. RemoveCharacter with
    /// force does not touch m_listDeleteCharacter, so the loop can index it safely before the
    /// Clear.
    /// </summary>
    void Update()
    {
        if (HavanaGlobal.SERVER_MODE == true) return;

        if (m_PauseUpdate == true) return;

        GameCharacter gameCharacter = null;
        for (int nDeleteList = 0; nDeleteList < m_listDeleteCharacter.Count; ++nDeleteList)
        {
            gameCharacter = m_listDeleteCharacter[nDeleteList];
            RemoveCharacter(gameCharacter, true);
        }
        m_listDeleteCharacter.Clear();
    }
    /// <summary>
    /// Stores the whole animation-effect document by passing its text form into
    /// m_AnimationEffectData.
    /// </summary>
    void LoadCharacterAnimationEffect(JSONNode root)
    {
        m_AnimationEffectData.LoadJSONText(root.ToString());        
    }
    /// <summary>
    /// Each child of the root is expected to be an array of ability rows. Children that are not
    /// arrays are skipped. INDEX, TYPE and VALUE are read from every row.
    /// </summary>
    void LoadCharacterAbilityData(JSONNode root)
    {
        m_dicCharacterAbilityData.Clear();
        if (root == null) return;
        foreach (JSONNode i in root.Children)
        {
            JSONArray check_array = i as JSONArray;
            if (check_array == null) continue;

            foreach (var node in check_array)
            {
                CharacterAbilityData data = new CharacterAbilityData();
                data.ABILITY_ID = node[eCharacterAbilityProperty.INDEX.ToString("F")].AsInt;
                data.TYPE = node[eCharacterAbilityProperty.TYPE.ToString("F")].AsInt;
                data.VALUE = node[eCharacterAbilityProperty.VALUE.ToString("F")].AsFloat;

                // On a repeated ABILITY_ID the first row stays and later ones are dropped without
                // notice.
                if (m_dicCharacterAbilityData.ContainsKey(data.ABILITY_ID) == false)
                {
                    m_dicCharacterAbilityData.Add(data.ABILITY_ID, data);
                }
                else
                {
                    // Query table conflict error
                }
            }
        }
    }
    /// <summary>
    /// Each key is a prefab name whose value is an array; the first element is the template ID.
    /// Rows whose value is not an array, or whose ID is 0 or negative, are left out, so unknown
    /// prefabs fall back to ID 0 in GetTemplate(string).
    /// </summary>
    void LoadCharacterTemplateIDFile(JSONNode root)
    {
        m_dicCharacterTemplateNode.Clear();
        if (root == null) return;

        foreach (KeyValuePair<string, JSONNode> kernel in root as JSONObject)
        {
            JSONArray check_array = kernel.Value as JSONArray;
            if (check_array == null) continue;

            int nTemplateID = check_array[0].AsInt;
            if (nTemplateID <= 0) continue;

            m_dicCharacterTemplateNode.Add(kernel.Key, nTemplateID);
        }
    }
    /// <summary>
    /// Each key is a skill-row name, and only the first element of its value is passed to
    /// CharacterSkillData. Because nothing is cleared beforehand, Dictionary.Add throws if the same
    /// key is loaded twice.
    /// </summary>
    void LoadCharacterTemplateSkill(JSONNode root)
    {
        JSONObject rootObject = root as JSONObject;
        if (rootObject == null) return;

        foreach (KeyValuePair<string, JSONNode> kernel in rootObject)
        {
            CharacterSkillData skillData = new CharacterSkillData(kernel.Value[0], kernel.Key);
            m_dicCharacterSkillData.Add(kernel.Key, skillData);
        }
    }
    /// <summary>
    /// Merges every sub-table of the info file into one dictionary keyed by row key. A key present
    /// in two sub-tables makes Dictionary.Add throw. Keys from CHA_MERCENARY_INFO_TABLE are also
    /// appended to m_ListMasterIndex for GetImplementedMaster.
    /// </summary>
    void LoadCharacterInfo(JSONNode root)
    {
        JSONObject rootObject = root as JSONObject;
        if (rootObject == null) return;

        foreach (KeyValuePair<string, JSONNode> table in rootObject)
        {
            JSONObject tableObject = table.Value as JSONObject;
            bool bMasterTable = string.Equals(table.Key, "CHA_MERCENARY_INFO_TABLE");

            foreach (KeyValuePair<string, JSONNode> kernel in tableObject)
            {
                CharacterInfoData infoData = new CharacterInfoData(kernel.Value, kernel.Key);
                m_dicCharacterInfoData.Add(kernel.Key, infoData);

                if (bMasterTable == true)
                {
                    m_ListMasterIndex.Add(kernel.Key);
                }
            }
        }
    }
    /// <summary>
    /// Routes each named sub-table into its own dictionary. Any sub-table with a name not listed
    /// here is treated as character templates, so several template sub-tables all merge into
    /// m_dicCharacterData.
    /// </summary>
    void LoadCharacterTemplateFile(JSONNode root)
    {
        JSONObject rootObject = root as JSONObject;
        if (rootObject == null) return;

        foreach (KeyValuePair<string, JSONNode> table in rootObject)
        {
            if (table.Key == "CHARACTER_CLASS_INFO")
            {
                JSONObject tableObject = table.Value as JSONObject;
                foreach (KeyValuePair<string, JSONNode> kernel in tableObject)
                {
                    CharacterClassInfo classInfo = new CharacterClassInfo(kernel.Value, kernel.Key);
                    m_dicCharacterClassInfo.Add(kernel.Key, classInfo);
                }
            }
            else if (table.Key == "CHARACTER_PROPERTY_INFO")
            {
                JSONObject tableObject = table.Value as JSONObject;
                foreach (KeyValuePair<string, JSONNode> kernel in tableObject)
                {
                    CharacterPropertyInfo propertyInfo = new CharacterPropertyInfo(kernel.Value, kernel.Key);
                    m_dicCharacterPropertyInfo.Add(kernel.Key, propertyInfo);
                }
            }
            else if (table.Key == "CHARACTER_SOLDIER_INFO")
            {
                JSONObject tableObject = table.Value as JSONObject;
                foreach (KeyValuePair<string, JSONNode> kernel in tableObject)
                {
                    CharacterSoldierInfo soldierInfo = new CharacterSoldierInfo(kernel.Value, kernel.Key);
                    m_dicCharacterSoldierInfo.Add(kernel.Key, soldierInfo);
                }
            }
            else if (table.Key == "MONSTER_GRADE_INFO")
            {
                JSONObject tableObject = table.Value as JSONObject;
                foreach (KeyValuePair<string, JSONNode> kernel in tableObject)
                {
                    MonsterGradeInfo gradeInfo = new MonsterGradeInfo(kernel.Value, kernel.Key);
                    m_dicMonsterGradeInfo.Add(kernel.Key, gradeInfo);
                }
            }
            else if (table.Key == "CHARACTER_GUARDIAN_INFO")
            {
                JSONObject tableObject = table.Value as JSONObject;
                foreach (KeyValuePair<string, JSONNode> kernel in tableObject)
                {
                    CharacterGuardianPlanetInfo guardianplanetInfo = new CharacterGuardianPlanetInfo(kernel.Value, kernel.Key);
                    m_dicCharacterGuardianPlanetInfo.Add(kernel.Key, guardianplanetInfo);
                }
            }
            else if (table.Key == "CHARACTER_RARITY_INFO")
            {
                JSONObject tableObject = table.Value as JSONObject;
                foreach (KeyValuePair<string, JSONNode> kernel in tableObject)
                {
                    CharacterRarityInfo rarityInfo = new CharacterRarityInfo(kernel.Value, kernel.Key);
                    m_dicCharacterRarityInfo.Add(kernel.Key, rarityInfo);
                }
            }
            else
            {
                // Template rows keep their key string, which is the form GetTemplate(int) rebuilds
                // with ToString.
                JSONObject tableObject = table.Value as JSONObject;
                foreach (KeyValuePair<string, JSONNode> kernel in tableObject)
                {
                    CharacterTemplateData templateData = new CharacterTemplateData(kernel.Value, kernel.Key);
                    m_dicCharacterData.Add(kernel.Key, templateData);
                }
            }
        }
    }

    /// <summary>
    /// Appends to arrayList the effect name of every entry under every animator tag for the prefab.
    /// Each entry is split on '@' and its third part kept. Example: "x@y@Hit01" adds "Hit01", while
    /// an entry with fewer than three parts adds null. The list is filled in place, so callers pass
    /// their own list.
    /// </summary>
    public void GetAnimationEffectName_PossibleToBeCalled(string strPrefabName, List<string> arrayList)
    {
        if (arrayList == null) arrayList = new List<string>();

        JSONObject name_Root = AnimationEffect.GetDataSet(strPrefabName, false) as JSONObject;
        if (name_Root == null) return;

        foreach (KeyValuePair<string, JSONNode> AnimatorTag in name_Root)
        {
            JSONArray check_array = AnimatorTag.Value as JSONArray;

            foreach (JSONNode node in check_array)
            {
                string strEffectName = (string)node;

                string[] list = strEffectName.Split('@');
                strEffectName = list != null && list.Length > 2 ? list[2] : null;

                arrayList.Add(strEffectName);
            }
        }
    }

    /// <summary>
    /// Returns the raw effect entries of the first animator tag that matches either the current
    /// animator state name or strSocialName. Later matching tags are ignored because of the break.
    /// The animationEffect argument is not read. An unknown prefab gives an empty list.
    /// </summary>
    public List<string> GetAnimationEffect(string strPrefabName, AnimatorStateInfo stateInfo, string strSocialName, eHavanaAnimationEffect animationEffect)
    {
        List<string> arrayList = new List<string>();

        JSONObject name_Root = AnimationEffect.GetDataSet(strPrefabName, false) as JSONObject;

        if (name_Root != null)
        {
            foreach (KeyValuePair<string, JSONNode> AnimatorTag in name_Root)
            {
                if (stateInfo.IsName(AnimatorTag.Key) == true || strSocialName == AnimatorTag.Key)
                {
                    JSONArray check_array = AnimatorTag.Value as JSONArray;
                    if (check_array == null) continue;

                    foreach (JSONNode node in check_array)
                    {
                        string effectProperty = (string)node;
                        arrayList.Add(effectProperty);
                    }

                    break;
                }
            }
        }

        return arrayList;
    }    
    /// <summary>
    /// Coroutine that every 5 seconds heals each living, registered character that has a factor
    /// table by 1% of max HP. Movie, spawn and tower categories are skipped. It loops forever, so
    /// it ends only when stopped or when its owner is destroyed.
    /// </summary>
    public IEnumerator HPRecovery()
    {
        while (true)
        {
            foreach (var element in m_listCharacter)
            {
                if (element == null)continue;
                if (element.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE) continue;

                CharacterFactorTable factorTable = element.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE) as CharacterFactorTable;
                if (factorTable == null) continue;

                if (element.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MOVIE || element.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SPAWN) continue;

                if (element.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_TOWER) continue;

                stGetCustomData customDataParam = new stGetCustomData();
                int nCurrentHP = element.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HP);
                int? oMaxHP = element.Parent.GetCustomDataInt(eCustomDataType.E_CUSTOM_DATA_TYPE_MAX_HP);

                if (oMaxHP.HasValue == true)
                {
                    // The 1% is truncated to an int before it is added. Example: max HP 1234 and
                    // current 1000 give 12.34, then 12, then 1012. A max HP under 100 gives 0, so
                    // those characters do not heal.
                    float fRecoverPercent = oMaxHP.Value * 0.01f; //current HP

                    int nRecoveryHP = nCurrentHP;
                    nRecoveryHP += (int)fRecoverPercent;

                    // Clamped to [0, max] before the new value is sent with a SET_HP event.
                    if (nRecoveryHP > oMaxHP.Value) nRecoveryHP = oMaxHP.Value;
                    if (nRecoveryHP < 0) nRecoveryHP = 0;


                    stGetCustomData customDataValue = new stGetCustomData();
                    customDataValue.Temp_Int1 = nRecoveryHP;
                    BaseObject.ThrowObject(element.Parent, eThrowEventType.E_THROW_EVENT_TYPE_SET_HP, customDataValue);
                }
            }

            yield return new WaitForSeconds(5.0f);
        }
    }

    /// <summary>
    /// Looks up an info row by its key and returns one field as a string, or an empty string when
    /// the row is absent.
    /// </summary>
    public string GetCharacterInfo(string strInfoIndex, eCharacterInfoDataType dataType)
    {
        CharacterInfoData infoData = null;
        m_dicCharacterInfoData.TryGetValue(strInfoIndex, out infoData);

        string str = string.Empty;
        if( infoData != null )
        {
            str = infoData.GetString( dataType );
        }
        else
        {
        }
        return str;
    }

    /// <summary>
    /// Follows the template's CHARACTER_INFO_ID to the info row. A null template gives an empty
    /// string.
    /// </summary>
    public string GetCharacterInfo(CharacterTemplateData templateNode, eCharacterInfoDataType dataType)
    {
        if (templateNode == null) return string.Empty;
        
        string strInfoIndex = templateNode.GetString(eCharacterTemplateDataType.CHARACTER_INFO_ID);

        return GetCharacterInfo(strInfoIndex, dataType);
    }

    public string GetCharacterInfo(int characterTreeIndex, eCharacterInfoDataType dataType)
    {
        // Tree index 0 is treated as no character and gives an empty string without a lookup.
        if (characterTreeIndex == 0) return string.Empty;

        CharacterTemplateData templateNode = GetTemplateTreeIndex(characterTreeIndex);
        if (templateNode == null) return string.Empty;

        string strInfoIndex = templateNode.GetString(eCharacterTemplateDataType.CHARACTER_INFO_ID);

        return GetCharacterInfo(strInfoIndex, dataType);
    }

	/// <summary>
	/// This and the two methods below return false and zero out-values for an unknown ability ID,
	/// so callers can tell a real 0 from a missing row only by the return value.
	/// </summary>
	public bool GetAbilityData( int nAbilityId, out int nType, out float fValue )
	{
		CharacterAbilityData data = null;

		if( m_dicCharacterAbilityData.TryGetValue( nAbilityId, out data ) )
		{
			nType = data.TYPE;
			fValue = data.VALUE;
			return true;
		}

		nType = 0;
		fValue = 0.0f;
		return false;
	}

	public bool GetAbilityType( int nAbilityId, out int nType )
	{
		CharacterAbilityData data = null;
		
		if( m_dicCharacterAbilityData.TryGetValue( nAbilityId, out data ) )
		{
            nType = data.TYPE;
            return true;
        }

		nType = 0;
		return false;
	}

	public bool GetAbilityValue( int nAbilityId, out float value )
	{
		CharacterAbilityData data = null;
		
		if( m_dicCharacterAbilityData.TryGetValue( nAbilityId, out data ) )
		{
			value = data.VALUE;
			return true;
		}

		value = 0.0f;
		return false;
	}

    // When the user obtains the character of the list, not only holds the array only characters that are implemented
    public List<int> GetImplementedMaster()
    {
        // Tree indices of master characters that are open. Keys from m_ListMasterIndex that are
        // not numeric, or that have no tree entry, are skipped. An entry counts only when
        // OPEN_CHARACTER equals exactly 1. Order follows the mercenary table's load order.
        List<int> listIncu = new List<int>();

        if (m_ListMasterIndex == null) return listIncu;

        Dictionary<int, CharTreeTemplateData> dicData = BaseManager<CharTreeManager>.Instance.m_templates;
        if (dicData == null) return listIncu;
                
        for (int i = 0; i < m_ListMasterIndex.Count; ++i )
        {
            int nMasterIndex;
            if (int.TryParse(m_ListMasterIndex[i], out nMasterIndex) == false) continue;

            CharTreeTemplateData templateNode;
            if (dicData.TryGetValue(nMasterIndex, out templateNode) == false) continue;

            if (templateNode.OPEN_CHARACTER == 1)
            {
                listIncu.Add(nMasterIndex);
            }
        }
        return listIncu;
    }


    /// <summary>
    /// Scans the open masters in GetImplementedMaster order and returns the template of the first
    /// one whose enhance table's default stone ID equals soulstoneTemplateID. Returns null when
    /// none matches or the tree table is missing.
    /// </summary>
    public CharacterTemplateData GetMasterTemplate_by_Soulstone(int soulstoneTemplateID)
    {
        List<int> listMasterTreeIndex = GetImplementedMaster();

        Dictionary<int, CharTreeTemplateData> dicData = BaseManager<CharTreeManager>.Instance.m_templates;
        if (dicData == null) return null;

        for (int i = 0; i < listMasterTreeIndex.Count; ++i)
        {
            CharTreeTemplateData templateNode;
            if (dicData.TryGetValue(listMasterTreeIndex[i], out templateNode) == false) continue;
            
            CharacterTemplateData templateNode2 = GetTemplate(templateNode.CHARACTER_TEMPLATE);
            if (templateNode2 == null) continue;

            CharacterEnhanceTemplate enhanceData = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterEnhance(templateNode2.GetString(eCharacterTemplateDataType.ENHANCE_TABLE_ID));
            if (enhanceData == null) continue;

            if (soulstoneTemplateID == enhanceData.GetDefaultStoneID())
            {
                return templateNode2;
            }            
        }

        return null;
    }

    /// <summary>
    /// Goes from tree node to template to TYPE_CATEGORY. Neither the node nor the template is
    /// null-checked, so the tree index must exist and have a loaded template.
    /// </summary>
    public bool IsMainCharacter(int nTreeIndex)
    {
        CharTreeNode charTreeNode = BaseManager<CharTreeManager>.Instance.GetCharTreeNode(nTreeIndex);
        CharacterTemplateData templateNode = BaseManager<CharacterManager>.Instance.GetTemplate(charTreeNode.m_nCharacterTemplate);
        eCharacterCategory teamCategory = (eCharacterCategory)templateNode.GetInteger(eCharacterTemplateDataType.TYPE_CATEGORY);
        if (teamCategory == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN) // Check the main character.
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Creates a child GameObject under this manager, named after the parent object, and attaches a
    /// new GameCharacter bound to ParentObject. It then completes the factor table, seeds current
    /// HP, initialises the character and registers it. An unknown template ID still goes ahead with
    /// null template and skill data.
    /// </summary>
    public GameCharacter AddCharacter(int m_nTemplateID, CharacterFactorTable factorTable, BaseObject ParentObject, bool bCheckSkillCondition = true)
    {
        GameObject newObject = new GameObject();
        newObject.name = typeof(GameCharacter).Name;
        newObject.name = ParentObject.name;
        newObject.gameObject.transform.parent = BaseManager<CharacterManager>.Instance.transform;
        GameCharacter gameCharacter = newObject.AddComponent(typeof(GameCharacter)) as GameCharacter;
        gameCharacter.Parent = ParentObject;

        CharacterTemplateData templateNode = BaseManager<CharacterManager>.Instance.GetTemplate(m_nTemplateID);

        CharacterSkillData skillData = null;
        if( templateNode != null )
        {
            string skillTemplateName = templateNode.GetString(eCharacterTemplateDataType.CHARACTER_SKILL);            
			skillData = BaseManager<CharacterManager>.Instance.GetCharacterSkillList( skillTemplateName );
        }
        
        // The factor table must point back to the character and carry its enhance templates before
        // CalcStat runs. The max-HP formula reads them.
        factorTable.Self = gameCharacter;
        factorTable.ENHANCE_TEMPLATE  = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterEnhance( templateNode );
        factorTable.EX_ENHANCE_TEMPLATE = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterExEnhance(templateNode);
        factorTable.AWAKENING_ENHANCE_TEMPLATE = BaseManager<CharacterEnhanceManager>.Instance.GetCharacterAwakeningEnhance(templateNode);

        // Current HP starts at the computed max HP, so every new character enters full.
        float fMaxHp = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.DEFENCE_MAX_HP, factorTable);
        factorTable.SetValue(eGrowStatusType.CURRENT_HP, fMaxHp);

        // InitCharacter runs only after the HP is seeded, so the table it sees is already
        // complete.
        gameCharacter.InitCharacter(templateNode, skillData, bCheckSkillCondition);

        return AddCharacter(gameCharacter);
    }
	/// <summary>
	/// Registers an existing component in the list and with AggroManager. Returns the character, or
	/// null when it is already registered, in which case AggroManager is not called a second time.
	/// </summary>
	public GameCharacter AddCharacter(GameCharacter character)
    {
        if (IsCharacter(character) == false)
        {
            m_listCharacter.Add(character);
            BaseManager<AggroManager>.Instance.AddGameCharacter(character);
            return character;
        }

        return null;
    }
    /// <summary>
    /// With bForce false the character is only queued, and Update removes it on the next frame.
    /// With bForce true it is taken out of AggroManager and the list, and its GameObject is
    /// destroyed at once. Arguments that are not a GameCharacter are ignored. bDeleteParent is not
    /// read.
    /// </summary>
    public void RemoveCharacter(BaseObject character, bool bForce = true, bool bDeleteParent = true) // Force: If even Delete Enemy or on Objects destroyed immediately.
    {
        GameCharacter gameCharacter = character as GameCharacter;
        if (gameCharacter == null) return;

        if (bForce == false)
        {
            m_listDeleteCharacter.Add(gameCharacter);
        }
        else
        {
            if (BaseManager<AggroManager>.Instance != null)
            {
                BaseManager<AggroManager>.Instance.RemoveGameCharacter(gameCharacter);
            }

            m_listCharacter.Remove(gameCharacter);

            GameObject.Destroy(gameCharacter.gameObject);
        }
    }

    /// <summary>
    /// List.Find returns the matching entry or null, and the cast uses Unity's object-to-bool
    /// conversion. So the result is true only when the character is registered and its object has
    /// not been destroyed.
    /// </summary>
    public bool IsCharacter(GameCharacter character)
    {
        bool bReturn = (bool)m_listCharacter.Find(delecharacter =>
        {
            return delecharacter == character;
        });

        return bReturn;
    }
    /// <summary>
    /// Picks an enemy within fRadius for baseObject. It prefers the nearest one roughly in front of
    /// it, and only when there is none it takes the nearest one behind it. Dead, rushing,
    /// deactivated and inactive characters, and any without a team value on either side, are
    /// skipped.
    /// </summary>
    public GameCharacter GetRadiusCharacter(BaseObject baseObject, float fRadius)
    {
        Vector3 baseDirection = baseObject.SelfTransform.forward;
        List<GameCharacter> tempCharacterList = new List<GameCharacter>();


        List<float> tempNearList = new List<float>();
        foreach (GameCharacter kernel in m_listCharacter)
        {
            if (kernel.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE) continue;
            if (kernel.ObjectState == eBaseObjectState.E_OBJECT_STATE_RUSH) continue;
            if (kernel.ObjectState == eBaseObjectState.E_OBJECT_STATE_DEACTIVE) continue;
            
            if (kernel.SelfObject.activeSelf == false) continue;

            eHavanaTeamType? SelfObject_Havana = (baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM)) as eHavanaTeamType?;
            eHavanaTeamType? kernel_Havana = (kernel.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM)) as eHavanaTeamType?;

            if (SelfObject_Havana.HasValue == false || kernel_Havana.HasValue == false) continue;
            if (SelfObject_Havana.Value == kernel_Havana.Value) continue;

            if (kernel.SelfObject == null) continue;

            float fDistance = Vector3.Distance(kernel.SelfTransform.position, baseObject.SelfTransform.position);

            if (fRadius >= fDistance)
            {
                tempCharacterList.Add(kernel);
                tempNearList.Add(fDistance);
            }
        }

        // The running best starts at 100, so a candidate is chosen only if it is closer than 100
        // units, even when fRadius is larger.
        float tempAngle = 100.0f;
        GameCharacter returnCharacter = null;

        int nCompoIx = 0;
        foreach (GameCharacter kernel in tempCharacterList)
        {
            float CompoList = tempNearList[nCompoIx];
            Vector3 CompoDir = baseObject.SelfTransform.position - kernel.SelfTransform.position;
            CompoDir.Normalize();

            // CompoDir points from the target to the caster, so a target straight ahead gives a
            // dot of -1 and one straight behind gives +1. The <= 0.5 test therefore accepts
            // targets within about 120 degrees of the facing direction.
            float fAngle_SelfAndKerner = Vector3.Dot(baseDirection, CompoDir);
            if (fAngle_SelfAndKerner <= 0.5f)
            {
                if (tempAngle > CompoList)
                {
                    tempAngle = CompoList;
                    returnCharacter = kernel;
                }
            }

            ++nCompoIx;
        }

        // Second pass, used only when the front pass found nothing. It takes the nearest candidate
        // with a dot above 0.5, meaning one behind the caster.
        if (returnCharacter == null)
        {
            tempAngle = 100.0f;
            returnCharacter = null;

            nCompoIx = 0;
            foreach (GameCharacter kernel in tempCharacterList)
            {
                float CompoList = tempNearList[nCompoIx];
                Vector3 CompoDir = baseObject.SelfTransform.position - kernel.SelfTransform.position;
                CompoDir.Normalize();

                float fAngle_SelfAndKerner = Vector3.Dot(baseDirection, CompoDir);
                if (fAngle_SelfAndKerner > 0.5f)
                {
                    if (tempAngle > CompoList)
                    {
                        tempAngle = CompoList;
                        returnCharacter = kernel;
                    }
                }

                ++nCompoIx;
            }

        }

        return returnCharacter;
    }

    /// <summary>
    /// Nearest registered character within Radius, of any team, excluding the caller, anything in
    /// NotFindList, spawn and tower categories, and non-targetable ones. With equal distances the
    /// earlier list entry wins because the comparison is strict.
    /// </summary>
    public GameCharacter GetAroundCharacter(BaseObject baseObject, float Radius, List<BaseObject> NotFindList = null)
    {
        float fMinimumDistance = 99999.0f;       

        GameCharacter returnCharacter = null;
        GameCharacter checkCharacter = null;

        for (int findIx = 0; findIx < m_listCharacter.Count; ++findIx)
        {
            checkCharacter = m_listCharacter[findIx];

            if (NotFindList != null)
            {
                if (NotFindList.Contains(checkCharacter) == true) continue;     // 제외 목록에 있으면 넘긴다            
            }
            if (baseObject == checkCharacter) continue;
            if (checkCharacter.SelfObject.activeSelf == false) continue;

            if (checkCharacter.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE) continue;
            if (checkCharacter.ObjectState == eBaseObjectState.E_OBJECT_STATE_RUSH) continue;
            if (checkCharacter.ObjectState == eBaseObjectState.E_OBJECT_STATE_DEACTIVE) continue;

            if (checkCharacter.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SPAWN) continue;
            if (checkCharacter.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_TOWER) continue;

            bool? oDataNonTarget = checkCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_NON_TARGET) as bool?;
            bool bNonTarget = (bool)oDataNonTarget;
            if (bNonTarget == true) continue;

            if (checkCharacter.SelfObject == null) continue;

            float fDistance = Vector3.Distance(checkCharacter.SelfTransform.position, baseObject.SelfTransform.position);
            if (Radius >= fDistance && fMinimumDistance > fDistance)
            {
                fMinimumDistance = fDistance;
                returnCharacter = checkCharacter;
            }
        }
        return returnCharacter;
    }

    /// <summary>
    /// Returns the current TARGET of the caller's Aggro component. Returns null when the caller is
    /// not a GameCharacter or has no Aggro component.
    /// </summary>
    public GameCharacter GetAggroTargetCharacter(BaseObject baseObject)
    {
        GameCharacter gameCharacter = baseObject as GameCharacter;
        if (gameCharacter != null)
        {
            Aggro aggroComponent = gameCharacter.GetGameCharacterComponent<Aggro>();
            if (aggroComponent != null)
            {
                return aggroComponent.TARGET;
            }
        }

        return null;
    }
    /// <summary>
    /// Nearest enemy within Radius, measured to the target's edge. For targets with a move
    /// component the move radius is taken off the centre distance. Movie actors with a move
    /// component are skipped.
    /// </summary>
    public GameCharacter GetNearRangeCharacter(BaseObject baseObject, float Radius, List<BaseObject> NotFindList = null)
    {
        float fNear = 99999.0f;
        GameCharacter new_Near_Character = null;

        GameCharacter find_Character = null;

        for (int findIx = 0; findIx < m_listCharacter.Count; ++findIx)
        {
            find_Character = m_listCharacter[findIx];

            if (NotFindList != null)
            {
                if (NotFindList.Contains(find_Character) == true) continue;     // 제외 목록에 있으면 넘긴다            
            }            
            if (baseObject == find_Character) continue;
            if (find_Character.SelfObject.activeSelf == false) continue;

            if (find_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE) continue;
            if (find_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_RUSH) continue;
            if (find_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_DEACTIVE) continue;

            if (find_Character.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SPAWN) continue;
            if (find_Character.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_TOWER) continue;

            bool? oDataNonTarget = find_Character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_NON_TARGET) as bool?;
            bool bNonTarget = (bool)oDataNonTarget;
            if (bNonTarget == true) continue;
            
            eHavanaTeamType? SelfObject_Havana = (baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM)) as eHavanaTeamType?;
            eHavanaTeamType? find_Character_Havana = (find_Character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM)) as eHavanaTeamType?;
            if (SelfObject_Havana.HasValue == false || find_Character_Havana.HasValue == false) continue;
            if (SelfObject_Havana.Value == find_Character_Havana.Value) continue; // Can not be applied if it's the same team.

            if (find_Character.SelfObject == null) continue;

            HaObject haObject = find_Character.Parent as HaObject;

            float fRadius = 0.0f;
            if (haObject != null)
            {
                if (haObject.MOVE_COMPONENT != null)
                {
                    if (haObject.IS_MOVIE_ACTOR) continue;

                    fRadius = haObject.MOVE_COMPONENT.GetRadius();
                }
            }

            // Example: centres 5 units apart and a target move radius of 1.5 give 3.5, which
            // passes when Radius is 4 even though the centre is farther than that.
            float Distance = Vector3.Distance(find_Character.SelfTransform.position, baseObject.SelfTransform.position) - fRadius;
            if (Radius >= Distance && fNear > Distance)
            {
                fNear = Distance;
                new_Near_Character = find_Character;
            }
        }
        return new_Near_Character;
    }

    /// <summary>
    /// Same search as GetNearRangeCharacter but keeps only characters on the caller's team. It also
    /// drops anything driven by MovieActorAI, whether or not it has a move component.
    /// </summary>
    public GameCharacter GetNearRangeAllyCharacter(BaseObject baseObject, float Radius, List<BaseObject> NotFindList = null)
    {
        float fNear = 99999.0f;
        GameCharacter new_Near_Character = null;

        GameCharacter find_Character = null;

        for (int findIx = 0; findIx < m_listCharacter.Count; ++findIx)
        {
            find_Character = m_listCharacter[findIx];

            if (NotFindList != null)
            {
                if (NotFindList.Contains(find_Character) == true) continue;     // 제외 목록에 있으면 넘긴다            
            }
            if (baseObject == find_Character) continue;
            if (find_Character.SelfObject.activeSelf == false) continue;

            if (find_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE) continue;
            if (find_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_RUSH) continue;
            if (find_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_DEACTIVE) continue;

            if (find_Character.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SPAWN) continue;
            if (find_Character.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_TOWER) continue;

            if ((find_Character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_AI) as MovieActorAI) != null) continue;

            bool? oDataNonTarget = find_Character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_NON_TARGET) as bool?;
            bool bNonTarget = (bool)oDataNonTarget;
            if (bNonTarget == true) continue;

            eHavanaTeamType? SelfObject_Havana = (baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM)) as eHavanaTeamType?;
            eHavanaTeamType? find_Character_Havana = (find_Character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM)) as eHavanaTeamType?;
            if (SelfObject_Havana.HasValue == false || find_Character_Havana.HasValue == false) continue;
            if (SelfObject_Havana.Value != find_Character_Havana.Value) continue; //Havana team is only correct.

            if (find_Character.SelfObject == null) continue;
            HaObject haObject = find_Character.Parent as HaObject;

            float fRadius = 0.0f;
            if (haObject != null)
            {
                if (haObject.MOVE_COMPONENT != null)
                {
                    if (haObject.IS_MOVIE_ACTOR) continue;

                    fRadius = haObject.MOVE_COMPONENT.GetRadius();
                }
            }

            float Distance = Vector3.Distance(find_Character.SelfTransform.position, baseObject.SelfTransform.position) - fRadius;
            if (Radius >= Distance && fNear > Distance)
            {
                fNear = Distance;
                new_Near_Character = find_Character;
            }
        }
        return new_Near_Character;
    }

    /// <summary>
    /// Nearest enemy within the caller's own SEARCH_RANGE value, measured to the target's edge as
    /// in GetNearRangeCharacter. Returns null when the caller has no search range. Unlike the
    /// radius-based searches it does not skip spawn or tower categories.
    /// </summary>
    public GameCharacter GetNearCharacter(GameCharacter baseObject)
    {
        float fNear = 99999.0f;
        GameCharacter new_Near_Character = null;

        float? fRadius = baseObject.Parent.GetCustomDataFloat(eCustomDataType.E_CUSTOM_DATA_TYPE_SEARCH_RANGE);
        if (fRadius.HasValue == false) return null;

        foreach (GameCharacter find_Character in m_listCharacter)
        {
            // If the caller or its object is gone, the scan stops and whatever has been found so
            // far, normally null, is returned.
            if (baseObject == null || baseObject.SelfObject == null) break;
            if (baseObject == find_Character) continue;
            if (find_Character.SelfObject.activeSelf == false) continue;

            if (find_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE) continue;
            if (find_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_RUSH) continue;
            if (find_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_DEACTIVE) continue;


			bool? oDataNonTarget = find_Character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_NON_TARGET) as bool?;
			bool bNonTarget = (bool)oDataNonTarget;
			if( bNonTarget == true ) continue;
			
            eHavanaTeamType? SelfObject_Havana = (baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM)) as eHavanaTeamType?;
            eHavanaTeamType? find_Character_Havana = (find_Character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM)) as eHavanaTeamType?;
            if (SelfObject_Havana.HasValue == false || find_Character_Havana.HasValue == false) continue;
            if (SelfObject_Havana.Value == find_Character_Havana.Value) continue; // There can not be applied if it's the same team.

            if (find_Character.SelfObject == null) continue;

            HaObject haObject = find_Character.Parent as HaObject;

            float fRadius_source = 0.0f;
            if (haObject != null)
            {
                if (haObject.MOVE_COMPONENT != null)
                {
                    if (haObject.IS_MOVIE_ACTOR) continue;

                    fRadius_source = haObject.MOVE_COMPONENT.GetRadius();
                }
            }

            float Distance = Vector3.Distance(find_Character.SelfTransform.position, baseObject.SelfTransform.position) - fRadius_source;
            if (fRadius >= Distance && fNear > Distance)
            {
                fNear = Distance;
                new_Near_Character = find_Character;
            }
        }
        return new_Near_Character;
    }
    /// <summary>
    /// First registered character of tower grade in list order, whatever its team or state, or
    /// null.
    /// </summary>
    public GameCharacter GetTower()
    {
        GameCharacter tower = null;
        foreach (GameCharacter find_Character in m_listCharacter)
        {
            if (find_Character.GradeType != eCharacterGrade.E_CHARACTER_GRADE_TOWER) continue;
            tower = find_Character;
            break;
        }

        return tower;
    }

    /// <summary>
    /// Nearest enemy of tower grade within Radius, measured to its edge. It uses the same state,
    /// NotFindList and non-target filters as the other range searches, but does not exclude the
    /// tower category.
    /// </summary>
    public GameCharacter GetNearTower(BaseObject baseObject, float Radius, List<BaseObject> NotFindList = null)
    {
        float fNear = 99999.0f;
        GameCharacter new_Near_Character = null;

        GameCharacter find_Character = null;

        for (int findIx = 0; findIx < m_listCharacter.Count; ++findIx)
        {
            find_Character = m_listCharacter[findIx];

            if (NotFindList != null)
            {
                if (NotFindList.Contains(find_Character) == true) continue;     // 제외 목록에 있으면 넘긴다            
            }

            if (baseObject == find_Character) continue;
            if (find_Character.SelfObject.activeSelf == false) continue;

            if (find_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE) continue;
            if (find_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_RUSH) continue;
            if (find_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_DEACTIVE) continue;

            if (find_Character.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SPAWN) continue;

            bool? oDataNonTarget = find_Character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_NON_TARGET) as bool?;
            bool bNonTarget = (bool)oDataNonTarget;
            if (bNonTarget == true) continue;

            if (find_Character.GradeType != eCharacterGrade.E_CHARACTER_GRADE_TOWER) continue;


            eHavanaTeamType? SelfObject_Havana = (baseObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM)) as eHavanaTeamType?;
            eHavanaTeamType? find_Character_Havana = (find_Character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM)) as eHavanaTeamType?;
            if (SelfObject_Havana.HasValue == false || find_Character_Havana.HasValue == false) continue;
            if (SelfObject_Havana.Value == find_Character_Havana.Value) continue; // 같은 Havana 팀이면 할 수 없다.

            if (find_Character.SelfObject == null) continue;
            HaObject haObject = find_Character.Parent as HaObject;

            float fRadius = 0.0f;
            if (haObject != null)
            {
                if (haObject.MOVE_COMPONENT != null)
                {
                    if (haObject.IS_MOVIE_ACTOR) continue;

                    fRadius = haObject.MOVE_COMPONENT.GetRadius();
                }
            }

            float Distance = Vector3.Distance(find_Character.SelfTransform.position, baseObject.SelfTransform.position) - fRadius;
            if (Radius >= Distance && fNear > Distance)
            {
                fNear = Distance;
                new_Near_Character = find_Character;
            }
        }
        return new_Near_Character;
    }    

    /// <summary>
    /// Walks the skill's LIST_ORDER and returns the result of the first order function that finds a
    /// character. Each value in the list selects an entry of m_GetMultiTarget_Order. Returns null
    /// when the caster or the info is null, or when no order function finds anyone.
    /// </summary>
    public GameCharacter GetMultiTargetCharacter(BaseObject _selfObject, Skill_MulitTargetInfoData _targetInfoData)
    {
        if (_selfObject == null)
        {
            return null;
        }

        if (_targetInfoData == null)
        {
            return null;
        }

        GameCharacter TargetObject = null;
        List<int> LIST_ORDER = _targetInfoData.LIST_ORDER;


        // An empty order list is filled in place with every order value from 0 up to END. That
        // changes the caller's info object, so later calls on the same info use this default
        // order.
        if (LIST_ORDER.Count == 0)
        {
            for (int i = 0; i < (int)eSkillMultiTarget_OrderType.END; i++)
            {
                LIST_ORDER.Add(i);
            }
        }

        for (int i = 0; i < LIST_ORDER.Count; i++)
        {
            // The order functions are looked up by the order value at each position. The first
            // one that returns a character ends the search.
            if (m_GetMultiTarget_Order[LIST_ORDER[i]] != null)
            {
                TargetObject = m_GetMultiTarget_Order[LIST_ORDER[i]](_selfObject, _targetInfoData);
            }

            if( TargetObject != null)
            {
                break;
            }
        }

        return TargetObject;
    }

    GameCharacter _GetTarget_By_None(BaseObject _selfObject, Skill_MulitTargetInfoData _targetInfoData)
    {
        GameCharacter TargetObject = null;

        return TargetObject;
    }
    /// <summary>
    /// Builds the candidate group for the info's TYPE and SUB_TYPE, then lets the STAT_TYPE entry
    /// of m_GetMultiTarget_Stat pick from it using SORT_BY. Returns null for an empty group or a
    /// stat slot with no function.
    /// </summary>
    GameCharacter _GetTarget_By_StatType(BaseObject _selfObject, Skill_MulitTargetInfoData _targetInfoData)
    {
        GameCharacter TargetObject = null;


        eSkillMultiTarget_StatType nStatType = _targetInfoData.STAT_TYPE;
        int _nSortBy = _targetInfoData.SORT_BY;

        List<GameCharacter> listTargetGroup = GetTargetGroupList(_selfObject, _targetInfoData.TYPE, _targetInfoData.SUB_TYPE);

        if (m_GetMultiTarget_Stat[(int)nStatType] == null)
        {
            return null;
        }

        if(listTargetGroup == null || listTargetGroup.Count == 0)
        {
            return TargetObject;
        }

        if (m_GetMultiTarget_Stat[(int)nStatType] != null)
        {
            TargetObject = m_GetMultiTarget_Stat[(int)nStatType](listTargetGroup, _nSortBy);
        }

        return TargetObject;
    }
    /// <summary>
    /// Returns the first candidate whose current state value equals the info's STATE, or null when
    /// none does.
    /// </summary>
    GameCharacter _GetTarget_By_StateType(BaseObject _selfObject, Skill_MulitTargetInfoData _targetInfoData)
    {
        GameCharacter TargetObject = null;

		List<GameCharacter> listTargetGroup = GetTargetGroupList(_selfObject, _targetInfoData.TYPE, _targetInfoData.SUB_TYPE);

        if(listTargetGroup == null || listTargetGroup.Count == 0)
        {
            return TargetObject;
        }
        int shbCmp   = _targetInfoData.STATE;
        for(int qi = 0; qi < listTargetGroup.Count; qi++)
        {
            if(listTargetGroup[qi] == null)
            {
                continue;
            }

            GameCharacter Searchingobject = listTargetGroup[qi];
            int get      = (int)Searchingobject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CURRENT_HAVANASTATE);
            if(shbCmp == get)
            {
                TargetObject = Searchingobject;
                break;
            }
        }
        return TargetObject;
    }

    /// <summary>
    /// Tries each soldier type in LIST_SOLDIER_TYPE in turn and returns the first candidate of the
    /// first type that has a match. A null list gives null.
    /// </summary>
    GameCharacter _GetTarget_By_SoldierType(BaseObject _selfObject, Skill_MulitTargetInfoData _targetInfoData)
    {
        GameCharacter TargetObject = null;

		List<GameCharacter> listTargetGroup = GetTargetGroupList(_selfObject, _targetInfoData.TYPE, _targetInfoData.SUB_TYPE);

        if(listTargetGroup == null || listTargetGroup.Count == 0)
        {
            return TargetObject;
        }

        List<int> listSoldierType = _targetInfoData.LIST_SOLDIER_TYPE;
        if (listSoldierType == null)
        {
            return TargetObject;
        }

        // An empty list is filled in place with every type from DEFENCE up to END, so the info
        // object keeps that default for later calls.
        if (listSoldierType.Count == 0)
        {
            for(int sIx = (int)eSkillMultiTarget_SodlierType.DEFENCE; sIx < (int)eSkillMultiTarget_SodlierType.END; sIx++)
            {
                if (listSoldierType.Contains(sIx) == false)
                {
                    listSoldierType.Add(sIx);
                }
            }
        }

        for (int i = 0; i < listSoldierType.Count;i++)
        {
            if (m_GetMultiTarget_SoldierType[listSoldierType[i]] != null)
            {
                TargetObject = m_GetMultiTarget_SoldierType[listSoldierType[i]](listTargetGroup);
            }

            if (TargetObject != null)
            {
                break;
            }
        }

        return TargetObject;
    }

    /// <summary>
    /// Indexed by soldier-type value; slot 0 always returns null and slots 1 to 4 match one soldier
    /// category each.
    /// </summary>
    GetMultiTarget_BySoldierTypeFun[] m_GetMultiTarget_SoldierType = new GetMultiTarget_BySoldierTypeFun[5];

    GameCharacter _GetTarget_By_None(List<GameCharacter> listTargetGroup, int _nSortBy)
    {
        GameCharacter TargetObject = null;

        return TargetObject;
    }

    /// <summary>
    /// Picks the candidate with the highest (BIG) or lowest (SMALL) current HP. Any other SORT_BY
    /// returns null. The running value starts at the first candidate's HP, and the comparison uses
    /// &lt;= or &gt;=, so ties go to the later candidate. Example for BIG with HPs [50, 80, 80]:
    /// the pick moves to index 0, then 1, then 2.
    /// </summary>
    GameCharacter _GetTarget_By_CurrentHP(List<GameCharacter> listTargetGroup, int _nSortBy)
    {

        GameCharacter TargetObject = null;
        GameCharacter TempTargetObject = null;

        if (listTargetGroup == null)
        {
            return TargetObject;
        }

        if (listTargetGroup.Count == 0)
        {
            return TargetObject;
        }

        if (listTargetGroup[0] == null)
        {
            return TargetObject;
        }


        CharacterFactorTable factorTable = listTargetGroup[0].Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE) as CharacterFactorTable;
        if (factorTable == null)
        {
            return TargetObject;
        }

        float fHp = factorTable.GetValue(eGrowStatusType.CURRENT_HP);



        for (int i = 0; i < listTargetGroup.Count; i++)
        {
            if (listTargetGroup[i] == null) continue;

            TempTargetObject = listTargetGroup[i];

            CharacterFactorTable TempfactorTable = TempTargetObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_FACTOR_TABLE) as CharacterFactorTable;

            if (TempfactorTable == null)
            {
                continue;
            }

            float fTempHp = TempfactorTable.GetValue(eGrowStatusType.CURRENT_HP);

            if (_nSortBy == (int)eSkillMultiTarget_SortBy.BIG)
            {
                if (fHp <= fTempHp)
                {
                    fHp = fTempHp;
                    TargetObject = TempTargetObject;
                    continue;
                }
            }
            else if (_nSortBy == (int)eSkillMultiTarget_SortBy.SMALL)
            {
                if (fHp >= fTempHp)
                {
                    fHp = fTempHp;
                    TargetObject = TempTargetObject;
                    continue;
                }
            }
        }

        return TargetObject;
    }
    /// <summary>
    /// Same selection as _GetTarget_By_CurrentHP, with each candidate's TOTAL_DAMAGE computed from
    /// its instance factor table. Candidates without instance data are skipped.
    /// </summary>
    GameCharacter _GetTarget_By_Attack(List<GameCharacter> listTargetGroup, int _nSortBy)
    {

        GameCharacter TargetObject = null;
        GameCharacter TempTargetObject = null;

        if (listTargetGroup == null)
        {
            return TargetObject;
        }

        if (listTargetGroup[0] == null)
        {
            return TargetObject;
        }

        CharacterInstanceData _InstanceData = listTargetGroup[0].CHAR_INSTANCE_DATA;
        if (_InstanceData == null)
        {
            return TargetObject;
        }

        float fAttack = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, _InstanceData.FACTOR_TABLE);

        for (int i = 0; i < listTargetGroup.Count; i++)
        {
            if (listTargetGroup[i] == null)
            {
                continue;
            }

            TempTargetObject = listTargetGroup[i];

            CharacterInstanceData __InstanceData = TempTargetObject.CHAR_INSTANCE_DATA;

            if (__InstanceData == null)
            {
                continue;
            }

            float fTempAttack = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DAMAGE, __InstanceData.FACTOR_TABLE);

            if (_nSortBy == (int)eSkillMultiTarget_SortBy.BIG)
            {
                if (fAttack <= fTempAttack)
                {
                    fAttack = fTempAttack;
                    TargetObject = TempTargetObject;
                    continue;
                }
            }
            else if (_nSortBy == (int)eSkillMultiTarget_SortBy.SMALL)
            {
                if (fAttack >= fTempAttack)
                {
                    fAttack = fTempAttack;
                    TargetObject = TempTargetObject;
                    continue;
                }
            }
        }


        return TargetObject;
    }
    /// <summary>
    /// Same selection, using TOTAL_DEFENCE from each candidate's instance factor table.
    /// </summary>
    GameCharacter _GetTarget_By_Defence(List<GameCharacter> listTargetGroup, int _nSortBy)
    {
        GameCharacter TargetObject = null;
        GameCharacter TempTargetObject = null;

        if (listTargetGroup == null)
        {
            return TargetObject;
        }

        if (listTargetGroup[0] == null)
        {
            return TargetObject;
        }

        CharacterInstanceData _InstanceData = listTargetGroup[0].CHAR_INSTANCE_DATA;
        if (_InstanceData == null)
        {
            return TargetObject;
        }

        float fDefence = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, _InstanceData.FACTOR_TABLE);

        for (int i = 0; i < listTargetGroup.Count; i++)
        {
            if (listTargetGroup[i] == null)
            {
                continue;
            }

            TempTargetObject = listTargetGroup[i];

            CharacterInstanceData __InstanceData = TempTargetObject.CHAR_INSTANCE_DATA;

            if (__InstanceData == null)
            {
                continue;
            }

            float fTempDefence = BaseManager<FormulaTableManager>.Instance.CalcStat(eStatCalcType.TOTAL_DEFENCE, __InstanceData.FACTOR_TABLE);

            if (_nSortBy == (int)eSkillMultiTarget_SortBy.BIG)
            {
                if (fDefence <= fTempDefence)
                {
                    fDefence = fTempDefence;
                    TargetObject = TempTargetObject;
                    continue;
                }
            }
            else if (_nSortBy == (int)eSkillMultiTarget_SortBy.SMALL)
            {
                if (fDefence >= fTempDefence)
                {
                    fDefence = fTempDefence;
                    TargetObject = TempTargetObject;
                    continue;
                }
            }
        }

        return TargetObject;
    }

    /// <summary>
    /// Slot 0 of the soldier table, so a soldier-type value of 0 never yields a target.
    /// </summary>
    GameCharacter _GetTarget_By_SoldierType_None(List<GameCharacter> listTargetGroup)
    {
        GameCharacter TargetObject = null;

        return TargetObject;
    }
    /// <summary>
    /// Returns the first candidate in list order whose SoldierType is DEFENCE. The three functions
    /// below do the same for ATTACK, RANGE and SUPPORT.
    /// </summary>
    GameCharacter _GetTarget_By_SoldierType_Defence(List<GameCharacter> listTargetGroup)
    {
        GameCharacter TargetObject = null;
        GameCharacter TempTargetObject = null;

        if (listTargetGroup == null)
        {
            return TargetObject;
        }

        for (int i = 0; i < listTargetGroup.Count; i++)
        {
            if (listTargetGroup[i] == null)
            {
                continue;
            }

            TempTargetObject = listTargetGroup[i];

            if (TempTargetObject.SoldierType == eCharacterSoldier.E_CHARACTER_SOLDIER_DEFENCE)
            {
                TargetObject = TempTargetObject;
                break;
            }
        }

        return TargetObject;
    }
    GameCharacter _GetTarget_By_SoldierType_Attack(List<GameCharacter> listTargetGroup)
    {
        GameCharacter TargetObject = null;
        GameCharacter TempTargetObject = null;

        if (listTargetGroup == null)
        {
            return TargetObject;
        }

        for (int i = 0; i < listTargetGroup.Count; i++)
        {
            if (listTargetGroup[i] == null)
            {
                continue;
            }

            TempTargetObject = listTargetGroup[i];

            if (TempTargetObject.SoldierType == eCharacterSoldier.E_CHARACTER_SOLDIER_ATTACK)
            {
                TargetObject = TempTargetObject;
                break;
            }
        }

        return TargetObject;
    }
    GameCharacter _GetTarget_By_SoldierType_Range(List<GameCharacter> listTargetGroup)
    {
        GameCharacter TargetObject = null;
        GameCharacter TempTargetObject = null;

        if (listTargetGroup == null)
        {
            return TargetObject;
        }

        for (int i = 0; i < listTargetGroup.Count; i++)
        {
            if (listTargetGroup[i] == null)
            {
                continue;
            }

            TempTargetObject = listTargetGroup[i];

            if (TempTargetObject.SoldierType == eCharacterSoldier.E_CHARACTER_SOLDIER_RANGE)
            {
                TargetObject = TempTargetObject;
                break;
            }
        }

        return TargetObject;
    }
    GameCharacter _GetTarget_By_SoldierType_Support(List<GameCharacter> listTargetGroup)
    {
        GameCharacter TargetObject = null;
        GameCharacter TempTargetObject = null;

        if (listTargetGroup == null)
        {
            return TargetObject;
        }

        for (int i = 0; i < listTargetGroup.Count; i++)
        {
            if (listTargetGroup[i] == null)
            {
                continue;
            }

            TempTargetObject = listTargetGroup[i];

            if (TempTargetObject.SoldierType == eCharacterSoldier.E_CHARACTER_SOLDIER_SUPPORT)
            {
                TargetObject = TempTargetObject;
                break;
            }
        }

        return TargetObject;
    }
    
    /// <summary>
    /// Builds the candidate list for multi-target skills: living, active registered characters with
    /// a team value, excluding towers, filtered by side and then by sub-type. nType MY keeps the
    /// caster's team and ENEMY keeps other teams; any other value gives an empty list.
    /// </summary>
    List<GameCharacter> GetTargetGroupList(BaseObject _selfObject, int nType, eMultiTargetInfoSubType_Property eSubType)
    {
        List<GameCharacter> ListReturnObject = new List<GameCharacter>();

		GameCharacter TargetObject = null;

		// Do not have to search the hub if you're in the same list that character.
		GameCharacter _GameCharacter = _selfObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;

        for (int i = 0; i < m_listCharacter.Count; i++)
        {
            if (m_listCharacter[i] == null)
            {
                continue;
            }

            TargetObject = m_listCharacter[i];

            if (TargetObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE || TargetObject.ObjectState == eBaseObjectState.E_OBJECT_STATE_DEACTIVE)
            {
                continue;
            }
			// Characters already in the caster's ListMultiTarget are skipped, so repeated calls
			// during one skill pick new targets each time.
			if( _GameCharacter != null )
			{
				if( _GameCharacter.ListMultiTarget.Contains( TargetObject ) == true ) 
				{
					continue;
				}
			}


			eHavanaTeamType? SelfObject_Havana = (_selfObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM)) as eHavanaTeamType?;
			eHavanaTeamType? TargetObject_Havana = (TargetObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM)) as eHavanaTeamType?;
            if (SelfObject_Havana.HasValue == false || TargetObject_Havana.HasValue == false) continue;

            //currecnt target is Tello passes
            if (TargetObject.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_TOWER)
            {
                continue;
            }
                        
            if (nType == (int)eSkillMultiTarget_Type.MY && TargetObject_Havana.Value == SelfObject_Havana.Value)
			{
                if (GetSubTypeTarget(TargetObject, _selfObject, eSubType) != null)
				{
					ListReturnObject.Add(TargetObject);
				}
			}
			else if (nType == (int)eSkillMultiTarget_Type.ENEMY && TargetObject_Havana.Value != SelfObject_Havana.Value)
			{
				if (GetSubTypeTarget(TargetObject, _selfObject, eSubType) != null)
				{
					ListReturnObject.Add(TargetObject);
				}
			}
		}
        return ListReturnObject;
    }
    /// <summary>
    /// Applies the sub-type rule to one target and returns its character when the rule passes, or
    /// null when it fails. Both objects are resolved through their CHARACTER_OBJECT custom data,
    /// and the self/other-master cases compare those resolved characters. A sub-type missing from
    /// the switch returns null.
    /// </summary>
    GameCharacter GetSubTypeTarget(BaseObject _targetObject, BaseObject _selfObject, eMultiTargetInfoSubType_Property eSubType)
    {
        GameCharacter ResultCharacter = null;

        if (_selfObject == null || _selfObject.Parent == null)
        {
            return null;
        }

        if (_targetObject == null || _targetObject.Parent == null)
        {
            return null;
        }

        GameCharacter _selfCharacter = _selfObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;        
        GameCharacter _targetCharacter = _targetObject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_CHARACTER_OBJECT) as GameCharacter;

        switch (eSubType)
        {
            case eMultiTargetInfoSubType_Property.Ally_All:
                {
                    ResultCharacter = _targetCharacter; //아군 전체
                }
                break;
            case eMultiTargetInfoSubType_Property.Ally_MainCharacter:
                {
					if (_targetCharacter.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_MAIN) //메인 캐릭터
                    {
                        ResultCharacter = _targetCharacter;
                    }
                }
                break;
            case eMultiTargetInfoSubType_Property.Ally_MasterSelf:
                {
                    if (_targetCharacter == _selfCharacter) //같은 마스터
                    {
                        ResultCharacter = _targetCharacter;
                    }                   
                }
                break;
            // Needs a different character than the caster and the SUB category. The MasterAll case
            // below takes every SUB character, the caster's own included if it is one.
            case eMultiTargetInfoSubType_Property.Ally_OtherMaster:
                {
                    if (_targetCharacter != _selfCharacter) //다른 마스터
                    {
						if( _targetCharacter.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB ) //게스트 마스터만 해당
						{
							ResultCharacter = _targetCharacter;
						}						
                    }                    
                }
                break;
			case eMultiTargetInfoSubType_Property.Ally_MasterAll:
				{
						if( _targetCharacter.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB ) //게스트 마스터만 해당
						{
							ResultCharacter = _targetCharacter;
						}
				}
				break;
            case eMultiTargetInfoSubType_Property.Enemy_All:
                {
                    ResultCharacter = _targetCharacter; //적군 전체
                }
                break;
            case eMultiTargetInfoSubType_Property.Enemy_Normal:
                {
                    if (_targetCharacter.GradeType == eCharacterGrade.E_CHARACTER_GRADE_NONE) //현재 오브젝트가 일반 일때
                    {
                        ResultCharacter = _targetCharacter;
                    }
                }
                break;
            case eMultiTargetInfoSubType_Property.Enemy_Elite:
                {
                    if (_targetCharacter.GradeType == eCharacterGrade.E_CHARACTER_GRADE_ELITE) //현재 오브젝트가 엘리트 일때
                    {
                        ResultCharacter = _targetCharacter;
                    }
                }
                break;
            case eMultiTargetInfoSubType_Property.Enemy_Boss:
                {
                    if (_targetCharacter.GradeType == eCharacterGrade.E_CHARACTER_GRADE_BOSS)
                    {
                        ResultCharacter = _targetCharacter;
                    }
                }
                break;
        }

        return ResultCharacter;
    }


	/// <summary>
	/// Counts living, active, targetable characters on a different team from the given one. Movie
	/// actors and anyone without a team value are excluded. The character's own team is read once
	/// before the loop.
	/// </summary>
	public int GetEnemyCharacter(GameCharacter character)
	{
		int nCharCount = 0;
		eHavanaTeamType? SelfObject_Havana = (character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM)) as eHavanaTeamType?;

		foreach (GameCharacter find_Character in m_listCharacter)
		{
			if (character == find_Character) continue;
			if (find_Character.SelfObject.activeSelf == false) continue;

			if (find_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE) continue;

			HaObject haObject = find_Character.Parent as HaObject;
			if (haObject.IS_MOVIE_ACTOR == true) continue;


			bool? oDataNonTarget = find_Character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_NON_TARGET) as bool?;
			bool bNonTarget = (bool)oDataNonTarget;
			if (bNonTarget == true) continue;

			eHavanaTeamType? find_Character_Havana = (find_Character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM)) as eHavanaTeamType?;
			if (SelfObject_Havana.HasValue == false || find_Character_Havana.HasValue == false) continue;
			if (SelfObject_Havana.Value == find_Character_Havana.Value) continue; // If I'm on the same Havana team, not work.

			++nCharCount;
		}
		return nCharCount;
	}

    /// <summary>
    /// Every active, living registered character except those in the SUB category, of any team.
    /// </summary>
    public List<GameCharacter> GetlistAllCharacterWithOutSubCharacter()
    {
        List<GameCharacter> ListReturnObject = new List<GameCharacter>();

        foreach (GameCharacter find_Character in m_listCharacter)
        {
            if (find_Character.SelfObject.activeSelf == false) continue;

            if (find_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE) continue;

            if (find_Character.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB) continue;

            ListReturnObject.Add(find_Character);
        }

        return ListReturnObject;
    }
    /// <summary>
    /// Active, living characters on other teams, excluding movie actors and towers. The self team
    /// is read once, so a character without a team value gets an empty list.
    /// </summary>
    public List<GameCharacter> GetlistEnemyCharacter(GameCharacter _SelfCharacter)
    {
        List<GameCharacter> ListReturnObject = new List<GameCharacter>();

        eHavanaTeamType? SelfObject_Havana = (_SelfCharacter.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM)) as eHavanaTeamType?;

        foreach (GameCharacter find_Character in m_listCharacter)
        {
            if (_SelfCharacter == find_Character) continue;
            if (find_Character.SelfObject.activeSelf == false) continue;

            if (find_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE) continue;

            HaObject haObject = find_Character.Parent as HaObject;
            if (haObject.IS_MOVIE_ACTOR == true) continue;

            eHavanaTeamType? find_Character_Havana = (find_Character.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM)) as eHavanaTeamType?;
            if (SelfObject_Havana.HasValue == false || find_Character_Havana.HasValue == false) continue;
            if (SelfObject_Havana.Value == find_Character_Havana.Value) continue; // If I'm on the same Havana team, not work.

            if (find_Character.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_TOWER) continue;

            ListReturnObject.Add(find_Character);
        }

        return ListReturnObject;
    }
    /// <summary>
    /// Active SUB-category characters that are not dead. GetDieMaster below returns the dead ones
    /// of the same set, so together they cover every active SUB character.
    /// </summary>
    public List<GameCharacter> GetAliveMaster()
    {
        List<GameCharacter> ListReturnObject = new List<GameCharacter>();

        foreach (GameCharacter find_Character in m_listCharacter)
        {
            if (find_Character.SelfObject.activeSelf == false) continue;

            if (find_Character.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB)
            {
                if (find_Character.ObjectState != eBaseObjectState.E_OBJECT_STATE_DIE)
                {
                    ListReturnObject.Add(find_Character);
                }
            }
        }

        return ListReturnObject;
    }
    public List<GameCharacter> GetDieMaster()
    {
        List<GameCharacter> ListReturnObject = new List<GameCharacter>();

        foreach (GameCharacter find_Character in m_listCharacter)
        {
            if (find_Character.SelfObject.activeSelf == false) continue;

            if (find_Character.CategoryType == eCharacterCategory.E_CHARACTER_CATEGORY_SUB)
            {
                if (find_Character.ObjectState == eBaseObjectState.E_OBJECT_STATE_DIE)
                {
                    ListReturnObject.Add(find_Character);
                }
            }
        }

        return ListReturnObject;
    }


    /// <summary>
    /// Characters whose TEAM custom data equals _teamType. The nullable value is read directly, so
    /// every registered character needs a team value for this call.
    /// </summary>
    public List<GameCharacter> GetTeamList(eHavanaTeamType _teamType)
    {
        List<GameCharacter> ListReturnObject = new List<GameCharacter>();

        foreach (GameCharacter Searchingobject in m_listCharacter)
        {
            if ((Searchingobject.Parent.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM) as eHavanaTeamType?).Value != _teamType)
            {
                continue;
            }

            ListReturnObject.Add(Searchingobject);
        }

        return ListReturnObject;
    }
    
    /// <summary>
    /// Empties the registry and AggroManager's character list. Only references are dropped; no
    /// GameObject is destroyed here.
    /// </summary>
    public void ClearCharacter()
    {
        m_listCharacter.Clear();
        BaseManager<AggroManager>.Instance.ClearGameCharacter();
    }
}
