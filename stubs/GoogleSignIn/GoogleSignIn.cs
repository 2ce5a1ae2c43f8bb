// Stand-in for the Google Sign-In plug-in for Unity (namespace Google): a sign-in service that is
// not there. It keeps the configuration it is given and makes no account up: SignIn always fails
// with a SignInException saying that nobody is signed in.
using System;
using System.Threading.Tasks;

namespace Google
{
    public class GoogleSignInConfiguration
    {
        public string WebClientId;
        public bool UseGameSignIn;
        public bool RequestIdToken;
        public bool RequestEmail;
    }

    public enum GoogleSignInStatusCode { SignInRequired }

    /// <summary>A signed-in user; this stand-in never hands one out.</summary>
    public class GoogleSignInUser
    {
        public string UserId { get; }
        public string Email { get; }
        public string DisplayName { get; }
        public string GivenName { get; }
        public string FamilyName { get; }
    }

    public class GoogleSignIn
    {
        static GoogleSignIn s_default;

        public static GoogleSignInConfiguration Configuration { get; set; }
        public static GoogleSignIn DefaultInstance { get { return s_default ?? (s_default = new GoogleSignIn()); } }

        /// <summary>Always a faulted task: nobody is signed in here.</summary>
        public Task<GoogleSignInUser> SignIn()
        {
            var tcs = new TaskCompletionSource<GoogleSignInUser>();
            tcs.SetException(new SignInException(GoogleSignInStatusCode.SignInRequired, "Google sign-in is not available: not signed in"));
            return tcs.Task;
        }

        public void SignOut() { }

        public class SignInException : Exception
        {
            public SignInException(GoogleSignInStatusCode status, string message) : base(message) { Status = status; }
            public GoogleSignInStatusCode Status { get; }
        }
    }
}
