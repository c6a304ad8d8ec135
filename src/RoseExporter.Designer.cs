namespace RoseExporter
{
    partial class RoseExporter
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
            if (disposing && components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RoseExporter));
            this.Export_Btn = new System.Windows.Forms.Button();
            this.progressBarExport = new System.Windows.Forms.ProgressBar();
            this.FilesToExport_CheckedList = new System.Windows.Forms.CheckedListBox();
            this.SelectAllFiles_CheckBox = new System.Windows.Forms.CheckBox();
            this.Zip_CheckBox = new System.Windows.Forms.CheckBox();
            this.Version_Lbl = new System.Windows.Forms.Label();
            this.Files_Lbl = new System.Windows.Forms.Label();
            this.Back_Btn = new System.Windows.Forms.Button();
            this.SelectFolder_btn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // Export_Btn
            // 
            this.Export_Btn.BackColor = System.Drawing.Color.FromArgb(255, 120, 42);
            this.Export_Btn.FlatAppearance.BorderSize = 0;
            this.Export_Btn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Export_Btn.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            this.Export_Btn.ForeColor = System.Drawing.SystemColors.Control;
            this.Export_Btn.Location = new System.Drawing.Point(424, 308);
            this.Export_Btn.Name = "Export_Btn";
            this.Export_Btn.Size = new System.Drawing.Size(104, 32);
            this.Export_Btn.TabIndex = 16;
            this.Export_Btn.Text = "Exportar";
            this.Export_Btn.UseVisualStyleBackColor = false;
            this.Export_Btn.Click += new System.EventHandler(this.Export_BtnClick);
            // 
            // progressBarExport
            // 
            this.progressBarExport.Location = new System.Drawing.Point(175, 329);
            this.progressBarExport.Name = "progressBarExport";
            this.progressBarExport.Size = new System.Drawing.Size(218, 11);
            this.progressBarExport.TabIndex = 3;
            // 
            // FilesToExport_CheckedList
            // 
            this.FilesToExport_CheckedList.CheckOnClick = true;
            this.FilesToExport_CheckedList.FormattingEnabled = true;
            this.FilesToExport_CheckedList.Location = new System.Drawing.Point(175, 86);
            this.FilesToExport_CheckedList.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.FilesToExport_CheckedList.Name = "FilesToExport_CheckedList";
            this.FilesToExport_CheckedList.Size = new System.Drawing.Size(218, 238);
            this.FilesToExport_CheckedList.TabIndex = 5;
            this.FilesToExport_CheckedList.SelectedIndexChanged += new System.EventHandler(this.FilesToExport_CheckedList_SelectedIndexChanged);
            // 
            // SelectAllFiles_CheckBox
            // 
            this.SelectAllFiles_CheckBox.AutoSize = true;
            this.SelectAllFiles_CheckBox.BackColor = System.Drawing.Color.Transparent;
            this.SelectAllFiles_CheckBox.Checked = true;
            this.SelectAllFiles_CheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.SelectAllFiles_CheckBox.ForeColor = System.Drawing.SystemColors.Control;
            this.SelectAllFiles_CheckBox.Location = new System.Drawing.Point(178, 65);
            this.SelectAllFiles_CheckBox.Name = "SelectAllFiles_CheckBox";
            this.SelectAllFiles_CheckBox.Size = new System.Drawing.Size(111, 19);
            this.SelectAllFiles_CheckBox.TabIndex = 6;
            this.SelectAllFiles_CheckBox.Text = "Selecionar Tudo";
            this.SelectAllFiles_CheckBox.UseVisualStyleBackColor = false;
            this.SelectAllFiles_CheckBox.CheckedChanged += new System.EventHandler(this.SelectAllFiles_CheckBox_CheckedChanged);
            // 
            // Zip_CheckBox
            // 
            this.Zip_CheckBox.AutoSize = true;
            this.Zip_CheckBox.BackColor = System.Drawing.Color.Transparent;
            this.Zip_CheckBox.ForeColor = System.Drawing.SystemColors.Control;
            this.Zip_CheckBox.Location = new System.Drawing.Point(424, 285);
            this.Zip_CheckBox.Name = "Zip_CheckBox";
            this.Zip_CheckBox.Size = new System.Drawing.Size(121, 19);
            this.Zip_CheckBox.TabIndex = 7;
            this.Zip_CheckBox.Text = "Exportar como zip";
            this.Zip_CheckBox.UseVisualStyleBackColor = false;
            this.Zip_CheckBox.CheckedChanged += new System.EventHandler(this.Zip_CheckBox_CheckedChanged);
            // 
            // Version_Lbl
            // 
            this.Version_Lbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Version_Lbl.AutoSize = true;
            this.Version_Lbl.BackColor = System.Drawing.Color.Transparent;
            this.Version_Lbl.ForeColor = System.Drawing.SystemColors.Control;
            this.Version_Lbl.Location = new System.Drawing.Point(478, 9);
            this.Version_Lbl.Name = "Version_Lbl";
            this.Version_Lbl.Size = new System.Drawing.Size(71, 15);
            this.Version_Lbl.TabIndex = 8;
            this.Version_Lbl.Text = "Versão: 1.0.0";
            // 
            // Files_Lbl
            // 
            this.Files_Lbl.AutoSize = true;
            this.Files_Lbl.BackColor = System.Drawing.Color.Transparent;
            this.Files_Lbl.ForeColor = System.Drawing.SystemColors.Control;
            this.Files_Lbl.Location = new System.Drawing.Point(46, 177);
            this.Files_Lbl.Name = "Files_Lbl";
            this.Files_Lbl.Size = new System.Drawing.Size(76, 15);
            this.Files_Lbl.TabIndex = 10;
            this.Files_Lbl.Text = "Exportar para";
            // 
            // Back_Btn
            // 
            this.Back_Btn.BackColor = System.Drawing.Color.FromArgb(203, 212, 242);
            this.Back_Btn.FlatAppearance.BorderSize = 0;
            this.Back_Btn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Back_Btn.Location = new System.Drawing.Point(33, 308);
            this.Back_Btn.Name = "Back_Btn";
            this.Back_Btn.Size = new System.Drawing.Size(104, 32);
            this.Back_Btn.TabIndex = 17;
            this.Back_Btn.Text = "Anterior";
            this.Back_Btn.UseVisualStyleBackColor = true;
            this.Back_Btn.Click += new System.EventHandler(this.Back_Btn_Click);
            // 
            // SelectFolder_btn
            // 
            this.SelectFolder_btn.BackColor = System.Drawing.Color.FromArgb(56, 133, 243);
            this.SelectFolder_btn.FlatAppearance.BorderSize = 0;
            this.SelectFolder_btn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.SelectFolder_btn.ForeColor = System.Drawing.SystemColors.Control;
            this.SelectFolder_btn.Location = new System.Drawing.Point(10, 195);
            this.SelectFolder_btn.Name = "SelectFolder_btn";
            this.SelectFolder_btn.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.SelectFolder_btn.Size = new System.Drawing.Size(157, 27);
            this.SelectFolder_btn.TabIndex = 19;
            this.SelectFolder_btn.Text = "Localização...";
            this.SelectFolder_btn.UseVisualStyleBackColor = false;
            this.SelectFolder_btn.Click += new System.EventHandler(this.SelectFolder_btn_Click);
            // 
            // RoseExporter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new System.Drawing.Size(567, 352);
            this.Controls.Add(this.SelectFolder_btn);
            this.Controls.Add(this.Back_Btn);
            this.Controls.Add(this.Files_Lbl);
            this.Controls.Add(this.Version_Lbl);
            this.Controls.Add(this.Zip_CheckBox);
            this.Controls.Add(this.SelectAllFiles_CheckBox);
            this.Controls.Add(this.FilesToExport_CheckedList);
            this.Controls.Add(this.progressBarExport);
            this.Controls.Add(this.Export_Btn);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "RoseExporter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Exportador Rose";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.RoseExporter_FormClosed);
            this.Load += new System.EventHandler(this.RoseExporter_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button Export_Btn;
        private System.Windows.Forms.ProgressBar progressBarExport;
        private System.Windows.Forms.CheckedListBox FilesToExport_CheckedList;
        private System.Windows.Forms.CheckBox SelectAllFiles_CheckBox;
        private System.Windows.Forms.CheckBox Zip_CheckBox;
        private System.Windows.Forms.Label Version_Lbl;
        private System.Windows.Forms.Label Files_Lbl;
        private System.Windows.Forms.Button Back_Btn;
        private System.Windows.Forms.Button SelectFolder_btn;
    }
}
