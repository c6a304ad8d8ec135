/*
 * Runs SQL against a database only indirectly, by posting query requests as JSON to a proxy's
 * api/ExecQuery endpoint and reading back a QueryResult whose Data is a list of row dictionaries.
 * The company and financial-year lookups send a fixed SELECT and map each row into a typed object,
 * turning any failure into one exception with a fixed message. Stored-procedure export first sends
 * a shared prerequisite script and then a named script, each read from embedded resources and
 * split into GO batches, and only then calls the procedure. All traffic goes through
 * CallProxyAsync, which needs the proxy endpoint setting to be present.
 */
using System.Data;
using RoseExporter.Resources;
using System.Net.Http;
using Newtonsoft.Json;
using System.Text.RegularExpressions;

namespace RoseExporter.Services
{
    public class DatabaseQueryService
    {
        /// <summary>
        /// Column names that double as keys into each row dictionary returned by the proxy; they
        /// must match the column names in the SELECT statements below exactly.
        /// </summary>
        internal const string Id = "Id";
        internal const string NaturalKey = "NaturalKey";
        internal const string IsDeleted = "IsDeleted";

        internal const string Year = "Year";

        internal const string SelectCompaniesQuery = "SELECT [Id], [NaturalKey], [IsDeleted] FROM [CorePatterns].[Companies]";
        /// <summary>
        /// The {0} placeholder receives the company Guid through string.Format inside quotes, in
        /// the default hyphenated form.
        /// </summary>
        internal const string SelectFinancialYearsQuery = "SELECT [Year], [Id] FROM FinancialCore.FinancialYears where [YearTypeId] = 'B8FC43A0-9713-419A-92A4-122BAACAAC84' AND [CompanyId] = '{0}'";

        private const string ProxyEndpointRequest = "api/ExecQuery";
        private const string SQLQueryFileLocation = "RoseExporter.SQLQueries.";
        private const string PreRequesitsSQLQueryFileName = "03.IxrirenBusiness_Export_CostCenters_SHARED.sql";

        public static async Task<List<Company>> GetSubscriptionCompaniesAsync(string connectionString)
        {
            List<Company> companies = new();
            try
            {
                var result = await CallProxyAsync(new(connectionString, SelectCompaniesQuery, 3600));
                if (result is not null && result.Success)
                {
                    foreach (var dr in result.Data)
                    {
                        // Direct casts require the row values to already be a string and a bool;
                        // any other type throws, and the catch below turns that into the generic
                        // failure message.
                        var company = new Company
                        {
                            Id = new Guid((string)dr[Id]),
                            NaturalKey = (string)dr[NaturalKey],
                            IsDeleted = (bool)dr[IsDeleted],
                        };
                        companies.Add(company);
                    }
                }
                else
                {
                    // A null or unsuccessful result is routed into the same catch, so callers see
                    // one message for both transport and data failures and never get a partly
                    // filled list.
                    throw new Exception();
                }
            }
            catch (Exception)
            {
                throw new Exception("Não foi possível obter as empresas da subscrição.");
            }

            return companies;
        }

        public static async Task<List<FinancialYear>> GetFinancialYearsAsync(string connectionString, Guid companyId)
        {
            List<FinancialYear> financialYears = new();
            try
            {
                string selectFinancialYearsQuery = string.Format(SelectFinancialYearsQuery, companyId);

                var result = await CallProxyAsync(new(connectionString, selectFinancialYearsQuery, 3600));
                if (result is not null && result.Success)
                {
                    foreach (var dr in result.Data)
                    {
                        // Year goes through Convert.ToInt32 rather than a cast, so any convertible
                        // number or numeric string is accepted, while Id must still arrive as a
                        // string.
                        var financialYear = new FinancialYear
                        {
                            Id = new Guid((string)dr[Id]),
                            Year = Convert.ToInt32(dr[Year])
                        };
                        financialYears.Add(financialYear);
                    }
                }
                else
                {
                    throw new Exception();
                }
            }
            catch (Exception)
            {
                throw new Exception("Não foi possível obter os anos fiscais da empresa.");
            }

            return financialYears;
        }

