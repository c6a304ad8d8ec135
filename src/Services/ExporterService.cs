/*
 * Holds the user's export choices and runs the SAF-T export for one selected company. The UI
 * stores its choices through the Select and Set methods into the static SelectedInfo, which the
 * connection string lookup, company and year loading, and ExportSAFTAsync then read. A
 * subscription must therefore be selected before companies are loaded, and a company before
 * financial years. Error counters and the output folder are static, so they are shared by every
 * instance; the counters only accumulate until ResetXLSXErrors or ResetSAFTErrors clears them, and
 * the chosen folder is mirrored into a stored button's text.
 */
using Primavera.Juice.Apps.Client.Rest.Models;
using RoseExporter.Auth;
using RoseExporter.Resources;

namespace RoseExporter.Services
{
    public class ExporterService
    {
        /// <summary>
        /// Names the per-company output folder from the instance key and the company natural key,
        /// e.g. instance "A1" and company "C2" give "A1_C2".
        /// </summary>
        public const string FolderFormat = "{0}_{1}";

        public List<AppInstance> AppInstances { get; private set; } = new List<AppInstance>();
        public List<Company> Companies { get; private set; } = new List<Company>();
        public List<FinancialYear> FinancialYears { get; private set; } = new List<FinancialYear>();
        /// <summary>
        /// Static, so every ExporterService instance and every static member here reads and writes
        /// the same selection.
        /// </summary>
        public static SelectedInfo SelectedInfo { get; private set; } = new SelectedInfo();
        /// <summary>
        /// These counters are never cleared between runs except through the reset methods; in this
        /// file only NumberOfSAFTNotCreated is incremented.
        /// </summary>
        public static int NumberOfXLSXFilesWithoutData { get; set; } = 0;
        public static int NumberOfXLSXFillingRequiredFailed { get; set; } = 0;
        public static int NumberOfXLSXFillingErrors { get; set; } = 0;
        public static int NumberOfXLSXFilesCreatingErrors { get; set; } = 0;
        public static bool ZipError { get; set; } = false;
        public static int NumberOfSAFTNotCreated { get; set; } = 0;

        public static string FolderToSaveDocuments { get; private set; }
        /// <summary>
        /// Null until SetSelectedFolder is called, in which case SelectFolderToSave stores the
        /// folder but skips updating any button.
        /// </summary>
        private static Button FolderButton { get; set; }

        private readonly AuthProvider _authProvider;
        private readonly RoseService _roseService;

        /// <summary>
        /// Script run once against the subscription database before any year is processed in
        /// ExportSAFTAsync.
        /// </summary>
        private const string SAFTFileSQLQueryFileName = "SAFTAccountingThirdPartyScripts.sql";

        public ExporterService(AuthProvider authProvider, RoseService roseService)
        {
            _authProvider = authProvider;
            _roseService = roseService;
        }

        /// <summary>
        /// Reset XLSX errors so that if another export of these files is done, the errors are reset
        /// </summary>
        public static void ResetXLSXErrors()
        {
            NumberOfXLSXFilesWithoutData = 0;
            NumberOfXLSXFillingRequiredFailed = 0;
            NumberOfXLSXFillingErrors = 0;
            NumberOfXLSXFilesCreatingErrors = 0;
            ZipError = false;
        }

        /// <summary>
        /// Reset SAF-T errors so that if another export of these is done, the errors are reseted
        /// </summary>
        public static void ResetSAFTErrors()
        {
            NumberOfSAFTNotCreated = 0;
            ZipError = false;
        }

        /// <summary>
        /// Stores in <see cref="SelectedInfo"/> the selected companies
        /// </summary>
        /// <param name="companies"></param>
        public void SelectedCompanies(List<Company> companies)
        {
            SelectedInfo.SelectedCompanies = companies;
        }

        /// <summary>
        /// Stores in <see cref="SelectedInfo"/> the selected XLSX files
        /// </summary>
        /// <param name="files"></param>
        public void SelectedFiles(List<XlsxFileSettings> files)
        {
            SelectedInfo.SelectedFiles = files;
        }

        /// <summary>
        /// Stores in <see cref="SelectedInfo"/> the selected financial years
        /// </summary>
        /// <param name="years"></param>
        public void SelectedYears(List<FinancialYear> years)
        {
            SelectedInfo.SelectedFinancialYears = years;
        }

