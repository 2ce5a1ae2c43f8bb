/*
 * Unlink payload: device and account ids plus the Facebook id.
 */
using System;

namespace FendeVio.User.Model
{
    [Serializable]
    public class FacebookUnlinkRequest : Request
    {
        public string facebookId;
    }
}
