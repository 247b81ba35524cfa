/*
 * Opens a window over its owner that browses to the given address.
 */
using System.Windows;

namespace DalviTix
{
	public partial class NewsWindow : Window
	{
		public NewsWindow(Window owner, string url)
		{
			InitializeComponent();

			Owner = owner;
			webBrowser.Navigate(url);
		}
	}
}
