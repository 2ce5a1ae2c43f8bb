/*
 * Common reply shape for user requests, serializable by JsonUtility; it can also build error and
 * failure replies locally from a message.
 */
using System;
using FendeVio.Lib;

namespace FendeVio.User.Model
{
    [Serializable]
    public class RequestResponse
    {
        public string status = null;
        public bool isError = false;
        public int code = 0;
        public string message = null;
        public Data data = null;

        public RequestResponse() { }

        public RequestResponse(string message)
        {
            this.status = "Error";
            this.isError = true;
            this.code = 2000;
            this.message = message;
            this.data = null;
        }

        /// <summary>
        /// Unlike the error constructor, this keeps isError false, so a failed reply can only be
        /// told apart by status "Failed"; code is 2000 in both cases.
        /// </summary>
        public void SetFailed(string message)
        {
            this.status = "Failed";
            this.isError = false;
            this.code = 2000;
            this.message = message;
            this.data = null;
        }
    }
}
