/*
 * Keeps a character prefab name, an animation name and a list of animation events in a
 * ScriptableObject asset. Incoming AnimationEvent objects are copied field by field into
 * stAnimationEventData entries, and GetEventData rebuilds new AnimationEvent objects from them in
 * insertion order. The copied fields are the float, string, int and object-reference parameters,
 * the message options, the function name and the time.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimationClipSaveData : ScriptableObject
{
    [SerializeField]
    public string m_CharacterPrefabName;
    
    [SerializeField]
    public string m_animationName;

    [SerializeField]
	private List<stAnimationEventData> m_listEventData = new List<stAnimationEventData>( );
	

	/// <summary>
	/// Appends one copied event. A null event is ignored, and the same event added twice is stored
	/// twice.
	/// </summary>
	public void AddEventData(AnimationEvent eventData)
    {
		if( null == eventData )
        {
			return;
        }

		stAnimationEventData info = new stAnimationEventData( );
		info.m_floatParameter = eventData.floatParameter;
		info.m_stringParameter = eventData.stringParameter;
		info.m_intParameter = eventData.intParameter;
		info.m_objectReferenceParameter = eventData.objectReferenceParameter;
		info.m_messageOptions = eventData.messageOptions;
		info.m_functionName = eventData.functionName;
		info.m_Time = eventData.time;
		this.m_listEventData.Add( info );
	}
	
	/// <summary>
	/// Adds each non-null element in array order. A null array adds nothing.
	/// </summary>
	public void AddEventDataArray(AnimationEvent[] eventData)
    {
        if (null == eventData)
        {
            return;
        }

        for ( int i = 0; i < eventData.Length; i++ )
        {
	        if( null == eventData[i] )
			{
				continue;
			}

			this.AddEventData( eventData[i] );
		}
	}

	/// <summary>
	/// Builds new AnimationEvent objects on each call, so changing them leaves the stored entries
	/// untouched. An empty list gives an empty array.
	/// </summary>
	public AnimationEvent[ ] GetEventData( )
    {
		List<AnimationEvent> listEventData = new List<AnimationEvent>( );
		for( int i = 0; i < this.m_listEventData.Count; i++ )
        {
			stAnimationEventData eventData = m_listEventData[i];

			AnimationEvent newEventData = new AnimationEvent( );
			newEventData.floatParameter = eventData.m_floatParameter;
			newEventData.stringParameter = eventData.m_stringParameter;
			newEventData.intParameter = eventData.m_intParameter;
			newEventData.objectReferenceParameter = eventData.m_objectReferenceParameter;
			newEventData.messageOptions = eventData.m_messageOptions;
			newEventData.functionName = eventData.m_functionName;
			newEventData.time = eventData.m_Time;
			listEventData.Add(newEventData);
        }

		return listEventData.ToArray();
	}
}
