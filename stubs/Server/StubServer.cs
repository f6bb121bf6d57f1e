// Stand-in for the maker's content and social server, which cannot be had here. It keeps its seed data
// (data.json beside it) and all it is sent in memory, and does the real work: passwords and tokens,
// lease binding to a device, bundles zipped on request, posts, bindings, shares and comments.
// Licences stay in force: the licence route has no licence data and the software-key route no key.
using System.Text.Json.Nodes;

namespace Server
{
    /// <summary>
    /// Create builds a slim ASP.NET Core app on the given URL, either sharing a State passed in or
    /// loading data.json beside the program. A middleware answers 401 on every path except sign-in,
    /// the market page and site files unless the request carries "Bearer " and a token that Login
    /// issued, and it stores that user in HttpContext.Items for the routes' User helper. The routes
    /// hand their work to State, and the caller starts the app that Create returns.
    /// </summary>
    public static class StubServer
    {
        public static WebApplication Create(string url, State state = null)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls(url);
            builder.Logging.ClearProviders();
            var app = builder.Build();
            state = state ?? new State(JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"))));
            var data = state.Data;

            app.Use(async (context, next) =>
            {
                var path = context.Request.Path.Value;
                if (path != "/api/auth" && path != "/site/market" && !path.StartsWith("/site/files/"))
                {
                    var header = context.Request.Headers.Authorization.ToString();
                    var user = header.StartsWith("Bearer ") ? state.UserByToken(header.Substring(7)) : null;
                    if (user == null)
                    {
                        context.Response.StatusCode = 401;
                        await context.Response.WriteAsync("Нужен вход в систему");
                        return;
                    }

                    context.Items["user"] = user;
                }

                await next();
            });

            app.MapPost("/api/auth", (JsonObject body) => state.Login((string)body["Login"], (string)body["Password"]));
            app.MapPost("/site/auth", () => Results.Json(new JsonObject()));
            app.MapGet("/site/market", () => Results.Content((string)data["Files"]["market.html"], "text/html"));
            app.MapGet("/site/files/{name}", (string name) => data["Files"][name] == null
                ? Results.NotFound()
                : Results.Bytes(System.Text.Encoding.UTF8.GetBytes((string)data["Files"][name]), name.EndsWith(".pdf") ? "application/pdf" : "text/html"));

            app.MapGet("/api/subscriptions", (HttpContext c) => Results.Json(new JsonArray(state.Subscriptions(User(c))
                .Select(s => (JsonNode)new JsonObject { ["Id"] = (string)s["Id"], ["Name"] = (string)s["Name"] }).ToArray())));
            app.MapGet("/api/subscriptions/{s}/leases", (HttpContext c, string s) => state.Locked(() =>
                state.Leases(User(c), s) is JsonArray leases ? Results.Json(leases) : Results.NotFound("Нет такой подписки")));
            app.MapPost("/api/subscriptions/{s}/leases/{l}/bind", (HttpContext c, string s, string l, JsonObject body) =>
                state.Bind(User(c), s, l, (string)body["DeviceSerialNumber"]));
            app.MapPost("/api/subscriptions/{s}/leases/{l}/unbind", (HttpContext c, string s, string l) => state.Bind(User(c), s, l, null));
            app.MapGet("/api/subscriptions/{s}/leases/{l}/bundle", (HttpContext c, string s, string l, string device) => state.Bundle(User(c), s, l, device));
            app.MapGet("/api/subscriptions/{s}/leases/{l}/license", () => Results.Json(new JsonObject { ["Data"] = null }));
            app.MapGet("/api/subscriptions/{s}/software", () => Results.Content("null", "application/json"));
            app.MapGet("/api/catalog/{id}", (string id) => state.CatalogItem(id));
            app.MapGet("/api/covers/{id}", (string id) => Results.Bytes(Convert.FromBase64String((string)data["Cover"]), "image/png"));

            app.MapGet("/api/social/me", (HttpContext c) => Results.Json(State.Person(User(c))));
            app.MapGet("/api/social/posts", (string uri, long? since, string author) => state.Posts(uri, since ?? 0, author));
            app.MapGet("/api/social/groups", (HttpContext c) => state.Groups(User(c)));
            app.MapGet("/api/social/groups/{g}/users", (string g) => state.GroupUsers(g));
            app.MapPost("/api/social/bindings", (JsonObject body) => state.AddBinding(body));
            app.MapPost("/api/social/posts", (HttpContext c, JsonObject body) => state.AddPost(User(c), (string)body["Data"], (string)body["BindingId"]));
            app.MapDelete("/api/social/posts/{p}", (HttpContext c, string p) => state.DeletePost(User(c), p));
            app.MapPost("/api/social/posts/{p}/shares", (string p, JsonObject body) => state.AddShare(p, (string)body["UserId"], (string)body["GroupId"]));
            app.MapPost("/api/social/posts/{p}/comments", (HttpContext c, string p, JsonObject body) => state.AddComment(User(c), p, (string)body["Data"]));
            app.MapDelete("/api/social/posts/{p}/comments/{id}", (HttpContext c, string p, string id) => state.DeleteComment(User(c), p, id));
            return app;
        }

        static JsonNode User(HttpContext context)
        {
            return (JsonNode)context.Items["user"];
        }
    }
}