        /// <summary>
        /// Stores if to zip or not the exported file(s)
        /// </summary>
        /// <param name="toZip">True, should zip, False, should not zip</param>
        public void SetToZip(bool toZip)
        {
            SelectedInfo.ToZip = toZip;
        }

        /// <summary>
        /// Stores in <see cref="SelectedInfo"/> the selected subscription
        /// </summary>
        /// <param name="instance"></param>
        public void SelectSubscription(AppInstance instance)
        {
            SelectedInfo.SelectedInstance = instance;
        }

        /// <summary>
        /// Stores the folder button to later on update the selected folder button with the
        /// contents of <see cref="FolderToSaveDocuments"/>
        /// </summary>
        /// <param name="folderButton"></param>
        public static void SetSelectedFolder(Button folderButton)
        {
            FolderButton = folderButton;

            // If a folder was chosen before the button was registered, the button shows it
            // straight away.
            if (!string.IsNullOrWhiteSpace(FolderToSaveDocuments))
            {
                FolderButton.Text = FolderToSaveDocuments;
                FolderButton.AutoEllipsis = true;
            }
        }

        /// <summary>
        /// Selects folder to save the exported file
        /// </summary>
        internal static void SelectFolderToSave()
        {
            using var folderBrowser = new FolderBrowserDialog
            {
                Description = "Selecione a pasta onde deseja guardar o(s) arquivo(s).",
                ShowNewFolderButton = true
            };

            // Cancelling keeps any earlier folder; it only throws when no folder has ever been
            // chosen, which aborts the caller.
            if (folderBrowser.ShowDialog() == DialogResult.OK)
            {
                FolderToSaveDocuments = folderBrowser.SelectedPath;
                if (FolderButton != null)
                {
                    FolderButton.Text = FolderToSaveDocuments;
                    FolderButton.AutoEllipsis = true;
                }
            }
            else if (string.IsNullOrWhiteSpace(FolderToSaveDocuments))
            {
                throw new Exception("Nenhuma pasta foi selecionada.");
            }
        }

        /// <summary>
        /// Gets the Database Connection from the selected subscription
        /// </summary>
        /// <returns>The database connection string</returns>
        public static string GetConnectionStringFromSelectedSubscription()
        {
            // Yields an empty string when nothing is selected or the instance has no resources,
            // and null when no resource has the connection string key; callers test with
            // IsNullOrWhiteSpace, which covers both.
            return SelectedInfo?.SelectedInstance != null && SelectedInfo.SelectedInstance.Resources.Any()
                ? SelectedInfo.SelectedInstance.Resources.Where(s => s.Key == Settings.ConnectionString).Select(s => s.Value).FirstOrDefault()
                : string.Empty;
        }

        /// <summary>
        /// Get the user subscriptions 
        /// </summary>
        public async Task GetSubscriptionsAsync()
        {
            try
            {
                AppInstances = await _roseService.GetApplicationsInstancesAsync("");

                // An empty list is thrown inside the try, so it is logged and replaced by the same
                // generic message as any other failure.
                if (AppInstances.Count == 0)
                {
                    throw new Exception("Não existem subscrições activas.");
                }
            }
            catch (Exception ex)
            {
                LoggerService.LogError(ex.Message);
                throw new Exception("Não foi possível obter as instâncias da aplicação, consulte os registos de erros para obter mais informações.");
            }
        }

