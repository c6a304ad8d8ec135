/*
 * Lets the user choose which spreadsheet files to export, whether to zip them and where to save
 * them, then runs the export and reports any warnings. On load it fills the checked list and
 * pushes the starting folder and zip state into ExporterService. The checkbox handlers keep the
 * service's selected files, the "select all" box and the zip option in step with each other.
 * Export hands the progress bar to SpreadsheetService.BuildXlsxFiles, then builds a summary from
 * ExporterService's static counters. Closing this form also closes the login form, unless Back was
 * used.
 */
using RoseExporter.Resources;
using RoseExporter.Services;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace RoseExporter
{
    public partial class RoseExporter : Form
    {
        private readonly ExporterService exporterService;
        private readonly LoginSubscription login;
        /// <summary>
        /// Set by Back_Btn_Click just before Close, so that RoseExporter_FormClosed shows the login
        /// form instead of closing it; reset once consumed.
        /// </summary>
        private bool backButtonAction;

        public RoseExporter(ExporterService _exporterService, LoginSubscription _login)
        {
            exporterService = _exporterService;
            login = _login;

            InitializeComponent();
        }

        private async void RoseExporter_Load(object sender, EventArgs e)
        {
            Version_Lbl.Text = "Versão: " + Application.ProductVersion;
            Text = "Exportador Rose - " + ExporterService.SelectedInfo.SelectedInstance.Key + " - " +
                ExporterService.SelectedInfo.SelectedInstance.Description;

            progressBarExport.Hide();
            GetFiles();
            ExporterService.SetSelectedFolder(SelectFolder_btn);
            exporterService.SetToZip(Zip_CheckBox.Checked);
            // Clears the counters that ShowExportInfo reads, so the first summary starts from
            // zero.
            ExporterService.ResetXLSXErrors();
        }

        private void GetFiles()
        {
            FilesToExport_CheckedList.DataSource = null;
            // Items are sorted by Description and paired with their position, so each item is
            // checked as it is added, following the "select all" box, which starts checked. This
            // assumes the list starts empty, as it does on load.
            foreach (var (item, index) in SpreadsheetService.XlsxFilesSettings.Files.OrderBy(s => s.Description).Select((value, index) => (value, index)))
            {
                FilesToExport_CheckedList.Items.Add(item);
                FilesToExport_CheckedList.SetItemChecked(index, SelectAllFiles_CheckBox.Checked);
            }
            FilesToExport_CheckedList.DisplayMember = "description";
        }

        private void LockForm(bool lockForm = true)
        {
            // Disables every top-level control of the form, including the buttons, so no second
            // export or folder pick can start while one is running.
            foreach (Control control in Controls)
            {
                control.Enabled = !lockForm;
            }
        }

        private void UnlockForm()
        {
            LockForm(false);
        }
                
        private async void Export_BtnClick(object sender, EventArgs e)
        {
            try
            {
                ExporterService.ResetXLSXErrors();
                LockForm();
                progressBarExport.Value = 0;
                // Calls the selection handler directly so the service holds the currently checked
                // items before building, whichever event last changed them.
                FilesToExport_CheckedList_SelectedIndexChanged(sender, e);
                await SpreadsheetService.BuildXlsxFiles(progressBarExport);
                progressBarExport.Value = 100;
                ShowExportInfo();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            finally
            {
                // Runs whether the build succeeds or throws: it clears the log context, re-enables
                // the controls and hides the progress bar.
                LoggerService.SetDefaultLogInfo(string.Empty);
                UnlockForm();
                progressBarExport.Hide();
            }
        }

        /// <summary>
        /// Adds one bullet for each nonzero counter and for a zip failure. For example, 2 files
        /// without data plus a zip error give two bullets under the warning header. If no bullet
        /// was added, the plain success text is shown instead.
        /// </summary>
        private void ShowExportInfo()
        {
            string info = string.Empty;
            if (ExporterService.NumberOfXLSXFilesWithoutData > 0)
            {
                info += "  • " + $"{ExporterService.NumberOfXLSXFilesWithoutData}" + " ficheiros não foram criados porque não existem dados para exportar.\n";
            }
            if (ExporterService.NumberOfXLSXFillingErrors > 0)
            {
                info += "  • " + $"{ExporterService.NumberOfXLSXFillingErrors}" + " ficheiros não foram preenchidos corretamente.\n";
            }
            if (ExporterService.NumberOfXLSXFilesCreatingErrors > 0)
            {
                info += "  • " + $"{ExporterService.NumberOfXLSXFilesCreatingErrors}" + " ficheiros não foram criados corretamente.\n";
            }
            if (ExporterService.NumberOfXLSXFillingRequiredFailed > 0)
            {
                info += "  • " + $"{ExporterService.NumberOfXLSXFillingRequiredFailed}" + " ficheiros possuem células obrigatórias que não foram preenchidas e foram assinaladas a vermelho.\n";
            }
            if (ExporterService.ZipError == true)
            {
                info += "  • " + "O ficheiro zip não foi criado/atualizado.\n";
            }
            if (string.IsNullOrWhiteSpace(info))
            {
                info = "Exportação concluída com sucesso.";
            }
            else
            {
                info = "A exportação foi concluída mas existem alguns avisos:\n\n" + info + "\nPara mais detalhes sobre os avisos, consulte os ficheiros com os logs.";
            }
            MessageBox.Show(info);
        }

        /// <summary>
        /// Setting SelectAllFiles_CheckBox.Checked raises its CheckedChanged handler, which
        /// disables and clears the zip option whenever not every file is checked.
        /// </summary>
        private void FilesToExport_CheckedList_SelectedIndexChanged(object sender, EventArgs e)
        {
            var checkedItems = FilesToExport_CheckedList.CheckedItems.Cast<XlsxFileSettings>().ToList();
            exporterService.SelectedFiles(checkedItems);

            if (checkedItems.Count == FilesToExport_CheckedList.Items.Count)
            {
                SelectAllFiles_CheckBox.Checked = true;
            }
            else
            {
                SelectAllFiles_CheckBox.Checked = false;
            }
        }

        private void SelectAllFiles_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            var _checked = SelectAllFiles_CheckBox.Checked;

            // When this handler was triggered because one item was unchecked (for example 4 of 5
            // left checked), the counts differ, so the loop is skipped and the other checks are
            // kept. All items are cleared only when the box is unchecked while every item is
            // checked.
            if (_checked || FilesToExport_CheckedList.CheckedItems.Count == FilesToExport_CheckedList.Items.Count)
            {
                for (int i = 0; i < FilesToExport_CheckedList.Items.Count; i++)
                {
                    FilesToExport_CheckedList.SetItemChecked(i, _checked);
                }
            }
            // Zip is only offered when every file is selected. Unchecking the zip box raises its
            // own handler, which turns zipping off in the service.
            if (_checked == true)
            {
                Zip_CheckBox.Enabled = true;
            }
            else
            {
                Zip_CheckBox.Enabled = false;
                Zip_CheckBox.Checked = false;
            }
        }

        private void Zip_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            exporterService.SetToZip(Zip_CheckBox.Checked);
        }

        private void RoseExporter_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (!backButtonAction)
            {
                login.Close();
            }
            else
            {
                backButtonAction = false;
            }
        }

        private void Back_Btn_Click(object sender, EventArgs e)
        {
            backButtonAction = true;
            // The flag must be set before Close, because Close raises FormClosed.
            login.Show();
            Close();
        }

        private void SelectFolder_btn_Click(object sender, EventArgs e)
        {
            try
            {
                // The form stays locked while the folder choice runs, and any exception is shown
                // as a message.
                LockForm();
                ExporterService.SelectFolderToSave();
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
            finally
            {
                UnlockForm();
            }
        }
    }
}
