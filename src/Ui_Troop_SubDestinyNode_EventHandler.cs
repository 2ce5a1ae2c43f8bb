/*
 * Destiny node subclass that adds only a header-tagged placeholder field to its base.
 */
using UnityEngine;

public class Ui_Troop_SubDestinyNode_EventHandler : Ui_Troop_BaseDestinyNode_EventHandler
{
    [Header("[Ui_Troop_SubDestinyNode_EventHandler]")]
    object m_DummyHader;
}
