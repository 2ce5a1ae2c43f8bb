/*
 * Hides its own GameObject by deactivating it whenever EndEventDisable is invoked.
 */
using UnityEngine;

public class CampNeonScript : MonoBehaviour {

	public void EndEventDisable () 
	{
        this.gameObject.SetActive(false);
	}
}
