namespace DorviRaBuilderControl {
    
    
    public partial class DorviRaBuilderControl {
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;

        private System.Windows.Forms.TabControl commandTabs;

        private System.Windows.Forms.TabPage tabPage2;

        private System.Windows.Forms.ListView commandListView;

        private System.Windows.Forms.ImageList iconImageList;

        private System.Windows.Forms.ListView listView1;

        private System.Windows.Forms.ContextMenuStrip ctxBlocks;

        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;

        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;

        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;

        private System.Windows.Forms.ToolStripMenuItem moveUpToolStripMenuItem;

        private System.Windows.Forms.ToolStripMenuItem moveDownToolStripMenuItem;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if ((disposing && (this.components != null))) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DorviRaBuilderControl));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.commandTabs = new System.Windows.Forms.TabControl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.listView1 = new System.Windows.Forms.ListView();
            this.commandListView = new System.Windows.Forms.ListView();
            this.iconImageList = new System.Windows.Forms.ImageList(this.components);
            this.ctxBlocks = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.moveUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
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
            this.commandListView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.commandListView_ItemDrag);
            this.commandListView.DragDrop += new System.Windows.Forms.DragEventHandler(this.commandListView_DragDrop);
            this.commandListView.DragEnter += new System.Windows.Forms.DragEventHandler(this.commandListView_DragEnter);
            this.commandListView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.commandListView_MouseDoubleClick);
            // 
            // iconImageList
            // 
            this.iconImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("iconImageList.ImageStream")));
            this.iconImageList.TransparentColor = System.Drawing.Color.Transparent;
            this.iconImageList.Images.SetKeyName(0, "firebird32.png");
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
            this.ctxBlocks.Size = new System.Drawing.Size(153, 120);
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.editToolStripMenuItem.Text = "Edit";
            this.editToolStripMenuItem.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.deleteToolStripMenuItem.Text = "Delete";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(149, 6);
            // 
            // moveUpToolStripMenuItem
            // 
            this.moveUpToolStripMenuItem.Name = "moveUpToolStripMenuItem";
            this.moveUpToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.moveUpToolStripMenuItem.Text = "Move Up";
            this.moveUpToolStripMenuItem.Click += new System.EventHandler(this.moveUpToolStripMenuItem_Click);
            // 
            // moveDownToolStripMenuItem
            // 
            this.moveDownToolStripMenuItem.Name = "moveDownToolStripMenuItem";
            this.moveDownToolStripMenuItem.Size = new System.Drawing.Size(152, 22);
            this.moveDownToolStripMenuItem.Text = "Move Down";
            this.moveDownToolStripMenuItem.Click += new System.EventHandler(this.moveDownToolStripMenuItem_Click);
            // 
            // DorviRaBuilderControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "DorviRaBuilderControl";
            this.Size = new System.Drawing.Size(402, 144);
            this.Load += new System.EventHandler(this.DorviRaBuilderControl_Load);
            this.tableLayoutPanel.ResumeLayout(false);
            this.commandTabs.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ctxBlocks.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
