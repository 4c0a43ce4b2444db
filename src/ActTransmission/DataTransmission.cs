/*
 * Posts a log record to the game server (ServerExamination.BaseURL + "log") as a form through WWW;
 * the coroutine ends when the server has answered or the post has failed.
 */
using System.Collections;
using UnityEngine;

namespace ActTransmission
{
    public static class DataTransmission
    {
        public static IEnumerator LogToServer(PostData data)
        {
            WWWForm form = new WWWForm();
            form.AddField("type", data.type);
            form.AddField("value", data.value);
            using (WWW www = new WWW(ServerExamination.BaseURL + "log", form))
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.LogWarning("LogToServer: " + www.error);
                }
            }
        }
    }
}
