/*
 * Talks to a REST API over bearer-authenticated HTTP, both to list application instances and to
 * produce a SAF-T accounting file. CreateLegalDeclarationAsync looks up the fiscal period bounds,
 * creates a legal declaration and returns its id. GenerateSaftAsync, CheckIfSAFTWasGeneratedAsync
 * and GetAndSaveSAFTFileAsync then take that id together with the same route. Every call builds
 * its own HttpClient through RoseClient, which fetches a token each time. Failures are logged, and
 * then either rethrown as they are or replaced by an exception with a fixed message; in the second
 * case the original text survives only in the log.
 */
using Newtonsoft.Json;
using Primavera.Juice.Apps.Client.Rest.Models;
using RoseExporter.Auth;
using RoseExporter.Resources;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;

namespace RoseExporter.Services
{
    public class RoseService
    {
        /// <summary>
        /// These URL templates are relative to the client's base address. {0} is the route and {1}
        /// is the legal declaration id, except in the calendar template, where {1} is the company
        /// key and {2} and {3} take the year and the period.
        /// </summary>
        private const string GetApplicationsInstancesUrl = "api/cmsSubscriptions/getAppInstances";
        private const string PostLegalDeclarationURL = "api/{0}/taxes/legalDeclarations";
        private const string PostGenerateSAFTURL = "api/{0}/taxes/legalDeclarations/{1}/generateSaftThirdParty";
        private const string GetCheckGenerateSAFTURL = "api/{0}/taxes/legalDeclarations/{1}";
        private const string GetSAFTFileURL = "api/{0}/taxes/legalDeclarations/{1}/exportSaft";
        private const string GetCalendarDateByCompanyURL = "api/{0}/financialCore/financialCalendars/getCalendarDateByCompanyKey/{1}/{2}/{3}";

        private const int MaxNumberOfGetsWithHttpRequestError = 5;
        /// <summary>
        /// Static, so failed status checks are counted across every instance and every call.
        /// CheckIfSAFTWasGeneratedAsync compares this count with the limit above.
        /// </summary>
        public static int NumberOfGetsWithHttpRequestError { get; set; } = 0;

        private readonly AuthProvider _authProvider = null!;

        public RoseService(
            AuthProvider authProvider)
        {
            _authProvider = authProvider;
        }

        /// <summary>
        /// Creates a new client on each call, and the caller owns and disposes it. An empty or
        /// whitespace baseUrl selects the default endpoint from Settings; any other value is used
        /// as given. The token is awaited on every call, so each client carries the token current
        /// at that moment.
        /// </summary>
        private async Task<HttpClient> RoseClient(string baseUrl = "")
        {
            var client = new HttpClient();
            if (string.IsNullOrWhiteSpace(baseUrl))
                client.BaseAddress = new Uri(Settings.GetRoseEndpoint(false));
            else
                client.BaseAddress = new Uri(baseUrl);
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", await _authProvider.GetAccessTokenAsync());
            return client;
        }

        /// <summary>
        /// A 404 from the default endpoint retries once against the alternate endpoint. A 404 from
        /// any address given by the caller, the alternate one included, is logged and thrown.
        /// </summary>
        public async Task<List<AppInstance>> GetApplicationsInstancesAsync(string baseAddress = "")
        {
            var appInstances = new List<AppInstance>();
            // Kept outside the try, since net48's HttpRequestException carries no status code.
            HttpResponseMessage response = null;
            try
            {
                using (var roseClient = await RoseClient(baseAddress))
                {
                    response = await roseClient.GetAsync(GetApplicationsInstancesUrl);
                    response.EnsureSuccessStatusCode();
                    string responseContent = await response.Content.ReadAsStringAsync();
                    appInstances = JsonConvert.DeserializeObject<List<AppInstance>>(responseContent);
                }
            }
            catch (HttpRequestException httpEx)
            {
                // The response stays null when the failure happens before any response arrives,
                // such as a connection error. With no status to inspect, the error is logged and
                // rethrown.
                if (response != null)
                {
                    if (response.StatusCode == HttpStatusCode.NotFound && string.IsNullOrWhiteSpace(baseAddress))
                    {
                        // The retry passes a non-empty base address, so RoseClient uses that
                        // alternate endpoint instead of the default one, and it is not retried.
                        return await GetApplicationsInstancesAsync(Settings.GetRoseEndpoint(true));
                    }
                }
                LoggerService.LogError(httpEx.Message);
                throw;
            }
            catch (Exception ex)
            {
                // Non-HTTP failures, such as malformed JSON, are logged and rethrown unchanged.
                LoggerService.LogError(ex.Message);
                throw;
            }
            return appInstances;
        }

