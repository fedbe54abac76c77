using System;
using System.Windows.Forms;

namespace BatteryLink
{
    /// <summary>
    /// Lists the records stored from the tester's slot files.
    /// </summary>
    public class Report : Form
    {
        private readonly DataGridView dataGridView1;

        public Report()
        {
            dataGridView1 = new DataGridView();
            dataGridView1.Dock = DockStyle.Fill;
            dataGridView1.ReadOnly = true;
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            Controls.Add(dataGridView1);
            ClientSize = new System.Drawing.Size(720, 420);
            Text = "Report";
            Load += (sender, e) => SlotSelectRefresh();
        }

        /// <summary>
        /// Reloads the records; may be called from the link's thread.
        /// </summary>
        public void SlotSelectRefresh()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(SlotSelectRefresh));
                return;
            }
            dataGridView1.DataSource = Program.recordAdapter.GetData();
        }
    }
}
