/*
 * Tests the export flow end to end. The first test picks three companies through a helper, selects
 * every xlsx file setting, turns on zipping and builds the workbooks on the UI thread. It then
 * opens the results with ClosedXML to check headers, values, dates, a red-filled empty cell, the
 * static ExporterService counters, the log and the zip entries. The second test drives the login
 * and export windows through their named controls, answers message boxes, and checks going back to
 * login and disposal on close.
 */
using ClosedXML.Excel;
using Microsoft.Extensions.DependencyInjection;
using RoseExporter;
using RoseExporter.Resources;
using RoseExporter.Services;
using System.IO.Compression;

public class WorkbookExportTests
{
    /// <summary>
    /// Field initializers run before the constructor, so this provider already exists when exporter
    /// is resolved from it.
    /// </summary>
    private readonly ServiceProvider services = TestApp.Services();
    private readonly ExporterService exporter;

    public WorkbookExportTests()
    {
        exporter = services.GetRequiredService<ExporterService>();
    }

    [Fact]
    public async Task ExportsAWorkbookPerCompanyAndFileAndZipsEachCompanyFolder()
    {
        var folder = await TestApp.Select(exporter, "SOUSA", "LOJA2", "NOVA");
        // File selection and zipping are set before the build that reads them.
        exporter.SelectedFiles(SpreadsheetService.XlsxFilesSettings.Files);
        exporter.SetToZip(true);

        TestApp.OnUiThread(() => SpreadsheetService.BuildXlsxFiles(new ProgressBar()));

        using (var costCenters = new XLWorkbook(Path.Combine(folder, "100001_SOUSA", "100001_SOUSA_CentrosCusto.xlsx")))
        {
            var sheet = costCenters.Worksheet(1);
            Assert.Equal("Código*", sheet.Cell("A1").GetString());
            // Numbers come back as strings, so 15000.5 is compared as "15000.5".
            Assert.Equal(["CC01", "Administração", "15000.5"], new[] { "A2", "B2", "C2" }.Select(c => sheet.Cell(c).GetString()));
            // The expected date is formatted with the current culture, the same way the cell is
            // read.
            Assert.Equal(new DateTime(2023, 3, 15).ToShortDateString(), sheet.Cell("D3").GetString());
            Assert.Equal("CC03", sheet.Cell("A4").GetString());
            // B4 is empty and coral while B3 is not, so only the cell with the missing value is
            // marked.
            Assert.True(sheet.Cell("B4").IsEmpty());
            Assert.Equal(XLColor.LightCoral, sheet.Cell("B4").Style.Fill.BackgroundColor);
            Assert.NotEqual(XLColor.LightCoral, sheet.Cell("B3").Style.Fill.BackgroundColor);
        }
        using (var currencies = new XLWorkbook(Path.Combine(folder, "100001_NOVA", "100001_NOVA_Moedas.xlsx")))
        {
            var sheet = currencies.Worksheet(1);
            Assert.Equal(["EUR", "Euro", "2"], new[] { "A2", "B2", "C2" }.Select(c => sheet.Cell(c).GetString()));
            Assert.Equal("JPY", sheet.Cell("A3").GetString());
        }
        Assert.True(File.Exists(Path.Combine(folder, "100001_LOJA2", "100001_LOJA2_CentrosCusto.xlsx")));
        Assert.False(File.Exists(Path.Combine(folder, "100001_NOVA", "100001_NOVA_CentrosCusto.xlsx")));
        // The counters are static, so they are read from the type after the build.
        Assert.Equal(1, ExporterService.NumberOfXLSXFillingRequiredFailed);
        Assert.Equal(1, ExporterService.NumberOfXLSXFilesWithoutData);
        Assert.Equal(0, ExporterService.NumberOfXLSXFilesCreatingErrors + ExporterService.NumberOfXLSXFillingErrors);
        // Single() fails unless the company folder holds exactly one log file.
        Assert.Contains("The cell B4 has been filled in red", File.ReadAllText(Directory.GetFiles(Path.Combine(folder, "100001_SOUSA"), "*.log").Single()));

        using var zip = ZipFile.OpenRead(Path.Combine(folder, "100001_SOUSA.zip"));
        Assert.Contains("100001_SOUSA_CentrosCusto.xlsx", zip.Entries.Select(e => e.FullName));
        Assert.Contains("100001_SOUSA_Moedas.xlsx", zip.Entries.Select(e => e.FullName));
    }

    [Fact]
    public void ExportWindowListsTheFilesExportsThemAndGoesBack()
    {
        TestApp.OnUiThread(async () =>
        {
            var login = await TestApp.ShowLogin(services);
            var companies = TestApp.Control<CheckedListBox>(login, "Companies_CheckedList");
            // Unchecks the first two companies and leaves the rest checked, and NOVA output is
            // expected later.
            companies.SetItemChecked(0, false);
            companies.SetItemChecked(1, false);
            var folder = TestApp.ChooseNewFolder();
            var next = TestApp.Control<Button>(login, "Select_Btn");
            next.PerformClick();
            var window = Application.OpenForms.OfType<global::RoseExporter.RoseExporter>().Single();
            var files = TestApp.Control<CheckedListBox>(window, "FilesToExport_CheckedList");
            Assert.Equal(["Centros de Custo", "Moedas"], files.CheckedItems.Cast<XlsxFileSettings>().Select(f => f.Description));

            var messages = TestApp.AnswerMessageBoxes();
            var export = TestApp.Control<Button>(window, "Export_Btn");
            export.PerformClick();
            // Export is treated as finished once one message has been answered and the button is
            // enabled again.
            await TestApp.Until(() => messages.Count == 1 && export.Enabled);
            Assert.Contains("  • 1 ficheiros não foram criados porque não existem dados para exportar.", messages[0]);
            Assert.True(File.Exists(Path.Combine(folder, "100001_NOVA", "100001_NOVA_Moedas.xlsx")));

            // Back disposes the export window and shows the login again. Closing a second export
            // window afterwards also disposes the login.
            TestApp.Control<Button>(window, "Back_Btn").PerformClick();
            Assert.True(window.IsDisposed);
            Assert.True(login.Visible);
            next.PerformClick();
            Application.OpenForms.OfType<global::RoseExporter.RoseExporter>().Single().Close();
            Assert.True(login.IsDisposed);
        });
    }
}
