/*
 * Holds the user's export choices: one app instance, the chosen companies, financial years and
 * file definitions, and whether the output is zipped. Every property except ToZip starts non-null,
 * so an untouched selection is empty rather than null.
 */
using Primavera.Juice.Apps.Client.Rest.Models;
using System.Collections.Generic;

namespace RoseExporter.Resources
{
    public class SelectedInfo
    {
        public AppInstance SelectedInstance { get; set; } = new AppInstance();
        public bool ToZip { get; set; }
        public List<Company> SelectedCompanies { get; set; } = new List<Company>();
        public List<FinancialYear> SelectedFinancialYears { get; set; } = new List<FinancialYear>();
        public List<XlsxFileSettings> SelectedFiles { get; set; } = new List<XlsxFileSettings>();
    }
}
