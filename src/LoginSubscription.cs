/*
 * Lets the user pick a subscription, an export mode and companies, then opens the matching
 * exporter form. When the form is shown, it loads subscriptions through `exporterService` and
 * binds them to `SubscriptionSelector`. Selecting a subscription starts `GetCompanies`, and its
 * task is kept in `companiesLoading` so the subscription load can wait for it. While either load
 * runs, the form is locked. In SAF-T mode only one company can stay checked and select-all is
 * disabled. The Seguinte button pushes the checked companies into the service, opens the exporter
 * form and hides this one.
 */
using Primavera.Juice.Apps.Client.Rest.Models;
using RoseExporter.Resources;
using RoseExporter.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace RoseExporter
{
    public partial class LoginSubscription : Form
    {
        private readonly ExporterService exporterService;
        /// <summary>
        /// Starts completed, so awaiting it before any subscription has been selected returns at
        /// once.
        /// </summary>
        private Task companiesLoading = Task.CompletedTask;

        public LoginSubscription(ExporterService _exporterService)
        {
            this.exporterService = _exporterService;
            InitializeComponent();  
        }

        /// <summary>
        /// Replaces the designer's fixed version text with the assembly's product version.
        /// </summary>
        public async void LoginSubscription_Load(object sender, EventArgs e)
        {
            Version_Lbl.Text = "Versão: " + System.Windows.Forms.Application.ProductVersion;
        }

        /// <summary>
        /// Quando a janela autenticar, carrega as subscrições
        /// </summary>
        public async void LoginSubscription_Shown(object sender, EventArgs e)
        {
            // Subscriptions, and the first company list, load before the exporter selector is
            // filled. During that first company load `ExporterSelector` has no selection, so the
            // SAF-T checks treat it as not SAF-T.
            await GetSubscriptions();
            LoadExporterSelector();
        }

        /// <summary>
        /// Get subscriptions
        /// </summary>
        private async Task GetSubscriptions()
        {
            try
            {
                LockForm();
                SubscriptionSelector.DataSource = null;

                await exporterService.GetSubscriptionsAsync();
                // Binding a non-empty list selects its first item and raises
                // `SelectedIndexChanged`. That handler starts `GetCompanies` and stores its task
                // in `companiesLoading`, which is awaited below.
                SubscriptionSelector.DataSource = exporterService.AppInstances;
                SubscriptionSelector.DisplayMember = "description";
                SubscriptionSelector.ValueMember = "key";
                // The form stays locked until those companies have loaded.
                await companiesLoading;

                Auth_Lbl.Text = "Autenticação efetuada com sucesso";
            }
            catch (Exception ex)
            {
                // Any failure in the subscription or company load ends here, and `finally` still
                // unlocks the form.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                UnlockForm();
            }
        }

        private void LoadExporterSelector()
        {
            ExporterSelector.Items.Clear();
            foreach (ExportType exportType in ExportType.List)
            {
                ExporterSelector.Items.Add(exportType);
            }
            // Raises `ExporterSelector_SelectedIndexChanged`, which applies the first mode's
            // select-all and single-company rules to the companies already loaded.
            ExporterSelector.SelectedIndex = 0;
            ExporterSelector.DropDownStyle = ComboBoxStyle.DropDownList;
            ExporterSelector.DisplayMember = "description";
        }


        /// <summary>
        /// Alterar seleção de empresas
        /// </summary>
        public void Companies_CheckedList_SelectedIndexChanged(object sender, EventArgs e)
        {
            List<Company> selectedCompanies = Companies_CheckedList.CheckedItems.Cast<Company>().ToList();
            // Every change is pushed to the service, so its selection matches the checked items.
            exporterService.SelectedCompanies(selectedCompanies);

            // Syncs select-all only when it is enabled, that is, outside SAF-T mode and while
            // unlocked. Setting `Checked` raises `SelectAllCompanies_CheckBox_CheckedChanged`,
            // which is guarded so a partial selection survives.
            if (SelectAllCompanies_CheckBox.Enabled)
            {
                if (selectedCompanies.Count == Companies_CheckedList.Items.Count)
                {
                    SelectAllCompanies_CheckBox.Checked = true;
                }
                else
                {
                    SelectAllCompanies_CheckBox.Checked = false;
                }
            }


        }

        /// <summary>
        /// Alterar seleção de todas as empresas
        /// </summary>
        private void SelectAllCompanies_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            bool check = SelectAllCompanies_CheckBox.Checked;
            // Checking the box checks every item. Unchecking clears all items only when all were
            // checked. Example: with 3 items and 2 checked, `Checked` is set to false, 2 != 3, so
            // the user's two checks stay.
            if (check || Companies_CheckedList.CheckedItems.Count == Companies_CheckedList.Items.Count)
            {
                for (int i = 0; i < Companies_CheckedList.Items.Count; i++)
                {
                    Companies_CheckedList.SetItemChecked(i, check);
                }
            }
        }

        /// <summary>
        /// Selecionar subscrição
        /// </summary>
        private async void SubscriptionSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (SubscriptionSelector.SelectedItem == null)
            {
                return;
            }

            AppInstance selectAppInstance = SubscriptionSelector.SelectedItem as AppInstance;
            // Companies reload only when no instance is selected yet or the key differs, so
            // re-selecting the current subscription does nothing.
            if (ExporterService.SelectedInfo.SelectedInstance == null || selectAppInstance != null && selectAppInstance.Key != ExporterService.SelectedInfo.SelectedInstance.Key)
            {
                exporterService.SelectSubscription(selectAppInstance);
                // The assignment inside the await stores the running task, so `GetSubscriptions`
                // can wait on it.
                await (companiesLoading = GetCompanies());
            }
        }


        /// <summary>
        /// Carregar empresas
        /// </summary>
        private async Task GetCompanies()
        {
            try
            {
                LockForm();
                Companies_CheckedList.DataSource = null;
                // `DataSource` is cleared first because `Items` cannot be modified while a data
                // source is bound.
                Companies_CheckedList.Items.Clear();
                List<Company> companies = await exporterService.GetCompaniesAsync();
                bool allCompaniesAreActive = true;

                if (companies != null && companies.Any())
                {
                    // The list was just cleared and items are appended in order, so `index` is the
                    // position of the item just added.
                    foreach (var (value, index) in companies.Select((value, index) => (value, index)))
                    {
                        Companies_CheckedList.Items.Add(value);
                        Companies_CheckedList.DisplayMember = "description";
                        Companies_CheckedList.ValueMember = "naturalKey";

                        if (!value.IsDeleted)
                        {
                            // Active companies follow the select-all state, while deleted ones are
                            // left unchecked.
                            Companies_CheckedList.SetItemChecked(index, SelectAllCompanies_CheckBox.Checked);
                        }
                        else
                        {
                            allCompaniesAreActive = false;
                        }
                    }
                }

                // The form is locked here, so the mode tells whether SelectAll is in use.
                if ((ExporterSelector.SelectedItem as ExportType)?.Type != ExportTypeEnum.SAF_T)
                {
                    // Example: with 3 companies, one deleted, this becomes false. `CheckedChanged`
                    // then sees 2 of 3 checked, so it leaves the two active companies checked.
                    SelectAllCompanies_CheckBox.Checked = allCompaniesAreActive;
                }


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

        private void LockForm(bool lockForm = true)
        {
            // Only top-level controls are toggled. UnlockForm re-enables all of them, SelectAll
            // only outside SAF-T mode.
            foreach (Control control in Controls)
            {
                // Only direct children of the form are toggled.
                control.Enabled = !lockForm;
            }
        }

        private void UnlockForm()
        {
            LockForm(false);
            // With no exporter selected yet, the type is not SAF-T, so select-all is enabled.
            SelectAllCompanies_CheckBox.Enabled = (ExporterSelector.SelectedItem as ExportType)?.Type != ExportTypeEnum.SAF_T;
        }

        private void Select_Btn_Click(object sender, EventArgs e)
        {
            if (ExporterSelector.SelectedItem == null)
            {
                return;
            }

            ExportType exporterType = ExporterSelector.SelectedItem as ExportType;

            // Exportador Rose selecionado
            if (exporterType.Type == ExportTypeEnum.ROSE_DATA)
            {
                // Verificações
                if (SubscriptionSelector.SelectedItem == null)
                {
                    MessageBox.Show("Selecione uma subscrição.");
                    return;
                }

                if (Companies_CheckedList.CheckedItems.Count == 0)
                {
                    MessageBox.Show("Selecione pelo menos uma empresa.");
                    return;
                }

                // Load companies
                Companies_CheckedList_SelectedIndexChanged(sender, e);

                // The exporter form receives the shared service and this form.
                RoseExporter roseExporter = new RoseExporter(exporterService, this);
                roseExporter.Show();
            }

            // Exportador Saf-T selecionado
            if (exporterType.Type == ExportTypeEnum.SAF_T)
            {
                // Verificações
                if (SubscriptionSelector.SelectedItem == null)
                {
                    MessageBox.Show("Selecione uma subscrição.");
                    return;
                }

                if (Companies_CheckedList.CheckedItems.Count == 0)
                {
                    MessageBox.Show("Selecione uma empresa.");
                    return;
                }

                if (Companies_CheckedList.CheckedItems.Count > 1)
                {
                    MessageBox.Show("Selecione apenas uma empresa.");
                    return;
                }

                // Load companies
                Companies_CheckedList_SelectedIndexChanged(sender, e);

                SaftExporter saftExporter = new SaftExporter(exporterService, this);
                saftExporter.Show();
            }

            // Failed checks return before this, leaving this form visible.
            Hide();
        }

        private void ExporterSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ExporterSelector.SelectedItem == null)
            {
                return;
            }

            // Esconder seleção de todas as empresas se exportar o Saf-T
            if ((ExporterSelector.SelectedItem as ExportType).Type == ExportTypeEnum.SAF_T)
            {
                // Unchecking select-all clears every item only if all were checked. Otherwise,
                // more than one checked item is reduced to the first. Example: with 2 of 3
                // checked, all are cleared and index 0 is checked, and that check's `ItemCheck`
                // unchecks the rest.
                SelectAllCompanies_CheckBox.Enabled = false;

                // Desselecionar seleção de todas as empresas
                if (SelectAllCompanies_CheckBox.Checked)
                {
                    SelectAllCompanies_CheckBox.Checked = false;
                }

                // Caso haja mais que uma empresa selecionada, limpar essas seleções
                if (Companies_CheckedList.CheckedItems.Count > 1)
                {
                    for (int i = 0; i < Companies_CheckedList.Items.Count; i++)
                    {
                        Companies_CheckedList.SetItemChecked(i, false);
                    }
                    Companies_CheckedList.SetItemChecked(0, true);
                }

                SelectAllCompanies_CheckBox.Visible = false;
            }
            else
            {
                SelectAllCompanies_CheckBox.Enabled = true;
                SelectAllCompanies_CheckBox.Visible = true;
            }
        }

        private void Companies_CheckedList_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (ExporterSelector.SelectedItem == null)
            {
                return;
            }

            // Se é pra exportar o Saf-T, não é possível selecionar mais que uma empresa = desseleciona qualquer que não seja a selecionada
            if ((ExporterSelector.SelectedItem as ExportType).Type == ExportTypeEnum.SAF_T)
            {
                // `ItemCheck` fires before the state changes, so `e.Index` is the item being
                // checked. The nested `ItemCheck` events from unchecking others carry `Unchecked`
                // and skip this loop.
                if (e.NewValue == CheckState.Checked)
                {
                    for (int i = 0; i < Companies_CheckedList.Items.Count; i++)
                    {
                        if (i != e.Index)
                        {
                            Companies_CheckedList.SetItemChecked(i, false);
                        }
                    }
                }
            }
        }
    }
}
