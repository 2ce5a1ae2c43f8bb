/*
 * Exit confirmation dialog: OK quits the application, while Cancel or the Escape key asks
 * StateManager to drop the popup and destroys this object.
 */
using UnityEngine;

public class EndGame_EventHandler : MonoBehaviour
{
	public EndGame_EventHandler()
	{
	}

    public void OnClickOk()
    {
        Application.Quit();
    }

    public void OnClickCancel()
    {
        BaseManager<StateManager>.Instance.DestroyExitDialogPupUp();
        Destroy(this.gameObject);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnClickCancel();
        }
    }
}
