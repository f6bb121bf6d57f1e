// Part of the server stand-in: what it holds in memory, behind one lock.
using System.IO.Compression;
using System.Text.Json.Nodes;

namespace Server
{
    /// <summary>
    /// Holds the parsed seed data plus the tokens, posts and bindings it is sent, and answers each
    /// server route. Login maps a new GUID token to the matching user record, which UserByToken
    /// later returns. Lease lookups go through the user's own subscriptions, so a lease in someone
    /// else's subscription is not found. Bind writes the device serial, or null to unbind, into the
    /// seed data itself, and Bundle checks that serial before zipping the catalog item's files from
    /// the seed's Files texts. Ids come from one counter, and Now gives strictly rising Unix
    /// milliseconds, so asking Posts for changes since the last LastUpdate seen returns only later
    /// changes.
    /// </summary>
    public class State
    {
        readonly object _locker = new object();
        readonly JsonNode _data;
        readonly Dictionary<string, JsonNode> _tokens = new Dictionary<string, JsonNode>();
        readonly JsonArray _posts = new JsonArray();
        readonly Dictionary<string, JsonNode> _bindings = new Dictionary<string, JsonNode>();
        int _lastId;
        long _lastTime;

        public State(JsonNode data)
        {
            _data = data;
        }

        public JsonNode Data
        {
            get { return _data; }
        }

        public static JsonObject Person(JsonNode user)
        {
            return new JsonObject { ["Id"] = (string)user["Id"], ["FirstName"] = (string)user["FirstName"], ["LastName"] = (string)user["LastName"] };
        }

        public IResult Locked(Func<IResult> action)
        {
            lock (_locker)
            {
                return action();
            }
        }

        public JsonNode UserByToken(string token)
        {
            lock (_locker)
            {
                return _tokens.GetValueOrDefault(token);
            }
        }

        public IResult Login(string login, string password)
        {
            lock (_locker)
            {
                var user = _data["Users"].AsArray().FirstOrDefault(u => (string)u["Login"] == login && (string)u["Password"] == password);
                if (user == null)
                {
                    return Results.Text("Неверное имя пользователя или пароль", statusCode: 401);
                }

                var token = Guid.NewGuid().ToString("N");
                _tokens[token] = user;
                return Results.Json(new JsonObject { ["Token"] = token, ["UserName"] = login });
            }
        }

        public IEnumerable<JsonNode> Subscriptions(JsonNode user)
        {
            lock (_locker)
            {
                return _data["Subscriptions"].AsArray().Where(s => s["UserIds"].AsArray().Any(id => (string)id == (string)user["Id"])).ToList();
            }
        }

        public JsonArray Leases(JsonNode user, string subscriptionId)
        {
            var subscription = Subscriptions(user).FirstOrDefault(s => (string)s["Id"] == subscriptionId);
            if (subscription == null)
            {
                return null;
            }

            return new JsonArray(subscription["Leases"].AsArray().Select(l =>
            {
                var lease = l.DeepClone();
                lease["SubscriptionId"] = subscriptionId;
                return lease;
            }).ToArray());
        }

        public IResult Bind(JsonNode user, string subscriptionId, string leaseId, string deviceSerialNumber)
        {
            lock (_locker)
            {
                var lease = Lease(user, subscriptionId, leaseId);
                if (lease == null)
                {
                    return Results.NotFound("Нет такой лицензии");
                }

                lease["DeviceSerialNumber"] = deviceSerialNumber;
                var result = lease.DeepClone();
                result["SubscriptionId"] = subscriptionId;
                return Results.Json(result);
            }
        }

        public IResult Bundle(JsonNode user, string subscriptionId, string leaseId, string device)
        {
            lock (_locker)
            {
                var lease = Lease(user, subscriptionId, leaseId);
                if (lease == null)
                {
                    return Results.NotFound("Нет такой лицензии");
                }

                if ((bool)lease["IsLocked"])
                {
                    return Results.Text("Лицензия заблокирована", statusCode: 403);
                }

                if (device == null || (string)lease["DeviceSerialNumber"] != device)
                {
                    return Results.Text("Лицензия не привязана к этому устройству", statusCode: 403);
                }

                var item = _data["Catalog"].AsArray().First(c => (string)c["Id"] == (string)lease["CatalogId"]);
                var memory = new MemoryStream();
                using (var zip = new ZipArchive(memory, ZipArchiveMode.Create, true))
                {
                    foreach (var name in item["Files"].AsArray().Select(f => (string)f))
                    {
                        using var entry = zip.CreateEntry(name).Open();
                        var bytes = System.Text.Encoding.UTF8.GetBytes((string)_data["Files"][name]);
                        entry.Write(bytes, 0, bytes.Length);
                    }
                }

                return Results.Bytes(memory.ToArray(), "application/zip");
            }
        }

        public IResult CatalogItem(string id)
        {
            var item = _data["Catalog"].AsArray().FirstOrDefault(c => (string)c["Id"] == id);
            if (item == null)
            {
                return Results.NotFound("Нет такого издания");
            }

            return Results.Json(new JsonObject
            {
                ["Id"] = id,
                ["Title"] = (string)item["Title"],
                ["Authors"] = item["Authors"].DeepClone(),
                ["IsDemo"] = (bool)item["IsDemo"],
                ["CoverUrl"] = "covers/" + id
            });
        }

