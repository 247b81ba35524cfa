using System.Windows;

namespace DalviTix
{
	/// <summary>
	/// Edits the SMTP settings. Only OK saves them; Cancel, a dialog's IsCancel button, closes
	/// without saving.
	/// </summary>
	public partial class SMTPSettingsWindow : Window
	{
		public SMTPSettingsWindow()
		{
			InitializeComponent();

			SMTPSettings smtpSettings = SMTPSettings.FromSettings(new Properties.Settings());
			host.Text = smtpSettings.Host;
			port.Text = smtpSettings.GetPortString();
			username.Text = smtpSettings.Username;
			password.Password = smtpSettings.Password;
		}

		void ok_Click(object sender, RoutedEventArgs e)
		{
			var smtpSettings = new SMTPSettings
			{
				Host = host.Text,
				Port = SMTPSettings.StringToPort(port.Text),
				Username = username.Text,
				Password = password.Password
			};
			var settings = new Properties.Settings();
			smtpSettings.WriteToSettings(settings);
			settings.Save();

			DialogResult = true;
		}
	}
}
