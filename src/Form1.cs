using System;
using System.Windows.Forms;

namespace WindowsFormsApp1
{
    /// <summary>
    /// The main window. Each button runs one regression pipeline, which reports through the console.
    /// </summary>
    public partial class Form1 : Form
    {
        public Form1()
        {
            InitializeComponent();
        }

        private void buttonPolynomial_Click(object sender, EventArgs e)
        {
            new PolynomialKernelRegression().Run();
        }

        private void buttonRBF_Click(object sender, EventArgs e)
        {
            new RadialBasisFunctKernelRegression().Run();
        }
    }
}
