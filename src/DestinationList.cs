using System;
using System.Collections.Generic;

namespace DalviTix
{
	/// <summary>
	/// The destinations in their order. Whoever changes Items calls ListHasChanged, so every window
	/// showing the list can refresh.
	/// </summary>
	public class DestinationList
	{
		public List<Destination> Items { get; } = new List<Destination>();

		public event EventHandler<EventArgs> ListChanged;

		public void ListHasChanged()
		{
			ListChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
