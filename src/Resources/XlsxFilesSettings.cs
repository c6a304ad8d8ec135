/*
 * Describes the spreadsheet files an export can produce. Each XlsxFileSettings names its input and
 * output files, the stored procedure or SQL query file behind it, the first data row, and its
 * column-to-field mappings. XlsxFilesSettings wraps the list, and ExportTypeEnum numbers the two
 * export kinds.
 */
using System.Collections.Generic;

namespace RoseExporter.Resources
{
    public class XlsxFileSettings
    {
        public int Order { get; set; }
        public string FileName { get; set; }
        public string OutputFileName { get; set; }
        public string Description { get; set; }
        public bool NeedCompany { get; set; }
        public string RoseSPName { get; set; }
        public string SQLQueryFile { get; set; }
        public int StartRow { get; set; }
        /// <summary>
        /// Unlike the lists in SelectedInfo, this has no initializer, so it is null unless
        /// assigned.
        /// </summary>
        public List<Mapping> Mappings { get; set; }
    }

    public class Mapping
    {
        public string Column { get; set; }
        /// <summary>
        /// Kept beside the letter-style Column, so a column can be located by either form.
        /// </summary>
        public int ColumnNumber { get; set; }

        public string Field { get; set; }
        public bool Required { get; set; }    
    }

    public class XlsxFilesSettings
    {
        public List<XlsxFileSettings> Files { get; set; }
    }

    public enum ExportTypeEnum : int
    {
        ROSE_DATA = 1,
        SAF_T = 2
    }

}
