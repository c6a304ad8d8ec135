namespace RoseExporter
{
    partial class SaftExporter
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
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaftExporter));
            Export_Btn = new System.Windows.Forms.Button();
            progressBarExport = new System.Windows.Forms.ProgressBar();
            YearsToExport_CheckedList = new System.Windows.Forms.CheckedListBox();
            SelectAllYears_CheckBox = new System.Windows.Forms.CheckBox();
            Zip_CheckBox = new System.Windows.Forms.CheckBox();
            Version_Lbl = new System.Windows.Forms.Label();
            Files_Lbl = new System.Windows.Forms.Label();
            Back_Btn = new System.Windows.Forms.Button();
            SelectFolder_btn = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // Export_Btn
            // 
            Export_Btn.BackColor = System.Drawing.Color.FromArgb(255, 120, 42);
            Export_Btn.FlatAppearance.BorderSize = 0;
            Export_Btn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            Export_Btn.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            Export_Btn.ForeColor = System.Drawing.SystemColors.Control;
            Export_Btn.Location = new System.Drawing.Point(424, 308);
            Export_Btn.Name = "Export_Btn";
            Export_Btn.Size = new System.Drawing.Size(104, 32);
            Export_Btn.TabIndex = 16;
            Export_Btn.Text = "Exportar";
            Export_Btn.UseVisualStyleBackColor = false;
            Export_Btn.Click += Export_BtnClick;
            // 
            // progressBarExport
            // 
            progressBarExport.Location = new System.Drawing.Point(175, 329);
            progressBarExport.Name = "progressBarExport";
            progressBarExport.Size = new System.Drawing.Size(190, 11);
            progressBarExport.TabIndex = 3;
            // 
            // YearsToExport_CheckedList
            // 
            YearsToExport_CheckedList.CheckOnClick = true;
            YearsToExport_CheckedList.FormattingEnabled = true;
            YearsToExport_CheckedList.Location = new System.Drawing.Point(175, 140);
            YearsToExport_CheckedList.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            YearsToExport_CheckedList.Name = "YearsToExport_CheckedList";
            YearsToExport_CheckedList.Size = new System.Drawing.Size(190, 130);
            YearsToExport_CheckedList.TabIndex = 5;
            YearsToExport_CheckedList.SelectedIndexChanged += YearsToExport_CheckedList_SelectedIndexChanged;
            // 
            // SelectAllYears_CheckBox
            // 
            SelectAllYears_CheckBox.AutoSize = true;
            SelectAllYears_CheckBox.BackColor = System.Drawing.Color.Transparent;
            SelectAllYears_CheckBox.Checked = true;
            SelectAllYears_CheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            SelectAllYears_CheckBox.ForeColor = System.Drawing.SystemColors.Control;
            SelectAllYears_CheckBox.Location = new System.Drawing.Point(178, 117);
            SelectAllYears_CheckBox.Name = "SelectAllYears_CheckBox";
            SelectAllYears_CheckBox.Size = new System.Drawing.Size(111, 19);
            SelectAllYears_CheckBox.TabIndex = 6;
            SelectAllYears_CheckBox.Text = "Selecionar Tudo";
            SelectAllYears_CheckBox.UseVisualStyleBackColor = false;
            SelectAllYears_CheckBox.CheckedChanged += SelectAllYears_CheckBox_CheckedChanged;
            // 
            // Zip_CheckBox
            // 
            Zip_CheckBox.AutoSize = true;
            Zip_CheckBox.BackColor = System.Drawing.Color.Transparent;
            Zip_CheckBox.ForeColor = System.Drawing.SystemColors.Control;
            Zip_CheckBox.Location = new System.Drawing.Point(424, 285);
            Zip_CheckBox.Name = "Zip_CheckBox";
            Zip_CheckBox.Size = new System.Drawing.Size(121, 19);
            Zip_CheckBox.TabIndex = 7;
            Zip_CheckBox.Text = "Exportar como zip";
            Zip_CheckBox.UseVisualStyleBackColor = false;
            Zip_CheckBox.CheckedChanged += Zip_CheckBox_CheckedChanged;
            // 
            // Version_Lbl
            // 
            Version_Lbl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            Version_Lbl.AutoSize = true;
            Version_Lbl.BackColor = System.Drawing.Color.Transparent;
            Version_Lbl.ForeColor = System.Drawing.SystemColors.Control;
            Version_Lbl.Location = new System.Drawing.Point(478, 9);
            Version_Lbl.Name = "Version_Lbl";
            Version_Lbl.Size = new System.Drawing.Size(71, 15);
            Version_Lbl.TabIndex = 8;
            Version_Lbl.Text = "Versão: 1.0.0";
            // 
            // Files_Lbl
            // 
            Files_Lbl.AutoSize = true;
            Files_Lbl.BackColor = System.Drawing.Color.Transparent;
            Files_Lbl.ForeColor = System.Drawing.SystemColors.Control;
            Files_Lbl.Location = new System.Drawing.Point(46, 177);
            Files_Lbl.Name = "Files_Lbl";
            Files_Lbl.Size = new System.Drawing.Size(76, 15);
            Files_Lbl.TabIndex = 10;
            Files_Lbl.Text = "Exportar para";
            // 
            // Back_Btn
            // 
            Back_Btn.BackColor = System.Drawing.Color.FromArgb(203, 212, 242);
            Back_Btn.FlatAppearance.BorderSize = 0;
            Back_Btn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            Back_Btn.Location = new System.Drawing.Point(33, 308);
            Back_Btn.Name = "Back_Btn";
            Back_Btn.Size = new System.Drawing.Size(104, 32);
            Back_Btn.TabIndex = 17;
            Back_Btn.Text = "Anterior";
            Back_Btn.UseVisualStyleBackColor = true;
            Back_Btn.Click += Back_Btn_Click;
            // 
            // SelectFolder_btn
            // 
            SelectFolder_btn.BackColor = System.Drawing.Color.FromArgb(56, 133, 243);
            SelectFolder_btn.FlatAppearance.BorderSize = 0;
            SelectFolder_btn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            SelectFolder_btn.ForeColor = System.Drawing.SystemColors.Control;
            SelectFolder_btn.Location = new System.Drawing.Point(15, 195);
            SelectFolder_btn.Name = "SelectFolder_btn";
            SelectFolder_btn.RightToLeft = System.Windows.Forms.RightToLeft.No;
            SelectFolder_btn.Size = new System.Drawing.Size(142, 27);
            SelectFolder_btn.TabIndex = 19;
            SelectFolder_btn.Text = "Localização...";
            SelectFolder_btn.UseVisualStyleBackColor = false;
            SelectFolder_btn.Click += SelectFolder_btn_Click;
            // 
            // SaftExporter
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackgroundImage = (System.Drawing.Image)resources.GetObject("$this.BackgroundImage");
            BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            ClientSize = new System.Drawing.Size(567, 352);
            Controls.Add(SelectFolder_btn);
            Controls.Add(Back_Btn);
            Controls.Add(Files_Lbl);
            Controls.Add(Version_Lbl);
            Controls.Add(Zip_CheckBox);
            Controls.Add(SelectAllYears_CheckBox);
            Controls.Add(YearsToExport_CheckedList);
            Controls.Add(progressBarExport);
            Controls.Add(Export_Btn);
            DoubleBuffered = true;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "SaftExporter";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Exportador Rose";
            FormClosed += SaftExporter_FormClosed;
            Load += SaftExporter_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button Export_Btn;
        private System.Windows.Forms.ProgressBar progressBarExport;
        private System.Windows.Forms.CheckedListBox YearsToExport_CheckedList;
        private System.Windows.Forms.CheckBox SelectAllYears_CheckBox;
        private System.Windows.Forms.CheckBox Zip_CheckBox;
        private System.Windows.Forms.Label Version_Lbl;
        private System.Windows.Forms.Label Files_Lbl;
        private System.Windows.Forms.Button Back_Btn;
        private System.Windows.Forms.Button SelectFolder_btn;
    }
}
