/*
 * Declares a refinery page type that adds nothing to BaseRefineryPage.
 */
using UnityEngine;

public class UI_RefinerySeletTabPage : BaseRefineryPage
{
	
}
