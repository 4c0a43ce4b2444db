// Stand-in for Unity's WWW: a real HTTP GET through HttpClient on a background task.
using System;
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

        public WWW(string url)
        {
            this.url = url;
            request = Task.Run(async () =>
            {
                try
                {
                    using var response = await client.GetAsync(url, cancel.Token);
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
}
