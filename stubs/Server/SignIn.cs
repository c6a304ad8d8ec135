// Plain stand-in for the sign-in service: the OAuth device-code flow that AuthProvider runs.
// A device code is approved once it has been polled; tokens are JWTs signed with a key of this run.
using System.Buffers.Text;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

public class SignIn(string user)
{
    private const int ExpiresIn = 3600;
    private readonly byte[] key = RandomNumberGenerator.GetBytes(32);
    // Device code -> whether it has been polled once.
    private readonly ConcurrentDictionary<string, bool> deviceCodes = new();
    private readonly ConcurrentDictionary<string, DateTime> accessTokens = new();
    private readonly ConcurrentDictionary<string, bool> refreshTokens = new();

    /// <summary>True for a bearer token that this stand-in issued and that has not expired.</summary>
    public bool IsValid(string? authorization) =>
        authorization is not null && authorization.StartsWith("Bearer ")
        && accessTokens.TryGetValue(authorization["Bearer ".Length..], out var expires) && expires > DateTime.UtcNow;

    public void Map(WebApplication app)
    {
        app.MapPost("/connect/deviceauthorization", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            if (string.IsNullOrEmpty(form["client_id"])) return Error("invalid_client");
            var deviceCode = NewCode();
            var userCode = Convert.ToHexString(RandomNumberGenerator.GetBytes(4));
            deviceCodes[deviceCode] = false;
            var verificationUri = $"{request.Scheme}://{request.Host}/device";
            return Results.Json(new
            {
                device_code = deviceCode,
                user_code = userCode,
                verification_uri = verificationUri,
                verification_uri_complete = $"{verificationUri}?user_code={userCode}",
                expires_in = 300,
                interval = 1
            });
        });

        app.MapGet("/device", (string? user_code) => Results.Text($"Código {user_code} autorizado para {user}. Pode voltar à aplicação."));

        app.MapPost("/connect/token", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            switch (form["grant_type"].ToString())
            {
                case "urn:ietf:params:oauth:grant-type:device_code":
                    var deviceCode = form["device_code"].ToString();
                    if (!deviceCodes.TryGetValue(deviceCode, out var polled)) return Error("invalid_grant");
                    // In the OAuth device-code flow the token endpoint answers
                    // authorization_pending until the user approves at the verification page. This
                    // stub instead approves a code on its second poll whatever the user does,
                    // since the /device page records nothing. It also never enforces the
                    // 300-second expiry it announces.
                    if (!polled)
                    {
                        deviceCodes[deviceCode] = true;
                        return Error("authorization_pending");
                    }
                    deviceCodes.TryRemove(deviceCode, out _);
                    return Issue();
                case "refresh_token":
                    return refreshTokens.TryRemove(form["refresh_token"].ToString(), out _) ? Issue() : Error("invalid_grant");
                default:
                    return Error("unsupported_grant_type");
            }
        });
    }

    private static IResult Error(string error) => Results.Json(new { error }, statusCode: 400);

    private static string NewCode() => Base64Url.EncodeToString(RandomNumberGenerator.GetBytes(24));

    private IResult Issue()
    {
        var now = DateTimeOffset.UtcNow;
        var header = Base64Url.EncodeToString(JsonSerializer.SerializeToUtf8Bytes(new { alg = "HS256", typ = "JWT" }));
        var payload = Base64Url.EncodeToString(JsonSerializer.SerializeToUtf8Bytes(new
        {
            sub = user,
            jti = Guid.NewGuid(),
            iat = now.ToUnixTimeSeconds(),
            exp = now.AddSeconds(ExpiresIn).ToUnixTimeSeconds()
        }));
        var signature = Base64Url.EncodeToString(HMACSHA256.HashData(key, Encoding.ASCII.GetBytes(header + "." + payload)));
        var accessToken = $"{header}.{payload}.{signature}";
        var refreshToken = NewCode();
        accessTokens[accessToken] = now.UtcDateTime.AddSeconds(ExpiresIn);
        refreshTokens[refreshToken] = true;
        return Results.Json(new { access_token = accessToken, token_type = "Bearer", expires_in = ExpiresIn, refresh_token = refreshToken });
    }
}
