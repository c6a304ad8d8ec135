namespace RoseExporter
{
    partial class LoginSubscription
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label Subscription_Lbl;
        private System.Windows.Forms.ComboBox SubscriptionSelector;
        private System.Windows.Forms.Label Companies_Lbl;
        private System.Windows.Forms.CheckBox SelectAllCompanies_CheckBox;
        private System.Windows.Forms.CheckedListBox Companies_CheckedList;
        private System.Windows.Forms.Label Version_Lbl;
        private System.Windows.Forms.Button Select_Btn;
        private System.Windows.Forms.Label Auth_Lbl;
        private System.Windows.Forms.Label export_Lbl;
        private System.Windows.Forms.ComboBox ExporterSelector;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginSubscription));
            this.Subscription_Lbl = new System.Windows.Forms.Label();
            this.SubscriptionSelector = new System.Windows.Forms.ComboBox();
            this.Companies_Lbl = new System.Windows.Forms.Label();
            this.SelectAllCompanies_CheckBox = new System.Windows.Forms.CheckBox();
            this.Companies_CheckedList = new System.Windows.Forms.CheckedListBox();
            this.Version_Lbl = new System.Windows.Forms.Label();
            this.Select_Btn = new System.Windows.Forms.Button();
            this.Auth_Lbl = new System.Windows.Forms.Label();
            this.export_Lbl = new System.Windows.Forms.Label();
            this.ExporterSelector = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // Subscription_Lbl
            // 
            this.Subscription_Lbl.AutoSize = true;
            this.Subscription_Lbl.BackColor = System.Drawing.Color.Transparent;
            this.Subscription_Lbl.ForeColor = System.Drawing.SystemColors.Control;
            this.Subscription_Lbl.Location = new System.Drawing.Point(31, 139);
            this.Subscription_Lbl.Name = "Subscription_Lbl";
            this.Subscription_Lbl.Size = new System.Drawing.Size(64, 15);
            this.Subscription_Lbl.TabIndex = 11;
            this.Subscription_Lbl.Text = "Subscrição";
            // 
            // SubscriptionSelector
            // 
            this.SubscriptionSelector.BackColor = System.Drawing.Color.White;
            this.SubscriptionSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SubscriptionSelector.FormattingEnabled = true;
            this.SubscriptionSelector.Location = new System.Drawing.Point(114, 136);
            this.SubscriptionSelector.Name = "SubscriptionSelector";
            this.SubscriptionSelector.Size = new System.Drawing.Size(218, 23);
            this.SubscriptionSelector.TabIndex = 10;
            this.SubscriptionSelector.SelectedIndexChanged += new System.EventHandler(this.SubscriptionSelector_SelectedIndexChanged);
            // 
            // Companies_Lbl
            // 
            this.Companies_Lbl.AutoSize = true;
            this.Companies_Lbl.BackColor = System.Drawing.Color.Transparent;
            this.Companies_Lbl.ForeColor = System.Drawing.SystemColors.Control;
            this.Companies_Lbl.Location = new System.Drawing.Point(31, 232);
            this.Companies_Lbl.Name = "Companies_Lbl";
            this.Companies_Lbl.Size = new System.Drawing.Size(57, 15);
            this.Companies_Lbl.TabIndex = 14;
            this.Companies_Lbl.Text = "Empresas";
            // 
            // SelectAllCompanies_CheckBox
            // 
            this.SelectAllCompanies_CheckBox.AutoSize = true;
            this.SelectAllCompanies_CheckBox.BackColor = System.Drawing.Color.Transparent;
            this.SelectAllCompanies_CheckBox.Checked = true;
            this.SelectAllCompanies_CheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.SelectAllCompanies_CheckBox.ForeColor = System.Drawing.SystemColors.Control;
            this.SelectAllCompanies_CheckBox.Location = new System.Drawing.Point(116, 209);
            this.SelectAllCompanies_CheckBox.Name = "SelectAllCompanies_CheckBox";
            this.SelectAllCompanies_CheckBox.Size = new System.Drawing.Size(111, 19);
            this.SelectAllCompanies_CheckBox.TabIndex = 13;
            this.SelectAllCompanies_CheckBox.Text = "Selecionar Tudo";
            this.SelectAllCompanies_CheckBox.UseVisualStyleBackColor = false;
            this.SelectAllCompanies_CheckBox.CheckedChanged += new System.EventHandler(this.SelectAllCompanies_CheckBox_CheckedChanged);
            // 
            // Companies_CheckedList
            // 
            this.Companies_CheckedList.BackColor = System.Drawing.SystemColors.Window;
            this.Companies_CheckedList.CheckOnClick = true;
            this.Companies_CheckedList.FormattingEnabled = true;
            this.Companies_CheckedList.Location = new System.Drawing.Point(114, 232);
            this.Companies_CheckedList.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.Companies_CheckedList.Name = "Companies_CheckedList";
            this.Companies_CheckedList.Size = new System.Drawing.Size(218, 58);
            this.Companies_CheckedList.TabIndex = 12;
            this.Companies_CheckedList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.Companies_CheckedList_ItemCheck);
            this.Companies_CheckedList.SelectedIndexChanged += new System.EventHandler(this.Companies_CheckedList_SelectedIndexChanged);
            // 
            // Version_Lbl
            // 
            this.Version_Lbl.AutoSize = true;
            this.Version_Lbl.BackColor = System.Drawing.Color.Transparent;
            this.Version_Lbl.ForeColor = System.Drawing.SystemColors.Control;
            this.Version_Lbl.Location = new System.Drawing.Point(478, 9);
            this.Version_Lbl.Name = "Version_Lbl";
            this.Version_Lbl.Size = new System.Drawing.Size(71, 15);
            this.Version_Lbl.TabIndex = 15;
            this.Version_Lbl.Text = "Versão: 1.0.0";
            // 
            // Select_Btn
            // 
            this.Select_Btn.BackColor = System.Drawing.Color.FromArgb(203, 212, 242);
            this.Select_Btn.FlatAppearance.BorderSize = 0;
            this.Select_Btn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Select_Btn.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.Select_Btn.Location = new System.Drawing.Point(442, 308);
            this.Select_Btn.Name = "Select_Btn";
            this.Select_Btn.Size = new System.Drawing.Size(104, 32);
            this.Select_Btn.TabIndex = 16;
            this.Select_Btn.Text = "Seguinte";
            this.Select_Btn.UseVisualStyleBackColor = false;
            this.Select_Btn.Click += new System.EventHandler(this.Select_Btn_Click);
            // 
            // Auth_Lbl
            // 
            this.Auth_Lbl.AutoSize = true;
            this.Auth_Lbl.BackColor = System.Drawing.Color.Transparent;
            this.Auth_Lbl.ForeColor = System.Drawing.SystemColors.Control;
            this.Auth_Lbl.Location = new System.Drawing.Point(31, 325);
            this.Auth_Lbl.Name = "Auth_Lbl";
            this.Auth_Lbl.Size = new System.Drawing.Size(129, 15);
            this.Auth_Lbl.TabIndex = 17;
            this.Auth_Lbl.Text = "A autenticar, aguarde...";
            // 
            // export_Lbl
            // 
            this.export_Lbl.AutoSize = true;
            this.export_Lbl.BackColor = System.Drawing.Color.Transparent;
            this.export_Lbl.ForeColor = System.Drawing.SystemColors.Control;
            this.export_Lbl.Location = new System.Drawing.Point(31, 178);
            this.export_Lbl.Name = "export_Lbl";
            this.export_Lbl.Size = new System.Drawing.Size(50, 15);
            this.export_Lbl.TabIndex = 20;
            this.export_Lbl.Text = "Exportar";
            // 
            // ExporterSelector
            // 
            this.ExporterSelector.BackColor = System.Drawing.Color.White;
            this.ExporterSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ExporterSelector.FormattingEnabled = true;
            this.ExporterSelector.Location = new System.Drawing.Point(114, 175);
            this.ExporterSelector.Name = "ExporterSelector";
            this.ExporterSelector.Size = new System.Drawing.Size(218, 23);
            this.ExporterSelector.TabIndex = 19;
            this.ExporterSelector.SelectedIndexChanged += new System.EventHandler(this.ExporterSelector_SelectedIndexChanged);
            // 
            // LoginSubscription
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(567, 352);
            this.Controls.Add(this.export_Lbl);
            this.Controls.Add(this.ExporterSelector);
            this.Controls.Add(this.Auth_Lbl);
            this.Controls.Add(this.Select_Btn);
            this.Controls.Add(this.Version_Lbl);
            this.Controls.Add(this.Companies_Lbl);
            this.Controls.Add(this.SelectAllCompanies_CheckBox);
            this.Controls.Add(this.Companies_CheckedList);
            this.Controls.Add(this.Subscription_Lbl);
            this.Controls.Add(this.SubscriptionSelector);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "LoginSubscription";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Exportador Rose";
            this.Load += new System.EventHandler(this.LoginSubscription_Load);
            this.Shown += new System.EventHandler(this.LoginSubscription_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
