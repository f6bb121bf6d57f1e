// Stand-in for the maker's content and social server: starts StubServer on the URL given, by default the loopback one of src/settings.json.
var url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080";
Server.StubServer.Create(url).Run();
