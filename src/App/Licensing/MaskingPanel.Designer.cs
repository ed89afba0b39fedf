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
            this.insideTransitionTrackBar = new System.Windows.Forms.TrackBar();
            this.insideTransitionLabel = new System.Windows.Forms.Label();
            this.outsideTransitionLabel = new System.Windows.Forms.Label();
            this.outsideTransitionTrackBar = new System.Windows.Forms.TrackBar();
            this.optionsGroup = new System.Windows.Forms.GroupBox();
            this.alwaysUnmaskCheckBox = new System.Windows.Forms.CheckBox();
            this.maskCheckBox = new System.Windows.Forms.CheckBox();
            this.showCheckBox = new System.Windows.Forms.CheckBox();
            this.saveCameraButton = new System.Windows.Forms.Button();
            this.optionsModeCheckBox = new System.Windows.Forms.CheckBox();
            this.overrideToggle = new ToggleSwitch();
            this.saveUserButton = new System.Windows.Forms.Button();
            this.maskTransitionLabel = new System.Windows.Forms.Label();
            this.maskTransitionNumeric = new System.Windows.Forms.NumericUpDown();
            this.previewPictureBox = new System.Windows.Forms.PictureBox();
            this.sendKillGroup = new System.Windows.Forms.GroupBox();
            this.sendKillLabel = new System.Windows.Forms.Label();
            this.sendKillTitleLabel = new System.Windows.Forms.Label();
            this.sendKillToggle = new ToggleSwitch();
            this.userPanel = new Panel();
            this.userSettingsTitleLabel = new System.Windows.Forms.Label();
            this.userMaskGroup = new System.Windows.Forms.GroupBox();
            this.foregroundLabel = new System.Windows.Forms.Label();
            this.maskTransitionClearLabel = new System.Windows.Forms.Label();
            this.contourOnlyLabel = new System.Windows.Forms.Label();
            this.contourOnlyToggle = new ToggleSwitch();
            this.foregroundToggle = new ToggleSwitch();
            this.userMaskTitleLabel = new System.Windows.Forms.Label();
            this.cameraSettingsGroup.SuspendLayout();
            this.transitionGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.insideTransitionTrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.outsideTransitionTrackBar)).BeginInit();
            this.optionsGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maskTransitionNumeric)).BeginInit();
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
            this.cameraSettingsGroup.Controls.Add(this.overrideToggle);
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
            this.transitionGroup.Controls.Add(this.insideTransitionTrackBar);
            this.transitionGroup.Controls.Add(this.insideTransitionLabel);
            this.transitionGroup.Controls.Add(this.outsideTransitionLabel);
            this.transitionGroup.Controls.Add(this.outsideTransitionTrackBar);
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
            // insideTransitionTrackBar
            // 
            this.insideTransitionTrackBar.Location = new System.Drawing.Point(58, 158);
            this.insideTransitionTrackBar.Maximum = 41;
            this.insideTransitionTrackBar.Minimum = 5;
            this.insideTransitionTrackBar.Name = StringTable.GetString100();
            this.insideTransitionTrackBar.Size = new System.Drawing.Size(303, 56);
            this.insideTransitionTrackBar.SmallChange = 2;
            this.insideTransitionTrackBar.TabIndex = 3;
            this.insideTransitionTrackBar.TickFrequency = 2;
            this.insideTransitionTrackBar.Value = 9;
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
            // outsideTransitionTrackBar
            // 
            this.outsideTransitionTrackBar.Location = new System.Drawing.Point(58, 58);
            this.outsideTransitionTrackBar.Maximum = 1000;
            this.outsideTransitionTrackBar.Minimum = 900;
            this.outsideTransitionTrackBar.Name = StringTable.GetString106();
            this.outsideTransitionTrackBar.Size = new System.Drawing.Size(302, 56);
            this.outsideTransitionTrackBar.SmallChange = 5;
            this.outsideTransitionTrackBar.TabIndex = 0;
            this.outsideTransitionTrackBar.TickFrequency = 5;
            this.outsideTransitionTrackBar.Value = 980;
            // 
            // optionsGroup
            // 
            this.optionsGroup.AutoSize = true;
            this.optionsGroup.Controls.Add(this.alwaysUnmaskCheckBox);
            this.optionsGroup.Controls.Add(this.maskCheckBox);
            this.optionsGroup.Controls.Add(this.showCheckBox);
            this.optionsGroup.Location = new System.Drawing.Point(37, 198);
            this.optionsGroup.Name = StringTable.GetString107();
            this.optionsGroup.Size = new System.Drawing.Size(412, 121);
            this.optionsGroup.TabIndex = 7;
            this.optionsGroup.TabStop = false;
            // 
            // alwaysUnmaskCheckBox
            // 
            this.alwaysUnmaskCheckBox.AutoSize = true;
            this.alwaysUnmaskCheckBox.Location = new System.Drawing.Point(24, 73);
            this.alwaysUnmaskCheckBox.Name = StringTable.GetString108();
            this.alwaysUnmaskCheckBox.Size = new System.Drawing.Size(114, 20);
            this.alwaysUnmaskCheckBox.TabIndex = 5;
            this.alwaysUnmaskCheckBox.Text = StringTable.GetString109();
            this.alwaysUnmaskCheckBox.UseVisualStyleBackColor = true;
            // 
            // maskCheckBox
            // 
            this.maskCheckBox.AutoSize = true;
            this.maskCheckBox.Location = new System.Drawing.Point(24, 48);
            this.maskCheckBox.Name = StringTable.GetString110();
            this.maskCheckBox.Size = new System.Drawing.Size(61, 20);
            this.maskCheckBox.TabIndex = 4;
            this.maskCheckBox.Text = StringTable.GetString111();
            this.maskCheckBox.UseVisualStyleBackColor = true;
            // 
            // showCheckBox
            // 
            this.showCheckBox.AutoSize = true;
            this.showCheckBox.Location = new System.Drawing.Point(24, 22);
            this.showCheckBox.Name = StringTable.GetString112();
            this.showCheckBox.Size = new System.Drawing.Size(62, 20);
            this.showCheckBox.TabIndex = 3;
            this.showCheckBox.Text = StringTable.GetString113();
            this.showCheckBox.UseVisualStyleBackColor = true;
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
            // overrideToggle
            // 
            this.overrideToggle.Font = new System.Drawing.Font(StringTable.GetString81(), 8F);
            this.overrideToggle.Location = new System.Drawing.Point(253, 33);
            this.overrideToggle.Name = StringTable.GetString118();
            this.overrideToggle.Padding = new System.Windows.Forms.Padding(8, 8, 8, 8);
            this.overrideToggle.Size = new System.Drawing.Size(68, 40);
            this.overrideToggle.TabIndex = 0;
            this.overrideToggle.Text = StringTable.GetString119();
            this.overrideToggle.UseVisualStyleBackColor = true;
            this.overrideToggle.CheckedChanged += new System.EventHandler(this.OverrideToggle_CheckedChanged);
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
            // maskTransitionNumeric
            // 
            this.maskTransitionNumeric.Location = new System.Drawing.Point(307, 99);
            this.maskTransitionNumeric.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.maskTransitionNumeric.Name = StringTable.GetString123();
            this.maskTransitionNumeric.Size = new System.Drawing.Size(52, 23);
            this.maskTransitionNumeric.TabIndex = 4;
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
            this.sendKillGroup.Controls.Add(this.sendKillToggle);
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
            // sendKillToggle
            // 
            this.sendKillToggle.AutoSize = true;
            this.sendKillToggle.Font = new System.Drawing.Font(StringTable.GetString81(), 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sendKillToggle.Location = new System.Drawing.Point(297, 23);
            this.sendKillToggle.Name = StringTable.GetString130();
            this.sendKillToggle.Padding = new System.Windows.Forms.Padding(8, 8, 8, 8);
            this.sendKillToggle.Size = new System.Drawing.Size(63, 36);
            this.sendKillToggle.TabIndex = 6;
            this.sendKillToggle.Text = StringTable.GetString119();
            this.sendKillToggle.UseVisualStyleBackColor = true;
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
            this.userMaskGroup.Controls.Add(this.contourOnlyToggle);
            this.userMaskGroup.Controls.Add(this.maskTransitionLabel);
            this.userMaskGroup.Controls.Add(this.foregroundToggle);
            this.userMaskGroup.Controls.Add(this.maskTransitionNumeric);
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
            // contourOnlyToggle
            // 
            this.contourOnlyToggle.Font = new System.Drawing.Font(StringTable.GetString81(), 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.contourOnlyToggle.Location = new System.Drawing.Point(296, 28);
            this.contourOnlyToggle.Name = StringTable.GetString141();
            this.contourOnlyToggle.Padding = new System.Windows.Forms.Padding(8, 8, 8, 8);
            this.contourOnlyToggle.Size = new System.Drawing.Size(63, 36);
            this.contourOnlyToggle.TabIndex = 2;
            this.contourOnlyToggle.Text = StringTable.GetString119();
            this.contourOnlyToggle.UseVisualStyleBackColor = true;
            // 
            // foregroundToggle
            // 
            this.foregroundToggle.Font = new System.Drawing.Font(StringTable.GetString81(), 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.foregroundToggle.Location = new System.Drawing.Point(296, 58);
            this.foregroundToggle.Name = StringTable.GetString142();
            this.foregroundToggle.Padding = new System.Windows.Forms.Padding(8, 8, 8, 8);
            this.foregroundToggle.Size = new System.Drawing.Size(63, 36);
            this.foregroundToggle.TabIndex = 5;
            this.foregroundToggle.Text = StringTable.GetString119();
            this.foregroundToggle.UseVisualStyleBackColor = true;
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
            ((System.ComponentModel.ISupportInitialize)(this.insideTransitionTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.outsideTransitionTrackBar)).EndInit();
            this.optionsGroup.ResumeLayout(false);
            this.optionsGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.maskTransitionNumeric)).EndInit();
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
        private System.Windows.Forms.TrackBar insideTransitionTrackBar;
        private System.Windows.Forms.Label insideTransitionLabel;
        private System.Windows.Forms.Label outsideTransitionLabel;
        private System.Windows.Forms.TrackBar outsideTransitionTrackBar;
        private System.Windows.Forms.GroupBox optionsGroup;
        private System.Windows.Forms.CheckBox alwaysUnmaskCheckBox;
        private System.Windows.Forms.CheckBox maskCheckBox;
        private System.Windows.Forms.CheckBox showCheckBox;
        private System.Windows.Forms.Button saveCameraButton;
        private System.Windows.Forms.CheckBox optionsModeCheckBox;
        private ToggleSwitch overrideToggle;
        private System.Windows.Forms.Button saveUserButton;
        private System.Windows.Forms.Label maskTransitionLabel;
        private System.Windows.Forms.NumericUpDown maskTransitionNumeric;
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
        private ToggleSwitch sendKillToggle;
        private ToggleSwitch contourOnlyToggle;
        private ToggleSwitch foregroundToggle;
        private Label maskTransitionClearLabel;
    }
}
