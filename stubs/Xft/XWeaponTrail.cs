// Stand-in for Xffect's weapon trail (Xft.XWeaponTrail): a renderer part with nothing to draw. It
// keeps whether the trail is switched on.
using UnityEngine;

namespace Xft
{
    public class XWeaponTrail : MonoBehaviour
    {
        internal bool m_active;

        public void Activate() { m_active = true; }
    }
}
