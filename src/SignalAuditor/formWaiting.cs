/*
 * A tool window with a progress bar filling it, whose maximum is fixed when the form is built.
 * Callers then report progress through Progress, which moves the bar and updates its caption.
 */
using System;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace SignalAuditor
{
    public class formWaiting : RadForm
    {
        public formWaiting(int MaxValue)
        {
            InitializeComponent();
            // Set after InitializeComponent because the bar only exists once that has run; values
            // passed to Progress count against this maximum.
            radProgressBar1.Maximum = MaxValue;
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            radProgressBar1 = new Telerik.WinControls.UI.RadProgressBar();
            ((System.ComponentModel.ISupportInitialize)radProgressBar1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            SuspendLayout();
            // 
            // radProgressBar1
            // 
            radProgressBar1.Dock = System.Windows.Forms.DockStyle.Fill;
            radProgressBar1.Location = new System.Drawing.Point(0, 0);
            radProgressBar1.Name = "radProgressBar1";
            radProgressBar1.Size = new System.Drawing.Size(561, 44);
            radProgressBar1.Step = 1;
            radProgressBar1.TabIndex = 0;
            radProgressBar1.Text = "Loading....";
            // 
            // formWaiting
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(561, 44);
            this.Controls.Add(radProgressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "formWaiting";
            this.Opacity = 0.9D;
            this.RootElement.ApplyShapeToControl = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Please wait...";
            this.ThemeName = "ControlDefault";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formWaiting_FormClosing);
            ((System.ComponentModel.ISupportInitialize)radProgressBar1).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion


        private System.ComponentModel.IContainer components;
        private RadProgressBar radProgressBar1;
        public void Progress(int Value, string Explanation = "")
        {
            
            // If setting Value1 throws, the caption is not updated and the call still returns
            // normally.
            try
            {
                radProgressBar1.Value1 = Value;
                // With Explanation " step 2" the caption reads "Loading.... step 2"; the empty
                // default leaves plain "Loading....".
                radProgressBar1.Text = "Loading...." + Explanation;
            }
            catch
            {
            }
          

        }


        private void formWaiting_FormClosing(object sender, FormClosingEventArgs e)
        {

        }

    }
}
