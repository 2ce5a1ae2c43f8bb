/*
 * Serializable request that pairs a device id with profile fields copied from a FacebookUser. The
 * fields are copied one by one, so a new FacebookUser field stays empty here until it is added
 * too.
 */
using System;
using FendeVio.Social.Model;

namespace FendeVio.User.Model
{
    [Serializable]
    public class FacebookLoginRequest : FacebookUser
    {
        public string deviceId;

        public FacebookLoginRequest(string deviceId, FacebookUser facebookUser)
        {
            this.deviceId = deviceId;

            this.facebookId = facebookUser.facebookId;
            this.email = facebookUser.email;
            this.firstName = facebookUser.firstName;
            this.lastName = facebookUser.lastName;
            this.name = facebookUser.name;
            this.nameFormat = facebookUser.nameFormat;
            this.shortName = facebookUser.shortName;
            this.picture = facebookUser.picture;
        }
    }
}
