/*
 * Serializable payload carrying only the stored session token for auto login.
 */
using System;

namespace FendeVio.User.Model
{
    [Serializable]
    public class AutoLoginRequest
    {
        public string token;
    }
}
