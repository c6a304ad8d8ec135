// Plain stand-in for the accounting service that RoseService calls. It answers only a bearer
// token that the sign-in stand-in issued, lists the subscriptions of subscriptions.json, and keeps
// in memory the legal declarations whose SAF-T accounting files it makes.
using System.Collections.Concurrent;
using System.Security;
using System.Text;
using System.Text.Json;
using MySqlConnector;

public record LegalDeclaration(int Year, string CompanyKey, string StartDate, string EndDate);

public static class Accounting
{
    // A declaration is generated this long after generation starts.
    private static readonly TimeSpan GenerationTime = TimeSpan.FromSeconds(1);
    private static readonly ConcurrentDictionary<Guid, (string Route, LegalDeclaration Declaration, DateTime? GeneratedAt)> declarations = new();

    public static void Map(WebApplication app, SignIn signIn, JsonElement subscriptions)
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        var subscriptionsJson = subscriptions.GetRawText();
        // Route -> the connection string of that subscription's database.
        var databases = subscriptions.EnumerateArray()
            .Select(s => s.GetProperty("resources"))
            .ToDictionary(r => r.GetProperty("Route").GetString()!, r => r.GetProperty("RepositoryData").GetString()!);

        var api = app.MapGroup("/api").AddEndpointFilter(async (context, next) =>
            signIn.IsValid(context.HttpContext.Request.Headers.Authorization) ? await next(context) : Results.Unauthorized());

        api.MapGet("/cmsSubscriptions/getAppInstances", () => Results.Content(subscriptionsJson, "application/json"));

        // The first (0) or last (12) day of the company's financial year, as the SQL script's
        // SAFTFinancialYears view holds it.
        api.MapGet("/{route}/financialCore/financialCalendars/getCalendarDateByCompanyKey/{company}/{year:int}/{month:int}",
            async (string route, string company, int year, int month) =>
            {
                if (!databases.TryGetValue(route, out var connectionString)) return Error("Unknown route.");
                await using var connection = new MySqlConnection(connectionString);
                await connection.OpenAsync();
                await using var command = new MySqlCommand("SELECT COUNT(*) FROM SAFTFinancialYears WHERE CompanyKey = @company AND Year = @year", connection);
                command.Parameters.AddWithValue("@company", company);
                command.Parameters.AddWithValue("@year", year);
                if (Convert.ToInt64(await command.ExecuteScalarAsync()) == 0) return Error("The company has no financial year " + year + ".");
                return Results.Json(month == 0 ? $"{year}-01-01T00:00:00" : $"{year}-12-31T00:00:00");
            });

        api.MapPost("/{route}/taxes/legalDeclarations", (string route, LegalDeclaration declaration) =>
        {
            if (!databases.ContainsKey(route)) return Error("Unknown route.");
            var id = Guid.NewGuid();
            declarations[id] = (route, declaration, null);
            return Results.Json(id);
        });

        api.MapPost("/{route}/taxes/legalDeclarations/{id:guid}/generateSaftThirdParty", (string route, Guid id) =>
        {
            if (!Find(route, id, out var found)) return Error("Unknown legal declaration.");
            declarations[id] = found with { GeneratedAt = DateTime.UtcNow + GenerationTime };
            return Results.Ok();
        });

        // 3 once generated, 2 while generating; a declaration whose generation never started
        // fails on the server.
        api.MapGet("/{route}/taxes/legalDeclarations/{id:guid}", (string route, Guid id) =>
        {
            if (!Find(route, id, out var found)) return Error("Unknown legal declaration.");
            if (found.GeneratedAt is not { } generatedAt) return Results.Problem("No SAF-T generation was started.", statusCode: 500);
            return Results.Json(new { status = DateTime.UtcNow >= generatedAt ? 3 : 2 });
        });

        api.MapGet("/{route}/taxes/legalDeclarations/{id:guid}/exportSaft", (string route, Guid id) =>
        {
            if (!Find(route, id, out var found) || found.GeneratedAt is not { } generatedAt || generatedAt > DateTime.UtcNow)
                return Error("No generated SAF-T file.");
            var declaration = found.Declaration;
            // This stub writes only a Header of a few elements, with the company key as CompanyID.
            // A SAF-T PT file under the standard's schema also holds further required header
            // fields and the accounting sections.
            var xml = $"""
                <?xml version="1.0" encoding="Windows-1252"?>
                <AuditFile xmlns="urn:OECD:StandardAuditFile-Tax:PT_1.04_01">
                  <Header>
                    <AuditFileVersion>1.04_01</AuditFileVersion>
                    <CompanyID>{SecurityElement.Escape(declaration.CompanyKey)}</CompanyID>
                    <TaxAccountingBasis>C</TaxAccountingBasis>
                    <FiscalYear>{declaration.Year}</FiscalYear>
                    <StartDate>{declaration.StartDate[..10]}</StartDate>
                    <EndDate>{declaration.EndDate[..10]}</EndDate>
                    <CurrencyCode>EUR</CurrencyCode>
                    <HeaderComment>Exportação da contabilidade</HeaderComment>
                  </Header>
                </AuditFile>
                """;
            // The name has an upper-case extension, as a server may send it.
            return Results.File(Encoding.GetEncoding(1252).GetBytes(xml), "application/xml", $"SAFT_{declaration.CompanyKey}_{declaration.Year}.XML");
        });
    }

    private static bool Find(string route, Guid id, out (string Route, LegalDeclaration Declaration, DateTime? GeneratedAt) found) =>
        declarations.TryGetValue(id, out found) && found.Route == route;

    private static IResult Error(string message) => Results.NotFound(new { error = message });
}
