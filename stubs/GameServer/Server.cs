// Stands in for the game's backend server (accounts, children, pets, items, attempts, progress, schools) and for the
// other outside addresses the game calls (reachability check, season file, time service, passport covers, NPC voices).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace GameServer
{
    public class Lang { public int languageId; public string name; public string isoCode; }
    public class Intel
    {
        public int intelligenceId; public string name; public string slug; public Lang language;
        public float completeness; public float performance; public int learningActivityCount; public int timePlayed;
    }
    public class IntelRef { public int intelligenceId; public string slug; }
    public class Pref { public int childPreferenceId; public Intel intelligence; }
    public class PetType { public string name; public int petTypeId; }
    public class Pet
    {
        public bool active; public int petId; public float hungry; public List<string> activeItems; public PetType petType;
        public float play; public float sleep;
    }
    public class ItemType { public string name; public long itemTypeId; }
    public class Catalog
    {
        public string description; public long itemCatalogId; public ItemType itemType; public int maxAgeRange;
        public int minAgeRange; public string name; public float price; public int quantity; public bool consumable;
    }
    public class Item { public Catalog itemCatalog; public long itemId; public int quantity; }
    public class CourseRef { public string courseId; }
    public class Child
    {
        public int childId; public int age; public string colorAvatar; public string gender; public string name; public int coins;
        public Lang primaryLanguage; public Lang secondaryLanguage; public List<Pref> childPreferences;
        public List<Pet> pets; public List<Item> items;
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public string parentEmail;
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)] public CourseRef course;
    }
    public class Subscription { public string expirationDate; public string reference; public string source; public int subscriptionId; public string type; }
    public class Promotion { public string slug; }
    public class ParentPromotion { public Promotion promotion; }
    public class Account
    {
        public bool disabled; public long schoolUserId; public string firstName; public string lastName; public string position;
        public string email; public string accessLevel;
    }
    public class Course { public string courseId; public string slug; public List<Child> children = new(); }
    public class Level { public int schoolLevelId; public string slug; public List<Course> courses = new(); }
    // The school as a parent answer carries it: no levels, so the parent's own "children" stays its last array.
    public class SchoolInfo { public int schoolId; public string name; public string slug; public int licenses; public string country; public string accessCode; }
    public class School : SchoolInfo { public List<Level> levels = new(); public List<Account> users = new(); }
    public class Parent
    {
        public int parentId; public string email; [JsonIgnore] public string password; public string firstName; public string lastName;
        public int yearOfBirth; public string location; public bool confirmed; public string timezone;
        public bool receiveMarketingEmails; public bool receiveWeeklyEmails; public Lang language; public Lang secondaryLanguage;
        public Subscription subscription = new() { type = "" }; public List<ParentPromotion> promotions = new();
        public string position = ""; public string accessLevel = "null"; public SchoolInfo school;
        public List<Child> children = new();
        [JsonIgnore] public JsonNode device;
    }
    public class Concept { public string achievementCardSlug; public string conceptSlug; public bool success; }
    public class Attempt
    {
        public Child child; public string languageIsoCode; public List<Concept> conceptAttempts; public int duration;
        public string date; public string learningActivitySlug; public int coins; public bool completed;
    }
    public class Activity
    {
        public int learningActivityId; public string slug; public IntelRef intelligence; public float performance;
        public float completeness; public int timePlayed; public int completed;
    }

    public class Server
    {
        static readonly JsonSerializerOptions Json = new() { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        HttpListener listener;
        readonly object gate = new();
        int nextId = 1;
        readonly List<Lang> languages = new() { L(1, "Spanish", "ES"), L(2, "English", "EN"), L(3, "Arabic", "AR"), L(4, "Portuguese", "PT") };
        readonly List<Intel> intelligences = new();
        readonly List<ItemType> itemTypes = new() { new() { name = "food", itemTypeId = 1 }, new() { name = "toy", itemTypeId = 2 }, new() { name = "energy", itemTypeId = 3 }, new() { name = "other", itemTypeId = 4 } };
        readonly List<Catalog> catalog = new();
        readonly List<PetType> petTypes = new() { new() { name = "pet_dog_1", petTypeId = 1 }, new() { name = "pet_cat_1", petTypeId = 2 } };
        readonly List<Parent> parents = new();
        readonly List<School> schools = new();
        readonly List<Attempt> attempts = new();
        readonly List<JsonNode> campaigns = new();
        readonly Dictionary<string, int> tokens = new(), recoveries = new(), activityIds = new();
        readonly Dictionary<string, int?> codes = new(), receipts = new(); // value: the parent that used it
        readonly Dictionary<string, string> mails = new(); // address: the last mail sent to it
        readonly JsonObject seasons = new() { ["seasons"] = new JsonArray(new JsonObject { ["id"] = "easter", ["enabled"] = false }, new JsonObject { ["id"] = "xmas", ["enabled"] = false }) };

        public string Url { get; private set; }

        public Server()
        {
            var names = new[] { "LIN:Linguistic", "MAT:Logical-Mathematical", "KIN:Bodily-Kinesthetic", "MUS:Musical", "NAT:Naturalist", "VIS:Visual-Spatial", "INTER:Interpersonal", "INTRA:Intrapersonal" };
            for (int i = 0; i < names.Length; i++)
                intelligences.Add(new Intel { intelligenceId = i + 1, slug = names[i].Split(':')[0], name = names[i].Split(':')[1], language = languages[1] });
            var items = new[] { "food_all_apple:1:10:1:true", "food_dog_bone:1:15:1:true", "food_cat_fish:1:15:1:true", "toy_all_ball:2:20:1:false", "energy_all_pillow:3:25:1:true", "other_dog_collar:4:30:1:false", "other_cat_bell:4:30:1:false" };
            for (int i = 0; i < items.Length; i++)
            {
                var f = items[i].Split(':');
                catalog.Add(new Catalog { itemCatalogId = i + 1, name = f[0], description = f[0], itemType = itemTypes[int.Parse(f[1]) - 1], price = int.Parse(f[2]), quantity = int.Parse(f[3]), consumable = bool.Parse(f[4]), minAgeRange = 3, maxAgeRange = 12 });
            }
        }

        static Lang L(int id, string name, string iso) => new() { languageId = id, name = name, isoCode = iso };

        public void Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Url = $"http://127.0.0.1:{port}";
            Task.Run(Loop);
        }

        public void Stop() => listener?.Close();

        // Test-only: an activation code or a store receipt is accepted only after it was registered here.
        public void RegisterActivationCode(string code) { lock (gate) codes[code] = null; }
        public void RegisterReceipt(string receiptData) { lock (gate) receipts[receiptData] = null; }
        // The last mail the server sent to an address (the password-reset link), or null.
        public string LastMail(string address) { lock (gate) return mails.GetValueOrDefault(address); }

        // A season of the season file ("easter", "xmas"; both start off) switched on or off.
        public void SetSeason(string id, bool enabled)
        {
            lock (gate) foreach (var season in seasons["seasons"].AsArray()) if ((string)season["id"] == id) season["enabled"] = enabled;
        }

        async Task Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); } catch { return; }
                _ = Task.Run(() => Answer(ctx));
            }
        }

        void Answer(HttpListenerContext ctx)
        {
            int status; object answer;
            try
            {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string auth = ctx.Request.Headers["Authorization"] ?? "";
                lock (gate) (status, answer) = Route(ctx.Request.HttpMethod, Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath), ctx.Request.QueryString["email"], auth.Split(' ').Last(), body);
            }
            catch (Exception e) { (status, answer) = (400, e.Message); } // a body the call does not expect
            byte[] bytes = answer as byte[] ?? Encoding.UTF8.GetBytes(answer as string ?? JsonSerializer.Serialize(answer, Json));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = answer is byte[] ? "application/octet-stream" : "application/json";
            ctx.Response.OutputStream.Write(bytes);
            ctx.Response.Close();
        }

        static T Read<T>(string body) => JsonSerializer.Deserialize<T>(body, Json);
        static (int, object) Ok(object o) => (200, o);
        static readonly (int, object) Empty = (200, ""), NotFound = (404, ""), Bad = (400, "");

        (int, object) Route(string method, string path, string email, string token, string body)
        {
            var p = path.Trim('/').Split('/');
            string route = method + " " + path;
            // Outside addresses (the web stand-in sends every URL here, keeping path and query).
            if (route == "GET /") return Empty;
            if (path.EndsWith("/Resources/InfoJSON/open_season_file.json")) return Ok(seasons);
            if (path.StartsWith("/api/timezone/"))
                return Ok(new { timezone = path.Substring(14), unixtime = DateTimeOffset.UtcNow.ToUnixTimeSeconds(), utc_datetime = DateTime.UtcNow.ToString("o") });
            // Cover images and voice clips come back here as an empty octet-stream body whatever
            // the path names, where the real address serves the stored file's contents.
            if (path.Contains("/Resources/Passports+Covers/") || path.Contains("/Resources/NPC+Sounds/")) return Ok(Array.Empty<byte>());

            // Calls without a token.
            switch (route)
            {
                case "PUT /parent/signup/credentials":
                {
                    var c = Read<JsonObject>(body);
                    string mail = (string)c["email"], pass = (string)c["password"];
                    if (string.IsNullOrWhiteSpace(mail) || string.IsNullOrEmpty(pass) || !mail.Contains('@')) return (406, "");
                    if (ByEmail(mail) != null) return (422, "");
                    var np = new Parent { parentId = nextId++, email = mail.Trim(), password = pass };
                    parents.Add(np);
                    return Ok(LoginAnswer(np));
                }
                case "POST /parent/login":
                {
                    var c = Read<JsonObject>(body);
                    var lp = ByEmail((string)c["email"]);
                    if (lp == null) return NotFound;
                    return lp.password == (string)c["password"] ? Ok(LoginAnswer(lp)) : (401, "");
                }
                case "POST /parent/logout": case "POST /user/logout":
                    tokens.Remove(token);
                    return Empty;
                case "POST /parent/reset-password":
                {
                    var rp = ByEmail(email);
                    if (rp == null) return NotFound;
                    string hash = Guid.NewGuid().ToString("N");
                    recoveries[hash] = rp.parentId;
                    // The reset mail, printed on the console: its link opens the game's new-password view.
                    mails[rp.email] = $"{Url}/recovery?hash={hash}";
                    Console.WriteLine($"mail to {rp.email}: {mails[rp.email]}");
                    return Empty;
                }
                case "PUT /parent/info/user":
                    campaigns.Add(JsonNode.Parse(body));
                    return Empty;
            }
            if (method == "POST" && p.Length == 2 && p[0] == "recovery") return recoveries.ContainsKey(p[1]) ? Empty : (401, "");
            if (method == "POST" && p.Length == 3 && p[1] == "change-password")
            {
                if (!recoveries.Remove(p[2], out int id)) return (401, "");
                parents.First(x => x.parentId == id).password = (string)Read<JsonObject>(body)["password"];
                return Empty;
            }

            // Calls with "Authorization: <tokenType> <accessToken>".
            if (!tokens.TryGetValue(token, out int me)) return (401, "");
            var parent = parents.First(x => x.parentId == me);
            var school = parent.school as School;
            switch (route)
            {
                case "GET /language": return Ok(languages);
                case "GET /intelligence": return Ok(intelligences);
                case "GET /item-type": return Ok(itemTypes);
                case "GET /item-catalog": return Ok(catalog);
                case "GET /child": return Ok(parent.children);
                case "PUT /parent/signup/personal":
                {
                    var d = Read<JsonObject>(body);
                    Profile(parent, d);
                    parent.confirmed = (bool?)d["confirmed"] ?? false;
                    foreach (var c in d["childs"]?.AsArray() ?? new JsonArray())
                        parent.children.Add(NewChild(c.Deserialize<Child>(Json)));
                    if (parent.subscription.type == "") parent.subscription.type = "none";
                    return Ok(ParentAnswer(parent));
                }
                case "POST /parent":
                    Profile(parent, Read<JsonObject>(body));
                    return Ok(ParentAnswer(parent));
                case "DELETE /parent":
                    parents.Remove(parent);
                    foreach (var t in tokens.Where(t => t.Value == me).ToList()) tokens.Remove(t.Key);
                    return Empty;
                case "PUT /parent/info/device":
                    parent.device = JsonNode.Parse(body);
                    return Empty;
                case "PUT /parent/signup/subscription": return Subscribe(parent, Read<JsonObject>(body));
                case "PUT /child/coins":
                {
                    var d = Read<JsonObject>(body);
                    var c = OwnChild(parent, (int)d["childId"]);
                    if (c == null) return NotFound;
                    c.coins += (int)d["coins"];
                    return Empty;
                }
                case "PUT /child/items": case "DELETE /child/items": return Items(parent, Read<JsonObject>(body), method == "PUT");
                case "POST /child/pets":
                {
                    var d = Read<JsonObject>(body);
                    var c = OwnChild(parent, (int)d["childId"]);
                    if (c == null) return NotFound;
                    var sent = d["pets"].Deserialize<List<Pet>>(Json) ?? new();
                    if (sent.Any(x => petTypes.All(t => t.name != x.petType?.name))) return Bad;
                    c.pets = sent.Select(x => new Pet
                    {
                        active = x.active, hungry = Math.Clamp(x.hungry, 0, 100), play = Math.Clamp(x.play, 0, 100), sleep = Math.Clamp(x.sleep, 0, 100),
                        activeItems = x.activeItems ?? new(), petType = petTypes.First(t => t.name == x.petType.name),
                        petId = c.pets.FirstOrDefault(o => o.petType.name == x.petType.name)?.petId ?? nextId++,
                    }).ToList();
                    return Ok(c);
                }
                case "PUT /attempt":
                {
                    var a = Read<Attempt>(body);
                    var c = OwnChild(parent, a.child?.childId ?? 0);
                    if (c == null) return NotFound;
                    if (string.IsNullOrEmpty(a.learningActivitySlug) || languages.All(l => l.isoCode != a.languageIsoCode)) return Bad;
                    a.child = c;
                    a.conceptAttempts ??= new();
                    attempts.Add(a);
                    c.coins += a.coins;
                    return Empty;
                }
                case "POST /child": case "PUT /child":
                {
                    var d = Read<JsonObject>(body);
                    var sent = d.Deserialize<Child>(Json);
                    if (d["course"] == null) // a parent's child: POST adds, PUT edits
                    {
                        if (method == "POST") { var nc = NewChild(sent); parent.children.Add(nc); return Ok(nc); }
                        var ec = parent.children.FirstOrDefault(x => x.childId == sent.childId);
                        return ec == null ? NotFound : Ok(Edit(ec, sent));
                    }
                    var course = Courses(school).FirstOrDefault(x => x.courseId == sent.course.courseId);
                    if (course == null) return NotFound;
                    if (method == "PUT") // a school's student: PUT adds, POST edits
                    {
                        var ns = NewChild(sent);
                        ns.parentEmail = sent.parentEmail ?? "";
                        ns.course = new CourseRef { courseId = course.courseId };
                        course.children.Add(ns);
                        return Ok(ns);
                    }
                    var es = Courses(school).SelectMany(x => x.children).FirstOrDefault(x => x.childId == sent.childId);
                    if (es == null) return NotFound;
                    Courses(school).First(x => x.courseId == es.course.courseId).children.Remove(es);
                    course.children.Add(Edit(es, sent));
                    es.parentEmail = sent.parentEmail ?? es.parentEmail;
                    es.course.courseId = course.courseId;
                    return Ok(es);
                }
                case "POST /school":
                {
                    var d = Read<JsonObject>(body);
                    int id = (int?)d["schoolId"] ?? 0;
                    if (id == 0)
                    {
                        school = new School { schoolId = nextId++, country = "" };
                        schools.Add(school);
                        parent.school = school;
                        parent.accessLevel = "admin";
                    }
                    else if (school == null || school.schoolId != id) return NotFound;
                    school.name = (string)d["name"];
                    school.slug = (string)d["slug"];
                    school.accessCode = (string)d["accessCode"];
                    return Ok(SchoolAnswer(school));
                }
                case "PUT /school-level": case "POST /school-level":
                {
                    var d = Read<JsonObject>(body);
                    if (school == null || (int?)d["school"]?["schoolId"] != school.schoolId) return NotFound;
                    var level = method == "PUT" ? new Level { schoolLevelId = nextId++ } : school.levels.FirstOrDefault(x => x.schoolLevelId == (int?)d["schoolLevelId"]);
                    if (level == null) return NotFound;
                    if (method == "PUT") school.levels.Add(level);
                    level.slug = (string)d["slug"];
                    return Ok(level);
                }
                case "PUT /course": case "POST /course":
                {
                    var d = Read<JsonObject>(body);
                    var level = school?.levels.FirstOrDefault(x => x.schoolLevelId == (int?)d["schoolLevel"]?["schoolLevelId"]);
                    if (level == null || (int?)d["schoolLevel"]["school"]?["schoolId"] != school.schoolId) return NotFound;
                    var course = method == "PUT" ? new Course { courseId = (nextId++).ToString() } : level.courses.FirstOrDefault(x => x.courseId == (string)d["courseId"]);
                    if (course == null) return NotFound;
                    if (method == "PUT") level.courses.Add(course);
                    course.slug = (string)d["slug"];
                    return Ok(course);
                }
                case "POST /user":
                {
                    var d = Read<JsonObject>(body);
                    var u = parents.FirstOrDefault(x => school != null && x.school == school && x.parentId == (long?)d["schoolUserId"]);
                    if (u == null) return NotFound;
                    u.email = (string)d["email"] ?? u.email;
                    u.firstName = (string)d["firstName"];
                    u.lastName = (string)d["lastName"];
                    u.position = (string)d["position"];
                    u.accessLevel = (string)d["accessLevel"];
                    return Ok(SchoolAnswer(school).users.First(x => x.schoolUserId == u.parentId));
                }
            }
            if (p.Length == 2 && int.TryParse(p[1], out int n))
                switch (method + " " + p[0])
                {
                    case "GET parent": return n == me ? Ok(ParentAnswer(parent)) : NotFound;
                    case "GET item-type": return Ok(itemTypes.Where(x => x.itemTypeId == n));
                    case "GET school": return school?.schoolId == n ? Ok(SchoolAnswer(school)) : NotFound;
                    case "DELETE child":
                        if (parent.children.RemoveAll(x => x.childId == n) > 0) return Empty;
                        return Courses(school).Any(x => x.children.RemoveAll(s => s.childId == n) > 0) ? Empty : NotFound;
                    case "DELETE school-level": return school != null && school.levels.RemoveAll(x => x.schoolLevelId == n) > 0 ? Empty : NotFound;
                    case "DELETE course": return school != null && school.levels.Any(l => l.courses.RemoveAll(x => x.courseId == p[1]) > 0) ? Empty : NotFound;
                }
            // GET /intelligence/{ISO}/child/{childId}[/la]
            if (method == "GET" && p.Length >= 4 && p[0] == "intelligence" && p[2] == "child" && int.TryParse(p[3], out int cid))
            {
                var lang = languages.FirstOrDefault(l => l.isoCode == p[1].ToUpperInvariant());
                if (lang == null || OwnChild(parent, cid) == null) return NotFound;
                var (intels, las) = Progress(cid, lang);
                return p.Length == 5 && p[4] == "la" ? Ok(new { intelligences = intels, learningActivities = las }) : p.Length == 4 ? Ok(intels) : NotFound;
            }
            return NotFound;
        }

        Parent ByEmail(string mail) => parents.FirstOrDefault(x => string.Equals(x.email, mail?.Trim(), StringComparison.OrdinalIgnoreCase));

        object LoginAnswer(Parent parent)
        {
            string t = Guid.NewGuid().ToString("N");
            tokens[t] = parent.parentId;
            return new { accessToken = t, tokenType = "Bearer", parent = ParentAnswer(parent) };
        }

        // The stored parent, with a subscription past its date shown as expired; "children" is its last array.
        Parent ParentAnswer(Parent parent)
        {
            var s = parent.subscription;
            if (s.type == "active" && DateTime.Parse(s.expirationDate) < DateTime.UtcNow) s.type = "expired";
            return parent;
        }

        School SchoolAnswer(School school)
        {
            school.users = parents.Where(x => x.school == school).Select(x => new Account
            {
                schoolUserId = x.parentId, email = x.email, firstName = x.firstName, lastName = x.lastName, position = x.position, accessLevel = x.accessLevel,
            }).ToList();
            return school;
        }

        Lang LangById(JsonNode n) => languages.FirstOrDefault(l => l.languageId == ((int?)n?["languageId"] ?? 0));
        Lang LangById(Lang l) => languages.FirstOrDefault(x => x.languageId == (l?.languageId ?? 0));

        void Profile(Parent parent, JsonObject d)
        {
            parent.firstName = (string)d["firstName"];
            parent.lastName = (string)d["lastName"];
            parent.yearOfBirth = (int?)d["yearOfBirth"] ?? 0;
            parent.location = (string)d["location"];
            parent.timezone = (string)d["timezone"];
            parent.receiveMarketingEmails = (bool?)d["receiveMarketingEmails"] ?? false;
            parent.receiveWeeklyEmails = (bool?)d["receiveWeeklyEmails"] ?? false;
            parent.language = LangById(d["language"]);
            parent.secondaryLanguage = LangById(d["secondaryLanguage"]);
        }

        Child NewChild(Child sent)
        {
            var c = Edit(new Child { childId = nextId++, pets = new(), items = new() }, sent);
            c.coins = Math.Max(0, sent.coins);
            return c;
        }

        // Fields the parent may edit; coins, pets and items change only through their own calls.
        Child Edit(Child c, Child sent)
        {
            c.age = sent.age; c.colorAvatar = sent.colorAvatar; c.gender = sent.gender; c.name = sent.name;
            c.primaryLanguage = LangById(sent.primaryLanguage);
            c.secondaryLanguage = LangById(sent.secondaryLanguage);
            c.childPreferences = (sent.childPreferences ?? new()).Select(x => intelligences.FirstOrDefault(i => i.intelligenceId == x.intelligence?.intelligenceId))
                .Where(i => i != null).Select(i => new Pref { childPreferenceId = nextId++, intelligence = i }).ToList();
            return c;
        }

        static IEnumerable<Course> Courses(School school) => school?.levels.SelectMany(l => l.courses) ?? Enumerable.Empty<Course>();

        // A parent reaches its own children and, as a school user, the students of its school.
        Child OwnChild(Parent parent, int childId) =>
            parent.children.Concat(Courses(parent.school as School).SelectMany(c => c.children)).FirstOrDefault(x => x.childId == childId);

        (int, object) Subscribe(Parent parent, JsonObject d)
        {
            string receipt = (string)d["receiptData"], source = (string)d["source"];
            var store = source == "activation_code" ? codes : receipts;
            if (receipt == null || !store.TryGetValue(receipt, out int? usedBy)) return (403, "");
            if (usedBy != null && (store == codes || usedBy != parent.parentId)) return (422, "");
            store[receipt] = parent.parentId;
            parent.subscription = new Subscription
            {
                type = "active", source = source, reference = receipt, subscriptionId = nextId++,
                expirationDate = DateTime.UtcNow.AddMonths((string)d["renewalType"] == "monthly" ? 1 : 12).ToString("yyyy-MM-dd HH:mm:ss"),
            };
            return Empty;
        }

        // Buying takes the price sent (daily rewards send 0) from the child's coins; consuming takes quantities away.
        (int, object) Items(Parent parent, JsonObject d, bool buy)
        {
            var c = OwnChild(parent, (int)d["childId"]);
            if (c == null) return NotFound;
            var sent = d["items"].Deserialize<List<Item>>(Json) ?? new();
            if (sent.Any(x => catalog.All(k => k.itemCatalogId != x.itemCatalog?.itemCatalogId))) return NotFound;
            int cost = buy ? (int)sent.Sum(x => x.itemCatalog.price) : 0;
            if (cost > c.coins) return (422, "");
            foreach (var x in sent)
            {
                var have = c.items.FirstOrDefault(i => i.itemCatalog.itemCatalogId == x.itemCatalog.itemCatalogId);
                if (!buy && (have == null || have.quantity < x.quantity)) return (422, "");
            }
            c.coins -= cost;
            foreach (var x in sent)
            {
                var have = c.items.FirstOrDefault(i => i.itemCatalog.itemCatalogId == x.itemCatalog.itemCatalogId);
                if (have == null) c.items.Add(have = new Item { itemId = nextId++, itemCatalog = catalog.First(k => k.itemCatalogId == x.itemCatalog.itemCatalogId) });
                have.quantity += buy ? x.quantity : -x.quantity;
                if (have.quantity <= 0) c.items.Remove(have);
            }
            return Empty;
        }

        // The games (GME) stand in the houses the game lists them under.
        static readonly Dictionary<string, string> Games = new()
        {
            ["PK3_GME_SPI"] = "LIN", ["PK3_GME_RIN"] = "MAT", ["PK3_GME_RKT"] = "KIN", ["K6_GME_LBR"] = "KIN", ["K5_GME_RUN"] = "MUS", ["K5_GME_CMP"] = "MUS",
            ["K6_GME_ROX"] = "NAT", ["K5_GME_PMC"] = "VIS", ["K5_GME_DAR"] = "VIS", ["S2G9_GME_ALB"] = "INTER", ["S1G7_GME_EPN"] = "INTRA",
        };

        // The intelligence of an activity: a game's house, else the one its slug names in its second part: the slug itself
        // (PK_LIN_...) or the game's three-letter code (LL = LIN, ML = MAT, ?M = MUS, ?K = KIN, ?N = NAT, ?V = VIS, ?IE = INTER, ?IA = INTRA).
        Intel IntelOf(string activity)
        {
            var parts = activity.ToUpperInvariant().Split('_');
            string code = parts.Length > 1 ? parts[1] : "";
            string slug = Games.TryGetValue(activity, out var house) ? house : intelligences.Any(i => i.slug == code) ? code : code.Length != 3 ? null : code[1] switch
            {
                'L' => code[0] == 'L' ? "LIN" : code[0] == 'M' ? "MAT" : null,
                'M' => "MUS", 'K' => "KIN", 'N' => "NAT", 'V' => "VIS",
                'I' => code[2] == 'E' ? "INTER" : code[2] == 'A' ? "INTRA" : null,
                _ => null,
            };
            return intelligences.FirstOrDefault(i => i.slug == slug);
        }

        // Per learning activity: performance = right answers / answers; completeness = concepts answered right at
        // least once / concepts asked. Per intelligence: the mean of its played activities, their count and time.
        (List<Intel>, List<Activity>) Progress(int childId, Lang lang)
        {
            var las = attempts.Where(a => a.child.childId == childId && a.languageIsoCode == lang.isoCode).GroupBy(a => a.learningActivitySlug).Select(g =>
            {
                var answers = g.SelectMany(a => a.conceptAttempts).ToList();
                var asked = answers.Select(x => x.achievementCardSlug + "/" + x.conceptSlug).Distinct().Count();
                var right = answers.Where(x => x.success).Select(x => x.achievementCardSlug + "/" + x.conceptSlug).Distinct().Count();
                var intel = IntelOf(g.Key);
                if (!activityIds.ContainsKey(g.Key)) activityIds[g.Key] = activityIds.Count + 1;
                return new Activity
                {
                    learningActivityId = activityIds[g.Key], slug = g.Key,
                    intelligence = new IntelRef { intelligenceId = intel?.intelligenceId ?? 0, slug = intel?.slug ?? "" },
                    performance = answers.Count == 0 ? 0 : answers.Count(x => x.success) / (float)answers.Count,
                    completeness = asked == 0 ? 0 : right / (float)asked,
                    timePlayed = g.Sum(a => a.duration), completed = g.Any(a => a.completed) ? 2 : 0, // 2: finished
                };
            }).ToList();
            var intels = intelligences.Select(i =>
            {
                var mine = las.Where(a => a.intelligence.intelligenceId == i.intelligenceId).ToList();
                return new Intel
                {
                    intelligenceId = i.intelligenceId, name = i.name, slug = i.slug, language = lang, learningActivityCount = mine.Count,
                    completeness = mine.Count == 0 ? 0 : mine.Average(a => a.completeness),
                    performance = mine.Count == 0 ? 0 : mine.Average(a => a.performance), timePlayed = mine.Sum(a => a.timePlayed),
                };
            }).ToList();
            return (intels, las);
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            var server = new Server();
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
            foreach (var season in args.Skip(1)) server.SetSeason(season, true);
            Console.WriteLine("Game server stand-in at " + server.Url);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
