/*
 * Carries a database query and its outcome. QueryRequest holds the connection string, the SQL text
 * or procedure name, named string parameters and a timeout. QueryResult holds the success flag, a
 * message, the rows as column-to-value dictionaries and the query text that was run.
 */
namespace RoseExporter.Resources
{
    public class QueryRequest
    {
        public string? ConnectionString { get; set; }
        public string? Query { get; set; }
        public Dictionary<string, string> Parameters { get; set; } = new Dictionary<string, string>();
        public bool IsStoredProcedure { get; set; } = false;
        public int QueryTimeout { get; set; } = 3600;

        /// <summary>
        /// Leaves Parameters as the empty dictionary from its initializer, which suits plain SQL
        /// text with no parameters.
        /// </summary>
        public QueryRequest(string connectionString, string query, int queryTimeout = 3600)
        {
            ConnectionString = connectionString;
            Query = query;
            IsStoredProcedure = false;
            QueryTimeout = queryTimeout;
        }

        public QueryRequest(string connectionString, string query, Dictionary<string, string> parameters, bool isStoredProcedure, int queryTimeout = 3600)
        {
            ConnectionString = connectionString;
            Query = query;
            // Stores the caller's dictionary itself rather than a copy, so later changes the
            // caller makes to it show up in this request.
            Parameters = parameters;
            IsStoredProcedure = isStoredProcedure;
            QueryTimeout = queryTimeout;
        }
    }

    public class QueryResult
    {
        public bool Success { get; set; }
        public string? Message { get; set; }
        public List<Dictionary<string, object>>? Data { get; set; }
        public string? ExecutedQuery { get; set; }
    }
}