        /// <summary>
        /// Executes a stored procedure on the specified SQL Server database and returns the result.
        /// </summary>
        /// <param name="connectionString">The connection string to connect to the SQL Server database.</param>
        /// <param name="storedProcedureName">The name of the stored procedure to execute.</param>
        /// <returns>The result of executing the stored procedure.</returns>
        public static async Task<List<Dictionary<string, object>>> ExecStoredProcedureAsync(string connectionString, string storedProcedureName, string company, bool isCompanyRequired, string SQLQueryFileName)
        {
            try
            {
                // The shared prerequisite script is sent before the procedure's own script on
                // every call; failures in either are only logged inside
                // ExecuteSQLFileInDatabaseAsync, so the procedure call still happens.
                await ExecuteSQLFileInDatabaseAsync(connectionString, PreRequesitsSQLQueryFileName);
                await ExecuteSQLFileInDatabaseAsync(connectionString, SQLQueryFileName);

                QueryRequest queryRequest = new(connectionString, storedProcedureName, 3600)
                {
                    IsStoredProcedure = true
                };
                if (isCompanyRequired)
                {
                    // Without this parameter the procedure is called with no parameters at all.
                    queryRequest.Parameters.Add("@Company", company);
                }

                var queryResult = await CallProxyAsync(queryRequest);
                if (queryResult is not null)
                {
                    if (queryResult.Success)
                    {
                        return queryResult.Data;
                    }
                    // This exception is caught just below, so the proxy's reason reaches only the
                    // log and the caller receives the generic error.
                    throw new Exception($"The query could not be executed in the database, Reason: \n\t{queryResult.Message}");
                }
            }
            catch (Exception ex)
            {
                LoggerService.LogError($"Unable to call proxy to execute SP in the database, Error: \n\t{ex.Message}");
                throw new Exception($"An unexpected error occurred.");
            }
            // Reached only when the proxy returned no content, giving an empty row list instead of
            // an exception.
            return [];
        }

        public static async Task ExecuteSQLFileInDatabaseAsync(string connectionString, string SQLQueryFileName)
        {
            try
            {
                // Splits only on batch-separator lines, which hold "GO" alone, case-sensitive;
                // empty and whitespace-only pieces are dropped before each batch is sent on its own.
                List<string> sqlStatements = Regex.Split(GetQuery(SQLQueryFileName), @"^\s*GO\s*$", RegexOptions.Multiline)
                    .Where(s => !string.IsNullOrWhiteSpace(s))
                    .Select(s => s.TrimStart().TrimEnd())
                    .ToList();

                foreach (string sql in sqlStatements)
                {
                    // Each batch is its own proxy request, so a failed batch is logged and the
                    // loop moves on to the next one.
                    var queryResult = await CallProxyAsync(new(connectionString, sql, 3600));
                    if(queryResult is not null)
                        if (!queryResult.Success)
                        {
                            LoggerService.LogError($"The query could not be executed in the database, Reason: \n\t{queryResult.Message}");
                        }
                }
                
            }
            catch (Exception ex)
            {
                // Exceptions here, including a missing proxy setting or an HTTP error status, are
                // logged and not rethrown, so callers cannot tell whether the script ran.
                LoggerService.LogError($"Unable to connect to the database and execute stored procedure with error: \n\t{ex.Message}");
            }
        }

        private static string GetQuery(string fileName)
        {
            //Get the current assembly
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // For example, the prerequisite script resolves to
            // RoseExporter.SQLQueries.03.IxrirenBusiness_Export_CostCenters_SHARED.sql, which must
            // match the embedded resource name exactly.
            string resourceName = SQLQueryFileLocation + fileName;

            try
            {
                // Get the manifest resource stream for the file
                using (Stream? stream = assembly.GetManifestResourceStream(resourceName))
                {
                    if (stream is not null)
                    {
                        // Read the content of the file
                        using (StreamReader reader = new(stream))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }
            }
            catch (Exception ex) 
            {
                throw new Exception($"Error reading the SQL file {fileName} with error: {ex.Message}");
            }
            // A resource that is not found yields an empty string, which the batch splitter
            // reduces to no statements, so nothing is sent.
            return string.Empty;
        }

        private static async Task<QueryResult?> CallProxyAsync(QueryRequest request)
        {
            var roseExporterProxyUrl = Settings.GetRoseExporterProxyEndpoint();
            // A missing endpoint throws an exception without a message, which each caller's catch
            // replaces with its own error.
            if (roseExporterProxyUrl == null)
            {
                throw new Exception();
            }
            using var client = new HttpClient();
            client.BaseAddress = new Uri(roseExporterProxyUrl);
            // The timeout is set per client from the request's QueryTimeout, in seconds.
            client.Timeout = TimeSpan.FromSeconds(request.QueryTimeout);

            // The whole request object, including IsStoredProcedure and Parameters, is serialized
            // with Newtonsoft defaults.
            var content = new StringContent(JsonConvert.SerializeObject(request), System.Text.Encoding.UTF8, "application/json");

            var response = await client.PostAsync(ProxyEndpointRequest, content);
            // Non-success HTTP status codes throw here instead of producing a failed QueryResult.
            response.EnsureSuccessStatusCode();

            if (response.Content is not null)
            {
                // A response body of JSON null deserializes to null, which callers treat the same
                // as a missing result.
                return JsonConvert.DeserializeObject<QueryResult>(await response.Content.ReadAsStringAsync());
            }
            else
            {
                return null;
            }
        }
    }
}