        /// <summary>
        /// Get the companies of the subscription selected
        /// </summary>
        /// <returns>List of <see cref="Company"/></returns>
        public async Task<List<Company>> GetCompaniesAsync()
        {
            try
            {
                string connectionString = GetConnectionStringFromSelectedSubscription();
                // Without a connection string the previously loaded list, initially empty, is
                // returned unchanged.
                if (!string.IsNullOrWhiteSpace(connectionString))
                {
                    Companies = await DatabaseQueryService.GetSubscriptionCompaniesAsync(connectionString);
                }

                return Companies;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Get the financial years of the subscription selected
        /// </summary>
        /// <returns>List of <see cref="FinancialYear"/></returns>
        public async Task<List<FinancialYear>> GetFinancialYearsAsync()
        {
            try
            {
                string connectionString = GetConnectionStringFromSelectedSubscription();
                if (!string.IsNullOrWhiteSpace(connectionString))
                {
                    // Only the first selected company's Id is used; First throws when
                    // SelectedCompanies is empty, so SelectedCompanies must be called beforehand.
                    FinancialYears = await DatabaseQueryService.GetFinancialYearsAsync(connectionString, SelectedInfo.SelectedCompanies.Select(s => s.Id).First());
                }

                return FinancialYears;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task ExportSAFTAsync(ProgressBar progress)
        {
            // Since && binds before ||, this rejects a null SelectedInfo or a non-null company
            // list whose count is not exactly one; a null list is not rejected here.
            if (SelectedInfo == null || SelectedInfo.SelectedCompanies != null && SelectedInfo.SelectedCompanies.Count() != 1)
            {
                throw new Exception("Deve selecionar 1 empresa.");
            }

            if (SelectedInfo.SelectedFinancialYears == null || !SelectedInfo.SelectedFinancialYears.Any())
            {
                throw new Exception("Deve selecionar pelomenos 1 ano fiscal.");
            }

            if (string.IsNullOrWhiteSpace(FolderToSaveDocuments))
            {
                // Throws when the dialog is cancelled with no folder set, so the export stops
                // before the progress bar is shown.
                SelectFolderToSave();
            }

            progress.Show();
            // Each year takes three steps: declaration created, SAF-T generated, file saved.
            // Integer division truncates: with 2 years, 100 / 6 = 16 per step, so a full run adds
            // 96.
            int progressValue = 100 / (SelectedInfo.SelectedFinancialYears.Count * 3);

            // This route is passed to every RoseService call; without a "Route" resource nothing
            // is exported and no error is raised.
            string route = SelectedInfo.SelectedInstance.Resources.Where(k => k.Key == "Route").Select(v => v.Value).FirstOrDefault();

            if (!string.IsNullOrEmpty(route))
            {
                string companyKey = SelectedInfo.SelectedCompanies.Select(s => s.NaturalKey).First();
                // Set once per run, so all per-year errors logged with folderPath go into the same
                // company log file.
                LoggerService.SetCompanyLogFileName(SelectedInfo.SelectedInstance.Key, companyKey);
                string subscriptionKey = string.Format(FolderFormat, SelectedInfo.SelectedInstance.Key, companyKey);
                var folderPath = Path.Combine(FolderToSaveDocuments, subscriptionKey);

                // Runs outside the per-year try, so a failure here aborts the whole export instead
                // of being counted per year.
                await DatabaseQueryService.ExecuteSQLFileInDatabaseAsync(GetConnectionStringFromSelectedSubscription(), SAFTFileSQLQueryFileName);
                foreach (var year in SelectedInfo.SelectedFinancialYears)
                {
                    // Becomes the header text of each new log entry written while this year is
                    // processed.
                    LoggerService.SetDefaultLogInfo($"SAF-T Accounting: {year.Year}");
                    try
                    {
                        var legalDeclarationId = await _roseService.CreateLegalDeclarationAsync(route, year.Year, companyKey);
                        // An empty id skips the year without counting it in
                        // NumberOfSAFTNotCreated.
                        if (legalDeclarationId != Guid.Empty)
                        {
                            progress.Value += progressValue;

                            //Generate the SAFT at ERP
                            await _roseService.GenerateSaftAsync(route, legalDeclarationId);

                            // RoseService's static counter is zeroed before each year's polling
                            // loop.
                            RoseService.NumberOfGetsWithHttpRequestError = 0;
                            bool isSAFTGenerated = false;
                            // Polls every 10 seconds with no attempt limit; the loop ends only
                            // when the check returns true or throws into the catch below.
                            while (isSAFTGenerated == false)
                            {
                                await Task.Delay(10000);
                                isSAFTGenerated = await _roseService.CheckIfSAFTWasGeneratedAsync(route, legalDeclarationId);
                            }

                            progress.Value += progressValue;

                            //Save SAFT
                            await _roseService.GetAndSaveSAFTFileAsync(route, legalDeclarationId, folderPath, SelectedInfo.ToZip);

                            progress.Value += progressValue;
                        }
                    }
                    catch (Exception ex)
                    {
                        // One year's failure is logged in the company folder and counted, and the
                        // loop moves on to the next year.
                        LoggerService.LogError(ex.Message, folderPath);
                        NumberOfSAFTNotCreated++;
                    }
                }
            }
        }
    }
}
