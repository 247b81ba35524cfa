/*
 * Lets the user edit an ordered, shared list of output destinations: showing them in a list box,
 * adding new ones from a pop-up menu, reordering them and editing the selected one's settings in a
 * matching panel. The constructor looks for local Dropbox and Google Drive folders and offers
 * extra menu entries only for those it finds. Selection flows through SelectDestination, which
 * shows one panel, fills it through the Deploy overload for that type and keeps a single
 * SettingsChanged subscription on the current destination. Changes to the list go through
 * DestinationList.ListHasChanged, and the list's ListChanged event rebuilds the list box.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DalviTix
{
	public partial class DestinationSettingsWindow : Window
	{
		/// <summary>
		/// Shared with the caller, so reordering and additions here change the caller's list too.
		/// </summary>
		readonly DestinationList DestinationList;

		/// <summary>
		/// Built once in the constructor and reopened by addButton_Click for each add.
		/// </summary>
		ContextMenu contextMenu = new ContextMenu();

		/// <summary>
		/// The only destination whose SettingsChanged this window listens to; null means the empty
		/// panel is shown.
		/// </summary>
		Destination selectedDestination;
		/// <summary>
		/// Stays null when the Dropbox settings file can't be read or parsed, which hides its menu
		/// entry.
		/// </summary>
		string        dropBoxFolderPath;
		string        googleDriveFolderPath;
		/// <summary>
		/// True while UpdateList rebuilds the list box, so that destinationList_SelectionChanged
		/// ignores the selection events the rebuild raises.
		/// </summary>
		bool          updatingDestinations;


		public DestinationSettingsWindow(DestinationList list)
		{
			DestinationList = list;
			DestinationList.ListChanged += new EventHandler<EventArgs>(DestinationList_ListChanged);
			Closed += new EventHandler(Window_Closed);

			InitializeComponent();

            try
            {
			    // Takes the second line of Dropbox's host.db in the roaming application data
			    // folder, Base64-decodes it and reads it as UTF-8 text. Any failure (no file,
			    // fewer than two lines, bad Base64) is swallowed and leaves the path null.
			    string folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
			    string settings_file = Path.Combine(folder, @"Dropbox\host.db");
			    string[] lines = File.ReadAllLines(settings_file);
			    byte[] b64 = Convert.FromBase64String(lines[1]);
			    dropBoxFolderPath = Encoding.UTF8.GetString(b64);
            }
            catch (Exception)
            {
            }

			string home_folder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
			string drive_folder = Path.Combine(home_folder, "Google Drive");
			// Only the default "Google Drive" folder under the user profile is checked, and only
			// if it exists.
			if (Directory.Exists(drive_folder))
				googleDriveFolderPath = drive_folder;

			AddContextMenuItem("Generic 'Open' button", addOpenButton_Click);
			AddContextMenuItem("Generic 'Save as...' button", addSaveAsButton_Click);
			AddContextMenuItem("Generic 'E-mail to...' button", addEmailButton_Click);
            contextMenu.Items.Add(new Separator());
			AddContextMenuItem("Save to folder", addSaveToFolderButton_Click);
			// The cloud-folder entries sit between the two separators and are left out when their
			// folder wasn't found.
			if (dropBoxFolderPath != null)
				AddContextMenuItem("Save to Dropbox folder", addSaveToDropboxFolderButton_Click);
			if (googleDriveFolderPath != null)
				AddContextMenuItem("Save to Google Drive folder", addSaveToGoogleDriveFolderButton_Click);
            contextMenu.Items.Add(new Separator());
			AddContextMenuItem("Send via email", addSendByEmailButton_Click);
			AddContextMenuItem("Run program", addRunButton_Click);

			// Fills the list box once at startup; later refreshes come from ListChanged.
			UpdateList();
		}

		void AddContextMenuItem(string label, RoutedEventHandler handler)
		{
			MenuItem mi = new MenuItem();
			mi.Header = label;
			mi.Click += handler;
			contextMenu.Items.Add(mi);
		}

		/// <summary>
		/// The shared list and the selected destination outlive this window, so their handlers
		/// are removed here.
		/// </summary>
		void Window_Closed(object sender, EventArgs e)
		{
			DestinationList.ListChanged -= new EventHandler<EventArgs>(DestinationList_ListChanged);
			if (selectedDestination != null)
				selectedDestination.SettingsChanged -= new EventHandler<EventArgs>(selectedDestination_SettingsChanged);
		}

		void DestinationList_ListChanged(object sender, EventArgs e)
		{
			UpdateList();
		}

		void UpdateList()
		{
			updatingDestinations = true;

			// Clearing a list box that has a selection raises SelectionChanged with nothing
			// selected, which would clear selectedDestination if the flag weren't set.
			destinations.Items.Clear();

			foreach (Destination d in DestinationList.Items)
			{
				ListBoxItem item = new ListBoxItem();
				item.Content = d.GetLabel();
				item.Tag = d;
				item.Height = 30;
				destinations.Items.Add(item);

				// Compares by reference, so the destination that was selected stays highlighted
				// after a rebuild.
				if (selectedDestination == d) 
					destinations.SelectedItem = item;
			}

			updatingDestinations = false;
		}

        void button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var label = sender as Label;
			SelectDestination(label.Tag as Destination);
        }

		void SelectDestination(Destination destination)
		{
			// Unhooks the previous destination before switching, so at most one destination feeds
			// this window.
			if (selectedDestination != null)
				selectedDestination.SettingsChanged -= new EventHandler<EventArgs>(selectedDestination_SettingsChanged);

			selectedDestination = destination;

			// Only the panel matching the destination's runtime type stays visible; with no
			// destination, only gridNone does.
			gridNone      .Visibility = selectedDestination == null                                     ? Visibility.Visible : Visibility.Hidden;
			gridOpen      .Visibility = (selectedDestination as OpenDestination) != null                ? Visibility.Visible : Visibility.Hidden;
			gridSaveAs    .Visibility = (selectedDestination as SaveAsDestination) != null              ? Visibility.Visible : Visibility.Hidden;
			gridEmail     .Visibility = (selectedDestination as EmailDestination) != null               ? Visibility.Visible : Visibility.Hidden;
			gridRun       .Visibility = (selectedDestination as RunDestination) != null                 ? Visibility.Visible : Visibility.Hidden;
			gridSaveToFolder.Visibility = (selectedDestination as SaveToFolderDestination) != null      ? Visibility.Visible : Visibility.Hidden;
			gridSendToEmail.Visibility = (selectedDestination as SendByEmailDestination) != null        ? Visibility.Visible : Visibility.Hidden;
			
			if (selectedDestination != null)
			{
				selectedDestination.SettingsChanged += new EventHandler<EventArgs>(selectedDestination_SettingsChanged);
				// Called once directly so the panel shows the current settings without waiting for
				// a change event.
				selectedDestination_SettingsChanged(selectedDestination, null);
			}

			// Each cast is null unless the type matches, so only the matching overload does any
			// work. OpenDestination has no overload because its panel has no fields.
			Deploy(selectedDestination as SaveAsDestination);
			Deploy(selectedDestination as EmailDestination);
			Deploy(selectedDestination as RunDestination);
			Deploy(selectedDestination as SaveToFolderDestination);
			Deploy(selectedDestination as SendByEmailDestination);
		}

		void Deploy(SaveAsDestination destination)
		{
			if (destination == null)
				return;

			gridSaveAs.Tag = destination;
			// A missing key gives an empty string, so a new destination shows empty fields.
			this.saveAsDefaultFolder.Text = destination.Settings.Get("folder", "");
		}

		void Deploy(EmailDestination destination)
		{
			if (destination == null)
				return;

			gridEmail.Tag = destination;
		}

		void Deploy(RunDestination destination)
		{
			if (destination == null)
				return;

			gridRun.Tag = destination;
			runCommand.Text = destination.Settings.Get("command", "");
		}

		void Deploy(SaveToFolderDestination destination)
		{
			if (destination == null)
				return;

			gridSaveToFolder.Tag = destination;
			saveFolder.Text = destination.Settings.Get("folder", "");
		}

		void Deploy(SendByEmailDestination destination)
		{
			if (destination == null)
				return;

			gridSendToEmail.Tag = destination;
			emailFrom.Text = destination.Settings.Get("from", "");
			emailTo.Text = destination.Settings.Get("to", "");
			emailCc.Text = destination.Settings.Get("cc", "");
			emailBcc.Text = destination.Settings.Get("bcc", "");
			emailText.Text = destination.Settings.Get("text", "");
			emailSubject.Text = destination.Settings.Get("subject", "");
		}

		void selectedDestination_SettingsChanged(object sender, EventArgs e)
		{
			// Ignores events from a destination that is no longer selected.
			if (sender != selectedDestination)
				return;

			if (selectedDestination as SaveAsDestination != null)
				saveAsDefaultFolder.Text = selectedDestination.Settings.Get("folder", "");
		}

		void addButton_Click(object sender, RoutedEventArgs e)
		{
            Button button = sender as Button;

			contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Relative;
			contextMenu.PlacementTarget = button;
			// With relative placement, an offset of the button's height opens the menu just below
			// the button.
			contextMenu.VerticalOffset = button.ActualHeight;
			contextMenu.IsOpen = true;
		}

		void AddDestination(Destination destination)
		{
			// Selecting first means that the rebuild of the list box marks the new entry as
			// selected.
			SelectDestination(destination);

			this.DestinationList.Items.Add(destination);
			DestinationList.ListHasChanged();
		}

        void addOpenButton_Click(object sender, RoutedEventArgs e)
        {
			AddDestination(new OpenDestination());
        }

		void addSaveAsButton_Click(object sender, RoutedEventArgs e)
		{
			AddDestination(new SaveAsDestination());
		}

		void addEmailButton_Click(object sender, RoutedEventArgs e)
		{
			AddDestination(new EmailDestination());
		}

		void addSaveToFolderButton_Click(object sender, RoutedEventArgs e)
		{
			AddDestination(new SaveToFolderDestination());
		}

		void addSendByEmailButton_Click(object sender, RoutedEventArgs e)
		{
			AddDestination(new SendByEmailDestination());
		}

		void addRunButton_Click(object sender, RoutedEventArgs e)
		{
			AddDestination(new RunDestination());
		}

		void addSaveToDropboxFolderButton_Click(object sender, RoutedEventArgs e)
		{
			SaveToFolderDestination dest = new SaveToFolderDestination();
			// Presets the folder and label from the paths found in the constructor. This entry is
			// only in the menu when the path is not null.
			dest.Settings.Set("folder", dropBoxFolderPath);
			dest.Settings.Set("label", "Save to DropBox");
			AddDestination(dest);
		}

		void addSaveToGoogleDriveFolderButton_Click(object sender, RoutedEventArgs e)
		{
			SaveToFolderDestination dest = new SaveToFolderDestination();
			dest.Settings.Set("folder", googleDriveFolderPath);
			dest.Settings.Set("label", "Save to Google Drive");
			AddDestination(dest);
		}

		void smtpSettings_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			Global.ShowSMTPSettings();
		}

		void saveAsSelectFolder_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
			// The dialog starts at the folder already in the text box, and on cancel that text is
			// left as it was.
			folderDialog.SelectedPath = this.saveAsDefaultFolder.Text;
			var result = folderDialog.ShowDialog();
			if (result != System.Windows.Forms.DialogResult.OK)
				return;
			this.saveAsDefaultFolder.Text = folderDialog.SelectedPath;
		}

		void done_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		void destinationList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Selection changes raised by UpdateList's own rebuild are ignored here.
			if (updatingDestinations) 
				return;

            ListBoxItem item = destinations.SelectedItem as ListBoxItem;
			if (item == null)
			{
				SelectDestination(null);
				return;
			}

			SelectDestination(item.Tag as Destination);
		}

		void moveUp_Click(object sender, RoutedEventArgs e)
		{
			if (selectedDestination == null)
				return;

			// Starting at 1 means the first destination can't move up. For example, with [A, B, C]
			// and B selected, i = 1 swaps to [B, A, C].
			for (int i = 1; i < DestinationList.Items.Count; i++)
			{
				if (DestinationList.Items[i] == selectedDestination)
				{
					var t                    = DestinationList.Items[i];
					DestinationList.Items[i] = DestinationList.Items[i-1];
					DestinationList.Items[i-1] = t;
					DestinationList.ListHasChanged();
					return;
				}
			}
		}

		void moveDown_Click(object sender, RoutedEventArgs e)
		{
			if (selectedDestination == null)
				return;

			// Stopping before the last index means the last destination can't move down. For
			// example, with [A, B, C] and B selected, i = 1 swaps to [A, C, B].
			for (int i = 0; i < DestinationList.Items.Count - 1; i++)
			{
				if (DestinationList.Items[i] == selectedDestination)
				{
					var t                    = DestinationList.Items[i];
					DestinationList.Items[i] = DestinationList.Items[i+1];
					DestinationList.Items[i+1] = t;
					DestinationList.ListHasChanged();
					return;
				}
			}
		}
	}
}
