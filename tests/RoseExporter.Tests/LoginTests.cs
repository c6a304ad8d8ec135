/*
 * Drives the app's sign-in, subscription listing and login window against the stub server. The
 * sign-in tests reach into the token cache in two ways: they move expiries into the past on the
 * returned token, or they replace AuthProvider's private static fields through reflection. The
 * window tests run on the shared UI thread and read controls from the forms' private fields by
 * name, so renaming such a field breaks them.
 */
using Microsoft.Extensions.DependencyInjection;
using RoseExporter;
using RoseExporter.Auth;
using RoseExporter.Resources;
using RoseExporter.Services;
using System.Net.Http;
using System.Reflection;

public class LoginTests
{
    private const string User = "ana.sousa@exemplo.pt";
    private readonly ServiceProvider services = TestApp.Services();

    [Fact]
    public async Task SignInGivesTheUsersTokenAndRefreshesItOnceExpired()
    {
        var auth = services.GetRequiredService<AuthProvider>();
        Assert.Equal(User, await auth.GetUserIdAsync());

        // Setting the expiry into the past on the returned object makes the next call refresh only
        // if AuthProvider hands out the very instance it caches. The test depends on that; with a
        // copy, the cache would stay untouched and the assertions below would fail.
        var token = await auth.GetTokenAsync();
        var accessToken = token.AccessToken;
        token.ExpirationDateTime = DateTime.Now.AddSeconds(-1);
        var refreshed = await auth.GetTokenAsync();
        Assert.NotEqual(accessToken, refreshed.AccessToken);
        // The stub issues tokens for 3600 seconds, so a refreshed expiry lies about 60 minutes
        // ahead; 50 minutes leaves room for a slow run.
        Assert.True(refreshed.ExpirationDateTime > DateTime.Now.AddMinutes(50));
        Assert.Equal(User, await auth.GetUserIdAsync());
    }

    [Fact]
    public async Task AFailedRefreshOrSignInIsDroppedSoTheNextCallSignsInAnew()
    {
        var auth = services.GetRequiredService<AuthProvider>();
        var token = await auth.GetTokenAsync();
        // The stub accepts only refresh tokens it issued, so "revoked" draws invalid_grant, which
        // must surface as InvalidOperationException. The GetUserIdAsync that follows then succeeds
        // only if the failed token was dropped and a new device sign-in ran.
        token.RefreshToken = "revoked";
        token.ExpirationDateTime = DateTime.Now.AddSeconds(-1);
        await Assert.ThrowsAsync<InvalidOperationException>(() => auth.GetTokenAsync());
        Assert.Equal(User, await auth.GetUserIdAsync());

        // A device code that expired before the user signed in with it.
        SetAuthCache("DeviceAuthorizationResponse", new DeviceAuthorizationResponse { DeviceCode = "expired", Interval = 1 });
        // With no cached token, the next call polls with the cached device code. The stub knows no
        // code named "expired" and answers invalid_grant, and the call after it must start a fresh
        // device authorization.
        SetAuthCache("TokenResponse", null);
        await Assert.ThrowsAsync<InvalidOperationException>(() => auth.GetTokenAsync());
        Assert.Equal(User, await auth.GetUserIdAsync());
    }

