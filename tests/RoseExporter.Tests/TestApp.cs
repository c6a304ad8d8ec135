using Microsoft.Extensions.DependencyInjection;
using RoseExporter;
using RoseExporter.Resources;
using RoseExporter.Services;
using System.Reflection;
using System.Xml.Linq;

// The services, selection and token are static in the app, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Joins the app's classes as Program does, against the stand-ins that stubs/run.sh starts.
/// </summary>
static class TestApp
{
    public static ServiceProvider Services()
    {
        Settings.AppEnviroment = "PD";
        // A fresh selection and fresh counts, as at the program's start.
        typeof(ExporterService).GetProperty(nameof(ExporterService.SelectedInfo)).SetValue(null, new SelectedInfo());
        ExporterService.ResetXLSXErrors();
        ExporterService.ResetSAFTErrors();
        var services = new ServiceCollection();
        typeof(Program).GetMethod("ConfigureServices", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, [services]);
        return services.BuildServiceProvider();
    }

    /// <summary>
    /// Signs in, picks the first subscription and the named companies, and a new folder, as the
    /// login window and the folder dialog leave the selection.
    /// </summary>
    public static async Task<string> Select(ExporterService exporter, params string[] companies)
    {
        await exporter.GetSubscriptionsAsync();
        exporter.SelectSubscription(exporter.AppInstances[0]);
        exporter.SelectedCompanies((await exporter.GetCompaniesAsync()).Where(c => companies.Contains(c.NaturalKey)).ToList());
        return ChooseNewFolder();
    }

    /// <summary>What the folder dialog leaves when the user picks a new folder.</summary>
    public static string ChooseNewFolder()
    {
        var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        typeof(ExporterService).GetProperty(nameof(ExporterService.FolderToSaveDocuments)).SetValue(null, folder);
        return folder;
    }

    /// <summary>
    /// Shows the login window as Program starts it, once it has signed in and listed the first
    /// subscription's companies.
    /// </summary>
    public static async Task<LoginSubscription> ShowLogin(ServiceProvider services)
    {
        var login = services.GetRequiredService<LoginSubscription>();
        login.Show();
        var companies = Control<CheckedListBox>(login, "Companies_CheckedList");
        var exporterSelector = Control<ComboBox>(login, "ExporterSelector");
        await Until(() => companies.Items.Count == 4 && exporterSelector.Items.Count == 2);
        return login;
    }

    /// <summary>
    /// Runs the body in a new app domain, which reads its own copy of App.config with the given
    /// settings of a section changed, as a user would edit the file.
    /// </summary>
    public static void WithSettings(string section, Dictionary<string, string> settings, CrossAppDomainDelegate body)
    {
        var config = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
        foreach (var setting in settings)
        {
            config.Root.Element(section).Elements("add").Single(e => (string)e.Attribute("key") == setting.Key).SetAttributeValue("value", setting.Value);
        }
        var file = Path.GetTempFileName();
        config.Save(file);
        var domain = AppDomain.CreateDomain(section, null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = file });
        domain.DoCallBack(body);
        AppDomain.Unload(domain);
        File.Delete(file);
    }

    public static T Control<T>(Form form, string name) =>
        (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

    /// <summary>
    /// Runs the body on the UI thread, whose message loop gives the forms what Application.Run
    /// gives them, and closes the forms that it leaves open.
    /// </summary>
    public static void OnUiThread(Func<Task> body)
    {
        var done = new TaskCompletionSource<bool>();
        uiThread.Value.Post(async _ =>
        {
            try
            {
                await body();
                done.SetResult(true);
            }
            catch (Exception e)
            {
                done.SetException(e);
            }
            finally
            {
                answering?.Dispose();
                answering = null;
                foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                {
                    form.Dispose();
                }
            }
        }, null);
        done.Task.GetAwaiter().GetResult();
    }

    // One UI thread for the whole run: Mono's WindowsFormsSynchronizationContext posts to the
    // thread that first made one.
    private static readonly Lazy<SynchronizationContext> uiThread = new(() =>
    {
        var ready = new TaskCompletionSource<SynchronizationContext>();
        var thread = new Thread(() =>
        {
            var context = new WindowsFormsSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(context);
            ready.SetResult(context);
            Application.Run();
        }) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        return ready.Task.Result;
    });

    private static System.Windows.Forms.Timer answering;

    /// <summary>
    /// Closes each message box that the forms show on this UI thread, and keeps its text.
    /// </summary>
    public static List<string> AnswerMessageBoxes()
    {
        var texts = new List<string>();
        var timer = answering = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (sender, e) =>
        {
            foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
            {
                texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                box.Close();
            }
        };
        timer.Start();
        return texts;
    }

    /// <summary>Lets the form's own handlers run until the condition holds.</summary>
    public static async Task Until(Func<bool> condition, int seconds = 30)
    {
        for (var waited = 0; !condition(); waited += 50)
        {
            if (waited > seconds * 1000) throw new TimeoutException();
            await Task.Delay(50);
        }
    }
}
