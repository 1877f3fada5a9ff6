namespace WindowsFormsApp1
{
    partial class Form1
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
            this.buttonPolynomial = new System.Windows.Forms.Button();
            this.buttonRBF = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonPolynomial
            // 
            this.buttonPolynomial.Location = new System.Drawing.Point(12, 12);
            this.buttonPolynomial.Name = "buttonPolynomial";
            this.buttonPolynomial.Size = new System.Drawing.Size(260, 40);
            this.buttonPolynomial.TabIndex = 0;
            this.buttonPolynomial.Text = "Polynomial Kernel Regression";
            this.buttonPolynomial.UseVisualStyleBackColor = true;
            this.buttonPolynomial.Click += new System.EventHandler(this.buttonPolynomial_Click);
            // 
            // buttonRBF
            // 
            this.buttonRBF.Location = new System.Drawing.Point(12, 58);
            this.buttonRBF.Name = "buttonRBF";
            this.buttonRBF.Size = new System.Drawing.Size(260, 40);
            this.buttonRBF.TabIndex = 1;
            this.buttonRBF.Text = "RBF Kernel Regression";
            this.buttonRBF.UseVisualStyleBackColor = true;
            this.buttonRBF.Click += new System.EventHandler(this.buttonRBF_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 110);
            this.Controls.Add(this.buttonPolynomial);
            this.Controls.Add(this.buttonRBF);
            this.Name = "Form1";
            this.Text = "Form1";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button buttonPolynomial;
        private System.Windows.Forms.Button buttonRBF;
    }
}
