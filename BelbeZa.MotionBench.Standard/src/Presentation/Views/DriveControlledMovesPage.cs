using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Standard.Domain;
using BelbeZa.MotionBench.Standard.Presentation.Controls;
using BelbeZa.MotionBench.Standard.Properties;

namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    /// <summary>
    /// The drive's move table, one row per move segment: which segment moves first, its
    /// accelerations, dwell, following move, target position, velocity and transition. The table
    /// is read from the drive or a file, edited in the grid, written to the drive (full write
    /// access) or saved to a file.
    /// </summary>
    public class DriveControlledMovesPage : Page
    {
        private const string FileFilter = "Move table (*.xml)|*.xml";

        private static readonly MoveSegmentTypes[] Columns =
        {
            MoveSegmentTypes.StartAcceleration, MoveSegmentTypes.EndAcceleration, MoveSegmentTypes.Dwell,
            MoveSegmentTypes.FollowingMove, MoveSegmentTypes.Position, MoveSegmentTypes.Speed,
        };

        private CheckBoxDataGridView moveGrid;
        private DataGridViewCheckBoxColumn columnFirstMove;
        private DataGridViewComboBoxColumn columnTransition;
        private Button buttonReadDrive;
        private Button buttonWriteDrive;
        private Button buttonOpenFile;
        private Button buttonSaveFile;
        private MoveSegmentDeviceReader deviceReader;
        private string[] transitionNames;
        private bool modified;

        public DriveControlledMovesPage()
        {
            this.InitializeComponent();
        }

        protected override void OnLoad(BackgroundWorker worker, DoWorkEventArgs e)
        {
            base.OnLoad(worker, e);

            this.deviceReader = new MoveSegmentDeviceReader(this.Device);
            this.transitionNames = new DeviceParameter(new Parameter("DCM__aen16MoveTbl_MoveType"), this.Device).EnumValues.Values.ToArray();
            var units = Columns.Select(x => this.deviceReader.GetUnitString(x)).ToArray();
            this.Invoke((MethodInvoker)delegate
            {
                this.columnTransition.Items.AddRange(this.transitionNames.Cast<object>().ToArray());
                for (int i = 0; i < Columns.Length; i++)
                {
                    if (!string.IsNullOrEmpty(units[i]))
                    {
                        this.moveGrid.Columns[i + 1].HeaderText += " " + units[i];
                    }
                }
            });

            this.ShowTable(this.deviceReader);
        }

        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);
            this.buttonWriteDrive.Enabled = this.Drive != null && this.Drive.WriteAccess == DriveWriteAccess.Full;
            this.toolTipDisabled.SetToolTip(this.buttonWriteDrive, Resources.DcmMessageFullWriteAccess);
        }

        /// <summary>
        /// Fills the grid with the segments a reader gives.
        /// </summary>
        private void ShowTable(IMoveSegmentReader reader)
        {
            var segments = Enumerable.Range(0, reader.GetMoveSegmentCount()).Select(reader.Read).ToList();
            this.Invoke((MethodInvoker)delegate
            {
                this.moveGrid.Rows.Clear();
                foreach (var segment in segments)
                {
                    int row = this.moveGrid.Rows.Add(
                        segment.FirstMove, segment.StartAcceleration, segment.EndAcceleration, (double)segment.Dwell, (double)segment.NextMove, segment.TargetPosition, segment.VelAbsMax,
                        segment.MoveTransitionTypeName ?? this.transitionNames.ElementAtOrDefault(segment.MoveTransitionType));
                    this.moveGrid.Rows[row].HeaderCell.Value = (row + 1).ToString(CultureInfo.CurrentCulture);
                }

                this.modified = false;
            });
        }

        /// <summary>
        /// Hands the grid's segments to a reader, in row order.
        /// </summary>
        private void WriteTable(IMoveSegmentReader reader)
        {
            for (int row = 0; row < this.moveGrid.Rows.Count; row++)
            {
                var cells = this.moveGrid.Rows[row].Cells;
                var name = Convert.ToString(cells[7].Value, CultureInfo.CurrentCulture);
                reader.Write(row, new MoveSegment
                {
                    FirstMove = true.Equals(cells[0].Value),
                    StartAcceleration = Number(cells[1].Value),
                    EndAcceleration = Number(cells[2].Value),
                    Dwell = (ushort)Number(cells[3].Value),
                    NextMove = (ushort)Number(cells[4].Value),
                    TargetPosition = Number(cells[5].Value),
                    VelAbsMax = Number(cells[6].Value),
                    MoveTransitionTypeName = name,
                    MoveTransitionType = Array.IndexOf(this.transitionNames, name),
                });
            }
        }

        private static double Number(object value)
        {
            return Convert.ToDouble(value, CultureInfo.CurrentCulture);
        }

        private bool Confirm(string question)
        {
            return !this.modified || MessageBox.Show(this, question, Resources.DcmTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        private void ButtonReadDrive_Click(object sender, EventArgs e)
        {
            if (this.Confirm(Resources.QuestionLoadMoveTaskDeviceText))
            {
                this.deviceReader = new MoveSegmentDeviceReader(this.Device);
                this.ShowTable(this.deviceReader);
            }
        }

        private void ButtonWriteDrive_Click(object sender, EventArgs e)
        {
            if (this.Drive.WriteAccess != DriveWriteAccess.Full)
            {
                MessageBox.Show(this, Resources.DcmMessageFullWriteAccess, Resources.DcmTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            this.moveGrid.EndEdit();
            this.WriteTable(this.deviceReader);
            this.modified = false;
            MessageBox.Show(this, Resources.DcmDriveUptoDate, Resources.DcmTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void ButtonOpenFile_Click(object sender, EventArgs e)
        {
            if (!this.Confirm(Resources.QuestionLoadMoveTaskFileText))
            {
                return;
            }

            using (var dialog = new OpenFileDialog { Filter = FileFilter, FileName = "parameters" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    var reader = new MoveSegmentFileReader();
                    reader.Open(dialog.FileName);
                    this.ShowTable(reader);
                    this.modified = true;
                }
            }
        }

        private void ButtonSaveFile_Click(object sender, EventArgs e)
        {
            using (var dialog = new SaveFileDialog { Filter = FileFilter, FileName = "parameters" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.moveGrid.EndEdit();
                    var writer = new MoveSegmentFileReader();
                    this.WriteTable(writer);
                    foreach (var column in Columns)
                    {
                        writer.SetUnitString(column, this.deviceReader.GetUnitString(column));
                    }

                    writer.Save(dialog.FileName);
                }
            }
        }

        private void InitializeComponent()
        {
            this.moveGrid = new CheckBoxDataGridView();
            this.columnFirstMove = new DataGridViewCheckBoxColumn { HeaderText = "First move", Width = 70 };
            this.columnTransition = new DataGridViewComboBoxColumn { HeaderText = "Transition", Width = 100 };
            this.buttonReadDrive = new Button { Text = "Read from drive", Name = "buttonReadDrive", AutoSize = true };
            this.buttonWriteDrive = new Button { Text = "Write to drive", Name = "buttonWriteDrive", AutoSize = true };
            this.buttonOpenFile = new Button { Text = "Open file", Name = "buttonOpenFile", AutoSize = true };
            this.buttonSaveFile = new Button { Text = "Save to file", Name = "buttonSaveFile", AutoSize = true };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 36, Padding = new Padding(3) };
            ((ISupportInitialize)this.moveGrid).BeginInit();
            this.SuspendLayout();

            buttons.Controls.AddRange(new Control[] { this.buttonReadDrive, this.buttonWriteDrive, this.buttonOpenFile, this.buttonSaveFile });
            this.buttonReadDrive.Click += this.ButtonReadDrive_Click;
            this.buttonWriteDrive.Click += this.ButtonWriteDrive_Click;
            this.buttonOpenFile.Click += this.ButtonOpenFile_Click;
            this.buttonSaveFile.Click += this.ButtonSaveFile_Click;

            this.moveGrid.Columns.Add(this.columnFirstMove);
            foreach (var text in new[] { "Start acceleration", "End acceleration", "Dwell", "Next move", "Position", "Velocity" })
            {
                this.moveGrid.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = text, Width = 110, ValueType = typeof(double) });
            }

            this.moveGrid.Columns.Add(this.columnTransition);
            this.moveGrid.AllowUserToAddRows = false;
            this.moveGrid.AllowUserToDeleteRows = false;
            this.moveGrid.Dock = DockStyle.Fill;
            this.moveGrid.Name = "moveGrid";
            this.moveGrid.RowHeadersWidth = 50;
            this.moveGrid.CellValueChanged += (s, e) => this.modified = true;

            this.Controls.Add(this.moveGrid);
            this.Controls.Add(buttons);
            this.Name = "DriveControlledMovesPage";
            this.Size = new Size(783, 650);
            ((ISupportInitialize)this.moveGrid).EndInit();
            this.ResumeLayout(false);
        }
    }
}
