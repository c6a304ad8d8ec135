// Stand-in server for what the app reaches over HTTP and that can't be had here: the sign-in
// service (SignIn.cs), the accounting service (Accounting.cs) and the query proxy (QueryProxy.cs).
// stubs/run.sh starts it on 127.0.0.1, with --Data naming the subscriptions file.
using System.Text.Json;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

using var data = JsonDocument.Parse(File.ReadAllText(app.Configuration["Data"] ?? "subscriptions.json"));
var signIn = new SignIn(data.RootElement.GetProperty("user").GetString()!);
signIn.Map(app);
Accounting.Map(app, signIn, data.RootElement.GetProperty("subscriptions"));
QueryProxy.Map(app);

app.Run();
