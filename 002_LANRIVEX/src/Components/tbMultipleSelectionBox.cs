/*
 * Keeps Items and the child controls in step: Add appends the item and a ucSelectedItem holding a
 * reference back to this box, and Remove drops both and disposes the control.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace LANRIVEX.Components
{
	/// <summary>
	/// Box holding one ucSelectedItem per chosen item.
	/// </summary>
	public class tbMultipleSelectionBox : FlowLayoutPanel
	{
		public List<iSelectableObject> Items { get; private set; }

		public tbMultipleSelectionBox()
		{
			Items = new List<iSelectableObject>();
			BorderStyle = BorderStyle.Fixed3D;
			BackColor = System.Drawing.SystemColors.Window;
		}

		public void Add(iSelectableObject item)
		{
			Items.Add(item);
			Controls.Add(new ucSelectedItem(item, this));
		}

		public void Remove(ucSelectedItem item)
		{
			Items.Remove(item.Item);
			Controls.Remove(item);
			item.Dispose();
		}
	}
}
