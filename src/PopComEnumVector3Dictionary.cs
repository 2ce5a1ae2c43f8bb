using System;
using UnityEngine;
using SPStudios.SerializableDictionary;

/// <summary>
/// A popup background's table of the parts it carries: each part type and the local position it is
/// placed at (shown in the editor with the column names that Inspectionary gives it).
/// </summary>
[Serializable]
public class PopComEnumVector3Dictionary : SerializableDictionary<Pop_Component_Types, Vector3>
{
}
