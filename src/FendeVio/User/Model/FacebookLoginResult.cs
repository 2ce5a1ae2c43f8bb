/*
 * Result types for Facebook operations. The login, link and unlink results extend RequestResponse,
 * whose message constructor marks a result as an error with code 2000. The share, invite and
 * friends results extend the social response types and are built by assigning every field of an
 * existing response. Link reuses the login result's shape, so a link result also carries a
 * facebookLoginResponse.
 */
using FendeVio.Social.Model;

namespace FendeVio.User.Model
{
    public class FacebookLoginResult : RequestResponse
    {
        /// <summary>
        /// Neither constructor sets this, so it stays null until it is assigned after construction.
        /// </summary>
        public FacebookLoginResponse facebookLoginResponse = null;

        public FacebookLoginResult() { }

        public FacebookLoginResult(string message) : base(message) { }
    }

    public class FacebookLinkResult : FacebookLoginResult
    {
        public FacebookLinkResult() { }

        public FacebookLinkResult(string message) : base(message) { }
    }

    public class FacebookUnlinkResult : RequestResponse
    {
        /// <summary>
        /// Copies the fields one by one so a plain RequestResponse can be presented as this type;
        /// data is a class, so only the reference is copied and both objects share one Data.
        /// </summary>
        public FacebookUnlinkResult(RequestResponse response)
        {
            status = response.status;
            isError = response.isError;
            code = response.code;
            message = response.message;
            data = response.data;
        }

        public FacebookUnlinkResult(string message) : base(message) { }
    }

    public class FacebookShareResult : FacebookResponse
    {
        public FacebookShareResult(FacebookResponse response)
        {
            status = response.status;
            error = response.error;
            message = response.message;
            rawResult = response.rawResult;
            process = response.process;
        }
    }

    public class FacebookInviteResult : FacebookInviteResponse
    {
        /// <summary>
        /// facebookUsers and requestId are the two fields this type adds over the share result; the
        /// rest matches FacebookShareResult.
        /// </summary>
        public FacebookInviteResult(FacebookInviteResponse response)
        {
            status = response.status;
            error = response.error;
            message = response.message;
            rawResult = response.rawResult;
            process = response.process;
            facebookUsers = response.facebookUsers;
            requestId = response.requestId;
        }
    }

    public class FacebookGetFriendsPlayingThisGameResult : FacebookGetFriendsPlayingThisGameResponse
    {
        public FacebookGetFriendsPlayingThisGameResult(FacebookGetFriendsPlayingThisGameResponse response)
        {
            status = response.status;
            error = response.error;
            message = response.message;
            rawResult = response.rawResult;
            process = response.process;
            facebookUsers = response.facebookUsers;
            totalFriends = response.totalFriends;
        }
    }
}
