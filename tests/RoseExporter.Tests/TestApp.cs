using Microsoft.Extensions.DependencyInjection;
using RoseExporter;
using System.Reflection;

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
        var services = new ServiceCollection();
        typeof(Program).GetMethod("ConfigureServices", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, [services]);
        return services.BuildServiceProvider();
    }

    public static T Control<T>(Form form, string name) =>
        (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

    /// <summary>
    /// Runs the body on a UI thread with its own message loop, as Application.Run gives the forms.
    /// </summary>
    public static void OnUiThread(Func<Task> body)
    {
        Exception failure = null;
        var thread = new Thread(() =>
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var task = body();
            while (!task.IsCompleted)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            failure = task.Exception?.InnerException;
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
            {
                form.Dispose();
            }
        });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        thread.Join();
        if (failure != null) throw failure;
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
