/*
 * Plain data class holding two public string fields, BGM_GROUP and BGM_CALLER; both stay null
 * until assigned.
 */
using UnityEngine;
using uLink;
using LitJson;

class SceneInfoData
{
	public string BGM_GROUP;
	public string BGM_CALLER;
}
