using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DorviRa.Builder.BlockTypes;

namespace DorviRaBuilderControl
{
    public partial class DorviRaBuilderControl : UserControl
    {
        private int addIndex;
        private ListViewItem addItem;

        public DorviRaBuilderControl()
        {
            InitializeComponent();
        }

        #region Event handlers

        private void DorviRaBuilderControl_Load(object sender, EventArgs e)
        {
            // Skipping this in the designer avoids reflecting over every loaded assembly and
            // loading icons at design time.
            if (!DesignMode)
            {
                var blockTypes = GetBlockTypes();
                RebuildTabs(blockTypes);
            }
        }

        private void view_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(ListViewItem)))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }

        private void view_ItemDrag(object sender, ItemDragEventArgs e)
        {
            ListView list = (ListView)sender;
            list.DoDragDrop(e.Item, DragDropEffects.Copy);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            ((Form)((Button)sender).Parent).Hide();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // The buttons sit directly on the generated form, so Parent is that form and Tag holds
            // the block being filled in. ShowNewBlockWindow also calls this with a null EventArgs,
            // which is never read here.
            Form blockEditForm = (Form)((Button)sender).Parent;
            Type t = blockEditForm.Tag.GetType();
            object obj = blockEditForm.Tag;

            string propName = "";
            ListViewItem item;

            // Each TextBox's Tag names the property it edits. Labels and buttons are skipped.
            // Every field is parsed before any is assigned, so text that does not parse is
            // reported, the dialog stays open and the block keeps all its values.
            object[] values = new object[blockEditForm.Controls.Count];
            try
            {
                for (int i = 0; i < blockEditForm.Controls.Count; i++)
                {
                    if (blockEditForm.Controls[i] is TextBox)
                    {
                        propName = (string)blockEditForm.Controls[i].Tag;
                        PropertyInfo prop = t.GetProperty(propName);
                        if (prop.PropertyType == typeof(string))
                            values[i] = blockEditForm.Controls[i].Text;
                        else if (prop.PropertyType == typeof(int))
                            values[i] = int.Parse(blockEditForm.Controls[i].Text);
                        else if (prop.PropertyType == typeof(long))
                            values[i] = long.Parse(blockEditForm.Controls[i].Text);
                        else if (prop.PropertyType == typeof(float))
                            values[i] = float.Parse(blockEditForm.Controls[i].Text);
                        else if (prop.PropertyType == typeof(double))
                            values[i] = double.Parse(blockEditForm.Controls[i].Text);
                        else
                            throw new NotImplementedException("DorviRa Builder does not support the type for " + t.Name + "." + propName + ", try string, int, long, float or double.");
                    }
                }
            }
            catch (FormatException ex)
            {
                MessageBox.Show(blockEditForm, propName + ": " + ex.Message, blockEditForm.Text);
                return;
            }

            for (int i = 0; i < blockEditForm.Controls.Count; i++)
            {
                if (blockEditForm.Controls[i] is TextBox)
                    t.GetProperty((string)blockEditForm.Controls[i].Tag).SetValue(obj, values[i], null);
            }

            // addItem == null means a new block is inserted at addIndex. Otherwise the existing
            // item's block was edited in place through its Tag, and only the visible text needs
            // refreshing.
            if (addItem == null)
            {
                item = new ListViewItem(((BuilderBlock)obj).Description, ((BuilderBlock)obj).IconName);
                item.Tag = obj;
                commandListView.Items.Insert(addIndex, item);
            }
            else
            {
                addItem.Text = ((BuilderBlock)obj).Description;
            }
            blockEditForm.Close();
        }

        private void commandListView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            commandListView.DoDragDrop(e.Item, DragDropEffects.Move);
        }

        private void commandListView_DragDrop(object sender, DragEventArgs e)
        {
            Point dropPoint = commandListView.PointToClient(new Point(e.X, e.Y));
            ListViewItem dragToItem = commandListView.GetItemAt(dropPoint.X, dropPoint.Y);
            int dropIndex = commandListView.Items.Count;

            if (dragToItem != null)
                dropIndex = commandListView.Items.IndexOf(dragToItem);

            ListViewItem item = (ListViewItem)e.Data.GetData(typeof(ListViewItem));

            // Copy can only come from a palette, because commandListView_DragEnter picks Copy only
            // when the source allowed nothing else. Move comes from this list's own ItemDrag.
            if (e.Effect == DragDropEffects.Copy)
            {
                // Clearing addItem tells okButton_Click to insert a new item at addIndex rather
                // than relabel an existing one.
                addItem = null;
                // A palette drop builds a fresh instance of the dragged prototype's type, so the
                // palette's own object never ends up in the script list. The block type needs a
                // public parameterless constructor.
                ShowNewBlockWindow(dropIndex, (BuilderBlock)Activator.CreateInstance(item.Tag.GetType()));
            }
            else
            {
                if (e.Effect == DragDropEffects.Move)
                {
                    // After removal the count drops by one, so an end-of-list index can overshoot.
                    // For example, with 3 items and a drop on blank space, dropIndex is 3, the
                    // count becomes 2, and the clamp puts the item last.
                    commandListView.Items.Remove(item);
                    if (dropIndex > commandListView.Items.Count)
                        dropIndex = commandListView.Items.Count;
                    commandListView.Items.Insert(dropIndex, item);
                }
            }
        }

        private void commandListView_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(ListViewItem)))
            {
                // Palette views start drags with Copy only, and this list starts them with Move.
                // The allowed effect therefore tells the two sources apart.
                if (e.AllowedEffect == DragDropEffects.Copy)
                    e.Effect = DragDropEffects.Copy;
                else
                    e.Effect = DragDropEffects.Move;
            }
            else
                e.Effect = DragDropEffects.None;
        }

        private void commandListView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (commandListView.SelectedItems.Count > 0)
            {
                // addIndex and addItem mark this as an edit of the existing item, not an insert.
                addIndex = commandListView.Items.IndexOf(commandListView.SelectedItems[0]);
                addItem = commandListView.SelectedItems[0];
                ShowNewBlockWindow(addIndex, (BuilderBlock)addItem.Tag);
            }
        }

        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (commandListView.SelectedItems.Count >= 1)
            {
                ListViewItem item = commandListView.SelectedItems[0];
                int index = commandListView.Items.Count;

                if (item != null)
                    index = commandListView.Items.IndexOf(item);

                addItem = item;
                ShowNewBlockWindow(index, (BuilderBlock)item.Tag);
            }
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (commandListView.SelectedItems.Count >= 1)
            {
                commandListView.Items.Remove(commandListView.SelectedItems[0]);
            }
        }

        private void moveUpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (commandListView.SelectedItems.Count >= 1)
            {
                ListViewItem item = commandListView.SelectedItems[0];
                int index = commandListView.Items.IndexOf(item);

                // The first item stays in place, because the index is clamped to 0 and it is
                // reinserted where it was.
                index--;
                if (index < 0)
                    index = 0;

                commandListView.Items.Remove(item);
                commandListView.Items.Insert(index, item);
            }
        }

        private void moveDownToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (commandListView.SelectedItems.Count >= 1)
            {
                ListViewItem item = commandListView.SelectedItems[0];
                int index = commandListView.Items.IndexOf(item);

                index++;
                // The clamp uses the count before removal. For example, the last of 3 items gets
                // index 2, which after removal equals the new count, so it is appended and stays
                // last.
                if (index > commandListView.Items.Count - 1)
                    index = commandListView.Items.Count - 1;

                commandListView.Items.Remove(item);
                commandListView.Items.Insert(index, item);
            }
        }

        #endregion Event handlers

        #region Local methods

        private void ShowNewBlockWindow(int aIndex, BuilderBlock aBlockToEdit)
        {
            const int padding = 10;
            const int border = 10;
            int top = padding;
            int controlHeight = 20;
            int controlSpacing = 5;
            int labelWidth = 100;
            int controlWidth = 200;
            int buttonHeight = 25;
            int buttonWidth = 80;

            Form newItemWindow = new Form();
            newItemWindow.Text = "New " + aBlockToEdit.BlockName;
            newItemWindow.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            newItemWindow.Tag = aBlockToEdit;
            Type t = aBlockToEdit.GetType();
            int controlCount = 0;

            foreach (PropertyInfo prop in t.GetProperties())
            {
                if (prop.CanWrite)
                {
                    Label label = new Label();
                    label.Text = prop.Name;
                    label.Location = new Point(border, top);
                    label.Size = new Size(labelWidth, controlHeight);

                    TextBox tb = new TextBox();
                    tb.Location = new Point(border + labelWidth, top);
                    tb.Size = new Size(controlWidth, controlHeight);
                    tb.Tag = prop.Name ?? "";
                    // Every writable property must return a non-null value here, or ToString
                    // throws before the form opens.
                    tb.Text = prop.GetValue(aBlockToEdit, null).ToString();

                    newItemWindow.Controls.Add(label);
                    newItemWindow.Controls.Add(tb);
                    top += controlHeight + controlSpacing;
                    controlCount++;
                }
            }

            // With the widths used here the form is 100 + 200 + 2 * 10 = 320 wide. For two
            // properties the height is 25 * 2 + 20 = 70, then 70 + 30 = 100 with the buttons, and
            // the size gets 12 more for the caption.
            int formWidth = controlWidth + labelWidth + border * 2;
            int formHeight = (controlSpacing + controlHeight) * controlCount + (2 * padding);

            Button okButton = new Button();
            Button cancelButton = new Button();

            okButton.Text = "OK";
            cancelButton.Text = "Cancel";

            // OK lands at 320 - (160 + 15) = 145 and Cancel at 320 - (80 + 10) = 230, both at the
            // row below the last field.
            okButton.Location = new Point(formWidth - (buttonWidth * 2 + controlSpacing * 3), top);
            cancelButton.Location = new Point(formWidth - (buttonWidth + controlSpacing * 2), top);

            okButton.Size = cancelButton.Size = new Size(buttonWidth, buttonHeight);

            okButton.Click += (okButton_Click);
            cancelButton.Click += (cancelButton_Click);

            newItemWindow.Controls.Add(okButton);
            newItemWindow.Controls.Add(cancelButton);
            newItemWindow.AcceptButton = okButton;
            newItemWindow.CancelButton = cancelButton;
            formHeight += buttonHeight + controlSpacing;
            newItemWindow.Size = new Size(formWidth, formHeight + 12);

            // This must be set before the dialog opens, because okButton_Click reads it when
            // inserting.
            addIndex = aIndex;

            // A block with no writable properties needs no input, so it is committed at once
            // without showing the form.
            if (controlCount <= 0)
                okButton_Click(okButton, null);
            else
                newItemWindow.ShowDialog();
            newItemWindow.Dispose();
        }

        private List<BuilderBlock> GetBlockTypes()
        {
            List<BuilderBlock> result = new List<BuilderBlock>();

            Type target = typeof(BuilderBlock);

            AppDomain currentDomain = AppDomain.CurrentDomain;
            Assembly[] assemblies = currentDomain.GetAssemblies();

            foreach (Assembly a in assemblies)
            {
                // Only assemblies already loaded are scanned. Each subclass is instantiated once
                // to act as a palette prototype, so it needs a public parameterless constructor.
                foreach (Type t in a.GetTypes())
                {
                    if (t.IsSubclassOf(target))
                        result.Add((BuilderBlock)Activator.CreateInstance(t));
                }
            }

            return result;
        }

        private void RebuildTabs(List<BuilderBlock> aBlockTypes)
        {
            // This also removes the placeholder tab from the designer.
            commandTabs.TabPages.Clear();
            List<string> cats = new List<string>();

            for (int i = 0; i < aBlockTypes.Count; i++)
            {
                if (!cats.Contains(aBlockTypes[i].BlockType.ToString()))
                    cats.Add(aBlockTypes[i].BlockType.ToString());
            }

            for (int i = 0; i < aBlockTypes.Count; i++)
            {
                // Icons are loaded once per name. Blocks sharing an IconName reuse the same
                // ImageList entry.
                if (!iconImageList.Images.ContainsKey(aBlockTypes[i].IconName))
                {
                    Image img = LoadImage(aBlockTypes[i].IconName);
                    iconImageList.Images.Add(aBlockTypes[i].IconName, img);
                }
            }

            for (int x = 0; x < cats.Count; x++)
            {
                // Each distinct BlockType becomes one tab, in order of first appearance. Every
                // block of that category goes into that tab's ListView.
                TabPage tab = new TabPage(cats[x]);
                ListView view = new ListView();

                view.LargeImageList = iconImageList;
                view.SmallImageList = iconImageList;
                view.View = View.LargeIcon;
                view.Dock = DockStyle.Fill;
                view.Location = new Point(3, 3);
                view.Size = new Size(20, 20);
                view.AllowDrop = true;
                view.ItemDrag += new ItemDragEventHandler(view_ItemDrag);
                view.DragEnter += new DragEventHandler(view_DragEnter);

                for (int i = 0; i < aBlockTypes.Count; i++)
                {
                    if (aBlockTypes[i].BlockType.ToString() == cats[x])
                    {
                        ListViewItem item = new ListViewItem(aBlockTypes[i].BlockName, aBlockTypes[i].IconName);
                        item.Tag = aBlockTypes[i];
                        view.Items.Add(item);
                    }
                }

                tab.Controls.Add(view);
                commandTabs.TabPages.Add(tab);
            }
        }

        private Image LoadImage(string aIconName)
        {
            // First check embedded resources
            AppDomain currentDomain = AppDomain.CurrentDomain;
            Assembly[] assemblies = currentDomain.GetAssemblies();
            Stream imgStream = null;

            foreach (Assembly a in assemblies)
            {
                string resName = "";
                foreach (string rn in a.GetManifestResourceNames())
                {
                    // The match is a suffix match, and the last matching resource name in an
                    // assembly wins. The first assembly with any match ends the search.
                    if (rn.EndsWith(aIconName))
                        resName = rn;
                }

                if (resName != "")
                    imgStream = a.GetManifestResourceStream(resName);

                if (imgStream != null)
                    break;
            }

            if (imgStream == null)
            {
                // The relative path resolves against the current working directory.
                if (System.IO.File.Exists("Icons\\" + aIconName))
                    imgStream = System.IO.File.Open("Icons\\" + aIconName, FileMode.Open, FileAccess.Read, FileShare.Read);
            }

            if (imgStream == null)
                throw new Exception("Unable to find icon as an embedded resource or in the Icons folder! " + aIconName);

            // The stream is left open because Image.FromStream needs it for the image's lifetime.
            return Image.FromStream(imgStream);
        }

        #endregion Local methods

        #region Public methods

        /// <summary>
        /// The returned list holds the same block objects as the items, so changes to them show up
        /// in the control's data.
        /// </summary>
        public List<BuilderBlock> GetBlockList()
        {
            List<BuilderBlock> result = new List<BuilderBlock>();

            foreach (ListViewItem item in commandListView.Items)
            {
                result.Add((BuilderBlock)item.Tag);
            }

            return result;
        }

        /// <summary>
        /// The list is replaced wholesale. Each item's text comes from Description and its icon key
        /// from IconName, which must already be in iconImageList to draw.
        /// </summary>
        public void SetBlockList(List<BuilderBlock> aNewBlocks)
        {
            commandListView.Items.Clear();

            foreach (BuilderBlock block in aNewBlocks)
            {
                ListViewItem item = new ListViewItem(block.Description, block.IconName);
                item.Tag = block;
                commandListView.Items.Add(item);
            }
        }

        #endregion Public methods
    }
}