        public IResult Posts(string uri, long since, string author)
        {
            lock (_locker)
            {
                return Results.Json(new JsonArray(_posts
                    .Where(p => (long)p["LastUpdate"] > since)
                    .Where(p => uri == null || (p["ContentBinding"] != null && (string)p["ContentBinding"]["Uri"] == uri))
                    .Where(p => author == null || (string)p["AuthorId"] == author)
                    .Select(p => p.DeepClone()).ToArray()));
            }
        }

        public IResult Groups(JsonNode user)
        {
            lock (_locker)
            {
                return Results.Json(new JsonArray(_data["Groups"].AsArray()
                    .Where(g => g["UserIds"].AsArray().Any(id => (string)id == (string)user["Id"]))
                    .Select(g => (JsonNode)new JsonObject { ["Id"] = (string)g["Id"], ["Name"] = (string)g["Name"] }).ToArray()));
            }
        }

        public IResult GroupUsers(string groupId)
        {
            lock (_locker)
            {
                var group = _data["Groups"].AsArray().FirstOrDefault(g => (string)g["Id"] == groupId);
                if (group == null)
                {
                    return Results.NotFound("Нет такой группы");
                }

                var ids = group["UserIds"].AsArray().Select(id => (string)id).ToList();
                return Results.Json(new JsonArray(_data["Users"].AsArray().Where(u => ids.Contains((string)u["Id"])).Select(u => (JsonNode)Person(u)).ToArray()));
            }
        }

        public IResult AddBinding(JsonObject binding)
        {
            lock (_locker)
            {
                binding["Id"] = NewId();
                _bindings[(string)binding["Id"]] = binding;
                return Results.Json(binding.DeepClone());
            }
        }

        public IResult AddPost(JsonNode user, string data, string bindingId)
        {
            lock (_locker)
            {
                var time = Now();
                var post = new JsonObject
                {
                    ["Id"] = NewId(),
                    ["AuthorId"] = (string)user["Id"],
                    ["Author"] = Person(user),
                    ["Data"] = data,
                    ["Date"] = time,
                    ["LastUpdate"] = time,
                    ["ContentBinding"] = bindingId != null && _bindings.ContainsKey(bindingId) ? _bindings[bindingId].DeepClone() : null,
                    ["Comments"] = new JsonArray(),
                    ["Shares"] = new JsonArray()
                };
                _posts.Add(post);
                return Results.Json(post.DeepClone());
            }
        }

        public IResult DeletePost(JsonNode user, string postId)
        {
            lock (_locker)
            {
                var post = Post(postId);
                if (post == null)
                {
                    return Results.NotFound("Нет такого сообщения");
                }

                if ((string)post["AuthorId"] != (string)user["Id"])
                {
                    return Results.Text("Удалить сообщение может только его автор", statusCode: 403);
                }

                _posts.Remove(post);
                return Results.Json(new JsonObject());
            }
        }

        public IResult AddShare(string postId, string userId, string groupId)
        {
            lock (_locker)
            {
                var post = Post(postId);
                if (post == null)
                {
                    return Results.NotFound("Нет такого сообщения");
                }

                var share = new JsonObject { ["PostId"] = postId, ["UserId"] = userId, ["GroupId"] = groupId };
                post["Shares"].AsArray().Add(share);
                post["LastUpdate"] = Now();
                return Results.Json(share.DeepClone());
            }
        }

        public IResult AddComment(JsonNode user, string postId, string data)
        {
            lock (_locker)
            {
                var post = Post(postId);
                if (post == null)
                {
                    return Results.NotFound("Нет такого сообщения");
                }

                var time = Now();
                var comment = new JsonObject { ["Id"] = NewId(), ["PostId"] = postId, ["Author"] = Person(user), ["Date"] = time, ["Data"] = data };
                post["Comments"].AsArray().Add(comment);
                post["LastUpdate"] = time;
                return Results.Json(comment.DeepClone());
            }
        }

        public IResult DeleteComment(JsonNode user, string postId, string commentId)
        {
            lock (_locker)
            {
                var comment = Post(postId)?["Comments"].AsArray().FirstOrDefault(c => (string)c["Id"] == commentId);
                if (comment == null)
                {
                    return Results.NotFound("Нет такого комментария");
                }

                if ((string)comment["Author"]["Id"] != (string)user["Id"])
                {
                    return Results.Text("Удалить комментарий может только его автор", statusCode: 403);
                }

                comment.Parent.AsArray().Remove(comment);
                Post(postId)["LastUpdate"] = Now();
                return Results.Json(new JsonObject());
            }
        }

        JsonNode Lease(JsonNode user, string subscriptionId, string leaseId)
        {
            var subscription = Subscriptions(user).FirstOrDefault(s => (string)s["Id"] == subscriptionId);
            return subscription?["Leases"].AsArray().FirstOrDefault(l => (string)l["Id"] == leaseId);
        }

        JsonNode Post(string postId)
        {
            return _posts.FirstOrDefault(p => (string)p["Id"] == postId);
        }

        string NewId()
        {
            return (++_lastId).ToString();
        }

        long Now()
        {
            _lastTime = Math.Max(_lastTime + 1, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
            return _lastTime;
        }
    }
}
