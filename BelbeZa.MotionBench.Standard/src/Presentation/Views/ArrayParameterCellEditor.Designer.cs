namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    partial class ArrayParameterCellEditor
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.parameterList = new BrightIdeasSoftware.ObjectListView();
            this.olvColumn1 = new BrightIdeasSoftware.OLVColumn();
            this.olvColumn2 = new BrightIdeasSoftware.OLVColumn();
            ((System.ComponentModel.ISupportInitialize)(this.parameterList)).BeginInit();
            this.SuspendLayout();
            // 
            // parameterList
            // 
            this.parameterList.AllColumns.Add(this.olvColumn1);
            this.parameterList.AllColumns.Add(this.olvColumn2);
            this.parameterList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.parameterList.CellEditActivation = BrightIdeasSoftware.ObjectListView.CellEditActivateMode.SingleClick;
            this.parameterList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvColumn1,
            this.olvColumn2});
            this.parameterList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parameterList.HasCollapsibleGroups = false;
            this.parameterList.Location = new System.Drawing.Point(0, 0);
            this.parameterList.Margin = new System.Windows.Forms.Padding(0);
            this.parameterList.MultiSelect = false;
            this.parameterList.Name = "parameterList";
            this.parameterList.PersistentCheckBoxes = false;
            this.parameterList.ShowGroups = false;
            this.parameterList.Size = new System.Drawing.Size(229, 289);
            this.parameterList.TabIndex = 65;
            this.parameterList.UseCompatibleStateImageBehavior = false;
            this.parameterList.View = System.Windows.Forms.View.Details;
            this.parameterList.CellEditFinishing += new BrightIdeasSoftware.CellEditEventHandler(this.parameterList_CellEditFinishing);
            this.parameterList.CellEditStarting += new BrightIdeasSoftware.CellEditEventHandler(this.parameterList_CellEditStarting);
            // 
            // olvColumn1
            // 
            this.olvColumn1.AspectName = "Index";
            this.olvColumn1.CellPadding = null;
            this.olvColumn1.Groupable = false;
            this.olvColumn1.IsEditable = false;
            this.olvColumn1.Sortable = false;
            this.olvColumn1.Text = "Index";
            this.olvColumn1.Width = 57;
            // 
            // olvColumn2
            // 
            this.olvColumn2.AspectName = "Value";
            this.olvColumn2.CellPadding = null;
            this.olvColumn2.Groupable = false;
            this.olvColumn2.Sortable = false;
            this.olvColumn2.Text = "Value";
            this.olvColumn2.Width = 167;
            // 
            // ArrayParameterCellEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.parameterList);
            this.Name = "ArrayParameterCellEditor";
            this.Size = new System.Drawing.Size(229, 289);
            ((System.ComponentModel.ISupportInitialize)(this.parameterList)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private BrightIdeasSoftware.ObjectListView parameterList;
        private BrightIdeasSoftware.OLVColumn olvColumn1;
        private BrightIdeasSoftware.OLVColumn olvColumn2;
    }
}
