using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Host;
using Xunit;

// The game's web calls, sent through the engine's web requests to a listener on this machine (GAME_WEB_BASE_URL).
public class WebTests
{
    // A listener on 127.0.0.1 that answers every request with one status and body and keeps what it received.
    sealed class Listener : IDisposable
    {
        readonly HttpListener http = new HttpListener();
        public readonly List<string> Seen = new List<string>(); // "METHOD path?query | Authorization | Content-Type | body"
        public int Status = 200;
        public string Body = "";
        public byte[] Bytes;
        public readonly string Url;

        public Listener()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            http.Prefixes.Add(Url + "/");
            http.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            Environment.SetEnvironmentVariable("GAME_WEB_BASE_URL", Url);
        }

        void Serve()
        {
            while (http.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = http.GetContext(); } catch { return; }
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                lock (Seen)
                    Seen.Add(ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + " | " + ctx.Request.Headers["Authorization"] +
                             " | " + ctx.Request.ContentType + " | " + body);
                byte[] answer = Bytes ?? Encoding.UTF8.GetBytes(Body);
                ctx.Response.StatusCode = Status;
                ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("GAME_WEB_BASE_URL", null);
            http.Close();
        }
    }

    [Fact]
    public void TtsGreetingIsFetchedFromTheBaseAddressSavedAndPlayed()
    {
        EngineLoop.Reset();
        using (var server = new Listener())
        {
            server.Bytes = new byte[] { 0x49, 0x44, 0x33, 4, 0, 0 };
            string saved = Application.persistentDataPath + "/TESTING.wav";
            File.Delete(saved);
            var tts = new GameObject("Companion").AddComponent<AudioTTS>();
            Assert.True(EngineLoop.RunUntil(() => File.Exists(saved), 600));
            Assert.StartsWith("GET /translate_tts?ie=UTF-8&total=1", server.Seen[0]);
            Assert.Equal(server.Bytes, File.ReadAllBytes(saved));
            var source = tts.GetComponent<AudioSource>();
            Assert.NotNull(source.clip);
            Assert.Equal(1.5f, source.pitch);
        }
    }
}
