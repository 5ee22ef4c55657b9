using System;
using System.IO.Ports;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.IO.Compression;
using System.Management;
using SetupFile;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Point = System.Drawing.Point;

namespace AntennaDelayCal
{
    public partial class AntennaDelayCal : Form
    {

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AntennaDelayCal));
            this.beaconGroupBox = new System.Windows.Forms.GroupBox();
            this.addBeaconButton = new System.Windows.Forms.Button();
            this.plotBeacons = new System.Windows.Forms.Button();
            this.makeRover = new System.Windows.Forms.Button();
            this.SiteConfigNeededText = new System.Windows.Forms.Label();
            this.BeaconLocationsGrid = new System.Windows.Forms.DataGridView();
            this.Use = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.ID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.X = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Y = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Z = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Delay = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataBox = new System.Windows.Forms.GroupBox();
            this.PortRefreshButton = new System.Windows.Forms.Button();
            this.isRover = new System.Windows.Forms.CheckBox();
            this.BeaconStatusPanel = new System.Windows.Forms.GroupBox();
            this.TimeSettingDisplay = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.OutputSettingsDisplay = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.Delay_64_4_Control = new System.Windows.Forms.NumericUpDown();
            this.Delay_64_7_Control = new System.Windows.Forms.NumericUpDown();
            this.currentRadioSetting = new System.Windows.Forms.Label();
            this.measurementText = new System.Windows.Forms.Label();
            this.Delay_16_4_Control = new System.Windows.Forms.NumericUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.Delay_16_7_Control = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.currentRadioChannel = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.RoverToBeaconButton = new System.Windows.Forms.Button();
            this.firmwareDisplay = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.currentSiteRotation = new System.Windows.Forms.Label();
            this.currentSiteOrigin = new System.Windows.Forms.Label();
            this.currentSiteBCount = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.updateAntennaDelayButton = new System.Windows.Forms.Button();
            this.connectedSIDcontrol = new System.Windows.Forms.Label();
            this.connectedFIDControl = new System.Windows.Forms.Label();
            this.connectedUIDControl = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.readBeaconDataButton = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.connectedSiteDateControl = new System.Windows.Forms.Label();
            this.remoteRangeProgress = new System.Windows.Forms.ProgressBar();
            this.BeaconComSelect = new System.Windows.Forms.ComboBox();
            this.BeaconConnectButton = new System.Windows.Forms.Button();
            this.RangesDataTable = new System.Windows.Forms.DataGridView();
            this.From = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.To = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Measured = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Truth = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Delta = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Count = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UseRangeData = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.saveMeasureButton = new System.Windows.Forms.Button();
            this.saveButton = new System.Windows.Forms.Button();
            this.RecalcButton = new System.Windows.Forms.Button();
            this.calcDelayOnly = new System.Windows.Forms.RadioButton();
            this.calc2D = new System.Windows.Forms.RadioButton();
            this.calc3D = new System.Windows.Forms.RadioButton();
            this.saveJSONButton = new System.Windows.Forms.Button();
            this.DelayCalcMode = new System.Windows.Forms.RadioButton();
            this.diagModeSelect = new System.Windows.Forms.RadioButton();
            this.delayOptionsGroup = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ElevationAsta = new System.Windows.Forms.RadioButton();
            this.ElevationLarge = new System.Windows.Forms.RadioButton();
            this.ElevationSmall = new System.Windows.Forms.RadioButton();
            this.ElevationOff = new System.Windows.Forms.RadioButton();
            this.label16 = new System.Windows.Forms.Label();
            this.userRoverWeight = new System.Windows.Forms.NumericUpDown();
            this.activeOnly = new System.Windows.Forms.CheckBox();
            this.calc2DNoDelay = new System.Windows.Forms.RadioButton();
            this.calc3DNoDelay = new System.Windows.Forms.RadioButton();
            this.diagOptionsGroup = new System.Windows.Forms.GroupBox();
            this.CalcBeaconOnDiagComplete = new System.Windows.Forms.CheckBox();
            this.loadDiagFileButton = new System.Windows.Forms.Button();
            this.viewCIRButton = new System.Windows.Forms.Button();
            this.saveDiagFileButton = new System.Windows.Forms.Button();
            this.StatusText = new System.Windows.Forms.Label();
            this.resetButton = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.survey2Distance12 = new System.Windows.Forms.NumericUpDown();
            this.survey2Distance13 = new System.Windows.Forms.NumericUpDown();
            this.survey2Distance24 = new System.Windows.Forms.NumericUpDown();
            this.survey2Distance34 = new System.Windows.Forms.NumericUpDown();
            this.survey2Distance23 = new System.Windows.Forms.NumericUpDown();
            this.beaconStatusMode = new System.Windows.Forms.RadioButton();
            this.beaconSurveyGroup = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.R23b = new System.Windows.Forms.Label();
            this.R23a = new System.Windows.Forms.Label();
            this.survey3Radio = new System.Windows.Forms.RadioButton();
            this.label22 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.survey4Radio = new System.Windows.Forms.RadioButton();
            this.beaconSurveyIDSelect4 = new System.Windows.Forms.ComboBox();
            this.beaconSurveyIDSelect3 = new System.Windows.Forms.ComboBox();
            this.beacon2SurveyIDSelect = new System.Windows.Forms.ComboBox();
            this.label20 = new System.Windows.Forms.Label();
            this.SurveyAllRadio = new System.Windows.Forms.RadioButton();
            this.survey2Radio = new System.Windows.Forms.RadioButton();
            this.surveyOneRadio = new System.Windows.Forms.RadioButton();
            this.beaconSurveyIDSelect = new System.Windows.Forms.ComboBox();
            this.label19 = new System.Windows.Forms.Label();
            this.R13a = new System.Windows.Forms.Label();
            this.R13b = new System.Windows.Forms.Label();
            this.R24b = new System.Windows.Forms.Label();
            this.R24a = new System.Windows.Forms.Label();
            this.R34a = new System.Windows.Forms.Label();
            this.R34b = new System.Windows.Forms.Label();
            this.R12b = new System.Windows.Forms.Label();
            this.R12a = new System.Windows.Forms.Label();
            this.beaconSurveyCalc = new System.Windows.Forms.Button();
            this.BeaconSurvey3dMode = new System.Windows.Forms.RadioButton();
            this.BeaconSurvey2dMode = new System.Windows.Forms.RadioButton();
            this.beaconSurveyMode = new System.Windows.Forms.RadioButton();
            this.beaconGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BeaconLocationsGrid)).BeginInit();
            this.DataBox.SuspendLayout();
            this.BeaconStatusPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Delay_64_4_Control)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Delay_64_7_Control)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Delay_16_4_Control)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Delay_16_7_Control)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.RangesDataTable)).BeginInit();
            this.delayOptionsGroup.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.userRoverWeight)).BeginInit();
            this.diagOptionsGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.survey2Distance12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.survey2Distance13)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.survey2Distance24)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.survey2Distance34)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.survey2Distance23)).BeginInit();
            this.beaconSurveyGroup.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // beaconGroupBox
            // 
            this.beaconGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.beaconGroupBox.Controls.Add(this.addBeaconButton);
            this.beaconGroupBox.Controls.Add(this.plotBeacons);
            this.beaconGroupBox.Controls.Add(this.makeRover);
            this.beaconGroupBox.Controls.Add(this.SiteConfigNeededText);
            this.beaconGroupBox.Location = new System.Drawing.Point(12, 12);
            this.beaconGroupBox.Name = "beaconGroupBox";
            this.beaconGroupBox.Padding = new System.Windows.Forms.Padding(0);
            this.beaconGroupBox.Size = new System.Drawing.Size(387, 369);
            this.beaconGroupBox.TabIndex = 4;
            this.beaconGroupBox.TabStop = false;
            this.beaconGroupBox.Text = "Beacon Locations";
            this.beaconGroupBox.DragDrop += new System.Windows.Forms.DragEventHandler(this.beaconGroupBox_DragDrop);
            this.beaconGroupBox.DragEnter += new System.Windows.Forms.DragEventHandler(this.beaconGroupBox_DragEnter);
            // 
            // addBeaconButton
            // 
            this.addBeaconButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.addBeaconButton.Location = new System.Drawing.Point(140, 341);
            this.addBeaconButton.Name = "addBeaconButton";
            this.addBeaconButton.Size = new System.Drawing.Size(75, 23);
            this.addBeaconButton.TabIndex = 23;
            this.addBeaconButton.Text = "Add beacon";
            this.toolTip1.SetToolTip(this.addBeaconButton, "Add a beacon to the list\r\nTo add a rover use then and then Last ID to 250\r\nWARNING" +
        " - setup files with added beacons will contain ping table errors.");
            this.addBeaconButton.UseVisualStyleBackColor = true;
            this.addBeaconButton.Click += new System.EventHandler(this.addBeaconButton_Click);
            // 
            // plotBeacons
            // 
            this.plotBeacons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.plotBeacons.Location = new System.Drawing.Point(10, 341);
            this.plotBeacons.Margin = new System.Windows.Forms.Padding(0);
            this.plotBeacons.Name = "plotBeacons";
            this.plotBeacons.Size = new System.Drawing.Size(75, 23);
            this.plotBeacons.TabIndex = 21;
            this.plotBeacons.Text = "Show me";
            this.plotBeacons.UseVisualStyleBackColor = true;
            this.plotBeacons.Click += new System.EventHandler(this.plotBeacons_Click);
            // 
            // makeRover
            // 
            this.makeRover.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.makeRover.Location = new System.Drawing.Point(241, 341);
            this.makeRover.Name = "makeRover";
            this.makeRover.Size = new System.Drawing.Size(136, 23);
            this.makeRover.TabIndex = 20;
            this.makeRover.Text = "Last beacons are rover(s)";
            this.toolTip1.SetToolTip(this.makeRover, "Changes the ID of the last device to 250\r\n250 = rover in beacon mode.");
            this.makeRover.UseVisualStyleBackColor = true;
            this.makeRover.Click += new System.EventHandler(this.makeRover_Click);
            // 
            // SiteConfigNeededText
            // 
            this.SiteConfigNeededText.AutoSize = true;
            this.SiteConfigNeededText.Location = new System.Drawing.Point(90, 137);
            this.SiteConfigNeededText.Name = "SiteConfigNeededText";
            this.SiteConfigNeededText.Size = new System.Drawing.Size(156, 13);
            this.SiteConfigNeededText.TabIndex = 4;
            this.SiteConfigNeededText.Text = "Drop site config file here to start";
            // 
            // BeaconLocationsGrid
            // 
            this.BeaconLocationsGrid.AllowDrop = true;
            this.BeaconLocationsGrid.AllowUserToAddRows = false;
            this.BeaconLocationsGrid.AllowUserToDeleteRows = false;
            this.BeaconLocationsGrid.AllowUserToResizeRows = false;
            this.BeaconLocationsGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.BeaconLocationsGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.BeaconLocationsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.BeaconLocationsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Use,
            this.ID,
            this.X,
            this.Y,
            this.Z,
            this.Delay});
            this.BeaconLocationsGrid.Location = new System.Drawing.Point(22, 28);
            this.BeaconLocationsGrid.Name = "BeaconLocationsGrid";
            this.BeaconLocationsGrid.RowHeadersVisible = false;
            this.BeaconLocationsGrid.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.BeaconLocationsGrid.Size = new System.Drawing.Size(367, 316);
            this.BeaconLocationsGrid.TabIndex = 0;
            this.BeaconLocationsGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.BeaconLocationsGrid_CellContentClick);
            this.BeaconLocationsGrid.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.BeaconLocationsGrid_CellDoubleClick);
            this.BeaconLocationsGrid.ColumnHeaderMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.BeaconLocationsGrid_ColumnHeaderMouseDoubleClick);
            this.BeaconLocationsGrid.DragDrop += new System.Windows.Forms.DragEventHandler(this.beaconGroupBox_DragDrop);
            this.BeaconLocationsGrid.DragEnter += new System.Windows.Forms.DragEventHandler(this.beaconGroupBox_DragEnter);
            // 
            // Use
            // 
            this.Use.HeaderText = "Used";
            this.Use.Name = "Use";
            this.Use.Width = 38;
            // 
            // ID
            // 
            this.ID.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.ID.HeaderText = "ID";
            this.ID.Name = "ID";
            this.ID.ReadOnly = true;
            this.ID.Width = 43;
            // 
            // X
            // 
            this.X.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.X.FillWeight = 50F;
            this.X.HeaderText = "X (m)";
            this.X.MinimumWidth = 60;
            this.X.Name = "X";
            this.X.ReadOnly = true;
            // 
            // Y
            // 
            this.Y.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Y.FillWeight = 50F;
            this.Y.HeaderText = "Y (m)";
            this.Y.MinimumWidth = 60;
            this.Y.Name = "Y";
            this.Y.ReadOnly = true;
            // 
            // Z
            // 
            this.Z.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Z.FillWeight = 10.97993F;
            this.Z.HeaderText = "Z (m)";
            this.Z.MinimumWidth = 60;
            this.Z.Name = "Z";
            this.Z.ReadOnly = true;
            // 
            // Delay
            // 
            this.Delay.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Delay.FillWeight = 77.56464F;
            this.Delay.HeaderText = "Distance to add (m)";
            this.Delay.MinimumWidth = 130;
            this.Delay.Name = "Delay";
            this.Delay.ReadOnly = true;
            // 
            // DataBox
            // 
            this.DataBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DataBox.AutoSize = true;
            this.DataBox.Controls.Add(this.PortRefreshButton);
            this.DataBox.Controls.Add(this.isRover);
            this.DataBox.Controls.Add(this.BeaconStatusPanel);
            this.DataBox.Controls.Add(this.remoteRangeProgress);
            this.DataBox.Controls.Add(this.BeaconComSelect);
            this.DataBox.Controls.Add(this.BeaconConnectButton);
            this.DataBox.Controls.Add(this.RangesDataTable);
            this.DataBox.Location = new System.Drawing.Point(405, 13);
            this.DataBox.Name = "DataBox";
            this.DataBox.Size = new System.Drawing.Size(477, 605);
            this.DataBox.TabIndex = 5;
            this.DataBox.TabStop = false;
            this.DataBox.Text = "Collected data ";
            // 
            // PortRefreshButton
            // 
            this.PortRefreshButton.Location = new System.Drawing.Point(406, 20);
            this.PortRefreshButton.Name = "PortRefreshButton";
            this.PortRefreshButton.Size = new System.Drawing.Size(65, 23);
            this.PortRefreshButton.TabIndex = 20;
            this.PortRefreshButton.Text = "Refresh";
            this.PortRefreshButton.UseVisualStyleBackColor = true;
            this.PortRefreshButton.Click += new System.EventHandler(this.PortRefreshButton_Click_1);
            // 
            // isRover
            // 
            this.isRover.AutoSize = true;
            this.isRover.Location = new System.Drawing.Point(354, 24);
            this.isRover.Name = "isRover";
            this.isRover.Size = new System.Drawing.Size(55, 17);
            this.isRover.TabIndex = 6;
            this.isRover.Text = "Rover";
            this.isRover.UseVisualStyleBackColor = true;
            // 
            // BeaconStatusPanel
            // 
            this.BeaconStatusPanel.Controls.Add(this.TimeSettingDisplay);
            this.BeaconStatusPanel.Controls.Add(this.label18);
            this.BeaconStatusPanel.Controls.Add(this.OutputSettingsDisplay);
            this.BeaconStatusPanel.Controls.Add(this.label17);
            this.BeaconStatusPanel.Controls.Add(this.Delay_64_4_Control);
            this.BeaconStatusPanel.Controls.Add(this.Delay_64_7_Control);
            this.BeaconStatusPanel.Controls.Add(this.currentRadioSetting);
            this.BeaconStatusPanel.Controls.Add(this.measurementText);
            this.BeaconStatusPanel.Controls.Add(this.Delay_16_4_Control);
            this.BeaconStatusPanel.Controls.Add(this.label9);
            this.BeaconStatusPanel.Controls.Add(this.Delay_16_7_Control);
            this.BeaconStatusPanel.Controls.Add(this.label8);
            this.BeaconStatusPanel.Controls.Add(this.label7);
            this.BeaconStatusPanel.Controls.Add(this.label6);
            this.BeaconStatusPanel.Controls.Add(this.currentRadioChannel);
            this.BeaconStatusPanel.Controls.Add(this.label15);
            this.BeaconStatusPanel.Controls.Add(this.label14);
            this.BeaconStatusPanel.Controls.Add(this.RoverToBeaconButton);
            this.BeaconStatusPanel.Controls.Add(this.firmwareDisplay);
            this.BeaconStatusPanel.Controls.Add(this.label13);
            this.BeaconStatusPanel.Controls.Add(this.label5);
            this.BeaconStatusPanel.Controls.Add(this.currentSiteRotation);
            this.BeaconStatusPanel.Controls.Add(this.currentSiteOrigin);
            this.BeaconStatusPanel.Controls.Add(this.currentSiteBCount);
            this.BeaconStatusPanel.Controls.Add(this.label12);
            this.BeaconStatusPanel.Controls.Add(this.label11);
            this.BeaconStatusPanel.Controls.Add(this.label10);
            this.BeaconStatusPanel.Controls.Add(this.updateAntennaDelayButton);
            this.BeaconStatusPanel.Controls.Add(this.connectedSIDcontrol);
            this.BeaconStatusPanel.Controls.Add(this.connectedFIDControl);
            this.BeaconStatusPanel.Controls.Add(this.connectedUIDControl);
            this.BeaconStatusPanel.Controls.Add(this.label3);
            this.BeaconStatusPanel.Controls.Add(this.label2);
            this.BeaconStatusPanel.Controls.Add(this.label1);
            this.BeaconStatusPanel.Controls.Add(this.readBeaconDataButton);
            this.BeaconStatusPanel.Controls.Add(this.label4);
            this.BeaconStatusPanel.Controls.Add(this.connectedSiteDateControl);
            this.BeaconStatusPanel.Location = new System.Drawing.Point(11, 76);
            this.BeaconStatusPanel.Name = "BeaconStatusPanel";
            this.BeaconStatusPanel.Size = new System.Drawing.Size(454, 399);
            this.BeaconStatusPanel.TabIndex = 19;
            this.BeaconStatusPanel.TabStop = false;
            this.BeaconStatusPanel.Text = "Current Beacon";
            this.BeaconStatusPanel.Visible = false;
            // 
            // TimeSettingDisplay
            // 
            this.TimeSettingDisplay.AutoSize = true;
            this.TimeSettingDisplay.Location = new System.Drawing.Point(98, 285);
            this.TimeSettingDisplay.Name = "TimeSettingDisplay";
            this.TimeSettingDisplay.Size = new System.Drawing.Size(19, 13);
            this.TimeSettingDisplay.TabIndex = 25;
            this.TimeSettingDisplay.Text = "----";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(20, 285);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(72, 13);
            this.label18.TabIndex = 24;
            this.label18.Text = "Time settings:";
            // 
            // OutputSettingsDisplay
            // 
            this.OutputSettingsDisplay.AutoSize = true;
            this.OutputSettingsDisplay.Location = new System.Drawing.Point(98, 251);
            this.OutputSettingsDisplay.Name = "OutputSettingsDisplay";
            this.OutputSettingsDisplay.Size = new System.Drawing.Size(19, 13);
            this.OutputSettingsDisplay.TabIndex = 23;
            this.OutputSettingsDisplay.Text = "----";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(11, 251);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(81, 13);
            this.label17.TabIndex = 22;
            this.label17.Text = "Output settings:";
            // 
            // Delay_64_4_Control
            // 
            this.Delay_64_4_Control.DecimalPlaces = 3;
            this.Delay_64_4_Control.Location = new System.Drawing.Point(213, 335);
            this.Delay_64_4_Control.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.Delay_64_4_Control.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
            this.Delay_64_4_Control.Name = "Delay_64_4_Control";
            this.Delay_64_4_Control.Size = new System.Drawing.Size(72, 20);
            this.Delay_64_4_Control.TabIndex = 6;
            this.Delay_64_4_Control.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Delay_64_4_Control.ValueChanged += new System.EventHandler(this.Delay_64_4_Control_ValueChanged);
            // 
            // Delay_64_7_Control
            // 
            this.Delay_64_7_Control.DecimalPlaces = 3;
            this.Delay_64_7_Control.Location = new System.Drawing.Point(213, 361);
            this.Delay_64_7_Control.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.Delay_64_7_Control.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
            this.Delay_64_7_Control.Name = "Delay_64_7_Control";
            this.Delay_64_7_Control.Size = new System.Drawing.Size(72, 20);
            this.Delay_64_7_Control.TabIndex = 8;
            this.Delay_64_7_Control.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Delay_64_7_Control.ValueChanged += new System.EventHandler(this.Delay_64_7_Control_ValueChanged);
            // 
            // currentRadioSetting
            // 
            this.currentRadioSetting.AutoSize = true;
            this.currentRadioSetting.Location = new System.Drawing.Point(98, 228);
            this.currentRadioSetting.Name = "currentRadioSetting";
            this.currentRadioSetting.Size = new System.Drawing.Size(16, 13);
            this.currentRadioSetting.TabIndex = 21;
            this.currentRadioSetting.Text = "---";
            // 
            // measurementText
            // 
            this.measurementText.AutoSize = true;
            this.measurementText.Location = new System.Drawing.Point(18, 81);
            this.measurementText.Name = "measurementText";
            this.measurementText.Size = new System.Drawing.Size(357, 13);
            this.measurementText.TabIndex = 4;
            this.measurementText.Text = "Now drop measurments here or connect to a beacon using controls above";
            this.measurementText.Visible = false;
            // 
            // Delay_16_4_Control
            // 
            this.Delay_16_4_Control.DecimalPlaces = 3;
            this.Delay_16_4_Control.Location = new System.Drawing.Point(112, 335);
            this.Delay_16_4_Control.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.Delay_16_4_Control.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
            this.Delay_16_4_Control.Name = "Delay_16_4_Control";
            this.Delay_16_4_Control.Size = new System.Drawing.Size(76, 20);
            this.Delay_16_4_Control.TabIndex = 5;
            this.Delay_16_4_Control.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Delay_16_4_Control.ValueChanged += new System.EventHandler(this.Delay_16_4_Control_ValueChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(16, 363);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(65, 13);
            this.label9.TabIndex = 4;
            this.label9.Text = "6489.6 MHz";
            // 
            // Delay_16_7_Control
            // 
            this.Delay_16_7_Control.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Delay_16_7_Control.DecimalPlaces = 3;
            this.Delay_16_7_Control.Location = new System.Drawing.Point(112, 361);
            this.Delay_16_7_Control.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.Delay_16_7_Control.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
            this.Delay_16_7_Control.Name = "Delay_16_7_Control";
            this.Delay_16_7_Control.Size = new System.Drawing.Size(76, 20);
            this.Delay_16_7_Control.TabIndex = 7;
            this.Delay_16_7_Control.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.Delay_16_7_Control.ValueChanged += new System.EventHandler(this.Delay_16_7_Control_ValueChanged);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(16, 337);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(65, 13);
            this.label8.TabIndex = 3;
            this.label8.Text = "3993.6 MHz";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(217, 319);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(68, 13);
            this.label7.TabIndex = 2;
            this.label7.Text = "PRF 64 MHz";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(120, 319);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(68, 13);
            this.label6.TabIndex = 1;
            this.label6.Text = "PRF 16 MHz";
            // 
            // currentRadioChannel
            // 
            this.currentRadioChannel.AutoSize = true;
            this.currentRadioChannel.Location = new System.Drawing.Point(98, 205);
            this.currentRadioChannel.Name = "currentRadioChannel";
            this.currentRadioChannel.Size = new System.Drawing.Size(16, 13);
            this.currentRadioChannel.TabIndex = 20;
            this.currentRadioChannel.Text = "---";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(15, 228);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(77, 13);
            this.label15.TabIndex = 19;
            this.label15.Text = "Radio settings:";
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(13, 205);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(79, 13);
            this.label14.TabIndex = 18;
            this.label14.Text = "Radio channel:";
            // 
            // RoverToBeaconButton
            // 
            this.RoverToBeaconButton.Location = new System.Drawing.Point(286, 22);
            this.RoverToBeaconButton.Name = "RoverToBeaconButton";
            this.RoverToBeaconButton.Size = new System.Drawing.Size(112, 23);
            this.RoverToBeaconButton.TabIndex = 7;
            this.RoverToBeaconButton.Text = "Rover To Beacon";
            this.toolTip1.SetToolTip(this.RoverToBeaconButton, "Click this to set the connected rover to beacon mode.");
            this.RoverToBeaconButton.UseVisualStyleBackColor = true;
            this.RoverToBeaconButton.Click += new System.EventHandler(this.RoverToBeaconButton_Click);
            // 
            // firmwareDisplay
            // 
            this.firmwareDisplay.AutoSize = true;
            this.firmwareDisplay.Location = new System.Drawing.Point(69, 57);
            this.firmwareDisplay.Name = "firmwareDisplay";
            this.firmwareDisplay.Size = new System.Drawing.Size(19, 13);
            this.firmwareDisplay.TabIndex = 17;
            this.firmwareDisplay.Text = "----";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(11, 57);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(52, 13);
            this.label13.TabIndex = 16;
            this.label13.Text = "Firmware:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(16, 319);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "Antenna delays";
            // 
            // currentSiteRotation
            // 
            this.currentSiteRotation.AutoSize = true;
            this.currentSiteRotation.Location = new System.Drawing.Point(98, 182);
            this.currentSiteRotation.Name = "currentSiteRotation";
            this.currentSiteRotation.Size = new System.Drawing.Size(16, 13);
            this.currentSiteRotation.TabIndex = 15;
            this.currentSiteRotation.Text = "---";
            // 
            // currentSiteOrigin
            // 
            this.currentSiteOrigin.AutoSize = true;
            this.currentSiteOrigin.Location = new System.Drawing.Point(98, 159);
            this.currentSiteOrigin.Name = "currentSiteOrigin";
            this.currentSiteOrigin.Size = new System.Drawing.Size(16, 13);
            this.currentSiteOrigin.TabIndex = 14;
            this.currentSiteOrigin.Text = "---";
            // 
            // currentSiteBCount
            // 
            this.currentSiteBCount.AutoSize = true;
            this.currentSiteBCount.Location = new System.Drawing.Point(317, 159);
            this.currentSiteBCount.Name = "currentSiteBCount";
            this.currentSiteBCount.Size = new System.Drawing.Size(16, 13);
            this.currentSiteBCount.TabIndex = 13;
            this.currentSiteBCount.Text = "---";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(26, 182);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(66, 13);
            this.label12.TabIndex = 12;
            this.label12.Text = "Site rotation:";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(36, 159);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(56, 13);
            this.label11.TabIndex = 11;
            this.label11.Text = "Site origin:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(239, 159);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(72, 13);
            this.label10.TabIndex = 10;
            this.label10.Text = "Site beacons:";
            // 
            // updateAntennaDelayButton
            // 
            this.updateAntennaDelayButton.Enabled = false;
            this.updateAntennaDelayButton.Location = new System.Drawing.Point(303, 342);
            this.updateAntennaDelayButton.Name = "updateAntennaDelayButton";
            this.updateAntennaDelayButton.Size = new System.Drawing.Size(84, 23);
            this.updateAntennaDelayButton.TabIndex = 9;
            this.updateAntennaDelayButton.Text = "Update delays";
            this.updateAntennaDelayButton.UseVisualStyleBackColor = true;
            this.updateAntennaDelayButton.Click += new System.EventHandler(this.updateAntennaDelayButton_Click);
            // 
            // connectedSIDcontrol
            // 
            this.connectedSIDcontrol.AutoSize = true;
            this.connectedSIDcontrol.Location = new System.Drawing.Point(98, 136);
            this.connectedSIDcontrol.Name = "connectedSIDcontrol";
            this.connectedSIDcontrol.Size = new System.Drawing.Size(19, 13);
            this.connectedSIDcontrol.TabIndex = 7;
            this.connectedSIDcontrol.Text = "----";
            // 
            // connectedFIDControl
            // 
            this.connectedFIDControl.AutoSize = true;
            this.connectedFIDControl.Location = new System.Drawing.Point(200, 113);
            this.connectedFIDControl.Name = "connectedFIDControl";
            this.connectedFIDControl.Size = new System.Drawing.Size(22, 13);
            this.connectedFIDControl.TabIndex = 6;
            this.connectedFIDControl.Text = "-----";
            // 
            // connectedUIDControl
            // 
            this.connectedUIDControl.AutoSize = true;
            this.connectedUIDControl.Location = new System.Drawing.Point(98, 113);
            this.connectedUIDControl.Name = "connectedUIDControl";
            this.connectedUIDControl.Size = new System.Drawing.Size(19, 13);
            this.connectedUIDControl.TabIndex = 5;
            this.connectedUIDControl.Text = "----";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(50, 136);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(42, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Site ID:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(134, 113);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Friendly ID:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(34, 113);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Unique ID:";
            // 
            // readBeaconDataButton
            // 
            this.readBeaconDataButton.Location = new System.Drawing.Point(6, 22);
            this.readBeaconDataButton.Name = "readBeaconDataButton";
            this.readBeaconDataButton.Size = new System.Drawing.Size(75, 23);
            this.readBeaconDataButton.TabIndex = 0;
            this.readBeaconDataButton.Text = "Read data";
            this.readBeaconDataButton.UseVisualStyleBackColor = true;
            this.readBeaconDataButton.Click += new System.EventHandler(this.readBeaconDataButton_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(249, 113);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(62, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Setup date:";
            // 
            // connectedSiteDateControl
            // 
            this.connectedSiteDateControl.AutoSize = true;
            this.connectedSiteDateControl.Location = new System.Drawing.Point(314, 113);
            this.connectedSiteDateControl.Name = "connectedSiteDateControl";
            this.connectedSiteDateControl.Size = new System.Drawing.Size(19, 13);
            this.connectedSiteDateControl.TabIndex = 8;
            this.connectedSiteDateControl.Text = "----";
            // 
            // remoteRangeProgress
            // 
            this.remoteRangeProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.remoteRangeProgress.Location = new System.Drawing.Point(11, 49);
            this.remoteRangeProgress.Name = "remoteRangeProgress";
            this.remoteRangeProgress.Size = new System.Drawing.Size(460, 21);
            this.remoteRangeProgress.TabIndex = 3;
            // 
            // BeaconComSelect
            // 
            this.BeaconComSelect.FormattingEnabled = true;
            this.BeaconComSelect.Location = new System.Drawing.Point(11, 22);
            this.BeaconComSelect.Name = "BeaconComSelect";
            this.BeaconComSelect.Size = new System.Drawing.Size(200, 21);
            this.BeaconComSelect.TabIndex = 2;
            // 
            // BeaconConnectButton
            // 
            this.BeaconConnectButton.Enabled = false;
            this.BeaconConnectButton.Location = new System.Drawing.Point(217, 20);
            this.BeaconConnectButton.Name = "BeaconConnectButton";
            this.BeaconConnectButton.Size = new System.Drawing.Size(131, 23);
            this.BeaconConnectButton.TabIndex = 1;
            this.BeaconConnectButton.Text = "Connect and measure";
            this.BeaconConnectButton.UseVisualStyleBackColor = true;
            this.BeaconConnectButton.Click += new System.EventHandler(this.BeaconConnectButton_Click);
            // 
            // RangesDataTable
            // 
            this.RangesDataTable.AllowDrop = true;
            this.RangesDataTable.AllowUserToAddRows = false;
            this.RangesDataTable.AllowUserToDeleteRows = false;
            this.RangesDataTable.AllowUserToResizeRows = false;
            this.RangesDataTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.RangesDataTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.RangesDataTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.From,
            this.To,
            this.Measured,
            this.Truth,
            this.Delta,
            this.Count,
            this.UseRangeData});
            this.RangesDataTable.Location = new System.Drawing.Point(11, 76);
            this.RangesDataTable.Name = "RangesDataTable";
            this.RangesDataTable.RowHeadersVisible = false;
            this.RangesDataTable.Size = new System.Drawing.Size(460, 471);
            this.RangesDataTable.TabIndex = 0;
            this.RangesDataTable.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.RangesDataTable_CellContentClick);
            this.RangesDataTable.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.RangesDataTable_CellContentDoubleClick);
            this.RangesDataTable.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.RangesDataTable_CellContentDoubleClick);
            this.RangesDataTable.ColumnHeaderMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.RangesDataTable_ColumnHeaderMouseDoubleClick);
            this.RangesDataTable.DragDrop += new System.Windows.Forms.DragEventHandler(this.Measurments_DragDrop);
            this.RangesDataTable.DragEnter += new System.Windows.Forms.DragEventHandler(this.Measurments_DragEnter);
            // 
            // From
            // 
            this.From.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.From.HeaderText = "From";
            this.From.Name = "From";
            this.From.ReadOnly = true;
            this.From.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.From.Width = 36;
            // 
            // To
            // 
            this.To.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.To.HeaderText = "To";
            this.To.Name = "To";
            this.To.ReadOnly = true;
            this.To.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.To.Width = 26;
            // 
            // Measured
            // 
            this.Measured.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Measured.HeaderText = "Measured (m)";
            this.Measured.Name = "Measured";
            this.Measured.ReadOnly = true;
            this.Measured.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Truth
            // 
            this.Truth.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Truth.HeaderText = "Config file (m)";
            this.Truth.Name = "Truth";
            this.Truth.ReadOnly = true;
            this.Truth.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Delta
            // 
            this.Delta.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Delta.HeaderText = "Delta";
            this.Delta.Name = "Delta";
            this.Delta.ReadOnly = true;
            this.Delta.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // Count
            // 
            this.Count.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Count.HeaderText = "Measurments";
            this.Count.Name = "Count";
            this.Count.ReadOnly = true;
            this.Count.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Count.Width = 76;
            // 
            // UseRangeData
            // 
            this.UseRangeData.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.UseRangeData.FillWeight = 2F;
            this.UseRangeData.HeaderText = "Use";
            this.UseRangeData.Name = "UseRangeData";
            this.UseRangeData.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.UseRangeData.Width = 32;
            // 
            // saveMeasureButton
            // 
            this.saveMeasureButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.saveMeasureButton.Location = new System.Drawing.Point(702, 572);
            this.saveMeasureButton.Name = "saveMeasureButton";
            this.saveMeasureButton.Size = new System.Drawing.Size(82, 23);
            this.saveMeasureButton.TabIndex = 5;
            this.saveMeasureButton.Text = "Save Ranges";
            this.saveMeasureButton.UseVisualStyleBackColor = true;
            this.saveMeasureButton.Click += new System.EventHandler(this.saveMeasureButton_Click);
            // 
            // saveButton
            // 
            this.saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.saveButton.Enabled = false;
            this.saveButton.Location = new System.Drawing.Point(156, 129);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(118, 24);
            this.saveButton.TabIndex = 6;
            this.saveButton.Text = "Save results CSV";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // RecalcButton
            // 
            this.RecalcButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.RecalcButton.Enabled = false;
            this.RecalcButton.Location = new System.Drawing.Point(294, 129);
            this.RecalcButton.Name = "RecalcButton";
            this.RecalcButton.Size = new System.Drawing.Size(75, 24);
            this.RecalcButton.TabIndex = 8;
            this.RecalcButton.Text = "Calculate";
            this.RecalcButton.UseVisualStyleBackColor = true;
            this.RecalcButton.Click += new System.EventHandler(this.RecalcButton_Click);
            // 
            // calcDelayOnly
            // 
            this.calcDelayOnly.AutoSize = true;
            this.calcDelayOnly.Checked = true;
            this.calcDelayOnly.Location = new System.Drawing.Point(6, 19);
            this.calcDelayOnly.Name = "calcDelayOnly";
            this.calcDelayOnly.Size = new System.Drawing.Size(74, 17);
            this.calcDelayOnly.TabIndex = 9;
            this.calcDelayOnly.TabStop = true;
            this.calcDelayOnly.Text = "Delay only";
            this.calcDelayOnly.UseVisualStyleBackColor = true;
            // 
            // calc2D
            // 
            this.calc2D.AutoSize = true;
            this.calc2D.Location = new System.Drawing.Point(6, 42);
            this.calc2D.Name = "calc2D";
            this.calc2D.Size = new System.Drawing.Size(126, 17);
            this.calc2D.TabIndex = 10;
            this.calc2D.TabStop = true;
            this.calc2D.Text = "2d Position and delay";
            this.calc2D.UseVisualStyleBackColor = true;
            // 
            // calc3D
            // 
            this.calc3D.AutoSize = true;
            this.calc3D.Location = new System.Drawing.Point(6, 65);
            this.calc3D.Name = "calc3D";
            this.calc3D.Size = new System.Drawing.Size(126, 17);
            this.calc3D.TabIndex = 11;
            this.calc3D.TabStop = true;
            this.calc3D.Text = "3d Position and delay";
            this.calc3D.UseVisualStyleBackColor = true;
            // 
            // saveJSONButton
            // 
            this.saveJSONButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.saveJSONButton.Location = new System.Drawing.Point(6, 129);
            this.saveJSONButton.Name = "saveJSONButton";
            this.saveJSONButton.Size = new System.Drawing.Size(118, 24);
            this.saveJSONButton.TabIndex = 12;
            this.saveJSONButton.Text = "Save results JSON";
            this.saveJSONButton.UseVisualStyleBackColor = true;
            this.saveJSONButton.Click += new System.EventHandler(this.saveJSONButton_Click);
            // 
            // DelayCalcMode
            // 
            this.DelayCalcMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DelayCalcMode.AutoSize = true;
            this.DelayCalcMode.Checked = true;
            this.DelayCalcMode.Location = new System.Drawing.Point(18, 388);
            this.DelayCalcMode.Name = "DelayCalcMode";
            this.DelayCalcMode.Size = new System.Drawing.Size(82, 17);
            this.DelayCalcMode.TabIndex = 13;
            this.DelayCalcMode.TabStop = true;
            this.DelayCalcMode.Text = "Setup mode";
            this.DelayCalcMode.UseVisualStyleBackColor = true;
            this.DelayCalcMode.CheckedChanged += new System.EventHandler(this.DelayCalcMode_CheckedChanged);
            // 
            // diagModeSelect
            // 
            this.diagModeSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.diagModeSelect.AutoSize = true;
            this.diagModeSelect.Location = new System.Drawing.Point(18, 411);
            this.diagModeSelect.Name = "diagModeSelect";
            this.diagModeSelect.Size = new System.Drawing.Size(123, 17);
            this.diagModeSelect.TabIndex = 14;
            this.diagModeSelect.Text = "Site diagnostic mode";
            this.diagModeSelect.UseVisualStyleBackColor = true;
            this.diagModeSelect.CheckedChanged += new System.EventHandler(this.DelayCalcMode_CheckedChanged);
            // 
            // delayOptionsGroup
            // 
            this.delayOptionsGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.delayOptionsGroup.Controls.Add(this.groupBox1);
            this.delayOptionsGroup.Controls.Add(this.label16);
            this.delayOptionsGroup.Controls.Add(this.userRoverWeight);
            this.delayOptionsGroup.Controls.Add(this.activeOnly);
            this.delayOptionsGroup.Controls.Add(this.calc2DNoDelay);
            this.delayOptionsGroup.Controls.Add(this.calc3DNoDelay);
            this.delayOptionsGroup.Controls.Add(this.calcDelayOnly);
            this.delayOptionsGroup.Controls.Add(this.calc2D);
            this.delayOptionsGroup.Controls.Add(this.saveButton);
            this.delayOptionsGroup.Controls.Add(this.saveJSONButton);
            this.delayOptionsGroup.Controls.Add(this.calc3D);
            this.delayOptionsGroup.Controls.Add(this.RecalcButton);
            this.delayOptionsGroup.Location = new System.Drawing.Point(12, 440);
            this.delayOptionsGroup.Name = "delayOptionsGroup";
            this.delayOptionsGroup.Size = new System.Drawing.Size(387, 159);
            this.delayOptionsGroup.TabIndex = 15;
            this.delayOptionsGroup.TabStop = false;
            this.delayOptionsGroup.Text = "Calibration type";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ElevationAsta);
            this.groupBox1.Controls.Add(this.ElevationLarge);
            this.groupBox1.Controls.Add(this.ElevationSmall);
            this.groupBox1.Controls.Add(this.ElevationOff);
            this.groupBox1.Location = new System.Drawing.Point(-3, 84);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(389, 42);
            this.groupBox1.TabIndex = 17;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Elevation correction model";
            // 
            // ElevationAsta
            // 
            this.ElevationAsta.AutoSize = true;
            this.ElevationAsta.Location = new System.Drawing.Point(295, 19);
            this.ElevationAsta.Name = "ElevationAsta";
            this.ElevationAsta.Size = new System.Drawing.Size(68, 17);
            this.ElevationAsta.TabIndex = 3;
            this.ElevationAsta.Text = "BrisaFen";
            this.ElevationAsta.UseVisualStyleBackColor = true;
            // 
            // ElevationLarge
            // 
            this.ElevationLarge.AutoSize = true;
            this.ElevationLarge.Location = new System.Drawing.Point(186, 19);
            this.ElevationLarge.Name = "ElevationLarge";
            this.ElevationLarge.Size = new System.Drawing.Size(78, 17);
            this.ElevationLarge.TabIndex = 2;
            this.ElevationLarge.Text = "Large room";
            this.ElevationLarge.UseVisualStyleBackColor = true;
            // 
            // ElevationSmall
            // 
            this.ElevationSmall.AutoSize = true;
            this.ElevationSmall.Location = new System.Drawing.Point(79, 19);
            this.ElevationSmall.Name = "ElevationSmall";
            this.ElevationSmall.Size = new System.Drawing.Size(76, 17);
            this.ElevationSmall.TabIndex = 1;
            this.ElevationSmall.Text = "Small room";
            this.ElevationSmall.UseVisualStyleBackColor = true;
            // 
            // ElevationOff
            // 
            this.ElevationOff.AutoSize = true;
            this.ElevationOff.Checked = true;
            this.ElevationOff.Location = new System.Drawing.Point(9, 19);
            this.ElevationOff.Name = "ElevationOff";
            this.ElevationOff.Size = new System.Drawing.Size(39, 17);
            this.ElevationOff.TabIndex = 0;
            this.ElevationOff.TabStop = true;
            this.ElevationOff.Text = "Off";
            this.ElevationOff.UseVisualStyleBackColor = true;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(296, 21);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(70, 13);
            this.label16.TabIndex = 16;
            this.label16.Text = "Rover weight";
            // 
            // userRoverWeight
            // 
            this.userRoverWeight.DecimalPlaces = 1;
            this.userRoverWeight.Location = new System.Drawing.Point(305, 39);
            this.userRoverWeight.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.userRoverWeight.Name = "userRoverWeight";
            this.userRoverWeight.Size = new System.Drawing.Size(52, 20);
            this.userRoverWeight.TabIndex = 15;
            this.toolTip1.SetToolTip(this.userRoverWeight, "Errors on the last beacon in the list will be multipled by this scale factor.\r\nO" +
        "nly change this from 1 if a rover is included in the setup.");
            this.userRoverWeight.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // activeOnly
            // 
            this.activeOnly.AutoSize = true;
            this.activeOnly.Location = new System.Drawing.Point(101, 20);
            this.activeOnly.Name = "activeOnly";
            this.activeOnly.Size = new System.Drawing.Size(148, 17);
            this.activeOnly.TabIndex = 14;
            this.activeOnly.Text = "Check for active beacons";
            this.activeOnly.UseVisualStyleBackColor = true;
            // 
            // calc2DNoDelay
            // 
            this.calc2DNoDelay.AutoSize = true;
            this.calc2DNoDelay.Location = new System.Drawing.Point(172, 42);
            this.calc2DNoDelay.Name = "calc2DNoDelay";
            this.calc2DNoDelay.Size = new System.Drawing.Size(99, 17);
            this.calc2DNoDelay.TabIndex = 12;
            this.calc2DNoDelay.TabStop = true;
            this.calc2DNoDelay.Text = "2d Position only";
            this.calc2DNoDelay.UseVisualStyleBackColor = true;
            // 
            // calc3DNoDelay
            // 
            this.calc3DNoDelay.AutoSize = true;
            this.calc3DNoDelay.Location = new System.Drawing.Point(172, 65);
            this.calc3DNoDelay.Name = "calc3DNoDelay";
            this.calc3DNoDelay.Size = new System.Drawing.Size(99, 17);
            this.calc3DNoDelay.TabIndex = 13;
            this.calc3DNoDelay.TabStop = true;
            this.calc3DNoDelay.Text = "3d Position only";
            this.calc3DNoDelay.UseVisualStyleBackColor = true;
            // 
            // diagOptionsGroup
            // 
            this.diagOptionsGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.diagOptionsGroup.Controls.Add(this.CalcBeaconOnDiagComplete);
            this.diagOptionsGroup.Controls.Add(this.loadDiagFileButton);
            this.diagOptionsGroup.Controls.Add(this.viewCIRButton);
            this.diagOptionsGroup.Controls.Add(this.saveDiagFileButton);
            this.diagOptionsGroup.Location = new System.Drawing.Point(12, 478);
            this.diagOptionsGroup.Name = "diagOptionsGroup";
            this.diagOptionsGroup.Size = new System.Drawing.Size(343, 121);
            this.diagOptionsGroup.TabIndex = 16;
            this.diagOptionsGroup.TabStop = false;
            this.diagOptionsGroup.Text = "Site diagnostic mode";
            this.diagOptionsGroup.Visible = false;
            // 
            // CalcBeaconOnDiagComplete
            // 
            this.CalcBeaconOnDiagComplete.AutoSize = true;
            this.CalcBeaconOnDiagComplete.Location = new System.Drawing.Point(57, 51);
            this.CalcBeaconOnDiagComplete.Name = "CalcBeaconOnDiagComplete";
            this.CalcBeaconOnDiagComplete.Size = new System.Drawing.Size(229, 17);
            this.CalcBeaconOnDiagComplete.TabIndex = 16;
            this.CalcBeaconOnDiagComplete.Text = "Calculate new Beacon location from results";
            this.CalcBeaconOnDiagComplete.UseVisualStyleBackColor = true;
            // 
            // loadDiagFileButton
            // 
            this.loadDiagFileButton.Location = new System.Drawing.Point(189, 89);
            this.loadDiagFileButton.Name = "loadDiagFileButton";
            this.loadDiagFileButton.Size = new System.Drawing.Size(149, 23);
            this.loadDiagFileButton.TabIndex = 2;
            this.loadDiagFileButton.Text = "Load results";
            this.loadDiagFileButton.UseVisualStyleBackColor = true;
            this.loadDiagFileButton.Click += new System.EventHandler(this.loadDiagFileButton_Click);
            // 
            // viewCIRButton
            // 
            this.viewCIRButton.Enabled = false;
            this.viewCIRButton.Location = new System.Drawing.Point(101, 19);
            this.viewCIRButton.Name = "viewCIRButton";
            this.viewCIRButton.Size = new System.Drawing.Size(170, 23);
            this.viewCIRButton.TabIndex = 1;
            this.viewCIRButton.Text = "View CIR for selected beacon";
            this.viewCIRButton.UseVisualStyleBackColor = true;
            this.viewCIRButton.Click += new System.EventHandler(this.viewCIRButton_Click);
            // 
            // saveDiagFileButton
            // 
            this.saveDiagFileButton.Enabled = false;
            this.saveDiagFileButton.Location = new System.Drawing.Point(6, 89);
            this.saveDiagFileButton.Name = "saveDiagFileButton";
            this.saveDiagFileButton.Size = new System.Drawing.Size(170, 23);
            this.saveDiagFileButton.TabIndex = 0;
            this.saveDiagFileButton.Text = "Save results";
            this.saveDiagFileButton.UseVisualStyleBackColor = true;
            this.saveDiagFileButton.Click += new System.EventHandler(this.saveDiagFileButton_Click);
            // 
            // StatusText
            // 
            this.StatusText.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.StatusText.AutoSize = true;
            this.StatusText.Location = new System.Drawing.Point(427, 577);
            this.StatusText.Name = "StatusText";
            this.StatusText.Size = new System.Drawing.Size(10, 13);
            this.StatusText.TabIndex = 17;
            this.StatusText.Text = "-";
            // 
            // resetButton
            // 
            this.resetButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.resetButton.Location = new System.Drawing.Point(792, 572);
            this.resetButton.Name = "resetButton";
            this.resetButton.Size = new System.Drawing.Size(84, 23);
            this.resetButton.TabIndex = 18;
            this.resetButton.Text = "Reset data";
            this.resetButton.UseVisualStyleBackColor = true;
            this.resetButton.Click += new System.EventHandler(this.resetButton_Click);
            // 
            // survey2Distance12
            // 
            this.survey2Distance12.DecimalPlaces = 2;
            this.survey2Distance12.Location = new System.Drawing.Point(59, 64);
            this.survey2Distance12.Maximum = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.survey2Distance12.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.survey2Distance12.Name = "survey2Distance12";
            this.survey2Distance12.Size = new System.Drawing.Size(68, 20);
            this.survey2Distance12.TabIndex = 12;
            this.toolTip1.SetToolTip(this.survey2Distance12, "Distance between beacons 1 and 2");
            this.survey2Distance12.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.survey2Distance12.Visible = false;
            // 
            // survey2Distance13
            // 
            this.survey2Distance13.DecimalPlaces = 2;
            this.survey2Distance13.Location = new System.Drawing.Point(141, 32);
            this.survey2Distance13.Maximum = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.survey2Distance13.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.survey2Distance13.Name = "survey2Distance13";
            this.survey2Distance13.Size = new System.Drawing.Size(68, 20);
            this.survey2Distance13.TabIndex = 13;
            this.toolTip1.SetToolTip(this.survey2Distance13, "Distance between beacons 1 and 3");
            this.survey2Distance13.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.survey2Distance13.Visible = false;
            // 
            // survey2Distance24
            // 
            this.survey2Distance24.DecimalPlaces = 2;
            this.survey2Distance24.Location = new System.Drawing.Point(141, 99);
            this.survey2Distance24.Maximum = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.survey2Distance24.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.survey2Distance24.Name = "survey2Distance24";
            this.survey2Distance24.Size = new System.Drawing.Size(68, 20);
            this.survey2Distance24.TabIndex = 14;
            this.toolTip1.SetToolTip(this.survey2Distance24, "Distance between beacons 2 and 4");
            this.survey2Distance24.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.survey2Distance24.Visible = false;
            // 
            // survey2Distance34
            // 
            this.survey2Distance34.DecimalPlaces = 2;
            this.survey2Distance34.Location = new System.Drawing.Point(227, 64);
            this.survey2Distance34.Maximum = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.survey2Distance34.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.survey2Distance34.Name = "survey2Distance34";
            this.survey2Distance34.Size = new System.Drawing.Size(68, 20);
            this.survey2Distance34.TabIndex = 15;
            this.toolTip1.SetToolTip(this.survey2Distance34, "distance between beacons 3 and 4");
            this.survey2Distance34.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.survey2Distance34.Visible = false;
            // 
            // survey2Distance23
            // 
            this.survey2Distance23.DecimalPlaces = 2;
            this.survey2Distance23.Location = new System.Drawing.Point(141, 65);
            this.survey2Distance23.Maximum = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.survey2Distance23.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.survey2Distance23.Name = "survey2Distance23";
            this.survey2Distance23.Size = new System.Drawing.Size(68, 20);
            this.survey2Distance23.TabIndex = 21;
            this.toolTip1.SetToolTip(this.survey2Distance23, "Distance between beacons 2 and 3");
            this.survey2Distance23.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.survey2Distance23.Visible = false;
            // 
            // beaconStatusMode
            // 
            this.beaconStatusMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.beaconStatusMode.AutoSize = true;
            this.beaconStatusMode.Location = new System.Drawing.Point(214, 388);
            this.beaconStatusMode.Name = "beaconStatusMode";
            this.beaconStatusMode.Size = new System.Drawing.Size(116, 17);
            this.beaconStatusMode.TabIndex = 20;
            this.beaconStatusMode.Text = "Beacon information";
            this.beaconStatusMode.UseVisualStyleBackColor = true;
            this.beaconStatusMode.CheckedChanged += new System.EventHandler(this.DelayCalcMode_CheckedChanged);
            // 
            // beaconSurveyGroup
            // 
            this.beaconSurveyGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.beaconSurveyGroup.Controls.Add(this.panel1);
            this.beaconSurveyGroup.Controls.Add(this.beaconSurveyCalc);
            this.beaconSurveyGroup.Controls.Add(this.BeaconSurvey3dMode);
            this.beaconSurveyGroup.Controls.Add(this.BeaconSurvey2dMode);
            this.beaconSurveyGroup.Location = new System.Drawing.Point(9, 434);
            this.beaconSurveyGroup.Name = "beaconSurveyGroup";
            this.beaconSurveyGroup.Size = new System.Drawing.Size(390, 164);
            this.beaconSurveyGroup.TabIndex = 21;
            this.beaconSurveyGroup.TabStop = false;
            this.beaconSurveyGroup.Text = "Beacon Survey";
            this.beaconSurveyGroup.Visible = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.R23b);
            this.panel1.Controls.Add(this.R23a);
            this.panel1.Controls.Add(this.survey3Radio);
            this.panel1.Controls.Add(this.survey2Distance23);
            this.panel1.Controls.Add(this.label22);
            this.panel1.Controls.Add(this.label21);
            this.panel1.Controls.Add(this.survey4Radio);
            this.panel1.Controls.Add(this.beaconSurveyIDSelect4);
            this.panel1.Controls.Add(this.beaconSurveyIDSelect3);
            this.panel1.Controls.Add(this.survey2Distance34);
            this.panel1.Controls.Add(this.survey2Distance24);
            this.panel1.Controls.Add(this.survey2Distance13);
            this.panel1.Controls.Add(this.survey2Distance12);
            this.panel1.Controls.Add(this.beacon2SurveyIDSelect);
            this.panel1.Controls.Add(this.label20);
            this.panel1.Controls.Add(this.SurveyAllRadio);
            this.panel1.Controls.Add(this.survey2Radio);
            this.panel1.Controls.Add(this.surveyOneRadio);
            this.panel1.Controls.Add(this.beaconSurveyIDSelect);
            this.panel1.Controls.Add(this.label19);
            this.panel1.Controls.Add(this.R13a);
            this.panel1.Controls.Add(this.R13b);
            this.panel1.Controls.Add(this.R24b);
            this.panel1.Controls.Add(this.R24a);
            this.panel1.Controls.Add(this.R34a);
            this.panel1.Controls.Add(this.R34b);
            this.panel1.Controls.Add(this.R12b);
            this.panel1.Controls.Add(this.R12a);
            this.panel1.Location = new System.Drawing.Point(0, 39);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(384, 125);
            this.panel1.TabIndex = 10;
            // 
            // R23b
            // 
            this.R23b.AutoSize = true;
            this.R23b.Location = new System.Drawing.Point(215, 51);
            this.R23b.Name = "R23b";
            this.R23b.Size = new System.Drawing.Size(12, 13);
            this.R23b.TabIndex = 32;
            this.R23b.Text = "/";
            this.R23b.Visible = false;
            // 
            // R23a
            // 
            this.R23a.AutoSize = true;
            this.R23a.Location = new System.Drawing.Point(129, 84);
            this.R23a.Name = "R23a";
            this.R23a.Size = new System.Drawing.Size(12, 13);
            this.R23a.TabIndex = 31;
            this.R23a.Text = "/";
            this.R23a.Visible = false;
            // 
            // survey3Radio
            // 
            this.survey3Radio.AutoSize = true;
            this.survey3Radio.Enabled = false;
            this.survey3Radio.Location = new System.Drawing.Point(240, 6);
            this.survey3Radio.Name = "survey3Radio";
            this.survey3Radio.Size = new System.Drawing.Size(75, 17);
            this.survey3Radio.TabIndex = 22;
            this.survey3Radio.Text = "3 beacons";
            this.survey3Radio.UseVisualStyleBackColor = true;
            this.survey3Radio.CheckedChanged += new System.EventHandler(this.SurveyAllRadio_CheckedChanged);
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(299, 101);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(27, 13);
            this.label22.TabIndex = 20;
            this.label22.Text = "ID 4";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(297, 34);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(27, 13);
            this.label21.TabIndex = 19;
            this.label21.Text = "ID 3";
            // 
            // survey4Radio
            // 
            this.survey4Radio.AutoSize = true;
            this.survey4Radio.Enabled = false;
            this.survey4Radio.Location = new System.Drawing.Point(315, 6);
            this.survey4Radio.Name = "survey4Radio";
            this.survey4Radio.Size = new System.Drawing.Size(75, 17);
            this.survey4Radio.TabIndex = 18;
            this.survey4Radio.TabStop = true;
            this.survey4Radio.Text = "4 beacons";
            this.survey4Radio.UseVisualStyleBackColor = true;
            this.survey4Radio.CheckedChanged += new System.EventHandler(this.SurveyAllRadio_CheckedChanged);
            // 
            // beaconSurveyIDSelect4
            // 
            this.beaconSurveyIDSelect4.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.beaconSurveyIDSelect4.Enabled = false;
            this.beaconSurveyIDSelect4.FormattingEnabled = true;
            this.beaconSurveyIDSelect4.Location = new System.Drawing.Point(227, 98);
            this.beaconSurveyIDSelect4.Name = "beaconSurveyIDSelect4";
            this.beaconSurveyIDSelect4.Size = new System.Drawing.Size(64, 21);
            this.beaconSurveyIDSelect4.TabIndex = 17;
            // 
            // beaconSurveyIDSelect3
            // 
            this.beaconSurveyIDSelect3.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.beaconSurveyIDSelect3.Enabled = false;
            this.beaconSurveyIDSelect3.FormattingEnabled = true;
            this.beaconSurveyIDSelect3.Location = new System.Drawing.Point(227, 31);
            this.beaconSurveyIDSelect3.Name = "beaconSurveyIDSelect3";
            this.beaconSurveyIDSelect3.Size = new System.Drawing.Size(64, 21);
            this.beaconSurveyIDSelect3.TabIndex = 16;
            // 
            // beacon2SurveyIDSelect
            // 
            this.beacon2SurveyIDSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.beacon2SurveyIDSelect.Enabled = false;
            this.beacon2SurveyIDSelect.FormattingEnabled = true;
            this.beacon2SurveyIDSelect.Location = new System.Drawing.Point(59, 98);
            this.beacon2SurveyIDSelect.Name = "beacon2SurveyIDSelect";
            this.beacon2SurveyIDSelect.Size = new System.Drawing.Size(64, 21);
            this.beacon2SurveyIDSelect.TabIndex = 11;
            this.beacon2SurveyIDSelect.SelectedIndexChanged += new System.EventHandler(this.beacon2SurveyIDSelect_SelectedIndexChanged);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(24, 101);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(27, 13);
            this.label20.TabIndex = 10;
            this.label20.Text = "ID 2";
            // 
            // SurveyAllRadio
            // 
            this.SurveyAllRadio.AutoSize = true;
            this.SurveyAllRadio.Checked = true;
            this.SurveyAllRadio.Location = new System.Drawing.Point(3, 6);
            this.SurveyAllRadio.Name = "SurveyAllRadio";
            this.SurveyAllRadio.Size = new System.Drawing.Size(74, 17);
            this.SurveyAllRadio.TabIndex = 7;
            this.SurveyAllRadio.TabStop = true;
            this.SurveyAllRadio.Text = "All unused";
            this.SurveyAllRadio.UseVisualStyleBackColor = true;
            this.SurveyAllRadio.CheckedChanged += new System.EventHandler(this.SurveyAllRadio_CheckedChanged);
            // 
            // survey2Radio
            // 
            this.survey2Radio.AutoSize = true;
            this.survey2Radio.Location = new System.Drawing.Point(159, 6);
            this.survey2Radio.Name = "survey2Radio";
            this.survey2Radio.Size = new System.Drawing.Size(75, 17);
            this.survey2Radio.TabIndex = 9;
            this.survey2Radio.Text = "2 beacons";
            this.survey2Radio.UseVisualStyleBackColor = true;
            this.survey2Radio.CheckedChanged += new System.EventHandler(this.SurveyAllRadio_CheckedChanged);
            // 
            // surveyOneRadio
            // 
            this.surveyOneRadio.AutoSize = true;
            this.surveyOneRadio.Location = new System.Drawing.Point(83, 6);
            this.surveyOneRadio.Name = "surveyOneRadio";
            this.surveyOneRadio.Size = new System.Drawing.Size(70, 17);
            this.surveyOneRadio.TabIndex = 8;
            this.surveyOneRadio.Text = "1 beacon";
            this.surveyOneRadio.UseVisualStyleBackColor = true;
            this.surveyOneRadio.CheckedChanged += new System.EventHandler(this.SurveyAllRadio_CheckedChanged);
            // 
            // beaconSurveyIDSelect
            // 
            this.beaconSurveyIDSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.beaconSurveyIDSelect.Enabled = false;
            this.beaconSurveyIDSelect.FormattingEnabled = true;
            this.beaconSurveyIDSelect.Location = new System.Drawing.Point(60, 31);
            this.beaconSurveyIDSelect.Name = "beaconSurveyIDSelect";
            this.beaconSurveyIDSelect.Size = new System.Drawing.Size(64, 21);
            this.beaconSurveyIDSelect.TabIndex = 2;
            this.beaconSurveyIDSelect.SelectedIndexChanged += new System.EventHandler(this.beaconSurveyIDSelect_SelectedIndexChanged);
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(24, 34);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(27, 13);
            this.label19.TabIndex = 1;
            this.label19.Text = "ID 1";
            // 
            // R13a
            // 
            this.R13a.AutoSize = true;
            this.R13a.Location = new System.Drawing.Point(120, 30);
            this.R13a.Name = "R13a";
            this.R13a.Size = new System.Drawing.Size(25, 13);
            this.R13a.TabIndex = 23;
            this.R13a.Text = "___";
            this.R13a.Visible = false;
            // 
            // R13b
            // 
            this.R13b.AutoSize = true;
            this.R13b.Location = new System.Drawing.Point(205, 30);
            this.R13b.Name = "R13b";
            this.R13b.Size = new System.Drawing.Size(25, 13);
            this.R13b.TabIndex = 26;
            this.R13b.Text = "___";
            this.R13b.Visible = false;
            // 
            // R24b
            // 
            this.R24b.AutoSize = true;
            this.R24b.Location = new System.Drawing.Point(205, 96);
            this.R24b.Name = "R24b";
            this.R24b.Size = new System.Drawing.Size(25, 13);
            this.R24b.TabIndex = 24;
            this.R24b.Text = "___";
            this.R24b.Visible = false;
            // 
            // R24a
            // 
            this.R24a.AutoSize = true;
            this.R24a.Location = new System.Drawing.Point(120, 96);
            this.R24a.Name = "R24a";
            this.R24a.Size = new System.Drawing.Size(25, 13);
            this.R24a.TabIndex = 25;
            this.R24a.Text = "___";
            this.R24a.Visible = false;
            // 
            // R34a
            // 
            this.R34a.AutoSize = true;
            this.R34a.Location = new System.Drawing.Point(254, 51);
            this.R34a.Name = "R34a";
            this.R34a.Size = new System.Drawing.Size(9, 13);
            this.R34a.TabIndex = 30;
            this.R34a.Text = "|";
            this.R34a.Visible = false;
            // 
            // R34b
            // 
            this.R34b.AutoSize = true;
            this.R34b.Location = new System.Drawing.Point(254, 84);
            this.R34b.Name = "R34b";
            this.R34b.Size = new System.Drawing.Size(9, 13);
            this.R34b.TabIndex = 29;
            this.R34b.Text = "|";
            this.R34b.Visible = false;
            // 
            // R12b
            // 
            this.R12b.AutoSize = true;
            this.R12b.Location = new System.Drawing.Point(86, 84);
            this.R12b.Name = "R12b";
            this.R12b.Size = new System.Drawing.Size(9, 13);
            this.R12b.TabIndex = 28;
            this.R12b.Text = "|";
            this.R12b.Visible = false;
            // 
            // R12a
            // 
            this.R12a.AutoSize = true;
            this.R12a.Location = new System.Drawing.Point(86, 51);
            this.R12a.Name = "R12a";
            this.R12a.Size = new System.Drawing.Size(9, 13);
            this.R12a.TabIndex = 27;
            this.R12a.Text = "|";
            this.R12a.Visible = false;
            // 
            // beaconSurveyCalc
            // 
            this.beaconSurveyCalc.Location = new System.Drawing.Point(280, 11);
            this.beaconSurveyCalc.Name = "beaconSurveyCalc";
            this.beaconSurveyCalc.Size = new System.Drawing.Size(96, 23);
            this.beaconSurveyCalc.TabIndex = 5;
            this.beaconSurveyCalc.Text = "Calculate";
            this.beaconSurveyCalc.UseVisualStyleBackColor = true;
            this.beaconSurveyCalc.Click += new System.EventHandler(this.beaconSurveyCalc_Click);
            // 
            // BeaconSurvey3dMode
            // 
            this.BeaconSurvey3dMode.AutoSize = true;
            this.BeaconSurvey3dMode.Location = new System.Drawing.Point(89, 20);
            this.BeaconSurvey3dMode.Name = "BeaconSurvey3dMode";
            this.BeaconSurvey3dMode.Size = new System.Drawing.Size(71, 17);
            this.BeaconSurvey3dMode.TabIndex = 4;
            this.BeaconSurvey3dMode.Text = "3d survey";
            this.BeaconSurvey3dMode.UseVisualStyleBackColor = true;
            // 
            // BeaconSurvey2dMode
            // 
            this.BeaconSurvey2dMode.AutoSize = true;
            this.BeaconSurvey2dMode.Checked = true;
            this.BeaconSurvey2dMode.Location = new System.Drawing.Point(9, 20);
            this.BeaconSurvey2dMode.Name = "BeaconSurvey2dMode";
            this.BeaconSurvey2dMode.Size = new System.Drawing.Size(71, 17);
            this.BeaconSurvey2dMode.TabIndex = 3;
            this.BeaconSurvey2dMode.TabStop = true;
            this.BeaconSurvey2dMode.Text = "2d survey";
            this.BeaconSurvey2dMode.UseVisualStyleBackColor = true;
            // 
            // beaconSurveyMode
            // 
            this.beaconSurveyMode.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.beaconSurveyMode.AutoSize = true;
            this.beaconSurveyMode.Location = new System.Drawing.Point(214, 411);
            this.beaconSurveyMode.Name = "beaconSurveyMode";
            this.beaconSurveyMode.Size = new System.Drawing.Size(127, 17);
            this.beaconSurveyMode.TabIndex = 22;
            this.beaconSurveyMode.Text = "Beacon Survey mode";
            this.beaconSurveyMode.UseVisualStyleBackColor = true;
            this.beaconSurveyMode.CheckedChanged += new System.EventHandler(this.DelayCalcMode_CheckedChanged);
            // 
            // AntennaDelayCal
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(888, 601);
            this.Controls.Add(this.beaconSurveyMode);
            this.Controls.Add(this.beaconStatusMode);
            this.Controls.Add(this.saveMeasureButton);
            this.Controls.Add(this.resetButton);
            this.Controls.Add(this.StatusText);
            this.Controls.Add(this.delayOptionsGroup);
            this.Controls.Add(this.BeaconLocationsGrid);
            this.Controls.Add(this.diagOptionsGroup);
            this.Controls.Add(this.diagModeSelect);
            this.Controls.Add(this.DelayCalcMode);
            this.Controls.Add(this.DataBox);
            this.Controls.Add(this.beaconGroupBox);
            this.Controls.Add(this.beaconSurveyGroup);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "AntennaDelayCal";
            this.Text = "VIPS site verification and diagnostics V1.8.6";
            this.beaconGroupBox.ResumeLayout(false);
            this.beaconGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.BeaconLocationsGrid)).EndInit();
            this.DataBox.ResumeLayout(false);
            this.DataBox.PerformLayout();
            this.BeaconStatusPanel.ResumeLayout(false);
            this.BeaconStatusPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Delay_64_4_Control)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Delay_64_7_Control)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Delay_16_4_Control)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Delay_16_7_Control)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.RangesDataTable)).EndInit();
            this.delayOptionsGroup.ResumeLayout(false);
            this.delayOptionsGroup.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.userRoverWeight)).EndInit();
            this.diagOptionsGroup.ResumeLayout(false);
            this.diagOptionsGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.survey2Distance12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.survey2Distance13)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.survey2Distance24)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.survey2Distance34)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.survey2Distance23)).EndInit();
            this.beaconSurveyGroup.ResumeLayout(false);
            this.beaconSurveyGroup.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox beaconGroupBox;
        private System.Windows.Forms.Button addBeaconButton;
        private System.Windows.Forms.Button plotBeacons;
        private System.Windows.Forms.Button makeRover;
        private System.Windows.Forms.Label SiteConfigNeededText;
        private System.Windows.Forms.DataGridView BeaconLocationsGrid;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Use;
        private System.Windows.Forms.DataGridViewTextBoxColumn ID;
        private System.Windows.Forms.DataGridViewTextBoxColumn X;
        private System.Windows.Forms.DataGridViewTextBoxColumn Y;
        private System.Windows.Forms.DataGridViewTextBoxColumn Z;
        private System.Windows.Forms.DataGridViewTextBoxColumn Delay;
        private System.Windows.Forms.GroupBox DataBox;
        private System.Windows.Forms.Button PortRefreshButton;
        private System.Windows.Forms.CheckBox isRover;
        private System.Windows.Forms.GroupBox BeaconStatusPanel;
        private System.Windows.Forms.Label TimeSettingDisplay;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label OutputSettingsDisplay;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.NumericUpDown Delay_64_4_Control;
        private System.Windows.Forms.NumericUpDown Delay_64_7_Control;
        private System.Windows.Forms.Label currentRadioSetting;
        private System.Windows.Forms.Label measurementText;
        private System.Windows.Forms.NumericUpDown Delay_16_4_Control;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.NumericUpDown Delay_16_7_Control;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label currentRadioChannel;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Button RoverToBeaconButton;
        private System.Windows.Forms.Label firmwareDisplay;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label currentSiteRotation;
        private System.Windows.Forms.Label currentSiteOrigin;
        private System.Windows.Forms.Label currentSiteBCount;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button updateAntennaDelayButton;
        private System.Windows.Forms.Label connectedSIDcontrol;
        private System.Windows.Forms.Label connectedFIDControl;
        private System.Windows.Forms.Label connectedUIDControl;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button readBeaconDataButton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label connectedSiteDateControl;
        private System.Windows.Forms.ProgressBar remoteRangeProgress;
        private System.Windows.Forms.ComboBox BeaconComSelect;
        private System.Windows.Forms.Button BeaconConnectButton;
        private System.Windows.Forms.DataGridView RangesDataTable;
        private System.Windows.Forms.DataGridViewTextBoxColumn From;
        private System.Windows.Forms.DataGridViewTextBoxColumn To;
        private System.Windows.Forms.DataGridViewTextBoxColumn Measured;
        private System.Windows.Forms.DataGridViewTextBoxColumn Truth;
        private System.Windows.Forms.DataGridViewTextBoxColumn Delta;
        private System.Windows.Forms.DataGridViewTextBoxColumn Count;
        private System.Windows.Forms.DataGridViewCheckBoxColumn UseRangeData;
        private System.Windows.Forms.Button saveMeasureButton;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Button RecalcButton;
        private System.Windows.Forms.RadioButton calcDelayOnly;
        private System.Windows.Forms.RadioButton calc2D;
        private System.Windows.Forms.RadioButton calc3D;
        private System.Windows.Forms.Button saveJSONButton;
        private System.Windows.Forms.RadioButton DelayCalcMode;
        private System.Windows.Forms.RadioButton diagModeSelect;
        private System.Windows.Forms.GroupBox delayOptionsGroup;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton ElevationAsta;
        private System.Windows.Forms.RadioButton ElevationLarge;
        private System.Windows.Forms.RadioButton ElevationSmall;
        private System.Windows.Forms.RadioButton ElevationOff;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.NumericUpDown userRoverWeight;
        private System.Windows.Forms.CheckBox activeOnly;
        private System.Windows.Forms.RadioButton calc2DNoDelay;
        private System.Windows.Forms.RadioButton calc3DNoDelay;
        private System.Windows.Forms.GroupBox diagOptionsGroup;
        private System.Windows.Forms.CheckBox CalcBeaconOnDiagComplete;
        private System.Windows.Forms.Button loadDiagFileButton;
        private System.Windows.Forms.Button viewCIRButton;
        private System.Windows.Forms.Button saveDiagFileButton;
        private System.Windows.Forms.Label StatusText;
        private System.Windows.Forms.Button resetButton;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.NumericUpDown survey2Distance12;
        private System.Windows.Forms.NumericUpDown survey2Distance13;
        private System.Windows.Forms.NumericUpDown survey2Distance24;
        private System.Windows.Forms.NumericUpDown survey2Distance34;
        private System.Windows.Forms.NumericUpDown survey2Distance23;
        private System.Windows.Forms.RadioButton beaconStatusMode;
        private System.Windows.Forms.GroupBox beaconSurveyGroup;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label R23b;
        private System.Windows.Forms.Label R23a;
        private System.Windows.Forms.RadioButton survey3Radio;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.RadioButton survey4Radio;
        private System.Windows.Forms.ComboBox beaconSurveyIDSelect4;
        private System.Windows.Forms.ComboBox beaconSurveyIDSelect3;
        private System.Windows.Forms.ComboBox beacon2SurveyIDSelect;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.RadioButton SurveyAllRadio;
        private System.Windows.Forms.RadioButton survey2Radio;
        private System.Windows.Forms.RadioButton surveyOneRadio;
        private System.Windows.Forms.ComboBox beaconSurveyIDSelect;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label R13a;
        private System.Windows.Forms.Label R13b;
        private System.Windows.Forms.Label R24b;
        private System.Windows.Forms.Label R24a;
        private System.Windows.Forms.Label R34a;
        private System.Windows.Forms.Label R34b;
        private System.Windows.Forms.Label R12b;
        private System.Windows.Forms.Label R12a;
        private System.Windows.Forms.Button beaconSurveyCalc;
        private System.Windows.Forms.RadioButton BeaconSurvey3dMode;
        private System.Windows.Forms.RadioButton BeaconSurvey2dMode;
        private System.Windows.Forms.RadioButton beaconSurveyMode;
    }
}
