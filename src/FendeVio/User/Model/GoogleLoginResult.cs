/*
 * Google versions of the Facebook result types: the login and link results carry a
 * googleLoginResponse and can be built as errors from a message, while the unlink result copies a
 * RequestResponse.
 */
using FendeVio.Social.Model;

namespace FendeVio.User.Model
{
    public class GoogleLoginResult : RequestResponse
    {
        public GoogleLoginResponse googleLoginResponse = null;

        public GoogleLoginResult() { }

        public GoogleLoginResult(string message) : base(message) { }
    }

    public class GoogleLinkResult : GoogleLoginResult
    {
        public GoogleLinkResult() { }

        public GoogleLinkResult(string message) : base(message) { }
    }

    public class GoogleUnlinkResult : RequestResponse
    {
        /// <summary>
        /// data is copied by reference, so this result and the source share one Data object.
        /// </summary>
        public GoogleUnlinkResult(RequestResponse response)
        {
            status = response.status;
            isError = response.isError;
            code = response.code;
            message = response.message;
            data = response.data;
        }

        public GoogleUnlinkResult(string message) : base(message) { }
    }
}