        /// <summary>
        /// Asks the financial calendar for the company's period bounds in the given year. Period 0
        /// gives the start date and period 12 the end date, each read as a JSON string. The
        /// caller's client is reused, so its base address and token apply to both requests.
        /// </summary>
        public async Task<(string startDate, string endDate)> GetStartEndDateByYearAsync(HttpClient roseClient, string route, string companyKey, int year)
        {
            var startDate = $"{year}-01-01T00:00:00";
            var endDate = $"{year}-12-31T00:00:00";

            try
            {
                var retrieveStartDateByCompanyEndpoint = string.Format(GetCalendarDateByCompanyURL, route, companyKey, year, 0);
                var getStartDateByCompany = await roseClient.GetAsync(retrieveStartDateByCompanyEndpoint);
                getStartDateByCompany.EnsureSuccessStatusCode();
                var responseContent = await getStartDateByCompany.Content.ReadAsStringAsync();
                startDate = JsonConvert.DeserializeObject<string>(responseContent);

                var retrieveEndDateByCompanyEndpoint = string.Format(GetCalendarDateByCompanyURL, route, companyKey, year, 12);
                var getEndDateByCompany = await roseClient.GetAsync(retrieveEndDateByCompanyEndpoint);
                getEndDateByCompany.EnsureSuccessStatusCode();
                responseContent = await getEndDateByCompany.Content.ReadAsStringAsync();
                endDate = JsonConvert.DeserializeObject<string>(responseContent);

            }
            catch (HttpRequestException ex)
            {
                // An HTTP failure on either lookup becomes a fixed-message exception. Other
                // failures, such as a body that is not a JSON string, keep their original
                // exception.
                LoggerService.LogError(ex.Message);
                throw new Exception("An error occurred when making the request to determine the legal declaration start and end date.");
            }
            catch (Exception ex)
            {
                LoggerService.LogError(ex.Message);
                throw;
            }

            return (startDate, endDate);
        }

        /// <summary>
        /// Creates the declaration for one company and year, and returns the id parsed from the
        /// response body. The start and end dates come from GetStartEndDateByYearAsync on the same
        /// client before the POST, so a failure there stops the creation. Both catch branches log
        /// the original message and throw the same fixed text, so the log is where the two kinds of
        /// failure differ.
        /// </summary>
        public async Task<Guid> CreateLegalDeclarationAsync(string route, int year, string companyKey)
        {
            try
            {
                var endpoint = string.Format(PostLegalDeclarationURL, route);
                using (var roseClient = await RoseClient())
                {
                    var (startDate, endDate) = await GetStartEndDateByYearAsync(roseClient, route, companyKey, year);

                    // The anonymous object's property names become the JSON field names sent in
                    // the body.
                    var legalDeclaration = new
                    {
                        year = year,
                        companyKey = companyKey,
                        startDate = startDate,
                        endDate = endDate,
                        monetaryRoundingPrecision = 5,
                        productRewardPoints = false,
                        loadPortugueseParishCode = false
                    };

                    var content = new StringContent(JsonConvert.SerializeObject(legalDeclaration), Encoding.UTF8, "application/json");

                    var response = await roseClient.PostAsync(endpoint, content);
                    response.EnsureSuccessStatusCode();

                    var responseContent = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<Guid>(responseContent);
                }
            }
            catch (HttpRequestException ex)
            {
                LoggerService.LogError(ex.Message);
                throw new Exception("An error occurred when making the request to create the legal declaration.");
            }
            catch (Exception ex)
            {
                LoggerService.LogError(ex.Message);
                throw new Exception("An error occurred when making the request to create the legal declaration.");
            }
        }

        /// <summary>
        /// Reads the declaration and maps its status field. Status 3 returns true, status 4 throws,
        /// and any other value or an empty body returns false. An HTTP 500 fails at once. Other
        /// HTTP failures return false while the shared counter is below its limit.
        /// </summary>
        public async Task<bool> CheckIfSAFTWasGeneratedAsync(string route, Guid legalDeclarationId)
        {
            HttpResponseMessage response = null;
            try
            {
                var endpoint = string.Format(GetCheckGenerateSAFTURL, route, legalDeclarationId);
                using (var roseClient = await RoseClient())
                {
                    LoggerService.LogInfo("GET " + endpoint);
                    response = await roseClient.GetAsync(endpoint);
                    response.EnsureSuccessStatusCode();

                    var responseContent = await response.Content.ReadAsStringAsync();
                    dynamic requestResult = JsonConvert.DeserializeObject(responseContent);
                    if (requestResult != null)
                    {
                        // A missing status field reads as null, which Convert.ToInt32 turns into
                        // 0, so the method returns false.
                        int status = Convert.ToInt32(requestResult["status"]);
                        if (status == 3)
                            return true;
                        else if (status == 4)
                            throw new Exception("Failed Generating SAF-T File");
                    }
                    return false;
                }
            }
            catch (HttpRequestException ex)
            {
                LoggerService.LogError(ex.Message);
                if (response != null)
                {
                    if (response.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        throw new Exception("The SAF-T file was not successfully generated. For more information, see errors in Rose.");
                    }
                }

                // The counter starts at 0. Failures one to five raise it to 1 through 5 and each
                // returns false. The sixth finds 5, which is not below the limit of 5, and throws.
                if (MaxNumberOfGetsWithHttpRequestError > NumberOfGetsWithHttpRequestError)
                {
                    NumberOfGetsWithHttpRequestError += 1;
                    return false;
                }
                throw new Exception("The SAF-T file was not successfully generated. For more information, see errors in Rose.");
            }
            catch (Exception ex)
            {
                LoggerService.LogError(ex.Message);
                throw new Exception("The SAF-T file was not successfully generated. For more information, see errors in Rose.");
            }
        }

