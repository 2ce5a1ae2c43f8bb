/*
 * Guest login result: it either copies status, isError, code, message and data from a
 * RequestResponse or becomes an error result built from a message.
 */
using FendeVio.Social.Model;

namespace FendeVio.User.Model
{
    public class GuestLoginResult : RequestResponse
    {
        public GuestLoginResult(RequestResponse response)
        {
            status = response.status;
            isError = response.isError;
            code = response.code;
            message = response.message;
            data = response.data;
        }

        public GuestLoginResult(string message) : base(message) { }
    }
}
