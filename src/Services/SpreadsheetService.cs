/*
 * Builds one Excel file per selected company and selected export file, filling embedded template
 * workbooks with stored-procedure results. The field-to-column mappings, start rows and template
 * names come from a JSON settings file, also embedded in the assembly, which is read once and
 * cached. BuildXlsxFiles validates the selection held in ExporterService, builds every selected
 * file for each company in turn, and can then zip each company's folder. Failures for single files
 * or cells are logged and counted on ExporterService, and the run carries on with the remaining
 * work.
 */
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using ClosedXML.Excel;
using Newtonsoft.Json;
using RoseExporter.Resources;

namespace RoseExporter.Services
{
    public static class SpreadsheetService
    {
        /// <summary>
        /// Embedded resource names are this prefix followed by the file name; for the settings this
        /// gives RoseExporter.DefaultXLSX.xlsxFilesSettings.json.
        /// </summary>
        private const string XLSXFilesLocation = "RoseExporter.DefaultXLSX.";
        private const string SettingsFileName = "xlsxFilesSettings.json";
        private const string ZipFileFormat = "{0}.zip";
        private const string PTCulture = "pt-PT";
        private static XlsxFilesSettings? xlsxFilesSettings;

        /// <summary>
        /// Loads the settings on first use and caches them. While the load yields null, nothing is
        /// cached and each access tries again.
        /// </summary>
        public static XlsxFilesSettings XlsxFilesSettings
        {
            get
            {
                if (xlsxFilesSettings == null)
                {
                    xlsxFilesSettings = ReadXlsxFilesSettingsFile();
                }

                return xlsxFilesSettings;
            }
        }

        /// <summary>
        /// A missing resource leaves the text empty, which Json.NET deserializes to null rather
        /// than failing. Any exception is replaced by one with a fixed message, and the original
        /// details are lost.
        /// </summary>
        public static XlsxFilesSettings? ReadXlsxFilesSettingsFile()
        {
            var assembly = Assembly.GetExecutingAssembly();
            var contents = string.Empty;

            string resourceName = XLSXFilesLocation + SettingsFileName;
            try
            {
                using (Stream? stream = assembly.GetManifestResourceStream(resourceName))
                {
                    if (stream != null)
                    {
                        using (var reader = new StreamReader(stream))
                        {
                            contents = reader.ReadToEnd();
                        }
                    }
                }


                return JsonConvert.DeserializeObject<XlsxFilesSettings>(contents);
            }
            catch (Exception)
            {
                throw new Exception($"Error reading the file with the settings for the XLSX files");
            }
        }

