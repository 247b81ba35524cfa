using System;
using System.Collections.Generic;

namespace DalviTix
{
	/// <summary>
	/// A place the encrypted file can go, with its settings as strings. A change of a setting
	/// raises SettingsChanged with the destination as sender.
	/// </summary>
	public abstract class Destination
	{
		private string kindName;

		public DestinationSettings Settings { get; private set; }

		public event EventHandler<EventArgs> SettingsChanged;

		protected Destination(string kindName)
		{
			this.kindName = kindName;
			Settings = new DestinationSettings(this);
		}

		/// <summary>
		/// A "label" setting (the Dropbox and Google Drive entries set one) replaces the kind's name.
		/// </summary>
		public string GetLabel()
		{
			return Settings.Get("label", kindName);
		}

		internal void SettingsHaveChanged()
		{
			SettingsChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	public class DestinationSettings
	{
		private Destination destination;
		private Dictionary<string, string> values = new Dictionary<string, string>();

		internal DestinationSettings(Destination destination)
		{
			this.destination = destination;
		}

		public string Get(string key, string defaultValue)
		{
			string value;
			return values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public void Set(string key, string value)
		{
			values[key] = value;
			destination.SettingsHaveChanged();
		}
	}

	public class OpenDestination : Destination
	{
		public OpenDestination() : base("Open") { }
	}

	public class SaveAsDestination : Destination
	{
		public SaveAsDestination() : base("Save as...") { }
	}

	public class EmailDestination : Destination
	{
		public EmailDestination() : base("E-mail to...") { }
	}

	public class SaveToFolderDestination : Destination
	{
		public SaveToFolderDestination() : base("Save to folder") { }
	}

	public class SendByEmailDestination : Destination
	{
		public SendByEmailDestination() : base("Send via email") { }
	}

	public class RunDestination : Destination
	{
		public RunDestination() : base("Run program") { }
	}
}
