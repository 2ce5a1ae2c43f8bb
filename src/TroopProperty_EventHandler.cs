using UnityEngine;

public class TroopProperty_EventHandler : MonoBehaviour
{
	// serialize fields - start
	[ SerializeField ] UISprite m_spriteIcon;
	// serialize fields - end
	public void UpdateTroopProperty( CharacterInstanceData troopInstanceData )
	{
	}
}
