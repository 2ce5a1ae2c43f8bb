/*
 * Abstract base for UI screens answering back-button and popup-background queries.
 */
using UnityEngine;

public abstract class iUIBase : MonoBehaviour 
{
	public abstract void OnClick_BackButton();
	public abstract bool HasBackableComponent();
	public abstract bool HasPopupBackground();
}
