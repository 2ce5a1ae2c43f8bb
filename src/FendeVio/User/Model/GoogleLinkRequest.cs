/*
 * Serializable request that joins a device id and an account id with Google profile fields copied
 * from a GoogleUser. Any new GoogleUser field stays empty here until the constructor copies it.
 */
using System;
using FendeVio.Social.Model;

namespace FendeVio.User.Model
{
    [Serializable]
    public class GoogleLinkRequest : GoogleUser
    {
        public string deviceId;
        public string userId;

        public GoogleLinkRequest(string deviceId, string userId, GoogleUser googleUser)
        {
            this.deviceId = deviceId;
            this.userId = userId;

            this.googleId = googleUser.googleId;
            this.email = googleUser.email;
            this.displayName = googleUser.displayName;
            this.givenName = googleUser.givenName;
            this.familyName = googleUser.familyName;
        }
    }
}
