using System;
using System.Diagnostics;
using UnityEngine;

public static class Debug {
	const string DebugPlatform = "Android";
	
	[Conditional("UNITY_EDITOR")]
	[Conditional("UNITY_STANDALONE")]
	[Conditional("ENABLE_LOG")]
	public static void Log(object message) {
		UnityEngine.Debug.Log(string.Format("[UNITY_DEBUG:{0}] {1}", DebugPlatform, message));
	}	

	[Conditional("UNITY_EDITOR")]
	[Conditional("UNITY_STANDALONE")]
	[Conditional("ENABLE_LOG")]
	public static void Log(object message, UnityEngine.Object context) {
		UnityEngine.Debug.Log(string.Format("[UNITY_DEBUG:{0}] {1}", DebugPlatform, message), context);
	}	
	
	public static void ForceLogError(object message) {
		UnityEngine.Debug.LogError(string.Format("[UNITY_DEBUG:{0}] {1}", DebugPlatform, message));
	}

	public static void FabricLog(string message) {
		#if !UNITY_EDITOR
		Fabric.Crashlytics.Crashlytics.Log(message);
		#endif
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("UNITY_STANDALONE")]
	[Conditional("ENABLE_LOG")]
	public static void LogError(object message) {
		UnityEngine.Debug.LogError(string.Format("[UNITY_DEBUG:{0}] {1}", DebugPlatform, message));
	}
		
	[Conditional("UNITY_EDITOR")]
	[Conditional("UNITY_STANDALONE")]
	[Conditional("ENABLE_LOG")]
	public static void LogError(object message, UnityEngine.Object context) {
		UnityEngine.Debug.LogError(string.Format("[UNITY_DEBUG:{0}] {1}", DebugPlatform, message), context);
	}	
	
	[Conditional("UNITY_EDITOR")]
	[Conditional("UNITY_STANDALONE")]
	[Conditional("ENABLE_LOG")]
	public static void LogErrorFormat(string format, params object[] args) {
		UnityEngine.Debug.LogErrorFormat(format, args);
	}
		
	[Conditional("UNITY_EDITOR")]
	[Conditional("UNITY_STANDALONE")]
	[Conditional("ENABLE_LOG")]
	public static void LogFormat(string format, params object[] args) {
		UnityEngine.Debug.LogFormat(format, args);
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("UNITY_STANDALONE")]
	[Conditional("ENABLE_LOG")]
	public static void LogWarning(object message) {
		UnityEngine.Debug.LogWarning(string.Format("[UNITY_DEBUG:{0}] {1}", DebugPlatform, message));
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("UNITY_STANDALONE")]
	[Conditional("ENABLE_LOG")]
	public static void LogWarning(object message, UnityEngine.Object context) {
		UnityEngine.Debug.LogWarning(string.Format("[UNITY_DEBUG:{0}] {1}", DebugPlatform, message), context);
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("UNITY_STANDALONE")]
	[Conditional("ENABLE_LOG")]
	public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0.0f, bool depthTest = true) {
		UnityEngine.Debug.DrawLine(start, end, color, duration, depthTest);
	}

	[Conditional("UNITY_EDITOR")]
	[Conditional("UNITY_STANDALONE")]
	[Conditional("ENABLE_LOG")]
	public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0.0f, bool depthTest = true ) {
		UnityEngine.Debug.DrawRay(start, dir, color, duration, depthTest);
	}
	
	public static bool isDebugBuild {
		get {
			return UnityEngine.Debug.isDebugBuild;
		}
	}
	
	[Conditional("UNITY_EDITOR")]
	[Conditional("UNITY_STANDALONE")]
	[Conditional("ENABLE_LOG")]
	public static void Assert(bool condition) {
		if (!condition) {
			throw new Exception();	
		}
	}
	
	[Conditional("UNITY_EDITOR")]
	[Conditional("UNITY_STANDALONE")]
	[Conditional("ENABLE_LOG")]
	public static void Break() {
		UnityEngine.Debug.Break();	
	}
	
	[Conditional("UNITY_EDITOR")]
	[Conditional("UNITY_STANDALONE")]
	[Conditional("ENABLE_LOG")]
	public static void LogException(Exception exception) {
		UnityEngine.Debug.LogException(exception);	
	}
	
	[Conditional("UNITY_EDITOR")]
	[Conditional("UNITY_STANDALONE")]
	[Conditional("ENABLE_LOG")]
	public static void LogWarningFormat(string format, params object[] args) {
		UnityEngine.Debug.LogWarningFormat(format, args);
	}
}
