/*
 * Empty MonoBehaviour whose Start and Update do nothing.
 */
using UnityEngine;

public class UI_HistoryGridItem_EventHandler : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
