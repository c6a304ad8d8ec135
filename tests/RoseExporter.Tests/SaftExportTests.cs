/*
 * Runs SAF-T exports through ExporterService and RoseService against the stub accounting service.
 * Each test selects a company of the first subscription and a new temporary folder, through
 * TestApp.Select or through the windows. The year 2019, which the company lacks, is the failing
 * year: the stub has no calendar for it, so its export fails while the other years go on. Exports
 * run on the shared UI thread, with message boxes closed and their texts kept.
 */
using Microsoft.Extensions.DependencyInjection;
using RoseExporter;
using RoseExporter.Resources;
using RoseExporter.Services;
using System.IO.Compression;
using System.Text;

public class SaftExportTests
{
    private readonly ServiceProvider services = TestApp.Services();
    private readonly ExporterService exporter;

    /// <summary>
    /// xUnit makes a new instance per test, so each test resolves its exporter from a provider
    /// built after TestApp.Services reset the static selection and counts.
    /// </summary>
    public SaftExportTests()
    {
        exporter = services.GetRequiredService<ExporterService>();
    }

    // The accounting service has no calendar for a year that the company lacks.
    private static FinancialYear YearWithoutCalendar => new() { Year = 2019, Id = Guid.NewGuid() };

    [Fact]
    public async Task ExportsEachYearsFileInTheEncodingOfItsPrologAndGoesOnAfterAFailingYear()
    {
        var folder = await TestApp.Select(exporter, "SOUSA");
        // 2019 goes first, so the two real years run after its failure, which shows the export
        // goes on.
        exporter.SelectedYears([YearWithoutCalendar, .. await exporter.GetFinancialYearsAsync()]);
        exporter.SetToZip(false);
        var messages = new List<string>();

        TestApp.OnUiThread(async () =>
        {
            // The list is made inside the body so that its timer runs on the UI thread, where the
            // message boxes open. OnUiThread blocks until the body ends, so messages then holds
            // every text read before the forms were closed.
            messages = TestApp.AnswerMessageBoxes();
            await exporter.ExportSAFTAsync(new ProgressBar());
        });

        Assert.Empty(messages);
        // Only 2019 fails, so it is counted once. 2023 and 2024 still produce files in the folder
        // named by subscription key and company, 100001_SOUSA.
        Assert.Equal(1, ExporterService.NumberOfSAFTNotCreated);
        var companyFolder = Path.Combine(folder, "100001_SOUSA");
        foreach (var year in new[] { 2023, 2024 })
        {
            var bytes = File.ReadAllBytes(Path.Combine(companyFolder, $"SAFT_SOUSA_{year}.XML"));
            var text = Encoding.GetEncoding(1252).GetString(bytes);
            // Decoding as Windows-1252 checks the bytes. A UTF-8 file would read "Exportação" back
            // as "ExportaÃ§Ã£o", and a byte-order mark would put "ï»¿" before the prolog.
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"Windows-1252\"?>", text);
            Assert.Contains("<CompanyID>SOUSA</CompanyID>", text);
            Assert.Contains($"<FiscalYear>{year}</FiscalYear>", text);
            Assert.Contains($"<StartDate>{year}-01-01</StartDate>", text);
            Assert.Contains($"<EndDate>{year}-12-31</EndDate>", text);
            Assert.Contains("Exportação", text);
            Assert.Equal(text.Length, bytes.Length);
        }
        // The log lists each year the export handled, with the creation error recorded under 2019.
        var log = File.ReadAllText(Directory.GetFiles(companyFolder, "100001_SOUSA_*.log").Single());
        Assert.Contains("SAF-T Accounting: 2019", log);
        Assert.Contains("Error: An error occurred when making the request to create the legal declaration.", log);
    }

    [Fact]
    public async Task ZipsEachYearsFile()
    {
        var folder = await TestApp.Select(exporter, "LOJA2");
        exporter.SelectedYears(await exporter.GetFinancialYearsAsync());
        exporter.SetToZip(true);

        // The body returns the export task itself, so OnUiThread waits for the export to finish.
        TestApp.OnUiThread(() => exporter.ExportSAFTAsync(new ProgressBar()));

        var companyFolder = Path.Combine(folder, "100001_LOJA2");
        // With zipping on, a year's XML leaves no loose file. The zip of the same base name holds
        // one entry under the XML's name, read back in Windows-1252.
        Assert.False(File.Exists(Path.Combine(companyFolder, "SAFT_LOJA2_2024.XML")));
        using var zip = ZipFile.OpenRead(Path.Combine(companyFolder, "SAFT_LOJA2_2024.zip"));
        var entry = zip.Entries.Single();
        Assert.Equal("SAFT_LOJA2_2024.XML", entry.FullName);
        using var reader = new StreamReader(entry.Open(), Encoding.GetEncoding(1252));
        Assert.Contains("<FiscalYear>2024</FiscalYear>", reader.ReadToEnd());
    }

    [Fact]
    public void SaftWindowListsTheCompanysYearsAndReportsTheYearsNotCreated()
    {
        TestApp.OnUiThread(async () =>
        {
            var login = await TestApp.ShowLogin(services);
            TestApp.Control<ComboBox>(login, "ExporterSelector").SelectedIndex = 1;
            var folder = TestApp.ChooseNewFolder();
            TestApp.Control<Button>(login, "Select_Btn").PerformClick();
            var window = Application.OpenForms.OfType<SaftExporter>().Single();
            var years = TestApp.Control<CheckedListBox>(window, "YearsToExport_CheckedList");
            await TestApp.Until(() => years.Items.Count > 0);
            // With the SAF-T exporter only the first company, SOUSA, stays checked, and both of
            // its years start checked.
            Assert.Equal([2023, 2024], years.CheckedItems.Cast<FinancialYear>().Select(y => y.Year));

            TestApp.Control<CheckBox>(window, "SelectAllYears_CheckBox").Checked = false;
            // The added 2019 item is a year whose file can't be made, so the summary has to report
            // one file not created.
            years.Items.Add(YearWithoutCalendar);
            years.SetItemChecked(2, true);
            var messages = TestApp.AnswerMessageBoxes();
            var export = TestApp.Control<Button>(window, "Export_Btn");
            export.PerformClick();
            // Export_Btn turns enabled again when the run ends, so waiting for both a message and
            // the button ensures the summary box has been read.
            await TestApp.Until(() => messages.Any() && export.Enabled);
            Assert.Contains("  • 1 ficheiros SAF-T não foram criados.", Assert.Single(messages));

            // Back returns to the login window, which Select had hidden.
            TestApp.Control<Button>(window, "Back_Btn").PerformClick();
            Assert.True(login.Visible);
        });
    }

    [Fact]
    public async Task PollingEndsAtOnceOnAServerErrorAndAfterFiveOtherErrors()
    {
        var rose = services.GetRequiredService<RoseService>();
        await TestApp.Select(exporter, "SOUSA");
        var route = ExporterService.SelectedInfo.SelectedInstance.Resources["Route"];
        // The counter is static and keeps its value across calls, so it is zeroed to count from a
        // known start.
        RoseService.NumberOfGetsWithHttpRequestError = 0;

        for (var i = 0; i < 5; i++)
        {
            // The stub knows no random id and answers 404. Each such answer counts as an HTTP
            // error and gives false, until the sixth call throws.
            Assert.False(await rose.CheckIfSAFTWasGeneratedAsync(route, Guid.NewGuid()));
        }
        // ThrowsAsync checks the exact type, so the call must throw a plain Exception, not a
        // subclass such as HttpRequestException.
        await Assert.ThrowsAsync<Exception>(() => rose.CheckIfSAFTWasGeneratedAsync(route, Guid.NewGuid()));

        RoseService.NumberOfGetsWithHttpRequestError = 0;
        await DatabaseQueryService.ExecuteSQLFileInDatabaseAsync(ExporterService.GetConnectionStringFromSelectedSubscription(), "SAFTAccountingThirdPartyScripts.sql");
        var notGenerated = await rose.CreateLegalDeclarationAsync(route, 2024, "SOUSA");
        // This declaration exists, but its generation was never started, so the stub answers its
        // status with 500. That ends polling at once with an Exception and, as the next assertion
        // checks, does not count toward the five errors.
        await Assert.ThrowsAsync<Exception>(() => rose.CheckIfSAFTWasGeneratedAsync(route, notGenerated));
        Assert.Equal(0, RoseService.NumberOfGetsWithHttpRequestError);
    }
}
