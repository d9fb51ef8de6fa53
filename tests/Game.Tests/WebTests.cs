/*
 * Exercises the game's real web path with an HTTP listener on this machine. Listener takes a free
 * loopback port, answers every request with a preset status and body, logs each request in Seen,
 * and points GAME_WEB_BASE_URL at itself until disposed. Tests build a minimal signed-in
 * DataManager with SignedIn and start a WFR_ coroutine through Await, which steps EngineLoop
 * frames until the callback gives a code. They then check the logged request line and what the
 * game parsed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SimpleJSON; // the game keeps API_Parent in this namespace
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
            // Port 0 lets the operating system pick a free port; the probe is stopped at once so
            // the HttpListener can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            http.Prefixes.Add(Url + "/");
            http.Start();
            // Requests are served on a background thread, so the test thread stays free to step
            // frames and the thread does not keep the process alive.
            new Thread(Serve) { IsBackground = true }.Start();
            // From here the game's web calls are sent to this listener.
            Environment.SetEnvironmentVariable("GAME_WEB_BASE_URL", Url);
        }

        void Serve()
        {
            while (http.IsListening)
            {
                HttpListenerContext ctx;
                // GetContext throws once Dispose closes the listener, and returning ends the
                // serving thread.
                try { ctx = http.GetContext(); } catch { return; }
                // The body is read in full before the log line is written, so Seen holds exactly
                // what the game sent.
                string body = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                // Seen is filled on the serving thread and read by the test, hence the lock.
                lock (Seen)
                    Seen.Add(ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + " | " + ctx.Request.Headers["Authorization"] +
                             " | " + ctx.Request.ContentType + " | " + body);
                // Bytes, when set, wins over Body, which lets a test answer with raw binary data.
                byte[] answer = Bytes ?? Encoding.UTF8.GetBytes(Body);
                ctx.Response.StatusCode = Status;
                ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                ctx.Response.Close();
            }
        }

        public void Dispose()
        {
            // Cleared so a later test's calls are not sent to this closed listener.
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
            // Arbitrary bytes served as the audio; the test only checks that they are saved
            // unchanged.
            server.Bytes = new byte[] { 0x49, 0x44, 0x33, 4, 0, 0 };
            // Deleted first so File.Exists below can only pass once the game has saved a new
            // download.
            string saved = Application.persistentDataPath + "/TESTING.wav";
            File.Delete(saved);
            var tts = new GameObject("Companion").AddComponent<AudioTTS>();
            Assert.True(EngineLoop.RunUntil(() => File.Exists(saved), 600));
            // The request must reach the base address with translate_tts as its path.
            Assert.StartsWith("GET /translate_tts?ie=UTF-8&total=1", server.Seen[0]);
            Assert.Equal(server.Bytes, File.ReadAllBytes(saved));
            var source = tts.GetComponent<AudioSource>();
            Assert.NotNull(source.clip);
            Assert.Equal(1.5f, source.pitch);
        }
    }

    // The game's data manager with its API components, signed in with a token, as the scene holds them.
    static DataManager SignedIn()
    {
        var go = new GameObject("DataManager");
        var dm = go.AddComponent<DataManager>();
        dm.apiParent = go.AddComponent<API_Parent>();
        dm.apiChild = go.AddComponent<API_Child>();
        // The game sends this token back as the Authorization header, which the children test
        // checks as Bearer tok-1.
        dm.openUser = new OpenUser { token = new TokenDTO { tokenType = "Bearer", accessToken = "tok-1" } };
        return dm;
    }

    // Runs one of the game's wait-for-request coroutines on its API component until the callback gives a code.
    static int Await(MonoBehaviour api, Func<Action<int>, System.Collections.IEnumerator> waitForRequest)
    {
        // -1 means no callback yet, since the game's codes seen here are 0 or above.
        int code = -1;
        api.StartCoroutine(waitForRequest(c => code = c));
        Assert.True(EngineLoop.RunUntil(() => code != -1, 600));
        return code;
    }

    [Fact]
    public void SignUpCredentialsReachTheServerAndTheAnswersTokenIsRead()
    {
        EngineLoop.Reset();
        using (var server = new Listener())
        {
            server.Body = "{\"accessToken\":\"tok-2\",\"tokenType\":\"Bearer\",\"parent\":{\"parentId\":7,\"school\":null}}";
            var dm = SignedIn();
            var request = dm.apiParent.PUT_Parent_Credentials("ana@example.org", "secret");
            Assert.Equal(1, Await(dm.apiParent, done => dm.apiParent.WFR_PUT_Parent_Credentials(request, done)));
            // The credentials call carries no Authorization header (empty between the bars) and
            // sends JSON.
            Assert.StartsWith("PUT /parent/signup/credentials |  | application/json | {\"email\":\"ana@example.org\",\"password\":\"secret\"", server.Seen[0]);
            Assert.Equal("tok-2", dm.openUser.token.accessToken);
            Assert.Equal("Bearer", dm.openUser.token.tokenType);
        }
    }

    /// <summary>
    /// 401 is turned into the game's 41, 503 is passed through, and 403 comes back as 0.
    /// </summary>
    [Theory]
    [InlineData(401, 41)]
    [InlineData(503, 503)]
    [InlineData(403, 0)]
    public void ChildrenErrorStatusesMapToTheGamesCodes(int status, int expected)
    {
        EngineLoop.Reset();
        using (var server = new Listener())
        {
            server.Status = status;
            var dm = SignedIn();
            Assert.Equal(expected, Await(dm.apiChild, done => dm.apiChild.WFR_GET_Children(dm.apiChild.GET_Children(), done)));
        }
    }

    [Fact]
    public void AnUnreachableServerGivesTheNetworkFailureCode()
    {
        EngineLoop.Reset();
        string closed;
        using (var server = new Listener())
            closed = server.Url;
        // The listener is already disposed, so its port is closed; the variable is set again
        // because Dispose cleared it.
        Environment.SetEnvironmentVariable("GAME_WEB_BASE_URL", closed);
        try
        {
            var dm = SignedIn();
            // A refused connection gives 0.
            Assert.Equal(0, Await(dm.apiChild, done => dm.apiChild.WFR_GET_Children(dm.apiChild.GET_Children(), done)));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_WEB_BASE_URL", null);
        }
    }

    [Fact]
    public void ChildrenAreFetchedWithTheTokenAndParsedIntoTheGamesClasses()
    {
        EngineLoop.Reset();
        using (var server = new Listener())
        {
            server.Body = "[{\"childId\":3,\"name\":\"Ana Maria\",\"age\":5,\"coins\":40,\"primaryLanguage\":{\"languageId\":2,\"isoCode\":\"ES\"}," +
                          "\"childPreferences\":[{\"childPreferenceId\":9,\"intelligence\":{\"intelligenceId\":4,\"slug\":\"music\"}}],\"pets\":[],\"items\":[]}]";
            var dm = SignedIn();
            Assert.Equal(1, Await(dm.apiChild, done => dm.apiChild.WFR_GET_Children(dm.apiChild.GET_Children(), done)));
            Assert.StartsWith("GET /child | Bearer tok-1 |", server.Seen[0]);
            var child = API_Child.childrenParse[0];
            // GetFirtsName keeps the part before the space: "Ana Maria" gives "Ana".
            Assert.Equal("Ana", child.GetFirtsName());
            Assert.Equal("ES", child.primaryLanguage.isoCode);
            Assert.Equal("music", child.childPreferences[0].intelligence.slug);
        }
    }

    [Fact]
    public void ConsumingAnItemSendsItsBodyOnDelete()
    {
        EngineLoop.Reset();
        using (var server = new Listener())
        {
            var dm = SignedIn();
            var child = new OpenChild { childId = 3 };
            var item = new OpenItemCatalog { itemCatalogId = 12, name = "apple" };
            int code = -1;
            // WFR is called directly with the callback rather than through Await, so the frames
            // are run here instead.
            dm.apiChild.WFR(dm.apiChild.DELETE_Consume_Item(child, item), c => code = c);
            Assert.True(EngineLoop.RunUntil(() => code != -1, 600));
            Assert.Equal(1, code);
            Assert.StartsWith("DELETE /child/items | Bearer tok-1 | application/json | {\"childId\":3,\"items\":[{\"itemCatalog\":{", server.Seen[0]);
            Assert.Contains("\"itemCatalogId\":12", server.Seen[0]);
            // The consumed item goes out with itemId -1 and quantity 1.
            Assert.EndsWith("\"itemId\":-1,\"quantity\":1}]}", server.Seen[0]);
        }
    }

    [Fact]
    public void CountryNamesAreReadFromTheLanguageFile()
    {
        EngineLoop.Reset();
        // The file is written under Resources/I18N of the test's base directory, where the name
        // passed below, without extension, is found.
        string dir = Path.Combine(AppContext.BaseDirectory, "Resources", "I18N");
        Directory.CreateDirectory(dir);
        string file = Path.Combine(dir, "web_test_countries.json");
        File.WriteAllText(file, "{\"textUCountriesName\":[{\"CL\":\"Chile\",\"BR\":\"Brasil\",\"n\":3}]}");
        try
        {
            var dm = SignedIn();
            dm.LoadI18NTextCountriesName("web_test_countries");
            Assert.Equal("Chile", dm.GetTextCountryName("CL"));
            // A code missing from the file comes back as <NF [code]>.
            Assert.Equal("<NF [PE]>", dm.GetTextCountryName("PE"));
        }
        finally
        {
            // Deleted in finally so the file does not linger after a failed assertion.
            File.Delete(file);
        }
    }
}
