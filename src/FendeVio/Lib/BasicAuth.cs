/*
 * Builds an HTTP Basic authorization value: "Basic " followed by the Base64 of username:password
 * in ISO-8859-1.
 */
using System.Text;

namespace FendeVio.Lib {
	public static class BasicAuth {
		public static string Create(string username, string password) {
			string loginInfo = username + ":" + password;
			loginInfo = System.Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(loginInfo));
			loginInfo = "Basic " + loginInfo;
			return loginInfo;
		}
	}
}
