/*
 * Guest login payload carrying only the base device and account ids.
 */
using System;

namespace FendeVio.User.Model
{
    [Serializable]
    public class GuestLoginRequest : Request
    {
        
    }
}
