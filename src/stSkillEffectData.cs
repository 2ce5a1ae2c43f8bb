/*
 * Effect name, prefab and asset bundle load operation, target object, bone transform and bone
 * name, world and scale flags, offset, scale, and combo, direction and curve values.
 */
using UnityEngine;

public struct stSkillEffectData
{
    public string strEffectName;
    public GameObject PrefabData;
	public AssetBundleLoadAssetOperation operation;
    public BaseObject TargetObject;
    public Transform BoneTransform;
    public bool bWorld;
    public bool adjustScale;
    public Vector3 offset;
    public Vector3 scale;
    public int nComboType;
    public int nCombo;
    public int nDirMode;
    public float fCurved;
    public string BoneTransName;
}