        /// <summary>
        /// Asks the server to generate the SAF-T file for the declaration, using a POST with no
        /// body. The method returns once the request succeeds and does not wait for the file; the
        /// declaration's status is read through CheckIfSAFTWasGeneratedAsync.
        /// </summary>
        public async Task GenerateSaftAsync(string route, Guid legalDeclarationId)
        {
            try
            {
                var endpoint = string.Format(PostGenerateSAFTURL, route, legalDeclarationId);
                using (var roseClient = await RoseClient())
                {
                    var response = await roseClient.PostAsync(endpoint, null);
                    response.EnsureSuccessStatusCode();
                }
            }
            catch (HttpRequestException ex)
            {
                LoggerService.LogError(ex.Message);
                throw new Exception("An error occurred when making the request to generate the SAF-T file.");
            }
            catch (Exception ex)
            {
                LoggerService.LogError(ex.Message);
                throw new Exception("An error occurred when making the request to generate the SAF-T file.");
            }
        }

        /// <summary>
        /// Downloads the SAF-T file and saves it under pathToSave with the name the server sends,
        /// optionally replacing it with a zip. The bytes are decoded with the encoding declared in
        /// the XML prolog and written back with that same encoding. Zip failures are only logged
        /// and flagged on ExporterService.ZipError, which leaves the unzipped file in place.
        /// Download and write failures are logged and rethrown.
        /// </summary>
        public async Task GetAndSaveSAFTFileAsync(string route, Guid legalDeclarationId, string pathToSave, bool isToZip = false)
        {
            try
            {
                var endpoint = string.Format(GetSAFTFileURL, route, legalDeclarationId);
                using (var roseClient = await RoseClient())
                {
                    var response = await roseClient.GetAsync(endpoint);
                    response.EnsureSuccessStatusCode();

                    // GetFileName drops any directory part of the server-given name, so the file
                    // is placed directly in pathToSave. A missing Content-Disposition header fails
                    // here with a null dereference. A header without a file name gives null, which
                    // the check below rejects.
                    string fileName = Path.GetFileName(response.Content.Headers.ContentDisposition!.FileName!); // Access the filename
                    if (string.IsNullOrWhiteSpace(fileName) || fileName == "." || fileName == "..")
                    {
                        throw new Exception("The file name received for the SAF-T file is not valid.");
                    }
                    string filePath = Path.Combine(pathToSave, fileName);

                    // Ensure the directory exists
                    if (!Directory.Exists(pathToSave))
                    {
                        Directory.CreateDirectory(pathToSave);
                    }

                    // Read the content as bytes first
                    byte[] contentBytes = await response.Content.ReadAsByteArrayAsync();

                    // Parse the XML prolog to determine encoding
                    string encodingName = "windows-1252"; // Default if not specified
                    // Only the first 100 bytes are read, as ASCII. That is enough for a prolog
                    // such as <?xml version="1.0" encoding="UTF-8"?>, whose capture group yields
                    // UTF-8. If the declaration is absent or lies beyond those bytes, windows-1252
                    // is kept.
                    Match encodingMatch = Regex.Match(Encoding.ASCII.GetString(contentBytes.Take(100).ToArray()), @"encoding\s*=\s*[""']([^""']+)[""']", RegexOptions.IgnoreCase);
                    if (encodingMatch.Success)
                    {
                        encodingName = encodingMatch.Groups[1].Value;
                    }

                    // Get the corresponding encoding object
                    Encoding encoding = Encoding.GetEncoding(encodingName);

                    // Decode the bytes using the detected encoding
                    string decodedContent = encoding.GetString(contentBytes);

                    // Write the decoded content to the file
                    File.WriteAllText(filePath, decodedContent, encoding);
                    try
                    {
                        if (isToZip)
                        {
                            // The zip takes the file's name with its extension, in any case (.xml or
                            // .XML), changed to .zip.
                            using (var fileStream = new FileStream(Path.ChangeExtension(filePath, ".zip"), FileMode.Create))
                            {
                                using (var archive = new System.IO.Compression.ZipArchive(fileStream, System.IO.Compression.ZipArchiveMode.Create))
                                {
                                    archive.CreateEntryFromFile(filePath, Path.GetFileName(filePath));
                                }
                            }

                            // This line is reached only after the zip has been written, so a zip
                            // failure keeps the XML file.
                            File.Delete(filePath);
                        }
                    }
                    catch (Exception exc)
                    {
                        LoggerService.LogError("Error creating the zip file with error: \n\t" + exc.Message);
                        ExporterService.ZipError = true;
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                LoggerService.LogError(ex.Message);
                throw;
            }
            catch (Exception ex)
            {
                LoggerService.LogError(ex.Message);
                throw;
            }
        }
    }
}
