using RoseExporter.Resources;
using RoseExporter.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Windows.Forms;

namespace RoseExporter
{
    /// <summary>
    /// The first screen of the export, where it is possible the export the saft files
    /// </summary>
    public partial class SaftExporter : Form
    {
        private readonly ExporterService exporterService;
        private readonly LoginSubscription login;
        private bool backButtonAction = false;

        public SaftExporter(ExporterService _exporterService, LoginSubscription _login)
        {
            exporterService = _exporterService;
            login = _login;

            InitializeComponent();
        }

        /// <summary>
        /// Sets the version label and gets the available years for to export
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void SaftExporter_Load(object sender, EventArgs e)
        {
            Version_Lbl.Text = "Versão: " + Application.ProductVersion;
            Text = $"Exportador Rose - {ExporterService.SelectedInfo.SelectedInstance.Key} - {ExporterService.SelectedInfo.SelectedInstance.Description}";
            progressBarExport.Hide();
            GetYears();
            ExporterService.SetSelectedFolder(SelectFolder_btn);
            // The service's zip flag starts from the checkbox state, and
            // Zip_CheckBox_CheckedChanged keeps it in step afterwards.
            exporterService.SetToZip(Zip_CheckBox.Checked);
            // Errors are reset here and before each export, so the warnings shown cover only the
            // latest run.
            ExporterService.ResetSAFTErrors();
        }

        /// <summary>
        /// Gets the available years to export and checks them when "select all" is checked
        /// </summary>
        private async void GetYears()
        {
            // Items cannot be changed while a DataSource is set, so it is cleared first.
            YearsToExport_CheckedList.DataSource = null;
            // Years are ordered by Year ascending. The paired index matches the position of the
            // item just added only while the list starts empty.
            IEnumerable<(FinancialYear value, int index)> years = (await exporterService.GetFinancialYearsAsync()).OrderBy(s => s.Year)
                .Select((value, index) => (value, index));
            foreach (var (fy, i) in years)
            {
                //Add the years to the list
                YearsToExport_CheckedList.Items.Add(fy);

                //Select the years by default
                YearsToExport_CheckedList.SetItemChecked(i, SelectAllYears_CheckBox.Checked);
            }
            YearsToExport_CheckedList.DisplayMember = "description";
        }

        /// <summary>
        /// Lock the form
        /// </summary>
        private void LockForm(bool lockForm = true)
        {
            // Only direct children are disabled, which here covers every control, including the
            // back button.
            foreach(Control control in Controls)
                control.Enabled = !lockForm;
        }

        /// <summary>
        /// Unlock the form
        /// </summary>
        private void UnlockForm()
        {
            LockForm(false);
        }

        /// <summary>
        /// Exports the SAF-T files of all the selected years
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Export_BtnClick(object sender, EventArgs e)
        {
            try
            {
                ExporterService.ResetSAFTErrors();
                // The whole form stays disabled during the export, and the finally block
                // re-enables it even if the export throws.
                LockForm(true);

                // Reset progress bar
                progressBarExport.Value = 0;
                //Set the selected years from the checkedlist
                YearsToExport_CheckedList_SelectedIndexChanged(sender, e);
                //Creates and saves the SAF-T files
                await exporterService.ExportSAFTAsync(progressBarExport);
                progressBarExport.Value = 100;

                ShowExportInfo();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // The default log info is cleared after every export, whether it succeeded or
                // failed.
                LoggerService.SetDefaultLogInfo(string.Empty);
                UnlockForm();
                progressBarExport.Hide();
            }
        }

        private void ShowExportInfo()
        {
            string messageInfo = string.Empty;

            if (ExporterService.NumberOfSAFTNotCreated > 0)
            {
                messageInfo += $"  • {ExporterService.NumberOfSAFTNotCreated} ficheiros SAF-T não foram criados.\n";
            }
            if (ExporterService.ZipError)
            {
                messageInfo += $"  • O ficheiro zip não foi criado/atualizado.\n";
            }

            if (string.IsNullOrWhiteSpace(messageInfo))
            {
                messageInfo = $"Exportação dos ficheiros SAF-T concluída com sucesso.";
            }
            else
            {
                messageInfo = $"A exportação foi concluída mas existem alguns avisos:\n\n" +
                              $"{messageInfo}\n" +
                              $"Para mais detalhes sobre os avisos, consulte os ficheiros com os logs.";
            }

            MessageBox.Show(messageInfo);
        }

        /// <summary>
        /// Sets the years to export as checked in the list
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void YearsToExport_CheckedList_SelectedIndexChanged(object sender, EventArgs e)
        {
            List<FinancialYear> years = YearsToExport_CheckedList.CheckedItems.Cast<FinancialYear>().ToList();
            exporterService.SelectedYears(years);
            // Setting Checked raises SelectAllYears_CheckBox_CheckedChanged, which keeps the box
            // in step with the list.
            if (years.Count == YearsToExport_CheckedList.Items.Count)
                SelectAllYears_CheckBox.Checked = true;
            else
                SelectAllYears_CheckBox.Checked = false;
        }

        /// <summary>
        /// Select / unselect the years
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectAllYears_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            bool selected = SelectAllYears_CheckBox.Checked;
            // Unchecking "select all" clears the list only when every year is still checked. When
            // the box is unchecked because one year was unchecked, the counts differ and the other
            // checks are kept.
            if (selected || (YearsToExport_CheckedList.CheckedItems.Count == YearsToExport_CheckedList.Items.Count))
                for (int i = 0; i < YearsToExport_CheckedList.Items.Count; i++)
                {
                    YearsToExport_CheckedList.SetItemChecked(i, selected);
                }
        }

        /// <summary>
        /// Set to export zip files
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Zip_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            exporterService.SetToZip(Zip_CheckBox.Checked);
        }

        /// <summary>
        /// Closes the login screen when the form closes, unless going back
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaftExporter_FormClosed(object sender, FormClosedEventArgs e)
        {
            // FormClosed fires both for the back button and for any other way of closing this
            // window. Only the back path keeps the login screen open. The flag is cleared after
            // use.
            if (!backButtonAction)
                login.Close();
            else
                backButtonAction = false;
        }

        /// <summary>
        /// Goes to back screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Back_Btn_Click(object sender, EventArgs e)
        {
            // The flag must be set before Close(), because Close raises FormClosed at once and
            // that handler reads the flag to decide whether to close the login screen.
            backButtonAction = true;
            login.Show();
            Close();
        }

        private void SelectFolder_btn_Click(object sender, EventArgs e)
        {
            try
            {
                // The form is locked while the folder dialog is open.
                LockForm(true);
                ExporterService.SelectFolderToSave();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                UnlockForm();
            }
        }
    }
}
