/*
 * Holds SMTP host, port and credentials, copies them to and from the application's Settings
 * object, and converts port text into a number.
 */
using System.Net.Sockets;
using DalviTix.Properties;

namespace DalviTix
{
	class SMTPSettings
	{
		public string Host;
		public int Port;
		public string Username;
		public string Password;

		/// <summary>
		/// A port of zero is shown as "default".
		/// </summary>
		internal string GetPortString()
		{
			return ((Port != 0) ? Port.ToString() : "default");
		}
		
		/// <summary>
		/// Converts a string to a port number. Invalid numbers become zero
		/// (default), and range checking applied.
		/// </summary>
		internal static int StringToPort (string str)
		{
			int n = 0;
			// On failed parsing TryParse leaves n at 0, for example "abc" gives 0, "-5" gives 0
			// and "70000" gives 65535.
			int.TryParse(str, out n);
			if (n < 0)
			{
				n = 0;
			}
			if (n > 65535)
			{
				n = 65535;
			}
			return n;
		}
		
		public void WriteToSettings(Settings settings)
		{
			settings.SMTPHost = Host;
			settings.SMTPPort = Port;
			settings.SMTPUsername = Username;
			settings.SMTPPassword = Password;
		}
		
		internal static SMTPSettings FromSettings(Settings settings)
		{
			return new SMTPSettings() { 
				Host = settings.SMTPHost,
				Port = settings.SMTPPort,
				Username = settings.SMTPUsername,
				Password = settings.SMTPPassword
			};
		}

	}
}
