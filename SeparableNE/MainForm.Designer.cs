namespace SeparableNE
{
    partial class MainForm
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
            this.LoadTrainDataBtn = new System.Windows.Forms.Button();
            this.dataFileBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.TrainBtn = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.AlphaNumeric = new System.Windows.Forms.NumericUpDown();
            this.eaPropertiesControl1 = new IxviDor.Compounds.MachineLearning.EAPropertiesControl();
            this.Net2EpochsNumeric = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.ResBox = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.ErsBox = new System.Windows.Forms.TextBox();
            this.AccuracyBox = new System.Windows.Forms.TextBox();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AlphaNumeric)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Net2EpochsNumeric)).BeginInit();
            this.SuspendLayout();
            // 
            // LoadTrainDataBtn
            // 
            this.LoadTrainDataBtn.Location = new System.Drawing.Point(517, 12);
            this.LoadTrainDataBtn.Name = "LoadTrainDataBtn";
            this.LoadTrainDataBtn.Size = new System.Drawing.Size(75, 23);
            this.LoadTrainDataBtn.TabIndex = 1;
            this.LoadTrainDataBtn.Text = "Load...";
            this.LoadTrainDataBtn.UseVisualStyleBackColor = true;
            this.LoadTrainDataBtn.Click += new System.EventHandler(this.LoadTrainDataBtn_Click);
            // 
            // dataFileBox
            // 
            this.dataFileBox.Location = new System.Drawing.Point(286, 14);
            this.dataFileBox.Name = "dataFileBox";
            this.dataFileBox.ReadOnly = true;
            this.dataFileBox.Size = new System.Drawing.Size(225, 20);
            this.dataFileBox.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(208, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Training data:";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 256);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(604, 22);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(0, 17);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // TrainBtn
            // 
            this.TrainBtn.Location = new System.Drawing.Point(12, 170);
            this.TrainBtn.Name = "TrainBtn";
            this.TrainBtn.Size = new System.Drawing.Size(75, 23);
            this.TrainBtn.TabIndex = 5;
            this.TrainBtn.Text = "Train";
            this.TrainBtn.UseVisualStyleBackColor = true;
            this.TrainBtn.Click += new System.EventHandler(this.TrainBtn_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(208, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(37, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Alpha:";
            // 
            // AlphaNumeric
            // 
            this.AlphaNumeric.DecimalPlaces = 2;
            this.AlphaNumeric.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.AlphaNumeric.Location = new System.Drawing.Point(286, 40);
            this.AlphaNumeric.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.AlphaNumeric.Name = "AlphaNumeric";
            this.AlphaNumeric.Size = new System.Drawing.Size(65, 20);
            this.AlphaNumeric.TabIndex = 7;
            this.AlphaNumeric.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // eaPropertiesControl1
            // 
            this.eaPropertiesControl1.Location = new System.Drawing.Point(12, 12);
            this.eaPropertiesControl1.MaximumSize = new System.Drawing.Size(190, 152);
            this.eaPropertiesControl1.MinimumSize = new System.Drawing.Size(190, 152);
            this.eaPropertiesControl1.Name = "eaPropertiesControl1";
            this.eaPropertiesControl1.Size = new System.Drawing.Size(190, 152);
            this.eaPropertiesControl1.TabIndex = 0;
            // 
            // Net2EpochsNumeric
            // 
            this.Net2EpochsNumeric.Location = new System.Drawing.Point(286, 66);
            this.Net2EpochsNumeric.Maximum = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            this.Net2EpochsNumeric.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.Net2EpochsNumeric.Name = "Net2EpochsNumeric";
            this.Net2EpochsNumeric.Size = new System.Drawing.Size(65, 20);
            this.Net2EpochsNumeric.TabIndex = 8;
            this.Net2EpochsNumeric.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(210, 68);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(71, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Net2 epochs:";
            // 
            // ResBox
            // 
            this.ResBox.Location = new System.Drawing.Point(286, 92);
            this.ResBox.Multiline = true;
            this.ResBox.Name = "ResBox";
            this.ResBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.ResBox.Size = new System.Drawing.Size(306, 156);
            this.ResBox.TabIndex = 10;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(210, 95);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(45, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "Results:";
            // 
            // ErsBox
            // 
            this.ErsBox.Location = new System.Drawing.Point(208, 111);
            this.ErsBox.Name = "ErsBox";
            this.ErsBox.ReadOnly = true;
            this.ErsBox.Size = new System.Drawing.Size(72, 20);
            this.ErsBox.TabIndex = 12;
            // 
            // AccuracyBox
            // 
            this.AccuracyBox.Location = new System.Drawing.Point(208, 137);
            this.AccuracyBox.Name = "AccuracyBox";
            this.AccuracyBox.ReadOnly = true;
            this.AccuracyBox.Size = new System.Drawing.Size(72, 20);
            this.AccuracyBox.TabIndex = 13;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(604, 278);
            this.Controls.Add(this.AccuracyBox);
            this.Controls.Add(this.ErsBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.ResBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.Net2EpochsNumeric);
            this.Controls.Add(this.AlphaNumeric);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.TrainBtn);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.dataFileBox);
            this.Controls.Add(this.LoadTrainDataBtn);
            this.Controls.Add(this.eaPropertiesControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "MainForm";
            this.Text = "SeparableNE";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.AlphaNumeric)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Net2EpochsNumeric)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private IxviDor.Compounds.MachineLearning.EAPropertiesControl eaPropertiesControl1;
        private System.Windows.Forms.Button LoadTrainDataBtn;
        private System.Windows.Forms.TextBox dataFileBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button TrainBtn;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown AlphaNumeric;
        private System.Windows.Forms.NumericUpDown Net2EpochsNumeric;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox ResBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox ErsBox;
        private System.Windows.Forms.TextBox AccuracyBox;
    }
}
