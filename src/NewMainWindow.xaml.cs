/*
 * Code-behind for a window that only loads its markup-defined components.
 */
namespace DalviTix
{
	public partial class NewMainWindow
	{
		public NewMainWindow ()
		{
			InitializeComponent();
		}
	}
}
