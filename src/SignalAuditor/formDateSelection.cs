/*
 * A dialog that lets the user choose which trades to show: all, the last 6 or 12 months, the last
 * N trades, days or months, from one date, or between two dates. The constructor restores the
 * last-used text box and picker values from the config registry and keeps the selection object it
 * is given. ApplySelection can then check the radio button named in a saved selection. Apply
 * writes the checked option into that selection, sets DialogResult to OK and closes. Abort or
 * Escape closes with Cancel. Every close writes the inputs back to the config, so the next dialog
 * starts with them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls;
using Telerik.WinControls.Themes;
using SignalClasses;

namespace SignalAuditor
{
    public class formDateSelection : RadForm
    {
        private System.ComponentModel.IContainer components;
        private Telerik.WinControls.Themes.VisualStudio2012LightTheme visualStudio2012LightTheme1;
        private Telerik.WinControls.UI.RadRadioButton radioAllTrades;
        private Telerik.WinControls.UI.RadRadioButton radioLast6Months;
        private Telerik.WinControls.UI.RadRadioButton radioLast12Months;
        private Telerik.WinControls.UI.RadRadioButton radioLastXTrades;
        private Telerik.WinControls.UI.RadTextBox editLastXTrades;
        private Telerik.WinControls.UI.RadLabel radLabel1;
        private Telerik.WinControls.UI.RadLabel radLabel2;
        private Telerik.WinControls.UI.RadTextBox editLastXDays;
        private Telerik.WinControls.UI.RadRadioButton radioLastXDays;
        private Telerik.WinControls.UI.RadRadioButton radioFrom;
        private Telerik.WinControls.UI.RadDateTimePicker dtFrom;
        private Telerik.WinControls.UI.RadDateTimePicker dtBetween1;
        private Telerik.WinControls.UI.RadRadioButton radioBetween;
        private Telerik.WinControls.UI.RadDateTimePicker dtBetween2;
        private Telerik.WinControls.UI.RadButton btnApply;
        private Telerik.WinControls.UI.RadButton btnCancel;
        private Telerik.WinControls.Themes.Office2010BlueTheme office2010BlueTheme1;
        private Telerik.WinControls.UI.RadLabel radLabel3;
        private Telerik.WinControls.UI.RadTextBox editXMonths;
        private Telerik.WinControls.UI.RadRadioButton radioLastXMonths;
        /// <summary>
        /// Registry shared by the constructor, which reads it, and FormClosing, which writes it.
        /// Both use the same six keys, so renaming a key in one place alone loses the saved value.
        /// </summary>
        private Melrotor.Config.ConfigRegistry Config;
        /// <summary>
        /// Set from the constructor argument. btnApply_Click writes the chosen range into it, and
        /// the caller reads it after an OK result.
        /// </summary>
        public SignalClasses.TradeRangeSelection selection;
        
        
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) 
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formDateSelection));
            this.visualStudio2012LightTheme1 = new Telerik.WinControls.Themes.VisualStudio2012LightTheme();
            this.radioAllTrades = new Telerik.WinControls.UI.RadRadioButton();
            this.radioLast6Months = new Telerik.WinControls.UI.RadRadioButton();
            this.radioLast12Months = new Telerik.WinControls.UI.RadRadioButton();
            this.radioLastXTrades = new Telerik.WinControls.UI.RadRadioButton();
            this.editLastXTrades = new Telerik.WinControls.UI.RadTextBox();
            this.radLabel1 = new Telerik.WinControls.UI.RadLabel();
            this.radLabel2 = new Telerik.WinControls.UI.RadLabel();
            this.editLastXDays = new Telerik.WinControls.UI.RadTextBox();
            this.radioLastXDays = new Telerik.WinControls.UI.RadRadioButton();
            this.radioFrom = new Telerik.WinControls.UI.RadRadioButton();
            this.dtFrom = new Telerik.WinControls.UI.RadDateTimePicker();
            this.dtBetween1 = new Telerik.WinControls.UI.RadDateTimePicker();
            this.radioBetween = new Telerik.WinControls.UI.RadRadioButton();
            this.dtBetween2 = new Telerik.WinControls.UI.RadDateTimePicker();
            this.btnApply = new Telerik.WinControls.UI.RadButton();
            this.btnCancel = new Telerik.WinControls.UI.RadButton();
            this.office2010BlueTheme1 = new Telerik.WinControls.Themes.Office2010BlueTheme();
            this.radLabel3 = new Telerik.WinControls.UI.RadLabel();
            this.editXMonths = new Telerik.WinControls.UI.RadTextBox();
            this.radioLastXMonths = new Telerik.WinControls.UI.RadRadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.radioAllTrades)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioLast6Months)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioLast12Months)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioLastXTrades)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editLastXTrades)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editLastXDays)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioLastXDays)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtBetween1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioBetween)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtBetween2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnApply)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnCancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editXMonths)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioLastXMonths)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // radioAllTrades
            // 
            this.radioAllTrades.Location = new System.Drawing.Point(30, 22);
            this.radioAllTrades.Name = "radioAllTrades";
            this.radioAllTrades.Size = new System.Drawing.Size(69, 18);
            this.radioAllTrades.TabIndex = 0;
            this.radioAllTrades.Text = "All Trades";
            // 
            // radioLast6Months
            // 
            this.radioLast6Months.Location = new System.Drawing.Point(30, 46);
            this.radioLast6Months.Name = "radioLast6Months";
            this.radioLast6Months.Size = new System.Drawing.Size(91, 18);
            this.radioLast6Months.TabIndex = 1;
            this.radioLast6Months.Text = "Last 6 Months";
            // 
            // radioLast12Months
            // 
            this.radioLast12Months.Location = new System.Drawing.Point(30, 70);
            this.radioLast12Months.Name = "radioLast12Months";
            this.radioLast12Months.Size = new System.Drawing.Size(97, 18);
            this.radioLast12Months.TabIndex = 2;
            this.radioLast12Months.Text = "Last 12 Months";
            // 
            // radioLastXTrades
            // 
            this.radioLastXTrades.Location = new System.Drawing.Point(30, 94);
            this.radioLastXTrades.Name = "radioLastXTrades";
            this.radioLastXTrades.Size = new System.Drawing.Size(40, 18);
            this.radioLastXTrades.TabIndex = 3;
            this.radioLastXTrades.Text = "Last";
            // 
            // editLastXTrades
            // 
            this.editLastXTrades.Location = new System.Drawing.Point(102, 93);
            this.editLastXTrades.Name = "editLastXTrades";
            this.editLastXTrades.Size = new System.Drawing.Size(51, 20);
            this.editLastXTrades.TabIndex = 4;
            this.editLastXTrades.Text = "100";
            this.editLastXTrades.ThemeName = "VisualStudio2012Light";
            this.editLastXTrades.Leave += new System.EventHandler(this.editCount_Leave);
            // 
            // radLabel1
            // 
            this.radLabel1.Location = new System.Drawing.Point(156, 94);
            this.radLabel1.Name = "radLabel1";
            this.radLabel1.Size = new System.Drawing.Size(39, 18);
            this.radLabel1.TabIndex = 5;
            this.radLabel1.Text = "Trades";
            // 
            // radLabel2
            // 
            this.radLabel2.Location = new System.Drawing.Point(156, 119);
            this.radLabel2.Name = "radLabel2";
            this.radLabel2.Size = new System.Drawing.Size(30, 18);
            this.radLabel2.TabIndex = 8;
            this.radLabel2.Text = "Days";
            // 
            // editLastXDays
            // 
            this.editLastXDays.Location = new System.Drawing.Point(102, 118);
            this.editLastXDays.Name = "editLastXDays";
            this.editLastXDays.Size = new System.Drawing.Size(51, 20);
            this.editLastXDays.TabIndex = 7;
            this.editLastXDays.Text = "100";
            this.editLastXDays.ThemeName = "VisualStudio2012Light";
            this.editLastXDays.Leave += new System.EventHandler(this.editCount_Leave);
            // 
            // radioLastXDays
            // 
            this.radioLastXDays.Location = new System.Drawing.Point(30, 119);
            this.radioLastXDays.Name = "radioLastXDays";
            this.radioLastXDays.Size = new System.Drawing.Size(40, 18);
            this.radioLastXDays.TabIndex = 6;
            this.radioLastXDays.Text = "Last";
            // 
            // radioFrom
            // 
            this.radioFrom.Location = new System.Drawing.Point(30, 165);
            this.radioFrom.Name = "radioFrom";
            this.radioFrom.Size = new System.Drawing.Size(46, 18);
            this.radioFrom.TabIndex = 7;
            this.radioFrom.Text = "From";
            // 
            // dtFrom
            // 
            this.dtFrom.Location = new System.Drawing.Point(102, 165);
            this.dtFrom.Name = "dtFrom";
            this.dtFrom.Size = new System.Drawing.Size(202, 20);
            this.dtFrom.TabIndex = 9;
            this.dtFrom.TabStop = false;
            this.dtFrom.Text = "Monday, December 15, 2014";
            this.dtFrom.Value = new System.DateTime(2014, 12, 15, 0, 37, 36, 38);
            // 
            // dtBetween1
            // 
            this.dtBetween1.Location = new System.Drawing.Point(102, 191);
            this.dtBetween1.Name = "dtBetween1";
            this.dtBetween1.Size = new System.Drawing.Size(202, 20);
            this.dtBetween1.TabIndex = 11;
            this.dtBetween1.TabStop = false;
            this.dtBetween1.Text = "Monday, December 15, 2014";
            this.dtBetween1.Value = new System.DateTime(2014, 12, 15, 0, 37, 36, 38);
            this.dtBetween1.ValueChanged += new System.EventHandler(this.dtBetween1_ValueChanged);
            // 
            // radioBetween
            // 
            this.radioBetween.Location = new System.Drawing.Point(30, 191);
            this.radioBetween.Name = "radioBetween";
            this.radioBetween.Size = new System.Drawing.Size(63, 18);
            this.radioBetween.TabIndex = 10;
            this.radioBetween.Text = "Between";
            // 
            // dtBetween2
            // 
            this.dtBetween2.Location = new System.Drawing.Point(310, 191);
            this.dtBetween2.Name = "dtBetween2";
            this.dtBetween2.Size = new System.Drawing.Size(202, 20);
            this.dtBetween2.TabIndex = 12;
            this.dtBetween2.TabStop = false;
            this.dtBetween2.Text = "Monday, December 15, 2014";
            this.dtBetween2.Value = new System.DateTime(2014, 12, 15, 0, 37, 36, 38);
            this.dtBetween2.ValueChanged += new System.EventHandler(this.dtBetween1_ValueChanged);
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(30, 234);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(145, 32);
            this.btnApply.TabIndex = 13;
            this.btnApply.Text = "Apply";
            this.btnApply.ThemeName = "VisualStudio2012Light";
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(200, 234);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(145, 32);
            this.btnCancel.TabIndex = 14;
            this.btnCancel.Text = "Abort";
            this.btnCancel.ThemeName = "VisualStudio2012Light";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // radLabel3
            // 
            this.radLabel3.Location = new System.Drawing.Point(156, 143);
            this.radLabel3.Name = "radLabel3";
            this.radLabel3.Size = new System.Drawing.Size(44, 18);
            this.radLabel3.TabIndex = 11;
            this.radLabel3.Text = "Months";
            // 
            // editXMonths
            // 
            this.editXMonths.Location = new System.Drawing.Point(102, 142);
            this.editXMonths.Name = "editXMonths";
            this.editXMonths.Size = new System.Drawing.Size(51, 20);
            this.editXMonths.TabIndex = 10;
            this.editXMonths.Text = "3";
            this.editXMonths.ThemeName = "VisualStudio2012Light";
            this.editXMonths.Leave += new System.EventHandler(this.editCount_Leave);
            // 
            // radioLastXMonths
            // 
            this.radioLastXMonths.Location = new System.Drawing.Point(30, 143);
            this.radioLastXMonths.Name = "radioLastXMonths";
            this.radioLastXMonths.Size = new System.Drawing.Size(40, 18);
            this.radioLastXMonths.TabIndex = 9;
            this.radioLastXMonths.Text = "Last";
            // 
            // formDateSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(590, 289);
            this.Controls.Add(this.radLabel3);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.editXMonths);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.radioLastXMonths);
            this.Controls.Add(this.dtBetween2);
            this.Controls.Add(this.dtBetween1);
            this.Controls.Add(this.radioBetween);
            this.Controls.Add(this.dtFrom);
            this.Controls.Add(this.radioFrom);
            this.Controls.Add(this.radLabel2);
            this.Controls.Add(this.radLabel1);
            this.Controls.Add(this.editLastXDays);
            this.Controls.Add(this.editLastXTrades);
            this.Controls.Add(this.radioLastXDays);
            this.Controls.Add(this.radioLastXTrades);
            this.Controls.Add(this.radioLast12Months);
            this.Controls.Add(this.radioLast6Months);
            this.Controls.Add(this.radioAllTrades);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "formDateSelection";
            this.RootElement.ApplyShapeToControl = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Trades Selection";
            this.ThemeName = "Office2010Blue";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formDateSelection_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.radioAllTrades)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioLast6Months)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioLast12Months)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioLastXTrades)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editLastXTrades)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editLastXDays)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioLastXDays)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtBetween1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioBetween)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dtBetween2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnApply)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnCancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radLabel3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editXMonths)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioLastXMonths)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        /// <summary>
        /// InitializeComponent must run first, because each Config read passes the designer value
        /// (for example "100" or "3") along with its key. Dates are stored as OLE Automation
        /// doubles and turned back into DateTime with FromOADate.
        /// </summary>
        public formDateSelection(Melrotor.Config.ConfigRegistry inConfig, ref TradeRangeSelection iSelection) 
        {
            InitializeComponent();
            Config = inConfig;
            selection = iSelection;
            editLastXDays.Text = Config.AsString("TextLastXDays", editLastXDays.Text);
            editLastXTrades.Text = Config.AsString("TextLastXTrades", editLastXTrades.Text);
            editXMonths.Text = Config.AsString("TextXMonths", editXMonths.Text);
            dtFrom.Value = DateTime.FromOADate(Config.AsDouble("DTFrom", dtFrom.Value.ToOADate()));
            dtBetween1.Value = DateTime.FromOADate(Config.AsDouble("DTBetween1", dtBetween1.Value.ToOADate()));
            dtBetween2.Value = DateTime.FromOADate(Config.AsDouble("DTBetween2", dtBetween2.Value.ToOADate()));
        }
        #region events 

        /// <summary>
        /// Escape takes the same path as the Abort button. Execution still reaches the base call at
        /// the end, so the base class also sees the key. Other keys go straight to the base. An
        /// exception is shown in a message box and then also falls through to the base call.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            try
            {
                // For the key messages handled here, WParam holds the virtual key code.
                switch (msg.WParam.ToInt32())
                {
                    
                    case (int)Keys.Escape:
                        btnCancel_Click(this, EventArgs.Empty);
                        break;
                    default:
                        return base.ProcessCmdKey(ref msg, keyData);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Key Overrided Events Error:" + ex.Message);
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Shared Leave handler for the trades, days and months boxes. Text that is not an integer,
        /// or is below 1 (for example "0" or "abc"), brings up a message and is reset to "100".
        /// This reset applies even to the months box, whose designer default is "3".
        /// </summary>
        private void editCount_Leave(object sender, EventArgs e)
        {
            if (sender is RadTextBox)
            {
                RadTextBox TB = sender as RadTextBox;
                int X = 0;
                if(( !int.TryParse(TB.Text, out X)) || (X < 1))
                {
                    MessageBox.Show("Invalid value", "Please check your input");
                    TB.Text = "100";
                }
            }
        }

        private void dtBetween1_ValueChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reads a count box for btnApply_Click. The Leave handler normally keeps the text a
        /// positive integer. For example, "30" returns 30.
        /// </summary>
        int TB2INT(RadTextBox TB)
        {
            int X;
            // Text that is not an integer gives 100.
            if (!int.TryParse(TB.Text, out X)) X = 100;
            return X;
        }


        /// <summary>
        /// Does nothing for a null selection. A TradeAmount selection wins over SelectedButton and
        /// checks the last-N-trades option with its count. Otherwise SelectedButton is compared
        /// with each radio button's Name, so these names must stay in step with the names
        /// btnApply_Click stores.
        /// </summary>
        public void ApplySelection(TradeRangeSelection Sel)
        {
            if (Sel == null) return;

            if (Sel.Type.Equals(TradeRangeType.TradeAmount))
            {
                radioLastXTrades.IsChecked = true;
                editLastXTrades.Text = Sel.TradeCount.ToString();
                return;
            }

            if (Sel.SelectedButton.Equals(radioAllTrades.Name))
            {
                radioAllTrades.IsChecked = true;
            }
            if (Sel.SelectedButton.Equals(radioLast6Months.Name))
            {
                radioLast6Months.IsChecked = true;
            }
            if (Sel.SelectedButton.Equals(radioLast12Months.Name))
            {
                radioLast12Months.IsChecked = true;
            }
            if (Sel.SelectedButton.Equals(radioLastXTrades.Name))
            {
                radioLastXTrades.IsChecked = true;
                editLastXTrades.Text = Sel.TradeCount.ToString();
            }
            if (Sel.SelectedButton.Equals(radioLastXMonths.Name))
            {
                radioLastXMonths.IsChecked = true;
                // The month count is not stored, so it is rebuilt from FromDate. For example, a
                // FromDate 91 days ago gives 91/30 ≈ 3.03, which rounds to 3.
                editXMonths.Text = Math.Round((DateTime.Now - Sel.FromDate).TotalDays / 30).ToString();
            }

            if (Sel.SelectedButton.Equals(radioLastXDays.Name))
            {
                // Only the button is restored here. The days box keeps the value loaded from the
                // config.
                radioLastXDays.IsChecked = true;
            }
            if (Sel.SelectedButton.Equals(radioFrom.Name))
            {
                radioFrom.IsChecked = true;
                dtFrom.Value = Sel.FromDate;
            }
            if (Sel.SelectedButton.Equals(radioBetween.Name))
            {
                dtBetween1.Value = Sel.FromDate;
                dtBetween2.Value = Sel.UntilDate;
                radioBetween.IsChecked = true;
            }
        }

        /// <summary>
        /// Reads both between pickers before anything else and swaps them if they are reversed. For
        /// example, 1 Mar and 1 Feb become FromDate 1 Feb and UntilDate 1 Mar. This keeps the
        /// stored range in order.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            DateTime A1 = dtBetween1.Value;
            DateTime A2 = dtBetween2.Value;
            

            if ((A2 - A1).TotalSeconds < 0)
            {
                dtBetween1.Value = A2;
                dtBetween2.Value = A1;
            }

            // DateRange is the default. Only the last-N-trades branch changes it to TradeAmount.
            selection.Type = TradeRangeType.DateRange;

            if (radioAllTrades.IsChecked)
            {
                // All Trades sets no dates, so FromDate and UntilDate keep whatever the selection
                // already held.
                selection.SelectedButton = radioAllTrades.Name;
                selection.Description = String.Format("All Trades");
            }
            else if (radioLast6Months.IsChecked)
            {
                // Relative ranges are measured from DateTime.Now at the moment Apply is clicked,
                // not when the trades are later read.
                selection.FromDate = DateTime.Now.AddMonths(-6);
                selection.SelectedButton = radioLast6Months.Name;
                selection.Description = String.Format("Last 6 Months");
            }
            else if (radioLast12Months.IsChecked)
            {
                selection.FromDate = DateTime.Now.AddYears(-1);
                selection.SelectedButton = radioLast12Months.Name;
                selection.Description = String.Format("Last 12 Months");
            }
            else if (radioLastXDays.IsChecked)
            {
                // The count is negated to step back. For example, "30" gives now minus 30 days.
                selection.FromDate = DateTime.Now.AddDays(TB2INT(editLastXDays) * (-1));
                selection.SelectedButton = radioLastXDays.Name;
                selection.Description = String.Format("Last {0} Days", TB2INT(editLastXDays));
            }
            else if (radioLastXMonths.IsChecked)
            {
                selection.FromDate = DateTime.Now.AddMonths(TB2INT(editXMonths) * (-1));
                selection.SelectedButton = radioLastXMonths.Name;
                selection.Description = String.Format("Last {0} Months", TB2INT(editXMonths));
            }
            else if (radioFrom.IsChecked)
            {
                selection.FromDate = dtFrom.Value;
                selection.SelectedButton = radioFrom.Name;
                selection.Description = String.Format("Since {0}", dtFrom.Value);
            }
            else if (radioBetween.IsChecked)
            {
                selection.FromDate = dtBetween1.Value;
                // Only this branch sets UntilDate.
                selection.UntilDate = dtBetween2.Value;
                
                selection.SelectedButton = radioBetween.Name;
                selection.Description = String.Format("Between {0} - {1}", dtBetween1.Value, dtBetween2.Value);
            }
            else if (radioLastXTrades.IsChecked)
            {
                selection.Type = TradeRangeType.TradeAmount;
                selection.TradeCount = TB2INT(editLastXTrades);
                selection.SelectedButton = radioLastXTrades.Name;
                selection.Description = String.Format("Last {0} Trades", selection.TradeCount);
            }
            else
            {
                // With no radio button checked, the dialog stays open and DialogResult is left
                // unchanged.
                MessageBox.Show("Please select a Range to show Trades", "Your action is required");
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Runs on every close path (Apply, Abort, Escape or the window's close box), so the inputs
        /// are saved even when the dialog is cancelled.
        /// </summary>
        private void formDateSelection_FormClosing(object sender, FormClosingEventArgs e)
        {
            Config["TextLastXDays"] = editLastXDays.Text;
            Config["TextLastXTrades"] = editLastXTrades.Text;
            Config["TextXMonths"] = editXMonths.Text;
            Config["DTFrom"] = dtFrom.Value.ToOADate();
            Config["DTBetween1"] = dtBetween1.Value.ToOADate();
            Config["DTBetween2"] = dtBetween2.Value.ToOADate();
        }
    }

}
