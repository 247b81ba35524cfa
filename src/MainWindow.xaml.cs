/*
 * Keeps an encrypted HTML copy of one chosen file up to date in a per-window temporary folder. The
 * file arrives through SetFile, called from the command line, the open dialog or a drop. Any
 * change of file, passphrase or author goes through scheduleReencryption, which runs a
 * ReencryptionTask on a BackgroundWorker. If a run is already busy it is cancelled and flagged,
 * and the completion handler starts again with the current values. The result can be dragged out,
 * opened, saved elsewhere or uploaded. Author and passphrase settings are read at construction and
 * saved on close.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using System.ComponentModel;
using System.Net;

namespace DalviTix
{

public partial class MainWindow : Window
{
    private DestinationList destinationList = new DestinationList();
    /// <summary>
    /// Filled in the constructor and opened under the button by moreOptions_Click.
    /// </summary>
    private ContextMenu moreOptionsContextMenu = new ContextMenu();
    private PassphraseGenerator passphraseGenerator;

    /// <summary>
    /// Null means no file is selected; only SetFile changes it.
    /// </summary>
    private string inputFile;
    private BitmapSource inputFileIconSource;

    /// <summary>
    /// Path only; nothing here creates the folder.
    /// </summary>
    private string temporaryFolder;
    /// <summary>
    /// Output path for the current input inside temporaryFolder, or null with no input.
    /// </summary>
    private string encryptedFile;
    private BackgroundWorker backgroundWorker;
    /// <summary>
    /// Set when a change arrives while a run is busy; read by the completion handler.
    /// </summary>
    private bool needToRerunBackgroundWorker;

    private string newsUrl = "http://filelocker.example/news/windows/1.8/";
    private NewsWindow newsWindow;

    public MainWindow()
    {
        InitializeComponent();

        AddContextMenuItem("Upload to FTP server...", uploadToFTPServer_Click);

        Random random = new Random();
        // GetTempPath ends with a separator, so a draw of 184467 gives a folder named "184467"
        // under the temp directory.
        temporaryFolder = Path.GetTempPath() + random.Next();

        backgroundWorker = new BackgroundWorker();
        backgroundWorker.WorkerReportsProgress = true;
        backgroundWorker.WorkerSupportsCancellation = true;
        backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
        backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);
        backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(backgroundWorker_ProgressChanged);

        Properties.Settings settings = new Properties.Settings();
        // An empty stored author falls back to the Windows user name.
        author.Text = (settings.Author == "") ? Environment.UserName : settings.Author;

        passphraseGenerator = new PassphraseGenerator(settings.PassphraseStrategy, settings.PassphraseLength);
        passphraseGenerator.PassphraseSelected += new EventHandler<EventArgs>(passphraseGenerator_PassphraseSelected);
        // backgroundWorker must already exist here, or scheduleReencryption returns early and no
        // first pass runs.
        SetFile(null);

        passphrase.Focus();

        // Runs the news check later instead of during construction; any exception inside it is
        // swallowed.
        var delayedAsynchronousTask = new DelayedAsynchronousTask<object>(null, CheckForNewVersion);
        delayedAsynchronousTask.Schedule(6, null);
    }

    private void CheckForNewVersion(object task)
    {
        WebClient webClient = new WebClient();
        try
        {
            // Skips the check while the news window is already open.
            if (newsWindow != null && newsWindow.IsVisible)
                return;

            string newsHtml = webClient.DownloadString(newsUrl);
            if (newsHtml == null)
                return;

            string newsLastModified = webClient.ResponseHeaders.Get("Last-Modified");
            var settings = new Properties.Settings();
            // Same Last-Modified as last time means this news was already shown, so news appears
            // once per change on the server.
            if (settings.NewsLastModified == newsLastModified)
                return;

            // Saved before the window opens, so a failure while showing it is not retried.
            settings.NewsLastModified = newsLastModified;
            settings.Save();

            // BeginInvoke builds the window on the window's dispatcher thread, whichever thread
            // runs this check.
            Dispatcher.BeginInvoke(
                new Action(
                    delegate()
                    {
                        newsWindow = new NewsWindow(this, newsUrl);
                        newsWindow.Show();
                    }
                )
            );
        }
        catch (Exception)
        {
            // don't interrupt initial startup process if this fails for some reason...
        }
        finally
        {
            webClient.Dispose();
        }
    }

    private void passphraseGenerator_PassphraseSelected(object sender, EventArgs e)
    {
        passphrase.Text = passphraseGenerator.SelectedPassphrase();
        // Puts the caret after the new passphrase.
        passphrase.SelectionStart = passphrase.Text.Length;
        passphrase.Focus();
    }

    /// <summary>
    /// Any exception while reading the size yields "unknown size" rather than failing the whole
    /// label.
    /// </summary>
    private string fileSizeLabel(string file)
    {
        try
        {
            FileInfo fileInfo = new FileInfo(inputFile);
            return Global.FileSizeToString(fileInfo.Length);
        }
        catch
        {
            return "unknown size";
        }
    }

    public void SetFile(string file)
    {
        if (encryptedFile != null)
        {
            try
            {
                // Removes the previous file's output before the path changes; failures are
                // ignored.
                File.Delete(encryptedFile);
            }
            catch (Exception)
            {
                // don't interrupt clean up process if this fails for some reason...
            }
        }

        inputFile = file;
        if (inputFile == null)
        {
            encryptedFile = null;
            inputFilePanel.Visibility = Visibility.Hidden;
            inputFileImage.Visibility = Visibility.Visible;
        }
        else
        {
            // For "C:\Docs\report.pdf" this gives temporaryFolder + "\report (encrypted).html".
            encryptedFile = temporaryFolder + @"\" + Path.GetFileNameWithoutExtension(inputFile) + " (encrypted).html";

            inputFileIconSource = FileIcon.GetExtraLargeIcon(inputFile);
            inputFileIcon.Source = inputFileIconSource;
            fileName.Content = Path.GetFileName(inputFile);
            System.DateTime modificationDate = File.GetLastWriteTime(inputFile);
            // Two lines: the folder, then "size, long date, long time" of the last write.
            fileInfo.Content = Path.GetDirectoryName(inputFile) + "\n" + fileSizeLabel(inputFile) + ", " + modificationDate.ToLongDateString() + ", " + modificationDate.ToLongTimeString();
            inputFilePanel.Visibility = Visibility.Visible;
            inputFileImage.Visibility = Visibility.Hidden;

            // A new file always gets a freshly generated passphrase.
            passphraseGenerator.GenerateNewPassphrase();
            passphraseGenerator.PassphraseWasSelected();
        }

        // Runs for a null file too, so the status area resets to "Encrypting...".
        scheduleReencryption();
    }

    private void encryptedFileIcon_MouseDown(object sender, MouseButtonEventArgs e)
    {
        DataObject dragData = new DataObject();
        StringCollection paths = new StringCollection();
        paths.Add(encryptedFile);
        dragData.SetFileDropList(paths);
        
        // Copy only, so a drop target copies the temporary file rather than moving it.
        DragDrop.DoDragDrop(encryptedFileIcon, dragData, DragDropEffects.Copy);
    }

    /// <summary>
    /// Resets the status area, then either starts a run or, if one is busy, cancels it and marks a
    /// rerun.
    /// </summary>
    private void scheduleReencryption()
    {
        if (backgroundWorker == null) // window has been closed
            return;

        encryptionMessage.Content = "Encrypting...";

        encryptedFilePanel.Visibility = Visibility.Hidden;
        encryptionMessage.Visibility = Visibility.Visible;
        encryptionProgressBar.Visibility = Visibility.Hidden;
        encryptionProgress.Visibility = Visibility.Hidden;

        if (backgroundWorker.IsBusy)
        {
            backgroundWorker.CancelAsync();
            // Several calls while busy collapse into a single rerun.
            needToRerunBackgroundWorker = true;
            return;
        }

        // The task captures the current values; edits after this point reach only the next run.
        ReencryptionTask task = new ReencryptionTask(inputFile, inputFileIconSource, passphrase.Text, author.Text, encryptedFile);
        backgroundWorker.RunWorkerAsync(task);
        needToRerunBackgroundWorker = false;
    }

    private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
    {
        ReencryptionTask task = (ReencryptionTask)e.Argument;
        // Runs on the worker thread and gets the worker itself.
        task.Run(backgroundWorker);
        // The task itself is the result, so the completion handler can read its outputs and Error.
        e.Result = task;
    }

    private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        ReencryptionProgress progress = (ReencryptionProgress)e.UserState;
        double percentage = progress.Percentage();

        encryptionProgressBar.Visibility = Visibility.Visible;
        encryptionProgress.Visibility = Visibility.Visible;
        // Percentage is a fraction: a 300-pixel bar at 0.25 gets a 75-pixel fill.
        encryptionProgress.Width = encryptionProgressBar.ActualWidth * percentage;
        // Decimal megabytes rounded to whole: 12,400,000 bytes shows "12 MB".
        encryptionMessage.Content = "Encrypting... " + (progress.DoneBytes/1000.0/1000.0).ToString("0") + " MB";
    }

    private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        // A stale or cancelled run is discarded and a fresh one starts with current inputs.
        if (needToRerunBackgroundWorker || e.Cancelled)
        {
            scheduleReencryption();
            return;
        }

        // Checked before e.Result, because reading Result after an exception in DoWork rethrows
        // it.
        if (e.Error != null)
        {
            return; // leave encryption block intact to avoid flickering
        }

        ReencryptionTask task = (ReencryptionTask)e.Result;
        if (task.Error == null)
        {
            encryptedFileName.Content = Path.GetFileName(task.OutputFile);
            encryptedFileAuthor.Content = task.Author;
            encryptedFilePassphrase.Content = task.PassPhrase;

            encryptedFilePanel.Visibility = Visibility.Visible;
            encryptionMessage.Visibility = Visibility.Hidden;
            encryptionProgressBar.Visibility = Visibility.Hidden;
            encryptionProgress.Visibility = Visibility.Hidden;
        }
        else
        {
            // The task's own error text replaces the progress message; the result panel stays
            // hidden.
            encryptionMessage.Content = task.Error;
        }   
    }

    private void passphrase_TextInput(object sender, TextCompositionEventArgs e)
    {
        // TextInput and TextChanged can both fire for one keystroke; the second call only marks a
        // rerun if the first started a run.
        scheduleReencryption();
    }

    private void passphrase_TextChanged(object sender, TextChangedEventArgs e)
    {
        // Do not remove this. When a passphrase is generated, a TextInput event
        // isn't received, but a TextChanged event is, so this is important.
        scheduleReencryption();
    }

    private void author_TextChanged(object sender, TextChangedEventArgs e)
    {
        scheduleReencryption();
    }

    private void openButton_Click(object sender, RoutedEventArgs e)
    {
        // Opens the temporary HTML with the default handler for its type.
        Process.Start(encryptedFile);
    }

    private void saveAsButton_Click(object sender, RoutedEventArgs e)
    {
        SaveFileDialog saveFileDialog = new SaveFileDialog();
        saveFileDialog.InitialDirectory = Path.GetDirectoryName(inputFile);
        // Name without extension; the dialog adds .html from DefaultExt.
        saveFileDialog.FileName = Path.GetFileNameWithoutExtension(encryptedFile);
        saveFileDialog.DefaultExt = ".html";
        saveFileDialog.Filter = "HTML documents (.html)|*.html";

        bool? result = saveFileDialog.ShowDialog();

        if (result == true)
        {
            // An existing file at the chosen path is overwritten.
            File.Copy(encryptedFile, saveFileDialog.FileName, true);
        }
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        // cancel the automatic re-encryption by relieving it of the file it's encrypting:
        SetFile(null);

        try
        {
            // Non-recursive delete, which only works on an empty folder; SetFile(null) above has
            // already removed the encrypted file.
            Directory.Delete(temporaryFolder);
        }
        catch (Exception)
        {
            // last attempt to clean the temp folder failed...
        }

        // since this window is being closed, save session settings for next time:
        var settings = new Properties.Settings
        {
            Author = author.Text,
            PassphraseStrategy = passphraseGenerator.Strategy,
            PassphraseLength = passphraseGenerator.Length
        };
        settings.Save();

        // Ends the application, closing any news or other windows still open.
        Application.Current.Shutdown(0);
    }

    private void Window_Drop(object sender, DragEventArgs e)
    {
        if (!canDrop(e))
            return;

        string[] fileList = e.Data.GetData(DataFormats.FileDrop, true) as string[];
        // Ignores the window's own output dropped back onto it, as from the encryptedFileIcon
        // drag.
        if (fileList[0] == encryptedFile) // ignore drop of encrypted file on window
            return;

        SetFile(fileList[0]);
    }

    private bool canDrop(DragEventArgs e)
    {
        if (!e.Data.GetDataPresent(DataFormats.FileDrop, true))
            return false;

        string[] fileList = e.Data.GetData(DataFormats.FileDrop, true) as string[];
        // Only a drop of exactly one file is accepted.
        return fileList.Length == 1;
    }

    private void Window_DragOver(object sender, DragEventArgs e)
    {
        // Accepted drags keep the default effect; others show "no drop".
        if (canDrop(e))
            return;

        e.Effects = DragDropEffects.None;
        e.Handled = true;
    }

    private void OpenFile(object sender, MouseButtonEventArgs e)
    {
        OpenFileDialog fileDialog = new OpenFileDialog();
        fileDialog.Filter = "All files|*.*";
        if (inputFile != null)
        {
            fileDialog.InitialDirectory = Path.GetDirectoryName(inputFile);
            fileDialog.FileName = Path.GetFileName(inputFile);
        }

        bool? result = fileDialog.ShowDialog();

        if (result == true)
        {
            SetFile(fileDialog.FileName);
        }
    }

    private void logo_MouseDown(object sender, MouseButtonEventArgs e)
    {
        try
        {
            Process.Start("http://filelocker.example");
        }
        catch (Exception)
        {
            // this isn't required functionality, it's just convenient...
            MessageBox.Show("Type filelocker.example in your web browser to visit our website.");
        }
    }

    private void generatePasswordButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        passphraseGenerator.GenerateNewPassphrase();
        passphraseGenerator.PassphraseWasSelected();
    }

    private void generatePasswordButton_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
        PassphraseSelectionWindow window = new PassphraseSelectionWindow(passphraseGenerator);
        // Centres under this window, clamped to the primary screen: Left 100, Width 500 and a
        // 300-wide popup give 200, kept below 1920 − 300 on a 1920-wide screen.
        window.Left = Math.Max(0, Math.Min(SystemParameters.FullPrimaryScreenWidth - window.Width, this.Left + (this.Width - window.Width) * 0.5));
        window.Top = this.Top + 180;
        window.Show();
    }

    private void settingsButton_MouseDown(object sender, MouseButtonEventArgs e)
    {
        new DestinationSettingsWindow(destinationList).Show();
    }

    private void news_MouseDown(object sender, MouseButtonEventArgs e)
    {
        if (newsWindow == null || !newsWindow.IsVisible)
        {
            newsWindow = new NewsWindow(this, newsUrl);
            newsWindow.Show();
        }
        else
        {
            newsWindow.Close();
            newsWindow = null;
        }
    }

    private void moreOptions_Click(object sender, RoutedEventArgs e)
    {
        Button button = sender as Button;
        moreOptionsContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Relative;
        moreOptionsContextMenu.PlacementTarget = button;
        // Opens the menu directly below the button.
        moreOptionsContextMenu.VerticalOffset = button.ActualHeight;
        moreOptionsContextMenu.IsOpen = true;
    }

    private void uploadToFTPServer_Click(object sender, RoutedEventArgs e)
    {
        // Uploads whatever encrypted file is current at the moment of the click.
        new FTPUpload(encryptedFile).Show();
    }

    private void AddContextMenuItem(string label, RoutedEventHandler handler)
    {
        MenuItem menuItem = new MenuItem();
        menuItem.Header = label;
        menuItem.Click += handler;
        moreOptionsContextMenu.Items.Add(menuItem);
    }
} // end of MainWindow class

} // end of namespace
