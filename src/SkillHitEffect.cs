/*
 * A Unity component holding six inspector-serialized lists for hit effects: condition types, bone
 * transforms, effect objects, world flags, offsets and scales. It has no behaviour of its own, and
 * every list starts empty until it is filled in the inspector or by code.
 */
using UnityEngine;

public class SkillHitEffect : MonoBehaviour {

    [SerializeField]
    public System.Collections.Generic.List<eHitConditionType> ListConditionType = new System.Collections.Generic.List<eHitConditionType>();
    [SerializeField]
	public System.Collections.Generic.List<Transform> ListBoneTransfrom = new System.Collections.Generic.List<Transform>();
    [SerializeField]
    public System.Collections.Generic.List<GameObject> ListHitEffect = new System.Collections.Generic.List<GameObject>();
    [SerializeField]
    public System.Collections.Generic.List<bool> ListWorld = new System.Collections.Generic.List<bool>();
    [SerializeField]
    public System.Collections.Generic.List<Vector3> ListOffest = new System.Collections.Generic.List<Vector3>();
    [SerializeField]
    public System.Collections.Generic.List<Vector3> ListScale = new System.Collections.Generic.List<Vector3>();
}
