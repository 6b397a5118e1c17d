using System.Windows.Forms;

namespace DorviRaBuilderControl
{
	public partial class JalnoTixBuilderControl:UserControl
	{
		// Private members to track add items.
		private int addIndex;
		/// <summary>
		/// addItem is set while an existing item is being edited and null while a new block is
		/// being added.
		/// </summary>
		private ListViewItem addItem;
	}
}