        /// <summary>
        /// Runs the whole export for the current selection. Companies and files are processed one
        /// after another, each file awaited before the next starts, and the progress bar advances
        /// once per file. If no output folder has been chosen yet, SelectFolderToSave is called
        /// before any work begins.
        /// </summary>
        public static async Task BuildXlsxFiles(ProgressBar progress)
        {
            var subscriptionInfo = ExporterService.SelectedInfo;
            if (subscriptionInfo == null || subscriptionInfo.SelectedCompanies == null || !subscriptionInfo.SelectedCompanies.Any())
            {
                throw new Exception("Need to select at least 1 company");
            }
            if (subscriptionInfo.SelectedFiles == null || !subscriptionInfo.SelectedFiles.Any())
            {
                throw new Exception("Need to select at least 1 file");
            }

            if (string.IsNullOrWhiteSpace(ExporterService.FolderToSaveDocuments))
            {
                ExporterService.SelectFolderToSave();
            }

            progress.Show();
            if (subscriptionInfo.SelectedCompanies.Any() && XlsxFilesSettings != null && XlsxFilesSettings.Files.Any())
            {

                // Uses integer division over companies times files; the divisor cannot be zero
                // because both lists were checked as non-empty. For example, 2 companies and 3
                // files give 100 / 6 = 16 per file, so the six steps add 96.
                var progressValue = 100 / (subscriptionInfo.SelectedCompanies.Count * subscriptionInfo.SelectedFiles.Count);
                var connectionString = ExporterService.GetConnectionStringFromSelectedSubscription();
                foreach (var company in subscriptionInfo.SelectedCompanies.Select(s => s.NaturalKey))
                {
                    LoggerService.SetCompanyLogFileName(subscriptionInfo.SelectedInstance.Key, company);
                    foreach (var fileSetting in subscriptionInfo.SelectedFiles)
                    {
                        await BuildXlsxFileForCompany(connectionString,
                                                      subscriptionInfo.SelectedInstance.Key,
                                                      company,
                                                      fileSetting);
                        progress.Value += progressValue;
                    }
                    LoggerService.SetDefaultLogInfo("AppInstance: " + subscriptionInfo.SelectedInstance.Key + " | Company: " + company);
                    try
                    {
                        if (subscriptionInfo.ToZip)
                        {
                            // The zip path is the company folder path plus .zip, beside the
                            // folder. Any existing zip is deleted first, because
                            // CreateFromDirectory fails when the target file already exists.
                            var subFolderName = string.Format(ExporterService.FolderFormat, subscriptionInfo.SelectedInstance.Key, company);
                            var folderPath = Path.Combine(ExporterService.FolderToSaveDocuments, subFolderName);
                            var filePath = string.Format(ZipFileFormat, folderPath);
                            if (File.Exists(filePath))
                                File.Delete(filePath);
                            ZipFile.CreateFromDirectory(folderPath, filePath);
                        }
                    }
                    catch (Exception exc)
                    {
                        LoggerService.LogError("Error creating the zip file with error: \n\t" + exc.Message);
                        ExporterService.ZipError = true;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one workbook for one company by running the file's stored procedure. When rows
        /// come back, it fills the embedded template from StartRow down, one worksheet row per
        /// result row, and saves it as {appInstance}_{company}_{OutputFileName}.xlsx in the company
        /// folder. No rows means no file: only a counter and a log line. A failure outside a single
        /// cell is logged, counted in NumberOfXLSXFilesCreatingErrors, and stops the file from
        /// being saved.
        /// </summary>
        internal static async Task BuildXlsxFileForCompany(
            string connectionString,
            string appInstance,
            string company,
            XlsxFileSettings fileSetting)
        {
            var subFolderName = string.Format(ExporterService.FolderFormat, appInstance, company);
            var fileName = $"{appInstance}_{company}_{fileSetting.OutputFileName}.xlsx";
            var folderPath = Path.Combine(ExporterService.FolderToSaveDocuments, subFolderName);
            var filePath = Path.Combine(folderPath, fileName);
            // Stays true until this file's first required-field warning, so
            // NumberOfXLSXFillingRequiredFailed counts files rather than cells. The flag is also
            // passed to the logger with each message.
            var isFirstLog = true;
            // Applies the same once-per-file rule to cell mapping errors, which are counted in
            // NumberOfXLSXFillingErrors.
            var fileMarkedAsXLSXFillingError = false;
            LoggerService.SetDefaultLogInfo("File: " + fileName);

            try
            {

                var data = await DatabaseQueryService.ExecStoredProcedureAsync(
                    connectionString,
                    fileSetting.RoseSPName,
                    company,
                    fileSetting.NeedCompany,
                    fileSetting.SQLQueryFile);
                if (data != null && data.Count > 0)
                {
                    using (var stream = GetXLSXFileStream(fileSetting.FileName))
                    {
                        using (var workbook = new XLWorkbook(stream))
                        {
                            // Every sheet is hidden and then only the first is shown again, so the
                            // saved file shows just the filled sheet. ClosedXML numbers worksheets
                            // from 1.
                            foreach (var worksheet in workbook.Worksheets)
                            {
                                worksheet.Visibility = XLWorksheetVisibility.Hidden;
                            }
                            var worksheetToFill = workbook.Worksheet(1);
                            worksheetToFill.Visibility = XLWorksheetVisibility.Visible;

                            var currentRow = fileSetting.StartRow;
                            foreach (var row in data)
                            {
                                foreach (var mapping in fileSetting.Mappings)
                                {
                                    try
                                    {
                                        // The type tests are separate ifs, so only the one
                                        // matching the value's runtime type writes anything. A
                                        // value of any other type, such as null or bool, leaves
                                        // the template cell unchanged.
                                        if (row[mapping.Field] is decimal)
                                        {
                                            var value = (decimal)row[mapping.Field];
                                            // Fractional numbers are written as strings with a dot
                                            // separator. For example, 1234.5m becomes "1234.5"
                                            // regardless of the pt-PT culture.
                                            worksheetToFill.Cell(currentRow, mapping.ColumnNumber).Value = value.ToString(CultureInfo.InvariantCulture);
                                        }

                                        if (row[mapping.Field] is double)
                                        {
                                            var value = (double)row[mapping.Field];
                                            worksheetToFill.Cell(currentRow, mapping.ColumnNumber).Value = value.ToString(CultureInfo.InvariantCulture);
                                        }

                                        if (row[mapping.Field] is float)
                                        {
                                            var value = (float)row[mapping.Field];
                                            worksheetToFill.Cell(currentRow, mapping.ColumnNumber).Value = value.ToString(CultureInfo.InvariantCulture);
                                        }

                                        if (row[mapping.Field] is string)
                                        {
                                            var value = row[mapping.Field] as string;
                                            worksheetToFill.Cell(currentRow, mapping.ColumnNumber).Value = value;
                                        }

                                        if (row[mapping.Field] is DateTime)
                                        {
                                            var value = (DateTime)row[mapping.Field];
                                            // ToShortDateString follows the current culture's
                                            // short date pattern.
                                            worksheetToFill.Cell(currentRow, mapping.ColumnNumber).Value = value.ToShortDateString();
                                        }

                                        // int and long values are assigned as they are, without
                                        // conversion to a string.
                                        if (row[mapping.Field] is int)
                                        {
                                            var value = (int)row[mapping.Field];
                                            worksheetToFill.Cell(currentRow, mapping.ColumnNumber).Value = value;
                                        }

                                        if (row[mapping.Field] is long)
                                        {
                                            var value = (long)row[mapping.Field];
                                            worksheetToFill.Cell(currentRow, mapping.ColumnNumber).Value = value;
                                        }

                                        // A required cell is checked after the writes above. If it
                                        // is still empty, for example because the value was null
                                        // or an empty string, it is filled LightCoral and logged.
                                        if (mapping.Required)
                                        {
                                            if (string.IsNullOrWhiteSpace(worksheetToFill.Cell(currentRow, mapping.ColumnNumber).Value.ToString()))
                                            {
                                                worksheetToFill.Cell(currentRow, mapping.ColumnNumber).Style.Fill.BackgroundColor = XLColor.LightCoral;

                                                if (isFirstLog)
                                                {
                                                    ExporterService.NumberOfXLSXFillingRequiredFailed++;
                                                }

                                                // Trim('*') strips asterisks from both ends of the
                                                // field name. The cell reference joins the column
                                                // letter and the row, so column C at row 12 gives
                                                // C12.
                                                LoggerService.LogWarning($"The field '{mapping.Field.Trim('*')}' The cell {mapping.Column}{currentRow} has been filled in red.", folderPath, isFirstLog);
                                                isFirstLog = false;
                                            }
                                        }
                                    }
                                    catch (Exception exc)
                                    {
                                        // An exception while reading or writing one cell skips
                                        // only that mapping; the rest of the row and the file
                                        // still get filled and saved.
                                        LoggerService.LogError($"Error mapping the field {mapping.Field} to the column {mapping.ColumnNumber} with error: \n\t{exc.Message}", folderPath);
                                        if (!fileMarkedAsXLSXFillingError)
                                        {
                                            ExporterService.NumberOfXLSXFillingErrors++;
                                            fileMarkedAsXLSXFillingError = true;
                                        }
                                    }
                                }
                                currentRow++;
                            }

                            workbook.SaveAs(filePath);
                        }
                    }
                }
                else
                {
                    ExporterService.NumberOfXLSXFilesWithoutData++;
                    LoggerService.LogInfo("The file was not created because there are no data to export.", folderPath, isFirstLog);
                }
            }
            catch (Exception exc)
            {
                LoggerService.LogError("Error creating the file " + fileName + " with error: \n\t" + exc.Message, folderPath);
                ExporterService.NumberOfXLSXFilesCreatingErrors++;
            }
        }

        /// <summary>
        /// Returns the embedded template stream, which the caller owns and disposes. A missing
        /// resource throws inside the try. Like any other failure here, it is logged and replaced
        /// by an exception naming only the file.
        /// </summary>
        internal static Stream GetXLSXFileStream(string fileName)
        {
            var assembly = Assembly.GetExecutingAssembly();

            string resourceName = XLSXFilesLocation + fileName;
            try
            {
                Stream? theStream = assembly.GetManifestResourceStream(resourceName);

                if (theStream == null)
                {
                    throw new Exception("The file " + fileName + " was not found in the resources");
                }

                return theStream;
            }
            catch (Exception exc)
            {
                LoggerService.LogError($"Error reading the file {fileName} from {resourceName} with error: {exc.Message}");
                throw new Exception("Error reading the file " + fileName);
            }

        }
    }
}
