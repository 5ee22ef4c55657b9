/*
 * Paints a 100 x 100 colour map of HDOP values over a square area around the beacons, marks the
 * used beacons with FID up to 200, and adds a colour legend. The constructor does all the work. It
 * fixes the square's origin and cell size, asks DOPCalculator, which is given the whole beacon
 * list, for the HDOP at each cell centre, and records the lowest and highest valid values.
 * hdopColour and drawMap then read these fields. A value at or above invalidFlag means no fix: it
 * is drawn grey and left out of the colour range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace AntennaDelayCal
{
    // plot of the used beacons over a colour map of the HDOP that DOPCalculator gives around them
    public partial class dopDisplay : Form
    {
        private const int mapCells = 100;       // the map is mapCells x mapCells cells
        private const int cellPixels = 5;
        private const int legendWidth = 90;

        /// <summary>
        /// The map is stored with column first. Row 0 is at the top, so the y coordinate falls as
        /// row rises.
        /// </summary>
        private DOPCalculator dopCalc = new DOPCalculator();
        private double[,] hdop = new double[mapCells, mapCells];    // [column, row], row 0 at the top
        private double minX, maxY, cellMetres;
        private double lowestHDOP, highestHDOP;

        public dopDisplay(List<beacon> beacons)
        {
            InitializeComponent();

            List<beacon> plotted = beacons.Where(b => b.used && b.FID <= 200).ToList();
            dopCalc.setBeacons(beacons);

            // the beacons' area with a quarter of its size around it
            List<beacon> placed = plotted.Count > 0 ? plotted : beacons;
            // The list must hold at least one beacon, because Min and Max throw on an empty
            // sequence.
            double left = placed.Min(b => b.XPos), right = placed.Max(b => b.XPos);
            double bottom = placed.Min(b => b.YPos), top = placed.Max(b => b.YPos);
            // The square's side is the larger extent, at least 1 m, times 1.5, and it is centred
            // on the beacons' bounding box. For beacons spanning x 0 to 20 and y 0 to 10, span is
            // 30, minX is -5, maxY is 20 and cellMetres is 0.3.
            double span = Math.Max(Math.Max(right - left, top - bottom), 1.0) * 1.5;
            minX = (left + right - span) / 2;
            maxY = (bottom + top + span) / 2;
            cellMetres = span / mapCells;

            // Starting at invalidFlag lets any valid cell lower it. If no cell is valid, the two
            // values stay at invalidFlag and 0.
            lowestHDOP = DOPCalculator.invalidFlag;
            highestHDOP = 0;
            for (int col = 0; col < mapCells; col++)
            {
                for (int row = 0; row < mapCells; row++)
                {
                    // Each cell is sampled at its centre, (col + 0.5) cells right of minX and (row
                    // + 0.5) cells below maxY.
                    hdop[col, row] = dopCalc.DOPCalculate(minX + (col + 0.5) * cellMetres, maxY - (row + 0.5) * cellMetres).HDOP;
                    if (hdop[col, row] < DOPCalculator.invalidFlag)
                    {
                        lowestHDOP = Math.Min(lowestHDOP, hdop[col, row]);
                        highestHDOP = Math.Max(highestHDOP, hdop[col, row]);
                    }
                }
            }
            // colours span from the best HDOP to four times it
            highestHDOP = Math.Min(highestHDOP, lowestHDOP * 4);

            plotBox.Image = drawMap(plotted);
        }

        private Color hdopColour(double value)
        {
            if (value >= DOPCalculator.invalidFlag)
            {
                return Color.LightGray;
            }
            // The value is mapped to 0..1 across the range and clamped, so values above
            // highestHDOP are full red. With lowest 1 and highest 4, a value of 2.5 gives 0.5 and
            // (255, 200, 0), which is yellow. 1 gives (0, 200, 0) and 4 gives (255, 0, 0).
            double scale = highestHDOP > lowestHDOP ? (value - lowestHDOP) / (highestHDOP - lowestHDOP) : 0;
            scale = Math.Max(0, Math.Min(1, scale));
            // green for a low HDOP through yellow to red for a high one
            return scale < 0.5 ? Color.FromArgb((int)(510 * scale), 200, 0) : Color.FromArgb(255, (int)(200 * (2 - 2 * scale)), 0);
        }

        private Bitmap drawMap(List<beacon> plotted)
        {
            int mapPixels = mapCells * cellPixels;
            Bitmap map = new Bitmap(mapPixels + legendWidth, mapPixels);
            using (Graphics g = Graphics.FromImage(map))
            using (Font font = new Font(FontFamily.GenericSansSerif, 8))
            {
                g.Clear(Color.White);
                for (int col = 0; col < mapCells; col++)
                {
                    for (int row = 0; row < mapCells; row++)
                    {
                        using (SolidBrush cellBrush = new SolidBrush(hdopColour(hdop[col, row])))
                        {
                            g.FillRectangle(cellBrush, col * cellPixels, row * cellPixels, cellPixels, cellPixels);
                        }
                    }
                }

                foreach (beacon b in plotted)
                {
                    // This inverts the cell-centre mapping. With cellMetres 0.3, a beacon at x = 0
                    // and minX = -5 lands at 5 / 0.3 * 5 ≈ 83 px.
                    float px = (float)((b.XPos - minX) / cellMetres * cellPixels);
                    float py = (float)((maxY - b.YPos) / cellMetres * cellPixels);
                    g.FillEllipse(Brushes.Black, px - 4, py - 4, 8, 8);
                    g.DrawString(b.FID.ToString(), font, Brushes.Black, px + 5, py - 14);
                }
                g.DrawString(cellMetres.ToString("F2", CultureInfo.InvariantCulture) + " m a cell, " + (cellMetres * mapCells).ToString("F1", CultureInfo.InvariantCulture) + " m across", font, Brushes.Black, 4, mapPixels - 16);

                // colour scale
                int scaleTop = 30, scaleHeight = mapPixels - 80;
                g.DrawString("HDOP (m)", font, Brushes.Black, mapPixels + 10, 8);
                for (int y = 0; y < scaleHeight; y++)
                {
                    // The top row of the scale is highestHDOP, and the value falls linearly
                    // towards lowestHDOP at the bottom.
                    double value = highestHDOP - (highestHDOP - lowestHDOP) * y / scaleHeight;
                    using (Pen scalePen = new Pen(hdopColour(value)))
                    {
                        g.DrawLine(scalePen, mapPixels + 10, scaleTop + y, mapPixels + 30, scaleTop + y);
                    }
                }
                // The "+" marks that higher HDOP values are clamped to the top colour.
                g.DrawString(highestHDOP.ToString("F3", CultureInfo.InvariantCulture) + "+", font, Brushes.Black, mapPixels + 33, scaleTop - 6);
                g.DrawString(lowestHDOP.ToString("F3", CultureInfo.InvariantCulture), font, Brushes.Black, mapPixels + 33, scaleTop + scaleHeight - 6);
                // This grey matches the colour hdopColour returns for cells with no fix.
                g.FillRectangle(Brushes.LightGray, mapPixels + 10, scaleTop + scaleHeight + 15, 20, 10);
                g.DrawString("no fix", font, Brushes.Black, mapPixels + 33, scaleTop + scaleHeight + 13);
            }
            return map;
        }

        private void InitializeComponent()
        {
            this.plotBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.plotBox)).BeginInit();
            this.SuspendLayout();
            // 
            // plotBox
            // 
            this.plotBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.plotBox.Location = new System.Drawing.Point(0, 0);
            this.plotBox.Name = "plotBox";
            this.plotBox.Size = new System.Drawing.Size(590, 500);
            this.plotBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.plotBox.TabIndex = 0;
            this.plotBox.TabStop = false;
            // 
            // dopDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(590, 500);
            this.Controls.Add(this.plotBox);
            this.Name = "dopDisplay";
            this.Text = "Beacon positions and HDOP";
            ((System.ComponentModel.ISupportInitialize)(this.plotBox)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.PictureBox plotBox;
    }
}
