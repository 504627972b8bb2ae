namespace BelbeZa.MotionBench.Standard.Presentation.Views
{
    partial class OperationModeStatusDisplay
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
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listView_Measurments = new BrightIdeasSoftware.ObjectListView();
            this.olvColumn1 = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
            this.olvColumn2 = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
            this.olvColumn3 = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
            this.mappedImageRenderer1 = new BrightIdeasSoftware.MappedImageRenderer();
            ((System.ComponentModel.ISupportInitialize)(this.listView_Measurments)).BeginInit();
            this.SuspendLayout();
            // 
            // listView_Measurments
            // 
            this.listView_Measurments.AllColumns.Add(this.olvColumn1);
            this.listView_Measurments.AllColumns.Add(this.olvColumn2);
            this.listView_Measurments.AllColumns.Add(this.olvColumn3);
            this.listView_Measurments.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listView_Measurments.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.olvColumn1,
            this.olvColumn2,
            this.olvColumn3});
            this.listView_Measurments.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView_Measurments.HasCollapsibleGroups = false;
            this.listView_Measurments.Location = new System.Drawing.Point(0, 0);
            this.listView_Measurments.Margin = new System.Windows.Forms.Padding(0);
            this.listView_Measurments.Name = "listView_Measurments";
            this.listView_Measurments.PersistentCheckBoxes = false;
            this.listView_Measurments.ShowGroups = false;
            this.listView_Measurments.ShowItemToolTips = true;
            this.listView_Measurments.Size = new System.Drawing.Size(293, 97);
            this.listView_Measurments.TabIndex = 64;
            this.listView_Measurments.UseCompatibleStateImageBehavior = false;
            this.listView_Measurments.View = System.Windows.Forms.View.Details;
            // 
            // olvColumn1
            // 
            this.olvColumn1.AspectName = "Name";
            this.olvColumn1.CellPadding = null;
            this.olvColumn1.Text = "Name";
            this.olvColumn1.Width = 129;
            // 
            // olvColumn2
            // 
            this.olvColumn2.AspectName = " DisplayValue";
            this.olvColumn2.CellPadding = null;
            this.olvColumn2.Text = "Value";
            this.olvColumn2.Width = 96;
            // 
            // olvColumn3
            // 
            this.olvColumn3.AspectName = "Unit";
            this.olvColumn3.CellPadding = null;
            this.olvColumn3.Text = "Units";
            this.olvColumn3.Width = 64;
            // 
            // OperationModeStatusDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.listView_Measurments);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "OperationModeStatusDisplay";
            this.Size = new System.Drawing.Size(293, 97);
            ((System.ComponentModel.ISupportInitialize)(this.listView_Measurments)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private BrightIdeasSoftware.ObjectListView listView_Measurments;
        private BrightIdeasSoftware.OLVColumn olvColumn1;
        private BrightIdeasSoftware.OLVColumn olvColumn2;
        private BrightIdeasSoftware.OLVColumn olvColumn3;
        private BrightIdeasSoftware.MappedImageRenderer mappedImageRenderer1;
    }
}
