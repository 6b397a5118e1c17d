/*
 * Lets a user assemble an ordered list of BuilderBlock objects. On load it instantiates one of
 * every BuilderBlock subclass in the loaded assemblies and groups them into toolbox tabs by
 * BlockType, loading each icon once from an embedded resource or an Icons folder. Dragging a
 * toolbox item onto commandListView makes a fresh instance and opens a generated popup to edit its
 * writable properties. Dragging inside the list reorders it, and the context menu edits, deletes
 * or moves items. The fields addIndex and addItem carry the insert position and the edited item
 * from the opening handler to okButton_Click, so addItem must be set before ShowNewBlockWindow
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using JalnoTix.Builder;

namespace DorviRaBuilderControl
{
	partial class JalnoTixBuilderControl
	{
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JalnoTixBuilderControl));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.commandTabs = new System.Windows.Forms.TabControl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.listView1 = new System.Windows.Forms.ListView();
            this.commandListView = new System.Windows.Forms.ListView();
            this.ctxBlocks = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.moveUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.iconImageList = new System.Windows.Forms.ImageList(this.components);
            this.tableLayoutPanel.SuspendLayout();
            this.commandTabs.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.ctxBlocks.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 215F));
            this.tableLayoutPanel.Controls.Add(this.commandTabs, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.commandListView, 0, 0);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 1;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(402, 144);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // commandTabs
            // 
            this.commandTabs.Alignment = System.Windows.Forms.TabAlignment.Right;
            this.commandTabs.Controls.Add(this.tabPage2);
            this.commandTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.commandTabs.HotTrack = true;
            this.commandTabs.Location = new System.Drawing.Point(190, 3);
            this.commandTabs.Multiline = true;
            this.commandTabs.Name = "commandTabs";
            this.commandTabs.SelectedIndex = 0;
            this.commandTabs.Size = new System.Drawing.Size(209, 138);
            this.commandTabs.TabIndex = 1;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.listView1);
            this.tabPage2.Location = new System.Drawing.Point(4, 4);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(182, 130);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Advanced Controls";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // listView1
            // 
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.Location = new System.Drawing.Point(3, 3);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(176, 124);
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            // 
            // commandListView
            // 
            this.commandListView.Activation = System.Windows.Forms.ItemActivation.OneClick;
            this.commandListView.AllowDrop = true;
            this.commandListView.ContextMenuStrip = this.ctxBlocks;
            this.commandListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.commandListView.LargeImageList = this.iconImageList;
            this.commandListView.Location = new System.Drawing.Point(3, 3);
            this.commandListView.MultiSelect = false;
            this.commandListView.Name = "commandListView";
            this.commandListView.Size = new System.Drawing.Size(181, 138);
            this.commandListView.SmallImageList = this.iconImageList;
            this.commandListView.TabIndex = 2;
            this.commandListView.UseCompatibleStateImageBehavior = false;
            this.commandListView.View = System.Windows.Forms.View.List;
            this.commandListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.commandListView_MouseDoubleClick);
            this.commandListView.DragDrop += new System.Windows.Forms.DragEventHandler(this.commandListView_DragDrop);
            this.commandListView.DragEnter += new System.Windows.Forms.DragEventHandler(this.commandListView_DragEnter);
            this.commandListView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.commandListView_ItemDrag);
            // 
            // ctxBlocks
            // 
            this.ctxBlocks.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.toolStripSeparator1,
            this.moveUpToolStripMenuItem,
            this.moveDownToolStripMenuItem});
            this.ctxBlocks.Name = "ctxBlocks";
            this.ctxBlocks.Size = new System.Drawing.Size(139, 98);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
            this.editToolStripMenuItem.Text = "Edit";
            this.editToolStripMenuItem.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(135, 6);
            // 
            // moveUpToolStripMenuItem
            // 
            this.moveUpToolStripMenuItem.Name = "moveUpToolStripMenuItem";
            this.moveUpToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
            this.moveUpToolStripMenuItem.Text = "Move Up";
            this.moveUpToolStripMenuItem.Click += new System.EventHandler(this.moveUpToolStripMenuItem_Click);
            // 
            // moveDownToolStripMenuItem
            // 
            this.moveDownToolStripMenuItem.Name = "moveDownToolStripMenuItem";
            this.moveDownToolStripMenuItem.Size = new System.Drawing.Size(138, 22);
            this.moveDownToolStripMenuItem.Text = "Move Down";
            this.moveDownToolStripMenuItem.Click += new System.EventHandler(this.moveDownToolStripMenuItem_Click);
            // 
            // iconImageList
            // 
            this.iconImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("iconImageList.ImageStream")));
            this.iconImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.iconImageList.Images.SetKeyName(0, "firebird32.png");
            // 
            // JalnoTixBuilderControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "JalnoTixBuilderControl";
            this.Size = new System.Drawing.Size(402, 144);
            this.Load += new System.EventHandler(this.JalnoTixBuilderControl_Load);
            this.tableLayoutPanel.ResumeLayout(false);
            this.commandTabs.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ctxBlocks.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		/// <summary>
		/// The context menu and the image list are created with this container, so disposing it
		/// releases them.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		private System.Windows.Forms.TabControl commandTabs;
		private System.Windows.Forms.TabPage tabPage2;
		/// <summary>
		/// The user's ordered block list: each item's Tag holds the BuilderBlock it shows, and
		/// GetBlockList reads them back in display order.
		/// </summary>
		private System.Windows.Forms.ListView commandListView;
		private System.Windows.Forms.ImageList iconImageList;
		/// <summary>
		/// RebuildTabs clears every tab page at run time, so tabPage2 and this list appear only in
		/// the designer.
		/// </summary>
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ContextMenuStrip ctxBlocks;
		private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem moveUpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem moveDownToolStripMenuItem;
		#endregion

		#region Events

		public JalnoTixBuilderControl()
		{
			InitializeComponent();
			// The control stays disabled until SetBlockList receives a non-null list.
			Disable();
		}
		#region The BlockControl and its tabs

		private void JalnoTixBuilderControl_Load(object sender, EventArgs e)
		{
			// Reflection over the assemblies and icon loading run only at run time; in the
			// designer, the designer-built tab page stays.
			if (!DesignMode)
			{
				List<BuilderBlock> blockTypes = GetBlockTypes();
				RebuildTabs(blockTypes);
			}
		}

		/// <summary>
		/// Toolbox views show a Copy cursor for list items but have no DragDrop handler, so
		/// dropping back onto a toolbox does nothing.
		/// </summary>
		private void view_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent(typeof(ListViewItem)))
				e.Effect = DragDropEffects.Copy;
			else
				e.Effect = DragDropEffects.None;
		}

		/// <summary>
		/// Toolbox drags allow only Copy, which commandListView_DragEnter uses to tell them apart
		/// from reorders inside the list.
		/// </summary>
		private void view_ItemDrag(object sender, ItemDragEventArgs e)
		{
			((ListView)sender).DoDragDrop(e.Item, DragDropEffects.Copy);
		}

		/// <summary>
		/// The buttons are added directly to the popup form's Controls, so Parent is that form.
		/// </summary>
		private void cancelButton_Click(object sender, EventArgs e)
		{
			((Form)((Button)sender).Parent).Close();
		}

		/// <summary>
		/// Called by the OK button, or directly with null EventArgs when the block has no writable
		/// properties. It parses and writes every field, then inserts a new list item or refreshes
		/// the edited one.
		/// </summary>
		private void okButton_Click(object sender, EventArgs e)
		{
			Form blockEditForm = (Form)((Button)sender).Parent;
			Type t = blockEditForm.Tag.GetType();
			object o = blockEditForm.Tag;
			string propertyName = "";
			// Iterate over all the controls in the popup block editor window, 
			// parse all the textbox values, then write them back to the block object (the object 
			// stored in the Tag of the Form)
			object[] values = new object[blockEditForm.Controls.Count];
			try
			{
				for (int i = 0; i < blockEditForm.Controls.Count; i++)
				{
					// Only text boxes carry a property name in Tag; labels and buttons are
					// skipped, leaving null entries in values at their positions.
					if (blockEditForm.Controls[i] is TextBox)
					{
						propertyName = (string)blockEditForm.Controls[i].Tag;
						var pi = t.GetProperty(propertyName);
						// Only string, int, long, float and double are accepted; text that does not
						// parse is reported before any field is written, and the popup stays open.
						if (pi.PropertyType == typeof(string))
							values[i] = blockEditForm.Controls[i].Text;
						else if (pi.PropertyType == typeof(int))
							values[i] = int.Parse(blockEditForm.Controls[i].Text);
						else if (pi.PropertyType == typeof(long))
							values[i] = long.Parse(blockEditForm.Controls[i].Text);
						else if (pi.PropertyType == typeof(float))
							values[i] = float.Parse(blockEditForm.Controls[i].Text);
						else if (pi.PropertyType == typeof(double))
							values[i] = double.Parse(blockEditForm.Controls[i].Text);
						else
							throw new NotImplementedException("DorviRa Builder does not support the type for " + t.Name + "." + propertyName + ", try string, int, long, float or double.");
					}
				}
			}
			catch (FormatException ex)
			{
				// propertyName is set before each parse, so the message names the field whose text
				// failed.
				MessageBox.Show(blockEditForm, propertyName + ": " + ex.Message, blockEditForm.Text);
				return;
			}
			// This second pass runs only after every box has parsed, so the block is either fully
			// updated or left untouched.
			for (int i = 0; i < blockEditForm.Controls.Count; i++)
			{
				if (blockEditForm.Controls[i] is TextBox)
					t.GetProperty((string)blockEditForm.Controls[i].Tag).SetValue(o, values[i], null);
			}

			// A null addItem means a block newly dropped from the toolbox, inserted at the
			// addIndex recorded by ShowNewBlockWindow. For an edit, the block in the item's Tag
			// was changed in place, so only the caption needs refreshing.
			if (addItem == null)
			{
				ListViewItem lvItem = new ListViewItem(((BuilderBlock)o).Description, ((BuilderBlock)o).IconName);
				lvItem.Tag = o;
				commandListView.Items.Insert(addIndex, lvItem);
			}
			else
			{
				addItem.Text = ((BuilderBlock)o).Description;
			}

			// Close the popup block editor window
			blockEditForm.Close();
		}

		// Initiates the dragdrop activity for items moved within this control's listview.
		private void commandListView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			// Only Move is offered here, so commandListView_DragEnter picks Move for drags inside
			// the list.
			commandListView.DoDragDrop(e.Item, DragDropEffects.Move);
		}

		private void commandListView_DragDrop(object sender, DragEventArgs e)
		{
			// e.X and e.Y are screen coordinates; converting them lets the hit test find the item
			// under the cursor, or none on empty space.
			System.Drawing.Point dropPoint = commandListView.PointToClient(new System.Drawing.Point(e.X, e.Y));
			ListViewItem dropTarget = commandListView.GetItemAt(dropPoint.X, dropPoint.Y);
			int targetIndex = commandListView.Items.Count; // default drop at end of list
			if (dropTarget != null)
				targetIndex = commandListView.Items.IndexOf(dropTarget);

			// Get the ListViewItem being dragged
			ListViewItem lvItem = (ListViewItem)e.Data.GetData(typeof(ListViewItem));

			// A Copy drop comes from the toolbox. The Tag there is a shared prototype, so a new
			// instance of its type is built with its parameterless constructor and the prototype
			// is never edited.
			if (e.Effect == DragDropEffects.Copy)
			{
				addItem = null;
				ShowNewBlockWindow(targetIndex, (BuilderBlock)Activator.CreateInstance(lvItem.Tag.GetType()));
			}
			else if (e.Effect == DragDropEffects.Move)
			{
				// Removing first shifts later items up by one. Dragging item 1 onto item 3 gives
				// targetIndex 3, but item 3 is now at 2, so the dragged item lands after it.
				// Dropping on empty space with 5 items gives 5, which is clamped to 4, the new
				// Count, and appends.
				commandListView.Items.Remove(lvItem);
				if (targetIndex > commandListView.Items.Count)
					targetIndex = commandListView.Items.Count;
				commandListView.Items.Insert(targetIndex, lvItem);
			}
		}

		private void commandListView_DragEnter(object sender, DragEventArgs e)
		{
			// Toolbox drags allow exactly Copy, and internal drags allow Move, so AllowedEffect
			// identifies the source.
			if (e.Data.GetDataPresent(typeof(ListViewItem)))
				if (e.AllowedEffect == DragDropEffects.Copy)
					e.Effect = DragDropEffects.Copy;
				else
					e.Effect = DragDropEffects.Move;
			else
				e.Effect = DragDropEffects.None;
		}

		private void commandListView_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (commandListView.SelectedItems.Count > 0)
			{
				// Setting addItem marks this as an edit, so okButton_Click updates the caption
				// instead of inserting a new item.
				addIndex = commandListView.Items.IndexOf(commandListView.SelectedItems[0]);
				addItem = commandListView.SelectedItems[0];
				ShowNewBlockWindow(addIndex, (BuilderBlock)addItem.Tag);
			}
		}

		private void editToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (commandListView.SelectedItems.Count >= 1)
			{
				ListViewItem lvItem = commandListView.SelectedItems[0];
				int targetIndex = commandListView.Items.Count;
				if (lvItem != null)
					targetIndex = commandListView.Items.IndexOf(lvItem);
				// As with a double-click, the selected block is edited in place and targetIndex is
				// its own position.
				addItem = lvItem;
				ShowNewBlockWindow(targetIndex, (BuilderBlock)lvItem.Tag);
			}
		}
		private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (commandListView.SelectedItems.Count >= 1)
			{
				// The block in the removed item's Tag no longer appears in GetBlockList.
				commandListView.Items.Remove(commandListView.SelectedItems[0]);
			}
		}
		private void moveUpToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (commandListView.SelectedItems.Count >= 1)
			{
				ListViewItem lvItem = commandListView.SelectedItems[0];
				int sourceIndex = commandListView.Items.IndexOf(lvItem);
				int targetIndex = sourceIndex - 1;
				// At index 0 the item is removed and reinserted at 0, so it stays first.
				if (targetIndex < 0)
					targetIndex = 0;
				commandListView.Items.Remove(lvItem);
				commandListView.Items.Insert(targetIndex, lvItem);
			}
		}
		private void moveDownToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (commandListView.SelectedItems.Count >= 1)
			{
				ListViewItem lvItem = commandListView.SelectedItems[0];
				int sourceIndex = commandListView.Items.IndexOf(lvItem);
				int targetIndex = sourceIndex + 1;
				// With 3 items, moving the last one gives 3, clamped to 2. After removal Count is
				// 2, so Insert(2) appends and the item stays last.
				if (targetIndex > commandListView.Items.Count - 1)
					targetIndex = commandListView.Items.Count - 1;
				commandListView.Items.Remove(lvItem);
				commandListView.Items.Insert(targetIndex, lvItem);
			}
		}

		#endregion

		#endregion

		#region The popup block editor Form
		/// <summary>
		/// Shows a popup Form generated at run time to edit JalnoTixBlocks with string or numeric properties.
		/// </summary>
		/// <param name="aIndex"></param>
		/// <param name="aBlockToEdit"></param>
		private void ShowNewBlockWindow(int aIndex, BuilderBlock aBlockToEdit)
		{
			// Form layout constants
			int BORDER = 10;
			// Each property row takes HEIGHT + PADDING = 25 pixels. With 3 properties,
			// clientHeight is 25*3 + 20 = 95, plus 30 for the buttons gives 125, and the form is
			// 320 by 137.
			int LEFT = 10;
			int top = BORDER;
			int HEIGHT = 20;
			int PADDING = 5;
			int LBLWIDTH = 100;
			int EDITWIDTH = 200;
			int BUTTONHEIGHT = 25;
			int BUTTONWIDTH = 80;
			// Add basic form dialog
			Form blockEditForm = new Form();
			blockEditForm.Text = "New " + aBlockToEdit.BlockName;
			blockEditForm.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			// okButton_Click reads the block back from the form's Tag and writes the parsed values
			// into it.
			blockEditForm.Tag = aBlockToEdit;
			Type t = aBlockToEdit.GetType();
			// For each writable property, make its label and value text boxes.
			// Calc the width and height of controls in the popup form too
			int numFields = 0;
			foreach (var pi in t.GetProperties())
			{
				if (pi.CanWrite)
				{
					Label lbl = new Label();
					lbl.Text = pi.Name;
					lbl.Location = new System.Drawing.Point(LEFT, top);
					lbl.Size = new System.Drawing.Size(LBLWIDTH, HEIGHT);
					TextBox textBox = new TextBox();
					textBox.Location = new System.Drawing.Point(LEFT + LBLWIDTH, top);
					textBox.Size = new System.Drawing.Size(EDITWIDTH, HEIGHT);
					// okButton_Click looks up the property by this name, so each text box's Tag
					// must stay equal to its property name.
					textBox.Tag = pi.Name ?? "";
					// The current value is shown as text, so editing starts from the block's
					// present state.
					textBox.Text = pi.GetValue(aBlockToEdit, null).ToString();
					blockEditForm.Controls.Add(lbl);
					blockEditForm.Controls.Add(textBox);
					top += HEIGHT + PADDING;
					numFields++;
				}
			}
			int clientWidth = EDITWIDTH + LBLWIDTH + LEFT * 2;
			int clientHeight = (PADDING + HEIGHT) * numFields + 2 * BORDER;
			Button okButton = new Button();
			Button cancelButton = new Button();
			okButton.Text = "OK";
			cancelButton.Text = "Cancel";
			// The buttons sit right-aligned below the last row. With width 320, OK is at x = 320 -
			// 175 = 145 and Cancel at 320 - 90 = 230.
			okButton.Location = new System.Drawing.Point(clientWidth - (BUTTONWIDTH * 2 + PADDING * 3), top);
			cancelButton.Location = new System.Drawing.Point(clientWidth - (BUTTONWIDTH + PADDING * 2), top);
			okButton.Size = cancelButton.Size = new System.Drawing.Size(BUTTONWIDTH, BUTTONHEIGHT);
			okButton.Click += new EventHandler(okButton_Click);
			cancelButton.Click += new EventHandler(cancelButton_Click);
			blockEditForm.Controls.Add(okButton);
			blockEditForm.Controls.Add(cancelButton);
			blockEditForm.AcceptButton = okButton;
			blockEditForm.CancelButton = cancelButton;
			clientHeight += BUTTONHEIGHT + PADDING;
			blockEditForm.Size = new System.Drawing.Size(clientWidth, clientHeight + 12);
			// Recorded here so okButton_Click knows where to insert a new item.
			addIndex = aIndex;
			// With no fields to edit, no dialog is shown and the OK handler inserts or updates at
			// once.
			if (numFields <= 0)
				okButton_Click(okButton, null);
			else
				blockEditForm.ShowDialog();
			// A form shown with ShowDialog is not disposed on close, so it is disposed here.
			blockEditForm.Dispose();
		}
		#endregion

		#region Methods

		/// <summary>
		/// Scans every type of every loaded assembly and instantiates each BuilderBlock subclass
		/// with its parameterless constructor; these instances become the toolbox prototypes.
		/// Assemblies loaded later are not seen.
		/// </summary>
		private List<BuilderBlock> GetBlockTypes()
		{
			List<BuilderBlock> blockBuilders = new List<BuilderBlock>();
			Type blockType = typeof(BuilderBlock);
			AppDomain domain = AppDomain.CurrentDomain;
			var assemblies = domain.GetAssemblies();
			foreach (System.Reflection.Assembly a in assemblies)
			{
				Type[] customTypes = a.GetTypes();
				foreach (Type t in customTypes)
				{
					if (t.IsSubclassOf(blockType))
						blockBuilders.Add((BuilderBlock)Activator.CreateInstance(t));
				}
			}
			return blockBuilders;
		}

		private void RebuildTabs(List<BuilderBlock> aBlockTypes)
		{
			commandTabs.TabPages.Clear();
			List<string> categories = new List<string>();
			for (int i = 0; i < aBlockTypes.Count; i++)
			{
				// Categories keep first-seen order: BlockTypes A, B, A give tabs A then B.
				if (!categories.Contains(aBlockTypes[i].BlockType.ToString()))
					categories.Add(aBlockTypes[i].BlockType.ToString());
			}
			for (int i = 0; i < aBlockTypes.Count; i++)
			{
				// Icons are keyed by IconName and loaded once, and list items refer to them by
				// that key.
				if (!iconImageList.Images.ContainsKey(aBlockTypes[i].IconName))
				{
					Image img = LoadImage(aBlockTypes[i].IconName);
					iconImageList.Images.Add(aBlockTypes[i].IconName, img);
				}
			}
			for (int i = 0; i < categories.Count; i++)
			{
				// Rebuild the toolbox tabs and the items in each of them from the set of BuilderBlocks we found in the loaded assemblies.
				TabPage tab = new TabPage(categories[i]);

				ListView view = new ListView();
				view.LargeImageList = iconImageList;
				view.SmallImageList = iconImageList;
				view.View = View.LargeIcon;
				view.Dock = DockStyle.Fill;
				view.Location = new System.Drawing.Point(3, 3);
				view.Size = new System.Drawing.Size(20, 20);
				view.AllowDrop = true;
				view.ItemDrag += new ItemDragEventHandler(view_ItemDrag);
				view.DragEnter += new DragEventHandler(view_DragEnter);
				for (int j = 0; j < aBlockTypes.Count; j++)
				{
					// Each category's view lists every block whose BlockType text matches that
					// category.
					if (aBlockTypes[j].BlockType.ToString() == categories[i])
					{
						ListViewItem lvItem = new ListViewItem(aBlockTypes[j].BlockName, aBlockTypes[j].IconName);
						lvItem.Tag = aBlockTypes[j];
						view.Items.Add(lvItem);
					}
				}
				tab.Controls.Add(view);
				commandTabs.TabPages.Add(tab);
			}
		}

		/// <summary>
		/// The first assembly with a resource name ending in aIconName wins; within one assembly,
		/// the last matching name is kept. Otherwise the Icons folder relative to the current
		/// directory is tried, and if neither is found an exception is thrown.
		/// </summary>
		private Image LoadImage(string aIconName)
		{
			AppDomain domain = AppDomain.CurrentDomain;
			var assemblies = domain.GetAssemblies();
			System.IO.Stream imgStream = null;

			foreach (System.Reflection.Assembly a in assemblies)
			{
				string resourceId = "";
				foreach (string name in a.GetManifestResourceNames())
					if (name.EndsWith(aIconName))
						resourceId = name;

				if (resourceId != "")
					imgStream = a.GetManifestResourceStream(resourceId);
				if (imgStream != null)
					break;
			}
			if (imgStream == null)
			{
				if (System.IO.File.Exists("Icons\\" + aIconName))
					imgStream = System.IO.File.Open("Icons\\" + aIconName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
			}
			if (imgStream == null)
				throw new Exception("Unable to find icon as an embedded resource or in the Icons folder! " + aIconName);
			// The stream is left open, because an Image created with FromStream needs its stream
			// for as long as it lives.
			return Image.FromStream(imgStream);
		}

		private void Enable()
		{
			Enabled = true;
			commandListView.Enabled = true;
			commandTabs.Enabled = true;
		}

		private void Disable()
		{
			// Disabling the UserControl also makes its child controls non-interactive; the
			// children are set as well.
			Enabled = false;
			commandListView.Enabled = false;
			commandTabs.Enabled = false;
		}

		/// <summary>
		/// Gets the block list as currently configured by the user in this UserControl.
		/// </summary>
		/// <returns></returns>
		public List<BuilderBlock> GetBlockList()
		{
			// Returns a new list each call, but it holds the same block objects as the item Tags,
			// in display order.
			List<BuilderBlock> blocks = new List<BuilderBlock>();
			foreach (ListViewItem lvItem in commandListView.Items)
			{
				blocks.Add((BuilderBlock)lvItem.Tag);
			}
			return blocks;
		}

		/// <summary>
		/// Sets the block control into a particular state by replacing the blocks in the block control's listview.
		/// </summary>
		/// <param name="aNewBlocks"></param>
		public void SetBlockList(List<BuilderBlock> aNewBlocks)
		{
			// A null list clears and disables the control. Otherwise the control is enabled and
			// the caller's block objects become the item Tags, so later edits change those objects
			// directly.
			if (aNewBlocks != null)
				Enable();
			else
				Disable();
			commandListView.Items.Clear();
			if (aNewBlocks == null)
				return;
			foreach (BuilderBlock block in aNewBlocks)
			{
				ListViewItem lvItem = new ListViewItem(block.Description, block.IconName);
				lvItem.Tag = block;
				commandListView.Items.Add(lvItem);
			}
		}

		#endregion
	}

}
