/*
 * Chat tab that adds nothing to UI_BaseChat_EventHandler.
 */
using UnityEngine;

public class UI_Cheat_EventHandler : UI_BaseChat_EventHandler
{
}
