namespace DalviTix
{
	public static class Global
	{
		/// <summary>
		/// Steps of 1000 with at most one decimal, like the progress message's MB: 532 gives
		/// "532 bytes" and 2,400,000 gives "2.4 MB".
		/// </summary>
		public static string FileSizeToString(long bytes)
		{
			if (bytes < 1000)
				return bytes + " bytes";

			string[] units = { "KB", "MB", "GB" };
			double size = bytes / 1000.0;
			int unit = 0;
			while (size >= 1000 && unit < units.Length - 1)
			{
				size /= 1000;
				unit++;
			}
			return size.ToString("0.#") + " " + units[unit];
		}

		public static void ShowSMTPSettings()
		{
			new SMTPSettingsWindow().ShowDialog();
		}
	}
}
