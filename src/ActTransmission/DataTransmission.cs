/*
 * Posts a log record to the game server (ServerExamination.BaseURL + "log") as a form; the
 * coroutine ends when the server has answered or the post has failed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine;

namespace ActTransmission
{
    public static class DataTransmission
    {
        private static HttpClient client = new HttpClient();

        public static IEnumerator LogToServer(PostData data)
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "type", data.type },
                { "value", data.value.ToString() },
            });
            var task = client.PostAsync(ServerExamination.BaseURL + "log", form);
            while (!task.IsCompleted)
                yield return null;
            if (task.IsFaulted)
                Debug.LogWarning("LogToServer: " + task.Exception.GetBaseException().Message);
            else if (!task.Result.IsSuccessStatusCode)
                Debug.LogWarning("LogToServer: " + (int)task.Result.StatusCode);
        }
    }
}
