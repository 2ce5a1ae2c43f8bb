/*
 * Serializable request that joins a device id with Google profile fields copied from a GoogleUser;
 * a new GoogleUser field stays empty until it is copied here.
 */
using System;
using FendeVio.Social.Model;

namespace FendeVio.User.Model
{
    [Serializable]
    public class GoogleLoginRequest : GoogleUser
    {
        public string deviceId;

        public GoogleLoginRequest(string deviceId, GoogleUser googleUser)
        {
            this.deviceId = deviceId;

            this.googleId = googleUser.googleId;
            this.email = googleUser.email;
            this.displayName = googleUser.displayName;
            this.givenName = googleUser.givenName;
            this.familyName = googleUser.familyName;
        }
    }
}