    /// <summary>
    /// The names must match AuthProvider's private static fields: a missing field makes GetField
    /// return null, and SetValue then throws NullReferenceException.
    /// </summary>
    private static void SetAuthCache(string field, object value) =>
        typeof(AuthProvider).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);

    [Fact]
    public async Task ListsTheSubscriptionsAndTheChosenOnesCompanies()
    {
        var exporter = services.GetRequiredService<ExporterService>();
        await exporter.GetSubscriptionsAsync();
        // The keys come from subscriptions.json through the stub's getAppInstances endpoint, in
        // the file's order.
        Assert.Equal(["100001", "100002"], exporter.AppInstances.Select(a => a.Key));

        exporter.SelectSubscription(exporter.AppInstances[1]);
        Assert.Contains("Database=Rose", ExporterService.GetConnectionStringFromSelectedSubscription());
        var companies = await exporter.GetCompaniesAsync();
        // The one company marked deleted comes last, and its description carries the " [Inativa]"
        // suffix.
        Assert.Equal(["SOUSA", "LOJA2", "NOVA", "ANTIGA [Inativa]"], companies.Select(c => c.Description));
        Assert.Equal([false, false, false, true], companies.Select(c => c.IsDeleted));
    }

    [Fact(Timeout = 60000)]
    public async Task NotFoundRetriesOnceAgainstTheRawEndpoint()
    {
        // The stub maps nothing under "gone/", so every call there gets 404. The first run keeps
        // endpointPDRaw as configured, so it lists both subscriptions only if RoseService retries
        // a 404 against it. The second run points both endpoints at "gone/", so the retry fails
        // too and HttpRequestException escapes.
        var gone = Settings.GetRoseEndpoint() + "gone/";
        await Task.Run(() => TestApp.WithSettings("roseSettings", new() { ["endpointPD"] = gone }, ListsTheSubscriptions));
        await Task.Run(() => TestApp.WithSettings("roseSettings", new() { ["endpointPD"] = gone, ["endpointPDRaw"] = gone }, FailsToListTheSubscriptions));
    }

    /// <summary>
    /// Each body is a static method, so DoCallBack runs it in the new app domain without a captured
    /// object to marshal. There, statics and App.config are fresh, and TestApp.Services builds the
    /// services anew.
    /// </summary>
    private static void ListsTheSubscriptions() =>
        Assert.Equal(2, TestApp.Services().GetRequiredService<RoseService>().GetApplicationsInstancesAsync().GetAwaiter().GetResult().Count);

    private static void FailsToListTheSubscriptions() =>
        Assert.Throws<HttpRequestException>(() => TestApp.Services().GetRequiredService<RoseService>().GetApplicationsInstancesAsync().GetAwaiter().GetResult());

    [Fact]
    public void LoginWindowStaysLockedUntilTheCompaniesHaveLoaded()
    {
        TestApp.OnUiThread(async () =>
        {
            var login = services.GetRequiredService<LoginSubscription>();
            var subscriptions = TestApp.Control<ComboBox>(login, "SubscriptionSelector");
            var companies = TestApp.Control<CheckedListBox>(login, "Companies_CheckedList");
            var companiesWhenUnlocked = new List<int>();
            // Records the company count each time the subscription box turns enabled. A single
            // entry of 4 shows the box unlocks once, and only after the list has filled.
            subscriptions.EnabledChanged += (sender, e) =>
            {
                if (subscriptions.Enabled) companiesWhenUnlocked.Add(companies.Items.Count);
            };
            login.Show();
            await TestApp.Until(() => companies.Items.Count == 4 && companiesWhenUnlocked.Any());
            Assert.Equal([4], companiesWhenUnlocked);
        });
    }

    [Fact]
    public void LoginWindowKeepsOneCompanyForSaftAndOpensItsExportWindow()
    {
        TestApp.OnUiThread(async () =>
        {
            var login = await TestApp.ShowLogin(services);
            var companies = TestApp.Control<CheckedListBox>(login, "Companies_CheckedList");
            var exporterSelector = TestApp.Control<ComboBox>(login, "ExporterSelector");
            Assert.Equal("Autenticação efetuada com sucesso", TestApp.Control<Label>(login, "Auth_Lbl").Text);
            // After sign-in the three active companies start checked and the deleted one does not,
            // with select-all off.
            Assert.Equal(["SOUSA", "LOJA2", "NOVA"], companies.CheckedItems.Cast<Company>().Select(c => c.NaturalKey));
            Assert.False(TestApp.Control<CheckBox>(login, "SelectAllCompanies_CheckBox").Checked);

            // Index 1 is the SAF-T exporter, which keeps one company: choosing it leaves only the
            // first checked, and checking another unchecks the rest.
            exporterSelector.SelectedIndex = 1;
            Assert.Equal(["SOUSA"], companies.CheckedItems.Cast<Company>().Select(c => c.NaturalKey));
            companies.SetItemChecked(1, true);
            Assert.Equal(["LOJA2"], companies.CheckedItems.Cast<Company>().Select(c => c.NaturalKey));

            // Select hides the login window and opens the SAF-T window, whose years load
            // asynchronously. The selection saved in SelectedInfo holds only the one checked
            // company.
            TestApp.Control<Button>(login, "Select_Btn").PerformClick();
            Assert.False(login.Visible);
            var years = TestApp.Control<CheckedListBox>(Application.OpenForms.OfType<SaftExporter>().Single(), "YearsToExport_CheckedList");
            await TestApp.Until(() => years.Items.Count > 0);
            Assert.Equal(["LOJA2"], ExporterService.SelectedInfo.SelectedCompanies.Select(c => c.NaturalKey));
        });
    }
}
