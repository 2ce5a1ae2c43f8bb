/*
 * Adds no members; everything it offers comes from its BaseManager base.
 */
using UnityEngine;

public class GrowTemplateManager : BaseManager<GrowTemplateManager> {
}
