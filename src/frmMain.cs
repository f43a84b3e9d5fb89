/*
 * Binds both drop-downs to separate sixteen-item lists, creates a DI with this form once it loads
 * and calls its MainForJoystick, sets its apagar flag when the window closes, and lets callers set
 * the status label text.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace TelnoVo
{
    public partial class frmMain : Form
    {
        internal DI di;

        public frmMain()
        {
            InitializeComponent();
            // Each ComboBox gets its own list: two bound to one list share a CurrencyManager and move together.
            cmbAction1.DataSource = ButtonList();
            cmbAction2.DataSource = ButtonList();
        }

        private static object ButtonList()
        {
            // Builds items with Id 0 to 15 and Name such as "Button 3", which match the combo
            // boxes' ValueMember Id and DisplayMember Name.
            return Enumerable.Range(0, 16).Select(id => new { Id = id, Name = "Button " + id }).ToList();
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            di = new DI(this);
            di.MainForJoystick();
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            di.apagar = true;
        }

        public void setSBMessage(string message)
        {
            lblStatus.Text = message;
        }
    }
}
