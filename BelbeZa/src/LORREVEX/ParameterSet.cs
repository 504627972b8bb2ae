namespace LORREVEX
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Xml;
    using LORREVEX.DB;
    using LORREVEX.RT;

    public class ParameterSet
    {
        #region Constructor
        public ParameterSet()
        {
        }
        #endregion

        #region Members
        private static int setIndexNextUnique = 0;

        private int setIndex = setIndexNextUnique++;

        /// <summary>
        /// Parameter set label
        /// </summary>
        public string label;

        public string notes;

        /// <summary>
        /// Default set file name
        /// </summary>
        public string filename;

        private LORREVEX_DBDevice dbDevice;

        private System.ComponentModel.BackgroundWorker m_BackgroundWorker;
        private System.ComponentModel.BackgroundWorker m_BackgroundWorker_Write;

        #endregion

        #region Properties

        /// <summary>
        /// Returns the parameter set name
        /// </summary>
        public event EventHandler LabelChanged;
        public string Label
        {
            get { return this.label; }
            set 
            {
                this.label = value;
                if (this.LabelChanged != null)
                    this.LabelChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns the parameter set notes
        /// </summary>
        public event EventHandler NotesChanged;
        public string Notes
        {
            get { return this.notes; }
            set 
            {
                this.notes = value;
                if (this.NotesChanged != null)
                    this.NotesChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns the default file name of a parameter set
        /// </summary>
        public event EventHandler FilenameChanged;
        public string Filename
        {
            get { return this.filename; }
            set
            {
                this.filename = value;
                if (this.FilenameChanged != null)
                    this.FilenameChanged(this, EventArgs.Empty);
            }
        }

        public int SetIndex
        {
            get { return this.setIndex; }
        }

        public event EventHandler DbDeviceChanged;
        public LORREVEX_DBDevice DbDevice
        {
            get { return this.dbDevice; }
            set 
            {
                this.dbDevice = value;
                if (this.DbDeviceChanged != null)
                    this.DbDeviceChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Returns the parameter set list
        /// </summary>
        private Dictionary<string, ParameterSetEntry> parameters = new Dictionary<string, ParameterSetEntry>();
        public Dictionary<string, ParameterSetEntry> Parameters
        {
            get { return this.parameters; }
        }

        #endregion

        #region Event handling and firing

        public event EventHandler ParameterListChanged;
        private void FireParameterListChanged()
        {
            if (this.ParameterListChanged != null)
                this.ParameterListChanged(this, EventArgs.Empty);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Construct the parameter set content from the A2L information about a drive type
        /// </summary>
        /// <param name="dbDevice">Drive type information (LORREVEX)</param>
        public void Instantiate_From_LORREVEX_Device(LORREVEX.DB.LORREVEX_DBDevice dbDevice)
        {
            this.Parameters.Clear();
            foreach (LORREVEX_DBCharacteristic mdbc in dbDevice.dbCharacteristics)
            {
                if (mdbc.IsCharacteristic)
                {
                    ParameterSetEntry x = new ParameterSetEntry();
                    x.name = mdbc.name;
                    x.oValue = null;
                    x.units = mdbc.Unit;
                    x.boNotLoaded = true;
                    this.Parameters.Add(x.name, x);
                }
            }

            this.FireParameterListChanged();
        }

        /// <summary>
        /// Construct the parameter set content from all readable parameters in the given collection, 
        /// </summary>
        /// <param name="newChars">Collection of characteristics to be added to this parameter set.</param>
        public void Instantiate(List<LORREVEX_RTCharacteristic> newChars)
        {
            this.Parameters.Clear();
            foreach (LORREVEX_RTCharacteristic rtChar in newChars)
            {
                try
                {
                    LORREVEX_DBCharacteristic dbChar = rtChar.dbCharacteristic;
                    if (dbChar.IsCharacteristic)
                    {
                        ParameterSetEntry p = new ParameterSetEntry();
                        p.name = dbChar.name;
                        p.units = dbChar.Unit;

                        try
                        {
                            rtChar.ReadAll();
                            LORREVEX_ValueArray value = rtChar.GetCachedValueArray(new int[4]);
                            p.oValue = value;
                            p.boError = false;
                        }
                        catch
                        {
                            p.boError = true;
                        }

                        p.boNotLoaded = false;
                        this.Parameters.Add(p.name, p);
                    }
                }
                catch
                {

                }
            }

            this.FireParameterListChanged();
        }

        /// <summary>
        /// Read all values of this parameter set from an LORREVEX drive.
        /// The read is done asynchronously in a background thread.
        /// </summary>
        /// <param name="dbDevice">LORREVEX-1 drive</param>
        public void ReadValues_From_LORREVEX_Device(LORREVEX.RT.LORREVEX_RTDevice dbDevice)
        {
            this.m_BackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.m_BackgroundWorker.WorkerReportsProgress = true;
            this.m_BackgroundWorker.DoWork += new DoWorkEventHandler(Background_ReadValues_From_LORREVEX_RTDevice);
            this.m_BackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
            this.m_BackgroundWorker.RunWorkerAsync(dbDevice);

        }

        /// <summary>
        /// This event is fired by the BackgroundWorker to indicate that the progress of the parameter loading
        /// has progressed.
        /// </summary>
        public event System.ComponentModel.ProgressChangedEventHandler ProgressChanged;
        private void bw_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            if (this.ProgressChanged != null)
                this.ProgressChanged(sender, e);
        }


        /// <summary>
        /// Worker function to read all parameter values from an LORREVEX drive, executed in a background thread (BackgroundWorker).
        /// </summary>
        /// <param name="sender">Sender object (BackgroundWorker).</param>
        /// <param name="e">Event argument. Needs to be a valid LORREVEX drive .</param>
        private void Background_ReadValues_From_LORREVEX_RTDevice(object sender, DoWorkEventArgs e)
        {
            // must be an LORREVEX drive
            LORREVEX.RT.LORREVEX_RTDevice rtDevice = e.Argument as LORREVEX.RT.LORREVEX_RTDevice;
            if (rtDevice == null)
                return;

            int i = 0;
            int s = this.Parameters.Count();
            // iterate over parameters
            foreach (ParameterSetEntry v in this.Parameters.Values)
            {
                LORREVEX.RT.LORREVEX_RTCharacteristic rtc = rtDevice.rtCharacteristics[v.name];
                if (rtc != null)
                {
                    v.boNotLoaded = false;
                    try
                    {
                        // read value from drive
                        rtc.ReadAll();
                        // read cached value
                        LORREVEX.RT.LORREVEX_ValueArray value = rtc.GetCachedValueArray(new int[4]);
                        // set value into array
                        v.oValue = value;
                        v.boError = false;
                    }
                    catch
                    {
                        v.boError = true;
                    }
                }

                this.m_BackgroundWorker.ReportProgress(i++*100/s);
            }
            this.m_BackgroundWorker.ReportProgress(100);
        }

        /// <summary>
        /// Write all values of this parameter set to a drive LORREVEX-1 device.
        /// </summary>
        /// <param name="dbDevice">LORREVEX-1 drive</param>
        public void WriteValues_To_LORREVEX_Device(LORREVEX.RT.LORREVEX_RTDevice dbDevice)
        {
            // fire off thread execute writing
            this.m_BackgroundWorker_Write = new System.ComponentModel.BackgroundWorker();
            this.m_BackgroundWorker_Write.WorkerReportsProgress = true;
            this.m_BackgroundWorker_Write.DoWork += new DoWorkEventHandler(Background_WriteValues_To_LORREVEX_RTDevice);
            this.m_BackgroundWorker_Write.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
            this.m_BackgroundWorker_Write.RunWorkerAsync(dbDevice);
        }

        /// <summary>
        /// Worker function to write all parameter values to an LORREVEX drive, executed in a background thread (BackgroundWorker).
        /// </summary>
        /// <param name="sender">Sender object (BackgroundWorker).</param>
        /// <param name="e">Event argument. Needs to be a valid LORREVEX drive .</param>
        public void Background_WriteValues_To_LORREVEX_RTDevice(object sender, DoWorkEventArgs e)
        {
            System.ComponentModel.BackgroundWorker wrk = sender as System.ComponentModel.BackgroundWorker;
            // must be an LORREVEX device
            LORREVEX.RT.LORREVEX_RTDevice rtDevice = e.Argument as LORREVEX.RT.LORREVEX_RTDevice;
            if (rtDevice == null)
                return;

            int i = 0;
            int s = this.Parameters.Count();

            // iterate over parameters
            foreach (ParameterSetEntry v in this.Parameters.Values)
            {
                LORREVEX.RT.LORREVEX_RTCharacteristic rtc = rtDevice.rtCharacteristics[v.name];
                if (rtc != null)
                {
                    try
                    {
                        // set every element of the value into the cache
                        for (int j = 0; j < v.oValue.Size; j++)
                        {
                            System.Int32[] ind = {j, 0, 0, 0 , 0};
                            rtc.SetCachedValue(v.oValue.GetValue(j), ind);
                        }
                        // write value to drive
                        rtc.WriteAll();
                    }
                    catch
                    {
                        v.boError = true;
                    }
                }

                if (wrk != null) wrk.ReportProgress(i++ * 100 / s);
            }
            if (wrk != null) wrk.ReportProgress(100);
        }

        /// <summary>
        /// Save all parameters of the set as sub-nodes to the given XML node
        /// </summary>
        /// <param name="currNode">Target XML node</param>
        /// <returns>Number of parameters that could not be exported</returns>
        public int SaveToXml(XmlNode currNode)
        {
            int err = 0;

            XmlNode currElem = currNode.OwnerDocument.CreateElement("label");
            currElem.AppendChild(currElem.OwnerDocument.CreateTextNode(this.Label));
            currNode.AppendChild(currElem);

            currElem = currNode.OwnerDocument.CreateElement("params");
            currNode.AppendChild(currElem);

            foreach (ParameterSetEntry p in this.Parameters.Values)
            {
                try
                {
                    XmlNode paramElem = currNode.OwnerDocument.CreateElement("param");
                    p.SaveToXml(paramElem);
                    currElem.AppendChild(paramElem);
                }
                catch
                {
                    err++;
                }
            }

            return err;
        }

        /// <summary>
        /// Restore all parameters of the set from sub-nodes of the given XML node
        /// </summary>
        /// <param name="currNode">Source XML node</param>
        public void LoadFromXml(XmlNode currNode)
        {
            XmlNode labelElem = currNode.SelectSingleNode("label");
            if (labelElem != null)
            {
                this.Label = labelElem.InnerText;
            }

            this.Parameters.Clear();
            XmlNodeList paramList = currNode.SelectNodes("params/param");
            foreach (XmlNode param in paramList)
            {
                ParameterSetEntry newEntry = new ParameterSetEntry();
                if (newEntry.LoadFromXml(param, this.DbDevice))
                {
                    this.Parameters.Add(newEntry.name, newEntry);
                }
            }
            this.FireParameterListChanged();
        }

        #endregion
    }
}
