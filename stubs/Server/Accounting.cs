// Plain stand-in for the accounting service that RoseService calls. It answers only a bearer
// token that the sign-in stand-in issued, and lists the subscriptions of subscriptions.json.
public static class Accounting
{
    public static void Map(WebApplication app, SignIn signIn, string subscriptionsJson)
    {
        var api = app.MapGroup("/api").AddEndpointFilter(async (context, next) =>
            signIn.IsValid(context.HttpContext.Request.Headers.Authorization) ? await next(context) : Results.Unauthorized());

        api.MapGet("/cmsSubscriptions/getAppInstances", () => Results.Content(subscriptionsJson, "application/json"));
    }
}
