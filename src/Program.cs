/*
 * Starts the WinForms application: it enables visual styles, registers extra text encodings,
 * builds a dependency injection container, picks the deployment environment from the command line
 * and runs the login form as the main window. The chosen environment goes into the static Settings
 * class.
 */
using Microsoft.Extensions.DependencyInjection;
using RoseExporter.Auth;
using RoseExporter.Services;
using System.Text;

namespace RoseExporter
{
    static class Program
    {
        private static ServiceProvider serviceProvider;

        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // System-aware high DPI is set by app.manifest, since net48 has no SetHighDpiMode.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Adds the code page encodings from CodePagesEncodingProvider to those
            // Encoding.GetEncoding can return.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

            var services = new ServiceCollection();
            ConfigureServices(services);

            serviceProvider = services.BuildServiceProvider();

            // The form is resolved before the arguments are read, so the environment is fixed only
            // afterwards, though still before the form is shown.
            var loginSubscription = serviceProvider.GetRequiredService<LoginSubscription>();

            Settings.AppEnviroment = "PD";

            // Only exact, case-sensitive matches count. The first recognised switch wins through
            // break, unknown arguments are skipped, and with none the value stays PD. Example: /dv
            // /st gives DV.
            foreach (var arg in args)
            {
                if (arg == "/st")
                {
                    Settings.AppEnviroment = "ST";
                    break;
                }
                else if (arg == "/dv")
                {
                    Settings.AppEnviroment = "DV";
                    break;
                }
                else if (arg == "/pd")
                {
                    Settings.AppEnviroment = "PD";
                    break;
                }
            }

            Application.Run(loginSubscription);
        }

        private static void ConfigureServices(IServiceCollection services)
        {
            // Each service is a singleton, so one instance is shared for the whole run.
            services.AddSingleton<ExporterService>();
            services.AddSingleton<AuthProvider>();
            services.AddSingleton<RoseService>();
            services.AddSingleton<RoseExporter>();
            services.AddSingleton<LoginSubscription>();

        }


    }
}
