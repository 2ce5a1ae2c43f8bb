/*
 * Uploads PNG bytes as a multipart form with an Authorization header built from appId and appCode,
 * as a coroutine that must be run to send.
 */
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;
using System;

namespace FendeVio.Lib
{
	public static class Upload
	{
		public static IEnumerator Image( string url, string appId, string appCode, Byte[] image )
		{
			// A fresh GUID string becomes the name, so each unnamed upload gets a distinct file
			// name.
			return Image ( url, appId, appCode, image, Guid.NewGuid().ToString () );
		}
		public static IEnumerator Image( string url, string appId, string appCode, Byte[] image, string imgName )
		{
			// A null image ends the coroutine without sending anything.
			if (image == null) {
				yield break;
			}

			List<IMultipartFormSection> form = new List<IMultipartFormSection>();
			form.Add( new MultipartFormFileSection( "file", image, imgName + ".png", "image/png" ) );

			UnityWebRequest uwr = UnityWebRequest.Post( url, form );
			uwr.SetRequestHeader ("Authorization", BasicAuth.Create( appId, appCode ));
			yield return uwr.SendWebRequest ();
		}
	}
}
