/*
 * Wraps an auto-login reply: it either copies the five fields of a RequestResponse into this type
 * or builds an error result from a message.
 */
using FendeVio.Social.Model;

namespace FendeVio.User.Model
{
    public class AutoLoginResult : RequestResponse
    {
        public AutoLoginResult(RequestResponse response)
        {
            status = response.status;
            isError = response.isError;
            code = response.code;
            message = response.message;
            data = response.data;
        }

        public AutoLoginResult(string message) : base(message) { }
    }
}
