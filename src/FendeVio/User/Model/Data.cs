/*
 * Holds the user identifiers and token carried in RequestResponse.data; JsonUtility matches these
 * public fields to JSON keys by name.
 */
using System;

namespace FendeVio.User.Model
{
    [Serializable]
    public class Data
    {
        public string userId = null;
        public string facebookId = null;
        public string googleId = null;
        public string token = null;
    }
}
