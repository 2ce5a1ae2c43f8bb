/*
 * Latches Collision to true the first time a collider enters whose BaseObject is of HA object type
 * and carries the player team in its team custom data; once set, later entries are ignored.
 */
using UnityEngine;

public class PositionEndCheck : MonoBehaviour
{
    public bool Collision { get; set; }

    private void OnTriggerEnter(Collider collider)
    {
        if (Collision) {
            return;
        }

        BaseObject other = collider.gameObject.GetComponent<BaseObject>();

        if (other != null && other.GetObjectType() == eObjectType.E_OBJECT_TYPE_HA_OBJECT) {
            eHavanaTeamType? eTeam = other.GetCustomData(eCustomDataType.E_CUSTOM_DATA_TYPE_TEAM) as eHavanaTeamType?;

            if (eTeam.HasValue) {
                if (eTeam == eHavanaTeamType.E_TEAM_PLAYER) {
                    if (eTeam != null) {
                        this.Collision = true;
                    }

                    return;
                }
            }
        }
    }
}
