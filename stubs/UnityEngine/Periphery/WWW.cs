// Stand-in for Unity's WWW and WWWForm: a real HTTP GET, or a POST of the form's fields, through HttpClient on a
// background task.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task request;
        byte[] data = new byte[0];
        string failure;

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            request = Task.Run(async () =>
            {
                try
                {
                    using var response = form == null ? await client.GetAsync(url, cancel.Token)
                        : await client.PostAsync(url, new FormUrlEncodedContent(form.fields), cancel.Token);
                    data = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
            });
        }

        public string url { get; }

        // The request takes no virtual time: the first look waits (up to 30 s of real time) for the background
        // task, so a run of frames sees the same answer however fast the frames go.
        public bool isDone => request.IsCompleted || request.Wait(TimeSpan.FromSeconds(30));

        public string error => isDone ? failure : null;
        public string text => isDone ? Encoding.UTF8.GetString(data).TrimStart('\uFEFF') : "";

        public override bool keepWaiting => !isDone;

        public void Dispose() => cancel.Cancel();
    }

    // Fields posted as application/x-www-form-urlencoded, in the order added.
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }
}
