/*
 * Window that uploads one file to an FTP server, filling its fields from the saved FTP settings
 * when it opens. Upload first saves the fields, then builds the URL from server, folder and file
 * name, streams the file into the request, and shows the server's reply or the exception's message
 * in the status line.
 */
using System;
using System.IO;
using System.Net;
using System.Windows;

namespace DalviTix
{
	/// <summary>
	/// Uploads the encrypted page to the user's own FTP server. The fields start from the saved
	/// settings, and Upload saves them again.
	/// </summary>
	public partial class FTPUpload : Window
	{
		private string file;

		public FTPUpload(string file)
		{
			InitializeComponent();

			this.file = file;
			fileName.Content = Path.GetFileName(file);

			var settings = new Properties.Settings();
			server.Text = settings.FTPServer;
			folder.Text = settings.FTPFolder;
			username.Text = settings.FTPUsername;
			password.Password = settings.FTPPassword;
			useSSL.IsChecked = settings.FTPUseSSL;
			usePassive.IsChecked = settings.FTPUsePassive;
		}

		void upload_Click(object sender, RoutedEventArgs e)
		{
			// Saved before the transfer starts, so the typed values are kept even when the upload
			// then fails.
			var settings = new Properties.Settings
			{
				FTPServer = server.Text,
				FTPFolder = folder.Text,
				FTPUsername = username.Text,
				FTPPassword = password.Password,
				FTPUseSSL = useSSL.IsChecked == true,
				FTPUsePassive = usePassive.IsChecked == true
			};
			settings.Save();

			try
			{
				// Single slashes: folder "/" gives ftp://server/name, "/pub/" gives
				// ftp://server/pub/name.
				string folderPath = folder.Text.Trim('/');
				string url = "ftp://" + server.Text + "/" + (folderPath == "" ? "" : folderPath + "/") + Path.GetFileName(file);

				using (Stream input = File.OpenRead(file))
				{
					FtpWebRequest request = (FtpWebRequest)WebRequest.Create(url);
					request.Method = WebRequestMethods.Ftp.UploadFile;
					// With an empty user name, no credentials are set on the request.
					if (username.Text != "")
						request.Credentials = new NetworkCredential(username.Text, password.Password);
					request.EnableSsl = settings.FTPUseSSL;
					request.UsePassive = settings.FTPUsePassive;

					// The upload stream is closed before GetResponse, which finishes the transfer
					// and returns the server's status text.
					using (Stream upload = request.GetRequestStream())
						input.CopyTo(upload);
					using (FtpWebResponse response = (FtpWebResponse)request.GetResponse())
						status.Text = response.StatusDescription;
				}
			}
			catch (Exception ex)
			{
				status.Text = ex.Message;
			}
		}

		void close_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
