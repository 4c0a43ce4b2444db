// Stand-in for the game's server: on 127.0.0.1 it serves the files of a folder (hint texts, settings XML)
// and records what is posted (the clear log).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace GameServer
{
    public class GameServerStub
    {
        readonly List<(string Path, string Body)> posts = new List<(string Path, string Body)>();
        HttpListener listener;
        string root;

        // "http://127.0.0.1:PORT/" once started.
        public string Url { get; private set; }

        // Every POST so far: the request path (without the query) and the body.
        public IReadOnlyList<(string Path, string Body)> Posts { get { lock (posts) return posts.ToArray(); } }

        // GET /a/b.txt answers the file folder/a/b.txt (the query is ignored), 404 when it is missing.
        public void Start(string folder)
        {
            root = Path.GetFullPath(folder);
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Serve);
        }

        public void Stop()
        {
            listener?.Close();
            listener = null;
        }

        async Task Serve()
        {
            var l = listener;
            while (l.IsListening)
            {
                HttpListenerContext context;
                try { context = await l.GetContextAsync(); }
                catch (Exception) { return; }
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            if (request.HttpMethod == "POST")
            {
                using (var reader = new StreamReader(request.InputStream, request.ContentEncoding))
                    lock (posts) posts.Add((path, reader.ReadToEnd()));
            }
            else
            {
                string file = Path.Combine(root, path.TrimStart('/'));
                if (File.Exists(file))
                {
                    byte[] body = File.ReadAllBytes(file);
                    response.ContentLength64 = body.Length;
                    response.OutputStream.Write(body, 0, body.Length);
                }
                else response.StatusCode = 404;
            }
            response.Close();
        }
    }
}
