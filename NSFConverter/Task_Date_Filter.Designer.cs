namespace NSFConverter
{
    partial class Task_Date_Filter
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
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Task_Date_Filter));
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnReset = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.dtTodoTo = new System.Windows.Forms.DateTimePicker();
            this.lblTodoTo = new System.Windows.Forms.Label();
            this.dtTodoFrom = new System.Windows.Forms.DateTimePicker();
            this.lblTodoFrom = new System.Windows.Forms.Label();
            this.chkExcludeDt = new System.Windows.Forms.CheckBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.BackgroundImage = global::NSFConverter.Properties.Resources.back3;
            this.panel1.Controls.Add(this.btnReset);
            this.panel1.Controls.Add(this.btnApply);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 110);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(552, 45);
            this.panel1.TabIndex = 13;
            // 
            // btnReset
            // 
            this.btnReset.BackColor = System.Drawing.Color.White;
            this.btnReset.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnReset.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnReset.Location = new System.Drawing.Point(254, 10);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(118, 29);
            this.btnReset.TabIndex = 1;
            this.btnReset.Text = "Reset";
            this.btnReset.UseVisualStyleBackColor = false;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // btnApply
            // 
            this.btnApply.BackColor = System.Drawing.Color.White;
            this.btnApply.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnApply.ForeColor = System.Drawing.Color.MidnightBlue;
            this.btnApply.Location = new System.Drawing.Point(130, 10);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(118, 29);
            this.btnApply.TabIndex = 0;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = false;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // dtTodoTo
            // 
            this.dtTodoTo.CalendarFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtTodoTo.Enabled = false;
            this.dtTodoTo.Location = new System.Drawing.Point(322, 31);
            this.dtTodoTo.Name = "dtTodoTo";
            this.dtTodoTo.Size = new System.Drawing.Size(200, 20);
            this.dtTodoTo.TabIndex = 12;
            // 
            // lblTodoTo
            // 
            this.lblTodoTo.AutoSize = true;
            this.lblTodoTo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTodoTo.Location = new System.Drawing.Point(292, 37);
            this.lblTodoTo.Name = "lblTodoTo";
            this.lblTodoTo.Size = new System.Drawing.Size(26, 13);
            this.lblTodoTo.TabIndex = 11;
            this.lblTodoTo.Text = "To :";
            // 
            // dtTodoFrom
            // 
            this.dtTodoFrom.CalendarFont = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtTodoFrom.Enabled = false;
            this.dtTodoFrom.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dtTodoFrom.Location = new System.Drawing.Point(86, 32);
            this.dtTodoFrom.Name = "dtTodoFrom";
            this.dtTodoFrom.Size = new System.Drawing.Size(200, 21);
            this.dtTodoFrom.TabIndex = 10;
            // 
            // lblTodoFrom
            // 
            this.lblTodoFrom.AutoSize = true;
            this.lblTodoFrom.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTodoFrom.Location = new System.Drawing.Point(42, 39);
            this.lblTodoFrom.Name = "lblTodoFrom";
            this.lblTodoFrom.Size = new System.Drawing.Size(38, 13);
            this.lblTodoFrom.TabIndex = 9;
            this.lblTodoFrom.Text = "From :";
            // 
            // chkExcludeDt
            // 
            this.chkExcludeDt.AutoSize = true;
            this.chkExcludeDt.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkExcludeDt.Location = new System.Drawing.Point(25, 11);
            this.chkExcludeDt.Name = "chkExcludeDt";
            this.chkExcludeDt.Size = new System.Drawing.Size(104, 17);
            this.chkExcludeDt.TabIndex = 8;
            this.chkExcludeDt.Text = "Include Date :";
            this.chkExcludeDt.UseVisualStyleBackColor = true;
            this.chkExcludeDt.CheckedChanged += new System.EventHandler(this.chkExcludeDt_CheckedChanged);
            // 
            // Task_Date_Filter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(552, 155);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.dtTodoTo);
            this.Controls.Add(this.lblTodoTo);
            this.Controls.Add(this.dtTodoFrom);
            this.Controls.Add(this.lblTodoFrom);
            this.Controls.Add(this.chkExcludeDt);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Task_Date_Filter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Task Date Filter";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Button btnApply;
        public System.Windows.Forms.DateTimePicker dtTodoTo;
        private System.Windows.Forms.Label lblTodoTo;
        public System.Windows.Forms.DateTimePicker dtTodoFrom;
        private System.Windows.Forms.Label lblTodoFrom;
        public System.Windows.Forms.CheckBox chkExcludeDt;
    }
}
