// Stand-in for the accounting service's client models, outside code that no registry serves.
// It holds only the members that the app calls; the app's build compiles it in.
using System.Collections.Generic;

namespace Primavera.Juice.Apps.Client.Rest.Models
{
    /// <summary>
    /// One subscription (app instance) of the user. Resources holds its settings by name, such as
    /// "RepositoryData" (the database connection string) and "Route".
    /// </summary>
    public class AppInstance
    {
        public string Key { get; set; }
        public string Description { get; set; }
        public Dictionary<string, string> Resources { get; set; } = new Dictionary<string, string>();
    }
}
