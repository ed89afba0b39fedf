using System;
using System.Drawing;
using System.Windows.Forms;
using Localization;

namespace App.Licensing
{
    partial class MaskingPanel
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
            if (disposing)
            {
                CloseSnapshotSource();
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
            this.userTree = new System.Windows.Forms.TreeView();
            this.cameraTree = new System.Windows.Forms.TreeView();
            this.cameraSettingsGroup = new System.Windows.Forms.GroupBox();
            this.cameraSettingsTitleLabel = new System.Windows.Forms.Label();
            this.sendSettingsLabel = new System.Windows.Forms.Label();
            this.transitionModeCheckBox = new System.Windows.Forms.CheckBox();
            this.copyToUsersButton = new System.Windows.Forms.Button();
            this.transitionGroup = new System.Windows.Forms.GroupBox();
            this.insideClearLabel = new System.Windows.Forms.Label();
            this.insideMoreLabel = new System.Windows.Forms.Label();
            this.outsideClearLabel = new System.Windows.Forms.Label();
            this.outsideMoreLabel = new System.Windows.Forms.Label();
            this.blurTrackBar = new System.Windows.Forms.TrackBar();
            this.insideTransitionLabel = new System.Windows.Forms.Label();
            this.outsideTransitionLabel = new System.Windows.Forms.Label();
            this.thresholdTrackBar = new System.Windows.Forms.TrackBar();
            this.optionsGroup = new System.Windows.Forms.GroupBox();
            this.numberPlateCheckBox = new System.Windows.Forms.CheckBox();
            this.bodyCheckBox = new System.Windows.Forms.CheckBox();
            this.headCheckBox = new System.Windows.Forms.CheckBox();
            this.saveCameraButton = new System.Windows.Forms.Button();
            this.optionsModeCheckBox = new System.Windows.Forms.CheckBox();
            this.redactionToggle = new ToggleSwitch();
            this.saveUserButton = new System.Windows.Forms.Button();
            this.maskTransitionLabel = new System.Windows.Forms.Label();
            this.playbackDaysNumeric = new System.Windows.Forms.NumericUpDown();
            this.previewPictureBox = new System.Windows.Forms.PictureBox();
            this.sendKillGroup = new System.Windows.Forms.GroupBox();
            this.sendKillLabel = new System.Windows.Forms.Label();
            this.sendKillTitleLabel = new System.Windows.Forms.Label();
            this.playbackExportToggle = new ToggleSwitch();
            this.userPanel = new Panel();
            this.userSettingsTitleLabel = new System.Windows.Forms.Label();
            this.userMaskGroup = new System.Windows.Forms.GroupBox();
            this.foregroundLabel = new System.Windows.Forms.Label();
            this.maskTransitionClearLabel = new System.Windows.Forms.Label();
            this.contourOnlyLabel = new System.Windows.Forms.Label();
            this.switchingAllowedToggle = new ToggleSwitch();
            this.solidColorToggle = new ToggleSwitch();
            this.userMaskTitleLabel = new System.Windows.Forms.Label();
            this.cameraSettingsGroup.SuspendLayout();
            this.transitionGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.blurTrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.thresholdTrackBar)).BeginInit();
            this.optionsGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.playbackDaysNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.previewPictureBox)).BeginInit();
            this.sendKillGroup.SuspendLayout();
            this.userPanel.SuspendLayout();
            this.userMaskGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // userTree
            // 
            this.userTree.Font = new System.Drawing.Font(StringTable.GetString81(), 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.userTree.HideSelection = false;
            this.userTree.Location = new System.Drawing.Point(32, 30);
            this.userTree.Name = StringTable.GetString83();
            this.userTree.Size = new System.Drawing.Size(511, 677);
            this.userTree.TabIndex = 10;
            this.userTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.UserTree_AfterSelect);
            // 
            // cameraTree
            // 
            this.cameraTree.Font = new System.Drawing.Font(StringTable.GetString81(), 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cameraTree.HideSelection = false;
            this.cameraTree.Location = new System.Drawing.Point(592, 30);
            this.cameraTree.Name = StringTable.GetString82();
            this.cameraTree.Size = new System.Drawing.Size(532, 677);
            this.cameraTree.TabIndex = 9;
            this.cameraTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.CameraTree_AfterSelect);
            // 
            // cameraSettingsGroup
            // 
            this.cameraSettingsGroup.AutoSize = true;
            this.cameraSettingsGroup.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.cameraSettingsGroup.Controls.Add(this.cameraSettingsTitleLabel);
            this.cameraSettingsGroup.Controls.Add(this.sendSettingsLabel);
            this.cameraSettingsGroup.Controls.Add(this.transitionModeCheckBox);
            this.cameraSettingsGroup.Controls.Add(this.copyToUsersButton);
            this.cameraSettingsGroup.Controls.Add(this.transitionGroup);
            this.cameraSettingsGroup.Controls.Add(this.optionsGroup);
            this.cameraSettingsGroup.Controls.Add(this.saveCameraButton);
            this.cameraSettingsGroup.Controls.Add(this.optionsModeCheckBox);
            this.cameraSettingsGroup.Controls.Add(this.redactionToggle);
            this.cameraSettingsGroup.Enabled = false;
            this.cameraSettingsGroup.Font = new System.Drawing.Font(StringTable.GetString81(), 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cameraSettingsGroup.Location = new System.Drawing.Point(1155, 30);
            this.cameraSettingsGroup.Margin = new System.Windows.Forms.Padding(7, 8, 7, 8);
            this.cameraSettingsGroup.Name = StringTable.GetString84();
            this.cameraSettingsGroup.Padding = new System.Windows.Forms.Padding(12, 3, 27, 3);
            this.cameraSettingsGroup.Size = new System.Drawing.Size(480, 626);
            this.cameraSettingsGroup.TabIndex = 11;
            this.cameraSettingsGroup.TabStop = false;
            // 
            // cameraSettingsTitleLabel
            // 
            this.cameraSettingsTitleLabel.AutoSize = true;
            this.cameraSettingsTitleLabel.Font = new System.Drawing.Font(StringTable.GetString81(), 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cameraSettingsTitleLabel.Location = new System.Drawing.Point(15, 0);
            this.cameraSettingsTitleLabel.Name = StringTable.GetString85();
            this.cameraSettingsTitleLabel.Size = new System.Drawing.Size(130, 19);
            this.cameraSettingsTitleLabel.TabIndex = 12;
            this.cameraSettingsTitleLabel.Text = StringTable.GetString86();
            // 
            // sendSettingsLabel
            // 
            this.sendSettingsLabel.AutoSize = true;
            this.sendSettingsLabel.Font = new System.Drawing.Font(StringTable.GetString81(), 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sendSettingsLabel.Location = new System.Drawing.Point(33, 42);
            this.sendSettingsLabel.Name = StringTable.GetString87();
            this.sendSettingsLabel.Size = new System.Drawing.Size(116, 19);
            this.sendSettingsLabel.TabIndex = 11;
            this.sendSettingsLabel.Text = StringTable.GetString88();
            // 
            // transitionModeCheckBox
            // 
            this.transitionModeCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.transitionModeCheckBox.Location = new System.Drawing.Point(253, 87);
            this.transitionModeCheckBox.Name = StringTable.GetString89();
            this.transitionModeCheckBox.Size = new System.Drawing.Size(197, 103);
            this.transitionModeCheckBox.TabIndex = 10;
            this.transitionModeCheckBox.Text = StringTable.GetString90();
            this.transitionModeCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.transitionModeCheckBox.UseVisualStyleBackColor = true;
            this.transitionModeCheckBox.Click += new System.EventHandler(this.TransitionMode_Click);
            // 
            // copyToUsersButton
            // 
            this.copyToUsersButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.copyToUsersButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.copyToUsersButton.Location = new System.Drawing.Point(237, 554);
            this.copyToUsersButton.Name = StringTable.GetString91();
            this.copyToUsersButton.Size = new System.Drawing.Size(213, 50);
            this.copyToUsersButton.TabIndex = 9;
            this.copyToUsersButton.Text = StringTable.GetString92();
            this.copyToUsersButton.UseVisualStyleBackColor = true;
            this.copyToUsersButton.Visible = false;
            this.copyToUsersButton.Click += new System.EventHandler(this.CopyToUsersButton_Click);
            // 
            // transitionGroup
            // 
            this.transitionGroup.Controls.Add(this.insideClearLabel);
            this.transitionGroup.Controls.Add(this.insideMoreLabel);
            this.transitionGroup.Controls.Add(this.outsideClearLabel);
            this.transitionGroup.Controls.Add(this.outsideMoreLabel);
            this.transitionGroup.Controls.Add(this.blurTrackBar);
            this.transitionGroup.Controls.Add(this.insideTransitionLabel);
            this.transitionGroup.Controls.Add(this.outsideTransitionLabel);
            this.transitionGroup.Controls.Add(this.thresholdTrackBar);
            this.transitionGroup.Location = new System.Drawing.Point(37, 325);
            this.transitionGroup.Name = StringTable.GetString93();
            this.transitionGroup.Size = new System.Drawing.Size(412, 223);
            this.transitionGroup.TabIndex = 8;
            this.transitionGroup.TabStop = false;
            this.transitionGroup.Visible = false;
            // 
            // insideClearLabel
            // 
            this.insideClearLabel.AutoSize = true;
            this.insideClearLabel.Location = new System.Drawing.Point(367, 158);
            this.insideClearLabel.Name = StringTable.GetString94();
            this.insideClearLabel.Size = new System.Drawing.Size(32, 16);
            this.insideClearLabel.TabIndex = 7;
            this.insideClearLabel.Text = StringTable.GetString95();
            // 
            // insideMoreLabel
            // 
            this.insideMoreLabel.AutoSize = true;
            this.insideMoreLabel.Location = new System.Drawing.Point(15, 158);
            this.insideMoreLabel.Name = StringTable.GetString96();
            this.insideMoreLabel.Size = new System.Drawing.Size(29, 16);
            this.insideMoreLabel.TabIndex = 6;
            this.insideMoreLabel.Text = StringTable.GetString97();
            // 
            // outsideClearLabel
            // 
            this.outsideClearLabel.AutoSize = true;
            this.outsideClearLabel.Location = new System.Drawing.Point(367, 58);
            this.outsideClearLabel.Name = StringTable.GetString98();
            this.outsideClearLabel.Size = new System.Drawing.Size(32, 16);
            this.outsideClearLabel.TabIndex = 5;
            this.outsideClearLabel.Text = StringTable.GetString95();
            // 
            // outsideMoreLabel
            // 
            this.outsideMoreLabel.AutoSize = true;
            this.outsideMoreLabel.Location = new System.Drawing.Point(15, 58);
            this.outsideMoreLabel.Name = StringTable.GetString99();
            this.outsideMoreLabel.Size = new System.Drawing.Size(29, 16);
            this.outsideMoreLabel.TabIndex = 4;
            this.outsideMoreLabel.Text = StringTable.GetString97();
            // 
            // blurTrackBar
            // 
            this.blurTrackBar.Location = new System.Drawing.Point(58, 158);
            this.blurTrackBar.Maximum = 41;
            this.blurTrackBar.Minimum = 5;
            this.blurTrackBar.Name = StringTable.GetString100();
            this.blurTrackBar.Size = new System.Drawing.Size(303, 56);
            this.blurTrackBar.SmallChange = 2;
            this.blurTrackBar.TabIndex = 3;
            this.blurTrackBar.TickFrequency = 2;
            this.blurTrackBar.Value = 9;
            // 
            // insideTransitionLabel
            // 
            this.insideTransitionLabel.AutoSize = true;
            this.insideTransitionLabel.Font = new System.Drawing.Font(StringTable.GetString101(), 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.insideTransitionLabel.Location = new System.Drawing.Point(18, 120);
            this.insideTransitionLabel.Name = StringTable.GetString102();
            this.insideTransitionLabel.Size = new System.Drawing.Size(119, 20);
            this.insideTransitionLabel.TabIndex = 2;
            this.insideTransitionLabel.Text = StringTable.GetString103();
            // 
            // outsideTransitionLabel
            // 
            this.outsideTransitionLabel.AutoSize = true;
            this.outsideTransitionLabel.Font = new System.Drawing.Font(StringTable.GetString101(), 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.outsideTransitionLabel.Location = new System.Drawing.Point(15, 22);
            this.outsideTransitionLabel.Name = StringTable.GetString104();
            this.outsideTransitionLabel.Size = new System.Drawing.Size(161, 20);
            this.outsideTransitionLabel.TabIndex = 1;
            this.outsideTransitionLabel.Text = StringTable.GetString105();
            // 
            // thresholdTrackBar
            // 
            this.thresholdTrackBar.Location = new System.Drawing.Point(58, 58);
            this.thresholdTrackBar.Maximum = 1000;
            this.thresholdTrackBar.Minimum = 900;
            this.thresholdTrackBar.Name = StringTable.GetString106();
            this.thresholdTrackBar.Size = new System.Drawing.Size(302, 56);
            this.thresholdTrackBar.SmallChange = 5;
            this.thresholdTrackBar.TabIndex = 0;
            this.thresholdTrackBar.TickFrequency = 5;
            this.thresholdTrackBar.Value = 980;
            // 
            // optionsGroup
            // 
            this.optionsGroup.AutoSize = true;
            this.optionsGroup.Controls.Add(this.numberPlateCheckBox);
            this.optionsGroup.Controls.Add(this.bodyCheckBox);
            this.optionsGroup.Controls.Add(this.headCheckBox);
            this.optionsGroup.Location = new System.Drawing.Point(37, 198);
            this.optionsGroup.Name = StringTable.GetString107();
            this.optionsGroup.Size = new System.Drawing.Size(412, 121);
            this.optionsGroup.TabIndex = 7;
            this.optionsGroup.TabStop = false;
            // 
            // numberPlateCheckBox
            // 
            this.numberPlateCheckBox.AutoSize = true;
            this.numberPlateCheckBox.Location = new System.Drawing.Point(24, 73);
            this.numberPlateCheckBox.Name = StringTable.GetString108();
            this.numberPlateCheckBox.Size = new System.Drawing.Size(114, 20);
            this.numberPlateCheckBox.TabIndex = 5;
            this.numberPlateCheckBox.Text = StringTable.GetString109();
            this.numberPlateCheckBox.UseVisualStyleBackColor = true;
            // 
            // bodyCheckBox
            // 
            this.bodyCheckBox.AutoSize = true;
            this.bodyCheckBox.Location = new System.Drawing.Point(24, 48);
            this.bodyCheckBox.Name = StringTable.GetString110();
            this.bodyCheckBox.Size = new System.Drawing.Size(61, 20);
            this.bodyCheckBox.TabIndex = 4;
            this.bodyCheckBox.Text = StringTable.GetString111();
            this.bodyCheckBox.UseVisualStyleBackColor = true;
            // 
            // headCheckBox
            // 
            this.headCheckBox.AutoSize = true;
            this.headCheckBox.Location = new System.Drawing.Point(24, 22);
            this.headCheckBox.Name = StringTable.GetString112();
            this.headCheckBox.Size = new System.Drawing.Size(62, 20);
            this.headCheckBox.TabIndex = 3;
            this.headCheckBox.Text = StringTable.GetString113();
            this.headCheckBox.UseVisualStyleBackColor = true;
            // 
            // saveCameraButton
            // 
            this.saveCameraButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.saveCameraButton.Location = new System.Drawing.Point(37, 554);
            this.saveCameraButton.Name = StringTable.GetString114();
            this.saveCameraButton.Size = new System.Drawing.Size(162, 50);
            this.saveCameraButton.TabIndex = 6;
            this.saveCameraButton.Text = StringTable.GetString115();
            this.saveCameraButton.UseVisualStyleBackColor = true;
            this.saveCameraButton.Click += new System.EventHandler(this.SaveCameraButton_Click);
            // 
            // optionsModeCheckBox
            // 
            this.optionsModeCheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.optionsModeCheckBox.Location = new System.Drawing.Point(37, 87);
            this.optionsModeCheckBox.Name = StringTable.GetString116();
            this.optionsModeCheckBox.Size = new System.Drawing.Size(197, 103);
            this.optionsModeCheckBox.TabIndex = 2;
            this.optionsModeCheckBox.Text = StringTable.GetString117();
            this.optionsModeCheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.optionsModeCheckBox.UseVisualStyleBackColor = true;
            this.optionsModeCheckBox.Click += new System.EventHandler(this.OptionsMode_Click);
            // 
            // redactionToggle
            // 
            this.redactionToggle.Font = new System.Drawing.Font(StringTable.GetString81(), 8F);
            this.redactionToggle.Location = new System.Drawing.Point(253, 33);
            this.redactionToggle.Name = StringTable.GetString118();
            this.redactionToggle.Padding = new System.Windows.Forms.Padding(8, 8, 8, 8);
            this.redactionToggle.Size = new System.Drawing.Size(68, 40);
            this.redactionToggle.TabIndex = 0;
            this.redactionToggle.Text = StringTable.GetString119();
            this.redactionToggle.UseVisualStyleBackColor = true;
            this.redactionToggle.CheckedChanged += new System.EventHandler(this.RedactionToggle_CheckedChanged);
            // 
            // saveUserButton
            // 
            this.saveUserButton.Location = new System.Drawing.Point(332, 179);
            this.saveUserButton.Name = StringTable.GetString120();
            this.saveUserButton.Size = new System.Drawing.Size(162, 50);
            this.saveUserButton.TabIndex = 7;
            this.saveUserButton.Text = StringTable.GetString115();
            this.saveUserButton.UseVisualStyleBackColor = true;
            this.saveUserButton.Click += new System.EventHandler(this.SaveUserButton_Click);
            // 
            // maskTransitionLabel
            // 
            this.maskTransitionLabel.AutoSize = true;
            this.maskTransitionLabel.Location = new System.Drawing.Point(33, 101);
            this.maskTransitionLabel.Name = StringTable.GetString121();
            this.maskTransitionLabel.Size = new System.Drawing.Size(137, 16);
            this.maskTransitionLabel.TabIndex = 40;
            this.maskTransitionLabel.Text = StringTable.GetString122();
            // 
            // playbackDaysNumeric
            // 
            this.playbackDaysNumeric.Location = new System.Drawing.Point(307, 99);
            this.playbackDaysNumeric.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.playbackDaysNumeric.Name = StringTable.GetString123();
            this.playbackDaysNumeric.Size = new System.Drawing.Size(52, 23);
            this.playbackDaysNumeric.TabIndex = 4;
            // 
            // previewPictureBox
            // 
            this.previewPictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.previewPictureBox.Location = new System.Drawing.Point(590, 725);
            this.previewPictureBox.Name = StringTable.GetString124();
            this.previewPictureBox.Size = new System.Drawing.Size(534, 400);
            this.previewPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.previewPictureBox.TabIndex = 13;
            this.previewPictureBox.TabStop = false;
            this.previewPictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.Preview_Paint);
            this.previewPictureBox.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Preview_MouseClick);
            this.previewPictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Preview_MouseDown);
            this.previewPictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Preview_MouseMove);
            this.previewPictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Preview_MouseUp);
            // 
            // sendKillGroup
            // 
            this.sendKillGroup.Controls.Add(this.sendKillLabel);
            this.sendKillGroup.Controls.Add(this.sendKillTitleLabel);
            this.sendKillGroup.Controls.Add(this.playbackExportToggle);
            this.sendKillGroup.Font = new System.Drawing.Font(StringTable.GetString81(), 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sendKillGroup.Location = new System.Drawing.Point(26, 236);
            this.sendKillGroup.Name = StringTable.GetString125();
            this.sendKillGroup.Size = new System.Drawing.Size(468, 87);
            this.sendKillGroup.TabIndex = 41;
            this.sendKillGroup.TabStop = false;
            this.sendKillGroup.Visible = false;
            // 
            // sendKillLabel
            // 
            this.sendKillLabel.AutoSize = true;
            this.sendKillLabel.Location = new System.Drawing.Point(33, 33);
            this.sendKillLabel.Name = StringTable.GetString126();
            this.sendKillLabel.Size = new System.Drawing.Size(149, 16);
            this.sendKillLabel.TabIndex = 44;
            this.sendKillLabel.Text = StringTable.GetString127();
            // 
            // sendKillTitleLabel
            // 
            this.sendKillTitleLabel.AutoSize = true;
            this.sendKillTitleLabel.Font = new System.Drawing.Font(StringTable.GetString81(), 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sendKillTitleLabel.Location = new System.Drawing.Point(8, 0);
            this.sendKillTitleLabel.Name = StringTable.GetString128();
            this.sendKillTitleLabel.Size = new System.Drawing.Size(79, 19);
            this.sendKillTitleLabel.TabIndex = 7;
            this.sendKillTitleLabel.Text = StringTable.GetString129();
            // 
            // playbackExportToggle
            // 
            this.playbackExportToggle.AutoSize = true;
            this.playbackExportToggle.Font = new System.Drawing.Font(StringTable.GetString81(), 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.playbackExportToggle.Location = new System.Drawing.Point(297, 23);
            this.playbackExportToggle.Name = StringTable.GetString130();
            this.playbackExportToggle.Padding = new System.Windows.Forms.Padding(8, 8, 8, 8);
            this.playbackExportToggle.Size = new System.Drawing.Size(63, 36);
            this.playbackExportToggle.TabIndex = 6;
            this.playbackExportToggle.Text = StringTable.GetString119();
            this.playbackExportToggle.UseVisualStyleBackColor = true;
            // 
            // userPanel
            // 
            this.userPanel.Controls.Add(this.userSettingsTitleLabel);
            this.userPanel.Controls.Add(this.userMaskGroup);
            this.userPanel.Controls.Add(this.sendKillGroup);
            this.userPanel.Controls.Add(this.saveUserButton);
            this.userPanel.Font = new System.Drawing.Font(StringTable.GetString81(), 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.userPanel.Location = new System.Drawing.Point(8, 725);
            this.userPanel.Name = StringTable.GetString131();
            this.userPanel.Size = new System.Drawing.Size(534, 487);
            this.userPanel.TabIndex = 16;
            this.userPanel.Visible = false;
            // 
            // userSettingsTitleLabel
            // 
            this.userSettingsTitleLabel.AutoSize = true;
            this.userSettingsTitleLabel.Font = new System.Drawing.Font(StringTable.GetString81(), 10F);
            this.userSettingsTitleLabel.Location = new System.Drawing.Point(22, 0);
            this.userSettingsTitleLabel.Name = StringTable.GetString132();
            this.userSettingsTitleLabel.Size = new System.Drawing.Size(137, 19);
            this.userSettingsTitleLabel.TabIndex = 43;
            this.userSettingsTitleLabel.Text = StringTable.GetString133();
            // 
            // userMaskGroup
            // 
            this.userMaskGroup.Controls.Add(this.foregroundLabel);
            this.userMaskGroup.Controls.Add(this.maskTransitionClearLabel);
            this.userMaskGroup.Controls.Add(this.contourOnlyLabel);
            this.userMaskGroup.Controls.Add(this.switchingAllowedToggle);
            this.userMaskGroup.Controls.Add(this.maskTransitionLabel);
            this.userMaskGroup.Controls.Add(this.solidColorToggle);
            this.userMaskGroup.Controls.Add(this.playbackDaysNumeric);
            this.userMaskGroup.Controls.Add(this.userMaskTitleLabel);
            this.userMaskGroup.Font = new System.Drawing.Font(StringTable.GetString81(), 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.userMaskGroup.Location = new System.Drawing.Point(25, 32);
            this.userMaskGroup.Name = StringTable.GetString134();
            this.userMaskGroup.Size = new System.Drawing.Size(468, 141);
            this.userMaskGroup.TabIndex = 42;
            this.userMaskGroup.TabStop = false;
            // 
            // foregroundLabel
            // 
            this.foregroundLabel.AutoSize = true;
            this.foregroundLabel.Location = new System.Drawing.Point(33, 67);
            this.foregroundLabel.Name = StringTable.GetString135();
            this.foregroundLabel.Size = new System.Drawing.Size(101, 16);
            this.foregroundLabel.TabIndex = 43;
            this.foregroundLabel.Text = StringTable.GetString136();
            // 
            // maskTransitionClearLabel
            // 
            this.maskTransitionClearLabel.AutoSize = true;
            this.maskTransitionClearLabel.Location = new System.Drawing.Point(374, 101);
            this.maskTransitionClearLabel.Name = StringTable.GetString137();
            this.maskTransitionClearLabel.Size = new System.Drawing.Size(37, 16);
            this.maskTransitionClearLabel.TabIndex = 44;
            this.maskTransitionClearLabel.Text = StringTable.GetString138();
            // 
            // contourOnlyLabel
            // 
            this.contourOnlyLabel.AutoSize = true;
            this.contourOnlyLabel.Location = new System.Drawing.Point(33, 37);
            this.contourOnlyLabel.Name = StringTable.GetString139();
            this.contourOnlyLabel.Size = new System.Drawing.Size(109, 16);
            this.contourOnlyLabel.TabIndex = 41;
            this.contourOnlyLabel.Text = StringTable.GetString140();
            // 
            // switchingAllowedToggle
            // 
            this.switchingAllowedToggle.Font = new System.Drawing.Font(StringTable.GetString81(), 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.switchingAllowedToggle.Location = new System.Drawing.Point(296, 28);
            this.switchingAllowedToggle.Name = StringTable.GetString141();
            this.switchingAllowedToggle.Padding = new System.Windows.Forms.Padding(8, 8, 8, 8);
            this.switchingAllowedToggle.Size = new System.Drawing.Size(63, 36);
            this.switchingAllowedToggle.TabIndex = 2;
            this.switchingAllowedToggle.Text = StringTable.GetString119();
            this.switchingAllowedToggle.UseVisualStyleBackColor = true;
            // 
            // solidColorToggle
            // 
            this.solidColorToggle.Font = new System.Drawing.Font(StringTable.GetString81(), 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.solidColorToggle.Location = new System.Drawing.Point(296, 58);
            this.solidColorToggle.Name = StringTable.GetString142();
            this.solidColorToggle.Padding = new System.Windows.Forms.Padding(8, 8, 8, 8);
            this.solidColorToggle.Size = new System.Drawing.Size(63, 36);
            this.solidColorToggle.TabIndex = 5;
            this.solidColorToggle.Text = StringTable.GetString119();
            this.solidColorToggle.UseVisualStyleBackColor = true;
            // 
            // userMaskTitleLabel
            // 
            this.userMaskTitleLabel.AutoSize = true;
            this.userMaskTitleLabel.Font = new System.Drawing.Font(StringTable.GetString81(), 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.userMaskTitleLabel.Location = new System.Drawing.Point(8, 0);
            this.userMaskTitleLabel.Name = StringTable.GetString143();
            this.userMaskTitleLabel.Size = new System.Drawing.Size(41, 19);
            this.userMaskTitleLabel.TabIndex = 8;
            this.userMaskTitleLabel.Text = StringTable.GetString144();
            // 
            // MaskingPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.Controls.Add(this.userPanel);
            this.Controls.Add(this.previewPictureBox);
            this.Controls.Add(this.cameraSettingsGroup);
            this.Controls.Add(this.userTree);
            this.Controls.Add(this.cameraTree);
            this.Name = StringTable.GetString145();
            this.Size = new System.Drawing.Size(2400, 1350);
            this.Load += new System.EventHandler(this.MaskingPanel_Load);
            this.cameraSettingsGroup.ResumeLayout(false);
            this.cameraSettingsGroup.PerformLayout();
            this.transitionGroup.ResumeLayout(false);
            this.transitionGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.blurTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.thresholdTrackBar)).EndInit();
            this.optionsGroup.ResumeLayout(false);
            this.optionsGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.playbackDaysNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.previewPictureBox)).EndInit();
            this.sendKillGroup.ResumeLayout(false);
            this.sendKillGroup.PerformLayout();
            this.userPanel.ResumeLayout(false);
            this.userPanel.PerformLayout();
            this.userMaskGroup.ResumeLayout(false);
            this.userMaskGroup.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TreeView cameraTree;
        private System.Windows.Forms.TreeView userTree;
        private System.Windows.Forms.GroupBox cameraSettingsGroup;
        private System.Windows.Forms.Label cameraSettingsTitleLabel;
        private System.Windows.Forms.Label sendSettingsLabel;
        private System.Windows.Forms.CheckBox transitionModeCheckBox;
        private System.Windows.Forms.Button copyToUsersButton;
        private System.Windows.Forms.GroupBox transitionGroup;
        private System.Windows.Forms.Label insideClearLabel;
        private System.Windows.Forms.Label insideMoreLabel;
        private System.Windows.Forms.Label outsideClearLabel;
        private System.Windows.Forms.Label outsideMoreLabel;
        private System.Windows.Forms.TrackBar blurTrackBar;
        private System.Windows.Forms.Label insideTransitionLabel;
        private System.Windows.Forms.Label outsideTransitionLabel;
        private System.Windows.Forms.TrackBar thresholdTrackBar;
        private System.Windows.Forms.GroupBox optionsGroup;
        private System.Windows.Forms.CheckBox numberPlateCheckBox;
        private System.Windows.Forms.CheckBox bodyCheckBox;
        private System.Windows.Forms.CheckBox headCheckBox;
        private System.Windows.Forms.Button saveCameraButton;
        private System.Windows.Forms.CheckBox optionsModeCheckBox;
        private ToggleSwitch redactionToggle;
        private System.Windows.Forms.Button saveUserButton;
        private System.Windows.Forms.Label maskTransitionLabel;
        private System.Windows.Forms.NumericUpDown playbackDaysNumeric;
        private System.Windows.Forms.PictureBox previewPictureBox;
        private System.Windows.Forms.GroupBox sendKillGroup;
        private System.Windows.Forms.Panel userPanel;
        private System.Windows.Forms.Label sendKillTitleLabel;
        private System.Windows.Forms.Label userSettingsTitleLabel;
        private System.Windows.Forms.GroupBox userMaskGroup;
        private System.Windows.Forms.Label userMaskTitleLabel;
        private Label sendKillLabel;
        private Label foregroundLabel;
        private Label contourOnlyLabel;
        private ToggleSwitch playbackExportToggle;
        private ToggleSwitch switchingAllowedToggle;
        private ToggleSwitch solidColorToggle;
        private Label maskTransitionClearLabel;
    }
}
