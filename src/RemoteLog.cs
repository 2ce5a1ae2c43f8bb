/*
 * Queues JSON log entries and posts them in batches to a configured URL. The first assignment to
 * RemoteLogURL subscribes Application_logMessageReceivedThreaded to Unity's threaded log event,
 * and isLogCallbackSet stops repeat subscriptions. A caller must start SendAccumLogCoroutine.
 * After every SendLogPeriod seconds, it runs SendAccumLog, which empties AccumLogQ under LogQLock
 * and POSTs the entries as one JSON array.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;

    public static class RemoteLog
    {
        /// <summary>
        /// Measured in unscaled time, so a paused timeScale does not stop sending.
        /// </summary>
        static float SendLogPeriod = 3.0f;
        static int AccumLogMax = 100;

        /// <summary>
        /// Setting an empty URL makes SendAccumLog return at once, but the log subscription stays
        /// in place.
        /// </summary>
        public static string RemoteLogURL            { set 
            {
                strRemoteURL = value;
                if(!isLogCallbackSet)
                {
                    Application.logMessageReceivedThreaded += Application_logMessageReceivedThreaded;
                    isLogCallbackSet = true;
                }
            }
            get { return strRemoteURL; }
        }

        static string strRemoteURL = string.Empty;
        static System.Uri RemoteURI = null;
        static bool isLogCallbackSet = false;
        static Application.LogCallback bba;
        /// <summary>
        /// Unity's threaded log event can fire off the main thread, so the queue is only drained
        /// while this lock is held.
        /// </summary>
        static object LogQLock = new object();
        static Queue<JSONNode> AccumLogQ = new Queue<JSONNode>();

        public static IEnumerator SendAccumLogCoroutine()
        {
            // 지난 번 로그 보낸 시간 이후 경과 시간
            float elapsedTime = 0;
            while (true)
            {
                elapsedTime += Time.unscaledDeltaTime;
                if(elapsedTime >= SendLogPeriod)
                {
                    // Yielding the nested enumerator waits for the whole send before resetting the
                    // timer, so two sends never overlap.
                    yield return SendAccumLog();
                    elapsedTime = 0;
                }
                yield return null;
            }
        }

        static IEnumerator SendAccumLog()
        {
            if(string.IsNullOrEmpty(RemoteLogURL))
            {
                yield break;
            }

            JSONArray jArray = JSONDataStruct.MakeArray();
            try
            {
                lock (LogQLock)
                {
                    // Entries leave the queue here, so a failed POST below does not put them back.
                    while(AccumLogQ.Count > 0)
                    {
                        // JSON으로 로그 만들기
                        jArray.Add(AccumLogQ.Dequeue());
                    }
                }
            }
            catch
            {

            }

            // An empty queue sends no request.
            if(jArray.Count > 0)
            {
                string strArray = jArray.ToString();
                byte[] bodyRaw = Encoding.UTF8.GetBytes(strArray);

                using (UnityWebRequest uRequest = new UnityWebRequest(RemoteLogURL, "POST"))
                {
                    uRequest.uploadHandler = new UploadHandlerRaw(bodyRaw);
                    uRequest.SetRequestHeader("Content-Type", "application/json");

                    yield return uRequest.Send();

                    if (uRequest == null)
					{
                        yield break;
					}

                    if (uRequest.isNetworkError)
                    {
						yield break;
                    }
                }
            }
        }

        static void Application_logMessageReceivedThreaded(string condition, string stackTrace, LogType type)
        {
        }

    }
