/*
 * Draws one beacon's CIR samples as a line chart in a bitmap. A label above it gives how many
 * pings to that beacon came back and their count-weighted mean range. setData fills both after
 * construction. drawCIR scales the trace so that the largest absolute sample reaches the top or
 * bottom of the plot.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace AntennaDelayCal
{
    // the channel impulse response of one beacon, and the pings to it that came back
    public partial class CIRChartDisplay : Form
    {
        public CIRChartDisplay()
        {
            InitializeComponent();
        }

        public void setData(CIRResult cir, List<remoteRangeResultStruct> pings, int pingsToAverage)
        {
            // Records are matched on the destination only; the sending beacon is not checked.
            List<remoteRangeResultStruct> beaconPings = pings.Where(p => p.to == cir.ID).ToList();
            int returned = beaconPings.Sum(p => p.count);
            string pingText = "Beacon " + cir.ID.ToString() + ": " + returned.ToString() + " of " + pingsToAverage.ToString() + " pings returned";
            // When none came back, skipping this avoids the 0/0 division, which would print NaN.
            if (returned > 0)
            {
                // Each record is a mean over count pings, so it is weighted by that count. For
                // example, 990 pings at 9.7 m and 10 at 10.2 m give (9603 + 102) / 1000 = 9.705.
                double meanRange = beaconPings.Sum(p => (double)p.range * p.count) / returned;
                pingText += ", mean range " + meanRange.ToString("F3", CultureInfo.InvariantCulture) + " m";
            }
            pingSummary.Text = pingText;
            Text = "CIR for beacon " + cir.ID.ToString();
            chartBox.Image = drawCIR(cir.samples);
        }

        private Bitmap drawCIR(short[] samples)
        {
            const int width = 800, height = 400, margin = 40;
            Bitmap chart = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(chart))
            using (Font font = new Font(FontFamily.GenericSansSerif, 8))
            {
                g.Clear(Color.White);
                g.DrawLine(Pens.Black, margin, height - margin, width - 10, height - margin);
                g.DrawLine(Pens.Black, margin, 10, margin, height - margin);
                if (samples == null || samples.Length < 2)
                {
                    g.DrawString("No CIR samples", font, Brushes.Black, margin + 10, 20);
                    return chart;
                }
                // The cast to int comes before Abs because Math.Abs(short.MinValue) throws
                // OverflowException. The floor of 1 keeps yScale finite when every sample is zero.
                int peak = Math.Max(1, samples.Max(s => Math.Abs((int)s)));
                // Length - 1 gaps span from the y axis to 10 px from the right edge. The early
                // return for fewer than two samples keeps this from dividing by zero.
                float xStep = (float)(width - 10 - margin) / (samples.Length - 1);
                // The zero line sits midway between y = 10 and the x axis at 360, so yZero is 185
                // and yScale is 175 / peak. A sample equal to peak is drawn at 10, and -peak at
                // 360.
                float yZero = (height - margin + 10) / 2.0f;
                float yScale = (height - margin - 10) / 2.0f / peak;
                PointF[] line = new PointF[samples.Length];
                for (int i = 0; i < samples.Length; i++)
                {
                    line[i] = new PointF(margin + i * xStep, yZero - samples[i] * yScale);
                }
                g.DrawLine(Pens.LightGray, margin, yZero, width - 10, yZero);
                g.DrawLines(Pens.Blue, line);
                g.DrawString(peak.ToString(), font, Brushes.Black, 2, 10);
                g.DrawString("0", font, Brushes.Black, 2, yZero - 6);
                g.DrawString("0", font, Brushes.Black, margin, height - margin + 4);
                g.DrawString((samples.Length - 1).ToString(), font, Brushes.Black, width - 40, height - margin + 4);
                g.DrawString("Sample", font, Brushes.Black, width / 2, height - margin + 14);
            }
            return chart;
        }

        private void InitializeComponent()
        {
            this.pingSummary = new System.Windows.Forms.Label();
            this.chartBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.chartBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pingSummary
            // 
            this.pingSummary.Dock = System.Windows.Forms.DockStyle.Top;
            this.pingSummary.Location = new System.Drawing.Point(0, 0);
            this.pingSummary.Name = "pingSummary";
            this.pingSummary.Padding = new System.Windows.Forms.Padding(6, 6, 0, 0);
            this.pingSummary.Size = new System.Drawing.Size(800, 26);
            this.pingSummary.TabIndex = 0;
            this.pingSummary.Text = "-";
            // 
            // chartBox
            // 
            this.chartBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chartBox.Location = new System.Drawing.Point(0, 26);
            this.chartBox.Name = "chartBox";
            this.chartBox.Size = new System.Drawing.Size(800, 400);
            this.chartBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.chartBox.TabIndex = 1;
            this.chartBox.TabStop = false;
            // 
            // CIRChartDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 426);
            this.Controls.Add(this.chartBox);
            this.Controls.Add(this.pingSummary);
            this.Name = "CIRChartDisplay";
            this.Text = "CIR";
            ((System.ComponentModel.ISupportInitialize)(this.chartBox)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Label pingSummary;
        private System.Windows.Forms.PictureBox chartBox;
    }
}
