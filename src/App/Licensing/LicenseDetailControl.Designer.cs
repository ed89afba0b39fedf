namespace App.Licensing
{
  using System.ComponentModel;
  using System.Windows.Forms;
  using Localization;

  partial class LicenseDetailControl
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;
    private System.Windows.Forms.Label label4;
    private Label lblLicenseStatus;
    private Button generateSignatureFileButton;

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.label1 = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.label4 = new System.Windows.Forms.Label();
            this.generateSignatureFileButton = new System.Windows.Forms.Button();
            this.txtInformation = new System.Windows.Forms.RichTextBox();
            this.btnValidateLicense = new System.Windows.Forms.Button();
            this.lblLicenseStatus = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font(StringTable.GetString81(), 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(51, 44);
            this.label1.Name = StringTable.GetString104();
            this.label1.Size = new System.Drawing.Size(102, 29);
            this.label1.TabIndex = 0;
            this.label1.Text = StringTable.GetString155();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 9);
            this.label2.Name = StringTable.GetString102();
            this.label2.Size = new System.Drawing.Size(201, 20);
            this.label2.TabIndex = 1;
            this.label2.Text = StringTable.GetString156();
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(8, 67);
            this.label4.Name = StringTable.GetString99();
            this.label4.Size = new System.Drawing.Size(163, 20);
            this.label4.TabIndex = 2;
            this.label4.Text = StringTable.GetString157();
            // 
            // generateSignatureFileButton
            // 
            this.generateSignatureFileButton.Font = new System.Drawing.Font(StringTable.GetString158(), 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.generateSignatureFileButton.Location = new System.Drawing.Point(215, 3);
            this.generateSignatureFileButton.Name = StringTable.GetString159();
            this.generateSignatureFileButton.Size = new System.Drawing.Size(38, 29);
            this.generateSignatureFileButton.TabIndex = 3;
            this.generateSignatureFileButton.Text = StringTable.GetString160();
            this.generateSignatureFileButton.UseVisualStyleBackColor = true;
            this.generateSignatureFileButton.Click += new System.EventHandler(this.GenerateSignatureFileButton_Click);
            // 
            // txtInformation
            // 
            this.txtInformation.Location = new System.Drawing.Point(24, 128);
            this.txtInformation.Name = StringTable.GetString161();
            this.txtInformation.Size = new System.Drawing.Size(738, 160);
            this.txtInformation.TabIndex = 4;
            this.txtInformation.Text = StringTable.GetString4();
            // 
            // btnValidateLicense
            // 
            this.btnValidateLicense.Location = new System.Drawing.Point(563, 311);
            this.btnValidateLicense.Name = StringTable.GetString114();
            this.btnValidateLicense.Size = new System.Drawing.Size(187, 49);
            this.btnValidateLicense.TabIndex = 5;
            this.btnValidateLicense.Text = StringTable.GetString115();
            this.btnValidateLicense.UseVisualStyleBackColor = true;
            this.btnValidateLicense.Click += new System.EventHandler(this.btnValidateLicense_Click);
            // 
            // lblLicenseStatus
            // 
            this.lblLicenseStatus.AutoSize = true;
            this.lblLicenseStatus.Location = new System.Drawing.Point(8, 325);
            this.lblLicenseStatus.Name = StringTable.GetString162();
            this.lblLicenseStatus.Size = new System.Drawing.Size(0, 20);
            this.lblLicenseStatus.TabIndex = 6;
            // 
            // panel1
            // 
            this.panel1.AutoSize = true;
            this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panel1.Controls.Add(this.lblLicenseStatus);
            this.panel1.Controls.Add(this.btnValidateLicense);
            this.panel1.Controls.Add(this.txtInformation);
            this.panel1.Controls.Add(this.generateSignatureFileButton);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Location = new System.Drawing.Point(44, 102);
            this.panel1.Name = StringTable.GetString163();
            this.panel1.Size = new System.Drawing.Size(765, 363);
            this.panel1.TabIndex = 7;
            // 
            // LicenseDetailControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.Name = StringTable.GetString164();
            this.Size = new System.Drawing.Size(1486, 912);
            this.Load += new System.EventHandler(this.RecallLicense_Click);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

    }

        #endregion

        private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Button btnValidateLicense;
    private System.Windows.Forms.RichTextBox txtInformation;
    private System.Windows.Forms.Panel panel1;
  }
}
