/*
 * Sends JSON bodies over HTTP as Unity coroutines and passes the outcome to an optional callback.
 * Each method encodes the JSON string as UTF-8, attaches it as a raw upload with a buffering
 * download handler, and yields until the request finishes. It then packs the result into an
 * UnityWebRequestResult. Nothing is sent until the caller runs the returned enumerator, for
 * example with StartCoroutine.
 */
using System.Collections;
using UnityEngine.Networking;
using System;

namespace FendeVio.Lib
{
	public static class Http
	{
		public static IEnumerator Post( string url, string json, Action<UnityWebRequestResult> callback = null )
		{
			UnityWebRequest uwr = new UnityWebRequest( url, "POST" );
			byte[] jsonToSend = new System.Text.UTF8Encoding().GetBytes( json );
			uwr.uploadHandler = new UploadHandlerRaw( jsonToSend );
			uwr.downloadHandler = new DownloadHandlerBuffer();
			uwr.SetRequestHeader( "Content-Type", "application/json" );
			// Execution resumes here only after the request has completed, so the download
			// handler's text is complete when it is read below.
			yield return uwr.Send();
			
			// isError reflects only network failures, so a response with an HTTP error status
			// still reports its body text as message.
			if( callback != null ) {
				callback( new UnityWebRequestResult()
					{ 
						isError = uwr.isNetworkError,
						message = uwr.isNetworkError ? uwr.error : uwr.downloadHandler.text
					}
				);
			}
		}
		public static IEnumerator Post( string url, string appId, string appCode, string json, Action<UnityWebRequestResult> callback = null )
		{
			UnityWebRequest uwr = new UnityWebRequest( url, "POST" );
			byte[] jsonToSend = new System.Text.UTF8Encoding().GetBytes( json );
			uwr.uploadHandler = new UploadHandlerRaw( jsonToSend );
			uwr.downloadHandler = new DownloadHandlerBuffer();
			// Differs from the first Post only by this Authorization header, which
			// BasicAuth.Create builds from appId and appCode.
			uwr.SetRequestHeader( "Authorization", BasicAuth.Create( appId, appCode ) );
			uwr.SetRequestHeader( "Content-Type", "application/json" );
			yield return uwr.Send();
			
			if( callback != null ) {
				callback( new UnityWebRequestResult()
					{ 
						isError = uwr.isNetworkError,
						message = uwr.isNetworkError ? uwr.error : uwr.downloadHandler.text
					}
				);
			}
		}
		public static IEnumerator Put( string url, string appId, string appCode, string json, Action<UnityWebRequestResult> callback = null )
		{
			UnityWebRequest uwr = new UnityWebRequest( url, "PUT" );
			byte[] jsonToSend = new System.Text.UTF8Encoding().GetBytes( json );
			uwr.uploadHandler = new UploadHandlerRaw( jsonToSend );
			uwr.downloadHandler = new DownloadHandlerBuffer();
			uwr.SetRequestHeader( "Authorization", BasicAuth.Create( appId, appCode ) );
			uwr.SetRequestHeader( "Content-Type", "application/json" );
			yield return uwr.Send();
			
			if( callback != null ) {
				callback( new UnityWebRequestResult()
					{ 
						isError = uwr.isNetworkError,
						message = uwr.isNetworkError ? uwr.error : uwr.downloadHandler.text
					}
				);
			}
		}
	}
	public class UnityWebRequestResult
	{
		public bool isError;
		public string message;
	}
}
