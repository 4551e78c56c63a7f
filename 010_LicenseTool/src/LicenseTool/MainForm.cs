using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

using progressCell;

namespace LicenseTool
{
    /// <summary>
    /// The main window: a grid of cameras (address such as http://host:port, ID and PW typed in),
    /// a licence key box, and buttons that read every camera's details or activate the key on
    /// every camera. The progress column shows each step, and "Failed" when a step fails, with
    /// the reason as the row's error text and in the line below the grid.
    /// </summary>
    class MainForm : Form
    {
        DataGridView grid = new DataGridView();
        TextBox keyBox = new TextBox();
        Button readButton = new Button();
        Button activateButton = new Button();
        Label statusLabel = new Label();

        public MainForm()
        {
            Text = "LicenseTool";
            ClientSize = new Size(1100, 400);

            grid.Dock = DockStyle.Fill;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grid.Columns.Add("address", "Address");
            grid.Columns.Add("id", "ID");
            grid.Columns.Add("pw", "PW");
            grid.Columns.Add("mac", "MAC");
            grid.Columns.Add("model", "Model");
            grid.Columns.Add("firmware", "Firmware");
            grid.Columns.Add("plugin", "Plugin version");
            grid.Columns.Add("license", "Licences");
            DataGridViewProgressCell progressTemplate = new DataGridViewProgressCell();
            progressTemplate.ProgressBarColor = Color.LimeGreen;
            DataGridViewColumn progressColumn = new DataGridViewColumn(progressTemplate);
            progressColumn.Name = "progress";
            progressColumn.HeaderText = "Progress";
            progressColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            grid.Columns.Add(progressColumn);
            for (int i = grid.Columns["mac"].Index; i < grid.Columns.Count; i++)
            {
                grid.Columns[i].ReadOnly = true;
            }

            FlowLayoutPanel panel = new FlowLayoutPanel();
            panel.Dock = DockStyle.Top;
            panel.AutoSize = true;
            Label keyLabel = new Label();
            keyLabel.Text = "Licence key";
            keyLabel.AutoSize = true;
            keyLabel.Anchor = AnchorStyles.Left;
            keyBox.Width = 400;
            readButton.Text = "Read";
            readButton.Click += readButton_Click;
            activateButton.Text = "Activate";
            activateButton.Click += activateButton_Click;
            panel.Controls.AddRange(new Control[] { keyLabel, keyBox, readButton, activateButton });

            statusLabel.Dock = DockStyle.Bottom;

            Controls.Add(grid);
            Controls.Add(panel);
            Controls.Add(statusLabel);
        }

        async void readButton_Click(object sender, EventArgs e)
        {
            enableButtons(false);
            foreach (DataGridViewRow row in cameraRows())
            {
                string addr = text(row, "address"), id = text(row, "id"), pw = text(row, "pw");
                string mac = "", model = "", firmware = "", guid = "", version = "";
                startRow(row);

                try
                {
                    if (await Task.Run(() => camera.getDeviceInfo(addr, id, pw, out mac, out model, out firmware)) < 0)
                    {
                        failRow(row, "getDeviceInfo failed");
                        continue;
                    }
                    row.Cells["mac"].Value = mac;
                    row.Cells["model"].Value = model;
                    row.Cells["firmware"].Value = firmware;
                    row.Cells["progress"].Value = 25;

                    if (await Task.Run(() => camera.getHwGuid(addr, id, pw, out guid)) < 0)
                    {
                        failRow(row, "getHwGuid failed");
                        continue;
                    }
                    // The GUID is kept for the activation.
                    row.Tag = guid;
                    row.Cells["progress"].Value = 50;

                    if (await Task.Run(() => camera.getPluginVersion(addr, id, pw, out version)) < 0)
                    {
                        failRow(row, "getPluginVersion failed");
                        continue;
                    }
                    row.Cells["plugin"].Value = version;
                    row.Cells["progress"].Value = 75;

                    List<string> license = await Task.Run(() => camera.getLicense(addr, id, pw));
                    row.Cells["license"].Value = string.Join(", ", license);
                    row.Cells["progress"].Value = 100;
                }
                catch (Exception error)
                {
                    failRow(row, error.Message);
                }
            }
            enableButtons(true);
        }

        async void activateButton_Click(object sender, EventArgs e)
        {
            enableButtons(false);
            string key = keyBox.Text;
            foreach (DataGridViewRow row in cameraRows())
            {
                string addr = text(row, "address"), id = text(row, "id"), pw = text(row, "pw"), mac = text(row, "mac");
                string guid = row.Tag as string;
                string res = "", code = "";
                startRow(row);

                if (guid == null)
                {
                    failRow(row, "Read the camera first");
                    continue;
                }

                try
                {
                    if (await Task.Run(() => server.healthCheck()) < 0)
                    {
                        failRow(row, "The licensing server does not answer");
                        continue;
                    }
                    row.Cells["progress"].Value = 20;

                    int error = await Task.Run(() => server.getActivationCode(guid, mac, key, out code));
                    if (error < 0)
                    {
                        failRow(row, code + " (" + error + ")");
                        continue;
                    }
                    row.Cells["progress"].Value = 40;

                    if (await Task.Run(() => camera.activateLicense(addr, code, id, pw, out res)) < 0)
                    {
                        failRow(row, "activateLicense failed: " + res);
                        continue;
                    }
                    row.Cells["progress"].Value = 60;

                    // The camera's answer to the activation names the new licence, which is
                    // assigned to the channel.
                    if (await Task.Run(() => camera.assign(addr, id, pw, res)) < 0)
                    {
                        failRow(row, "assign failed");
                        continue;
                    }
                    row.Cells["progress"].Value = 80;

                    List<string> license = await Task.Run(() => camera.getLicense(addr, id, pw));
                    row.Cells["license"].Value = string.Join(", ", license);
                    row.Cells["progress"].Value = 100;
                }
                catch (Exception error)
                {
                    failRow(row, error.Message);
                }
            }
            enableButtons(true);
        }

        List<DataGridViewRow> cameraRows()
        {
            List<DataGridViewRow> rows = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in grid.Rows)
            {
                if (!row.IsNewRow && text(row, "address") != "")
                {
                    rows.Add(row);
                }
            }
            return rows;
        }

        static string text(DataGridViewRow row, string column)
        {
            return Convert.ToString(row.Cells[column].Value).Trim();
        }

        static void startRow(DataGridViewRow row)
        {
            row.ErrorText = "";
            row.Cells["progress"].Value = 0;
        }

        void failRow(DataGridViewRow row, string reason)
        {
            row.ErrorText = reason;
            row.Cells["progress"].Value = -1;
            statusLabel.Text = text(row, "address") + ": " + reason;
        }

        void enableButtons(bool enabled)
        {
            readButton.Enabled = enabled;
            activateButton.Enabled = enabled;
        }
    }
}
