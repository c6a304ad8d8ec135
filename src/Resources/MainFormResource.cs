/*
 * Supplies the items the main form displays for its choices: export kinds, companies and financial
 * years. Each item exposes a Description text built from its other fields.
 */
using Primavera.Juice.Apps.Client.Rest.Models;
using RoseExporter.Services;

namespace RoseExporter.Resources
{
    public class ExportType
    {
        public ExportTypeEnum Type { get; set; }
        public string? Description { get; set; }

        /// <summary>
        /// This property is expression-bodied, so each read builds a new two-item list. Changing
        /// one returned list does not alter what later reads get.
        /// </summary>
        public static List<ExportType> List =>
            new List<ExportType>
            {
                new ExportType{ Type=ExportTypeEnum.ROSE_DATA, Description = "Dados da Subscrição"},
                new ExportType{ Type=ExportTypeEnum.SAF_T, Description = "SAF-T da Contabilidade"},
            };
    }

    public class Company
    {
        public string NaturalKey { get; set; } = null!;
        public Guid Id { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// A deleted company keeps its key and gains a marker. For example, key C1 with IsDeleted
        /// true shows as "C1 [Inativa]".
        /// </summary>
        public string Description
        {
            get
            {
                if (IsDeleted)
                    return NaturalKey + " [Inativa]";
                return NaturalKey;
            }
        }
    }

    public class FinancialYear
    {
        public int Year { get; set; }
        public Guid Id { get; set; }

        public string Description
        {
            get => Year.ToString();
        }
    }
}
