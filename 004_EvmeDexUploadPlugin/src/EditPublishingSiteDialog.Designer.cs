namespace EvmeDex.UploadPlugin {
    partial class EditPublishingSiteDialog {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditPublishingSiteDialog));
            this.label1 = new System.Windows.Forms.Label();
            this.SiteNameTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.UrlTextBox = new System.Windows.Forms.TextBox();
            this.OkButton = new System.Windows.Forms.Button();
            this.hdCancelButton = new System.Windows.Forms.Button();
            this.ErrorMessageLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Site Name:";
            // 
            // SiteNameTextBox
            // 
            this.SiteNameTextBox.Location = new System.Drawing.Point(72, 9);
            this.SiteNameTextBox.Name = "SiteNameTextBox";
            this.SiteNameTextBox.Size = new System.Drawing.Size(526, 20);
            this.SiteNameTextBox.TabIndex = 1;
            this.SiteNameTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 38);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(32, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "URL:";
            // 
            // UrlTextBox
            // 
            this.UrlTextBox.Location = new System.Drawing.Point(72, 35);
            this.UrlTextBox.Name = "UrlTextBox";
            this.UrlTextBox.Size = new System.Drawing.Size(526, 20);
            this.UrlTextBox.TabIndex = 3;
            this.UrlTextBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
            // 
            // OkButton
            // 
            this.OkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OkButton.Location = new System.Drawing.Point(442, 81);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(75, 23);
            this.OkButton.TabIndex = 4;
            this.OkButton.Text = "&OK";
            this.OkButton.UseVisualStyleBackColor = true;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            this.OkButton.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
            // 
            // hdCancelButton
            // 
            this.hdCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.hdCancelButton.Location = new System.Drawing.Point(523, 81);
            this.hdCancelButton.Name = "hdCancelButton";
            this.hdCancelButton.Size = new System.Drawing.Size(75, 23);
            this.hdCancelButton.TabIndex = 5;
            this.hdCancelButton.Text = "Cancel";
            this.hdCancelButton.UseVisualStyleBackColor = true;
            this.hdCancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // ErrorMessageLabel
            // 
            this.ErrorMessageLabel.AutoSize = true;
            this.ErrorMessageLabel.Location = new System.Drawing.Point(18, 67);
            this.ErrorMessageLabel.Name = "ErrorMessageLabel";
            this.ErrorMessageLabel.Size = new System.Drawing.Size(35, 13);
            this.ErrorMessageLabel.TabIndex = 6;
            this.ErrorMessageLabel.Text = "label3";
            this.ErrorMessageLabel.Visible = false;
            // 
            // EditPublishingSiteDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(610, 112);
            this.Controls.Add(this.ErrorMessageLabel);
            this.Controls.Add(this.hdCancelButton);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.UrlTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.SiteNameTextBox);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximumSize = new System.Drawing.Size(1000, 150);
            this.MinimumSize = new System.Drawing.Size(200, 150);
            this.Name = "EditPublishingSiteDialog";
            this.Text = "Edit Upload Site";
            this.Load += new System.EventHandler(this.EditPublishingSiteDialog_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.OnKeyUp);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox SiteNameTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox UrlTextBox;
        private System.Windows.Forms.Button OkButton;
        private System.Windows.Forms.Button hdCancelButton;
        private System.Windows.Forms.Label ErrorMessageLabel;
    }
}
