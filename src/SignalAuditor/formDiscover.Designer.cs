namespace SignalAuditor
{
    partial class formDiscover
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formDiscover));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnReload = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnTopMost = new System.Windows.Forms.ToolStripMenuItem();
            this.mnOpenWeb = new System.Windows.Forms.ToolStripMenuItem();
            this.mnColumns = new System.Windows.Forms.ToolStripMenuItem();
            this.grid2 = new Telerik.WinControls.UI.RadGridView();
            this.office2010BlackTheme1 = new Telerik.WinControls.Themes.Office2010BlackTheme();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnBestFitColumns = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid2.MasterTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // toolTip1
            // 
            this.toolTip1.ShowAlways = true;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.optionsToolStripMenuItem,
            this.mnColumns});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(966, 24);
            this.menuStrip1.TabIndex = 1;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnReload});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // mnReload
            // 
            this.mnReload.Image = global::SignalAuditor.Properties.Resources.reload32;
            this.mnReload.Name = "mnReload";
            this.mnReload.Size = new System.Drawing.Size(110, 22);
            this.mnReload.Text = "Reload";
            this.mnReload.Click += new System.EventHandler(this.mnReload_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnTopMost,
            this.mnOpenWeb,
            this.toolStripSeparator1,
            this.mnBestFitColumns});
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
            this.optionsToolStripMenuItem.Text = "&Options";
            // 
            // mnTopMost
            // 
            this.mnTopMost.CheckOnClick = true;
            this.mnTopMost.Name = "mnTopMost";
            this.mnTopMost.Size = new System.Drawing.Size(203, 22);
            this.mnTopMost.Text = "Always on Top";
            this.mnTopMost.CheckedChanged += new System.EventHandler(this.mnTopMost_CheckedChanged);
            // 
            // mnOpenWeb
            // 
            this.mnOpenWeb.CheckOnClick = true;
            this.mnOpenWeb.Name = "mnOpenWeb";
            this.mnOpenWeb.Size = new System.Drawing.Size(203, 22);
            this.mnOpenWeb.Text = "DoubleClick : Open Web";
            // 
            // mnColumns
            // 
            this.mnColumns.Name = "mnColumns";
            this.mnColumns.Size = new System.Drawing.Size(67, 20);
            this.mnColumns.Text = "Columns";
            this.mnColumns.DropDownOpening += new System.EventHandler(this.mnColumns_DropDownOpening);
            // 
            // grid2
            // 
            this.grid2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grid2.EnableFastScrolling = true;
            this.grid2.Location = new System.Drawing.Point(0, 24);
            // 
            // grid2
            // 
            this.grid2.MasterTemplate.AllowAddNewRow = false;
            this.grid2.MasterTemplate.AllowDeleteRow = false;
            this.grid2.MasterTemplate.AllowDragToGroup = false;
            this.grid2.MasterTemplate.AllowEditRow = false;
            this.grid2.MasterTemplate.EnableFiltering = true;
            this.grid2.Name = "grid2";
            this.grid2.Size = new System.Drawing.Size(966, 395);
            this.grid2.TabIndex = 2;
            this.grid2.Text = "Discover Signals Grid";
            this.grid2.ThemeName = "Windows8";
            this.grid2.FilterPopupInitialized += new Telerik.WinControls.UI.FilterPopupInitializedEventHandler(this.grid2_FilterPopupInitialized);
            this.grid2.CellDoubleClick += new Telerik.WinControls.UI.GridViewCellEventHandler(this.grid2_CellDoubleClick);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(200, 6);
            // 
            // mnBestFitColumns
            // 
            this.mnBestFitColumns.Name = "mnBestFitColumns";
            this.mnBestFitColumns.Size = new System.Drawing.Size(203, 22);
            this.mnBestFitColumns.Text = "Best Fit Columns";
            this.mnBestFitColumns.Click += new System.EventHandler(this.mnBestFitColumns_Click);
            // 
            // formDiscover
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(966, 419);
            this.Controls.Add(this.grid2);
            this.Controls.Add(this.menuStrip1);
            this.Font = new System.Drawing.Font("Segoe UI", 10F);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "formDiscover";
            this.RootElement.ApplyShapeToControl = true;
            this.Text = "Discover Signals";
            this.ThemeName = "Windows8";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formDiscover_FormClosing);
            this.Shown += new System.EventHandler(this.formDiscover_Shown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid2.MasterTemplate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.grid2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnTopMost;
        private System.Windows.Forms.ToolStripMenuItem mnColumns;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnReload;
        private System.Windows.Forms.ToolStripMenuItem mnOpenWeb;
        private Telerik.WinControls.UI.RadGridView grid2;
        private Telerik.WinControls.Themes.Office2010BlackTheme office2010BlackTheme1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mnBestFitColumns;
    }
}
