/*
 * A fixed-size modal dialog for one beacon. Its properties convert between the callers' double or
 * uint values and the decimal values of five NumericUpDown boxes, and FID is shown in a label but
 * cannot be edited. A caller sets the properties, shows the dialog, and reads them back once it
 * closes with OK. OK and Cancel close it through their DialogResult settings, and Enter and Escape
 * are mapped to them by AcceptButton and CancelButton.
 */
using System;
using System.Windows.Forms;

namespace AntennaDelayCal
{
    // edits the position, delay and unique ID of one beacon
    public partial class BeaconPosDlg : Form
    {
        public BeaconPosDlg()
        {
            InitializeComponent();
        }

        public double xVal
        {
            get { return (double)xValue.Value; }
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside its Minimum and
            // Maximum, which is ±100000 for X, Y and Z and ±1000 for delay.
            set { xValue.Value = (decimal)value; }
        }

        public double yVal
        {
            get { return (double)yValue.Value; }
            set { yValue.Value = (decimal)value; }
        }

        public double zVal
        {
            get { return (double)zValue.Value; }
            set { zValue.Value = (decimal)value; }
        }

        public double delay
        {
            get { return (double)delayValue.Value; }
            set { delayValue.Value = (decimal)value; }
        }

        public uint UID
        {
            get { return (uint)UIDValue.Value; }
            // UIDValue runs from 0 to uint.MaxValue with no decimal places, so every uint can be
            // set and the cast back cannot overflow.
            set { UIDValue.Value = value; }
        }

        /// <summary>
        /// Kept here because the label holds only the text.
        /// </summary>
        private uint fid;
        public uint FID
        {
            get { return fid; }
            set
            {
                fid = value;
                IDText.Text = value.ToString();
            }
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.IDText = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.xValue = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.yValue = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.zValue = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.delayValue = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.UIDValue = new System.Windows.Forms.NumericUpDown();
            this.OKButton = new System.Windows.Forms.Button();
            this.CancelButton1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.xValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.yValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.zValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.delayValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.UIDValue)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(18, 13);
            this.label1.Text = "ID";
            // 
            // IDText
            // 
            this.IDText.AutoSize = true;
            this.IDText.Location = new System.Drawing.Point(110, 15);
            this.IDText.Name = "IDText";
            this.IDText.Size = new System.Drawing.Size(13, 13);
            this.IDText.Text = "-";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(33, 13);
            this.label2.Text = "X (m)";
            // 
            // xValue
            // 
            this.xValue.DecimalPlaces = 3;
            this.xValue.Location = new System.Drawing.Point(110, 39);
            this.xValue.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.xValue.Minimum = new decimal(new int[] { 100000, 0, 0, -2147483648 });
            this.xValue.Name = "xValue";
            this.xValue.Size = new System.Drawing.Size(120, 20);
            this.xValue.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 67);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(33, 13);
            this.label3.Text = "Y (m)";
            // 
            // yValue
            // 
            this.yValue.DecimalPlaces = 3;
            this.yValue.Location = new System.Drawing.Point(110, 65);
            this.yValue.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.yValue.Minimum = new decimal(new int[] { 100000, 0, 0, -2147483648 });
            this.yValue.Name = "yValue";
            this.yValue.Size = new System.Drawing.Size(120, 20);
            this.yValue.TabIndex = 1;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 93);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(33, 13);
            this.label4.Text = "Z (m)";
            // 
            // zValue
            // 
            this.zValue.DecimalPlaces = 3;
            this.zValue.Location = new System.Drawing.Point(110, 91);
            this.zValue.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            this.zValue.Minimum = new decimal(new int[] { 100000, 0, 0, -2147483648 });
            this.zValue.Name = "zValue";
            this.zValue.Size = new System.Drawing.Size(120, 20);
            this.zValue.TabIndex = 2;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 119);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(92, 13);
            this.label5.Text = "Distance to add (m)";
            // 
            // delayValue
            // 
            this.delayValue.DecimalPlaces = 3;
            this.delayValue.Location = new System.Drawing.Point(110, 117);
            this.delayValue.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.delayValue.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
            this.delayValue.Name = "delayValue";
            this.delayValue.Size = new System.Drawing.Size(120, 20);
            this.delayValue.TabIndex = 3;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 145);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(55, 13);
            this.label6.Text = "Unique ID";
            // 
            // UIDValue
            // 
            this.UIDValue.Location = new System.Drawing.Point(110, 143);
            this.UIDValue.Maximum = new decimal(new int[] { -1, 0, 0, 0 });
            this.UIDValue.Name = "UIDValue";
            this.UIDValue.Size = new System.Drawing.Size(120, 20);
            this.UIDValue.TabIndex = 4;
            // 
            // OKButton
            // 
            this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OKButton.Location = new System.Drawing.Point(74, 177);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(75, 23);
            this.OKButton.TabIndex = 5;
            this.OKButton.Text = "OK";
            this.OKButton.UseVisualStyleBackColor = true;
            // 
            // CancelButton1
            // 
            this.CancelButton1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelButton1.Location = new System.Drawing.Point(155, 177);
            this.CancelButton1.Name = "CancelButton1";
            this.CancelButton1.Size = new System.Drawing.Size(75, 23);
            this.CancelButton1.TabIndex = 6;
            this.CancelButton1.Text = "Cancel";
            this.CancelButton1.UseVisualStyleBackColor = true;
            // 
            // BeaconPosDlg
            // 
            this.AcceptButton = this.OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelButton1;
            this.ClientSize = new System.Drawing.Size(244, 212);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.IDText);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.xValue);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.yValue);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.zValue);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.delayValue);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.UIDValue);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CancelButton1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "BeaconPosDlg";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Beacon position";
            ((System.ComponentModel.ISupportInitialize)(this.xValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.yValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.zValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.delayValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.UIDValue)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label IDText;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown xValue;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown yValue;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown zValue;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown delayValue;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown UIDValue;
        private System.Windows.Forms.Button OKButton;
        private System.Windows.Forms.Button CancelButton1;
    }
}
