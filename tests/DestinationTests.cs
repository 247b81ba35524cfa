/*
 * Tests destination labels, settings events, the list's change notice and SMTP port parsing. A
 * label setting overrides the kind's name, Set reports the destination itself as the sender, and
 * port text is clamped into 0 to 65535.
 */
using System;
using Xunit;

namespace DalviTix.Tests
{
	public class DestinationTests
	{
		[Fact]
		public void LabelSettingReplacesTheKindName()
		{
			var destination = new SaveToFolderDestination();
			Assert.Equal("Save to folder", destination.GetLabel());
			Assert.Equal("Send via email", new SendByEmailDestination().GetLabel());

			destination.Settings.Set("label", "Save to DropBox");

			Assert.Equal("Save to DropBox", destination.GetLabel());
		}

		[Fact]
		public void SetRaisesSettingsChangedFromTheDestination()
		{
			var destination = new RunDestination();
			object sender = null;
			destination.SettingsChanged += (s, e) => sender = s;

			destination.Settings.Set("command", "notepad");

			Assert.Same(destination, sender);
			Assert.Equal("notepad", destination.Settings.Get("command", ""));
			// A key that was never set returns the caller's default.
			Assert.Equal("none", destination.Settings.Get("folder", "none"));
		}

		[Fact]
		public void ListHasChangedReachesListeners()
		{
			var list = new DestinationList();
			int changes = 0;
			list.ListChanged += (sender, e) => changes++;

			list.Items.Add(new OpenDestination());
			list.ListHasChanged();

			Assert.Equal(1, changes);
		}

		[Fact]
		public void SmtpPortTextBecomesAPortInRange()
		{
			// Empty or non-numeric text gives 0, which GetPortString shows as "default". Negative
			// values rise to 0, and values above 65535 fall to 65535.
			Assert.Equal(0, SMTPSettings.StringToPort(""));
			Assert.Equal(0, SMTPSettings.StringToPort("smtp"));
			Assert.Equal(587, SMTPSettings.StringToPort("587"));
			Assert.Equal(0, SMTPSettings.StringToPort("-5"));
			Assert.Equal(65535, SMTPSettings.StringToPort("70000"));
			Assert.Equal("default", new SMTPSettings { Port = 0 }.GetPortString());
			Assert.Equal("25", new SMTPSettings { Port = 25 }.GetPortString());
		}
	}
}
