/// <summary>
/// Four implicitly numbered triggers, 0 to 3, pausing or resuming AI or the character.
/// </summary>
public enum eCharStatusTriggerType
{
	CHAR_STATUS_TRIGGER_AI_PAUSE,		
	CHAR_STATUS_TRIGGER_AI_RESUME,			
	CHAR_STATUS_TRIGGER_PAUSE,		
	CHAR_STATUS_TRIGGER_RESUME,	
}
