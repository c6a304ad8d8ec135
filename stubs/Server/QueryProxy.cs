// Small working replacement for the query proxy that DatabaseQueryService posts to: it runs each
// request on the database that its connection string names, through MySqlConnector.
using System.Data;
using MySqlConnector;

public record QueryRequest(string ConnectionString, string Query, Dictionary<string, string>? Parameters, bool IsStoredProcedure, int QueryTimeout);

public static class QueryProxy
{
    public static void Map(WebApplication app) => app.MapPost("/api/ExecQuery", async (QueryRequest request) =>
    {
        try
        {
            await using var connection = new MySqlConnection(request.ConnectionString);
            await connection.OpenAsync();
            await using var command = new MySqlCommand(request.Query, connection)
            {
                CommandTimeout = request.QueryTimeout,
                CommandType = request.IsStoredProcedure ? CommandType.StoredProcedure : CommandType.Text
            };
            foreach (var (name, value) in request.Parameters ?? [])
            {
                command.Parameters.AddWithValue(name, value);
            }

            // One object per row of the first result, keyed by column name.
            var rows = new List<Dictionary<string, object?>>();
            await using var reader = await command.ExecuteReaderAsync();
            while (await reader.ReadAsync())
            {
                var row = new Dictionary<string, object?>();
                for (var i = 0; i < reader.FieldCount; i++)
                {
                    row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                }
                rows.Add(row);
            }
            return Results.Json(new { Success = true, Data = rows, ExecutedQuery = request.Query });
        }
        catch (Exception ex)
        {
            return Results.Json(new { Success = false, Message = ex.Message, ExecutedQuery = request.Query });
        }
    });
}
