/*
 * Shows the main window, then loads the first command-line argument, if any, as the input file.
 */
using System.Windows;

namespace DalviTix
{
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            var mainWindow = new MainWindow();
            mainWindow.Show();

            if (e.Args.Length == 0)
                return;

            mainWindow.SetFile(e.Args[0]);
        }
    }
}
