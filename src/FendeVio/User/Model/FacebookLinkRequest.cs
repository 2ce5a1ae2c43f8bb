/*
 * Serializable request that combines a device id and an account id with profile fields copied from
 * a FacebookUser. The constructor copies the fields one by one, so any field added to FacebookUser
 * stays empty here until it is copied too.
 */
using System;
using FendeVio.Social.Model;

namespace FendeVio.User.Model
{
    [Serializable]
    public class FacebookLinkRequest : FacebookUser
    {
        public string deviceId;
        public string userId;

        public FacebookLinkRequest(string deviceId, string userId, FacebookUser facebookUser)
        {
            this.deviceId = deviceId;
            this.userId = userId;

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
