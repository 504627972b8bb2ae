/*
 * Supplies an ObjectListView virtual list with a drive's profile parameters and keeps the values
 * of the visible rows read from the drive. The list view asks for rows through the filtered list.
 * PrepareCache reads the visible range on a thread-pool worker and raises ParameterAvailable with
 * the values it read. A one-second timer clears the remembered range and raises OnDataRefreshed,
 * so the next PrepareCache, even for the same rows, reads them again as a refresh. Reads run under
 * lockObject and stop once Abort has cancelled the token.
 */
namespace BelbeZa.MotionBench.Standard.Domain
{
    using BelbeZa.MotionBench.Devices.Domain;
    using BelbeZa.MotionBench.Foundation;
    using BelbeZa.MotionBench.Infrastructure;
    using BrightIdeasSoftware;
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Timers;
    using System.Windows.Forms;

    public class ParameterTableDataSource : AbstractVirtualListDataSource, IEnumerable
    {
        private const int RefreshTime = 0x3e8;
        /// <summary>
        /// Held by each range read for its whole duration; RefreshVisible resets the remembered
        /// range only when it can take this lock without waiting.
        /// </summary>
        private readonly object lockObject = new object();
        /// <summary>
        /// Cancelled only by Abort; workers and batch reads check it before touching the drive, and
        /// a worker does not restart the timer once it is set.
        /// </summary>
        private readonly CancellationTokenSource cancellationToken = new CancellationTokenSource();
        private Drive drive;
        /// <summary>
        /// Every parameter with an identifier above zero, in identifier order; ApplyFilters always
        /// rebuilds the shown list from this one.
        /// </summary>
        private List<ParameterTableInfo> parameterTableInfoList;
        /// <summary>
        /// What the list view shows: row indexes in PrepareCache, GetNthObject and GetObjectIndex
        /// all refer to this list.
        /// </summary>
        private List<ParameterTableInfo> filteredParameterTableInfoList;
        private System.Timers.Timer refreshTimer = new System.Timers.Timer();
        /// <summary>
        /// Last range read; -1 in both marks the next read as a refresh.
        /// </summary>
        private int lastTo = -1;
        private int lastFrom = -1;
        /// <summary>
        /// Pending ranges stored as (to, from); a worker takes the newest and clears the rest, so
        /// fast scrolling reads only the latest range.
        /// </summary>
        private ConcurrentStack<Tuple<int, int>> rangeItems = new ConcurrentStack<Tuple<int, int>>();

        public ParameterTableDataSource(VirtualObjectListView listView, Drive drive) : base(listView)
        {
            this.drive = drive;
            this.parameterTableInfoList = this.drive.ProfileParameters.Where<DeviceParameter>(y => y.Identifier > 0).OrderBy<DeviceParameter, ProfileId>(z => z.Identifier).Select<DeviceParameter, ParameterTableInfo>(dev => new ParameterTableInfo(dev)).ToList<ParameterTableInfo>();
            this.filteredParameterTableInfoList = new List<ParameterTableInfo>(this.parameterTableInfoList);
            this.refreshTimer.Elapsed += new ElapsedEventHandler(this.OnRefreshTimerTick);
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so OnDataRefreshed
            // handlers do not run on the UI thread.
            this.refreshTimer.Interval = 1000.0;
        }

        public event EventHandler OnDataRefreshed;

        public event ParameterAvailableEvent ParameterAvailable;

        public bool ApplyProfileScaling { get; set; }

        /// <summary>
        /// Enumerates the full, unfiltered list, not the rows currently shown.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.parameterTableInfoList.GetEnumerator();
        }

        public void RefreshVisible()
        {
            // Skipped while a read holds the lock, so the range is not reset in the middle of a
            // read; the next tick tries again.
            if (Monitor.TryEnter(this.lockObject))
            {
                try
                {
                    this.lastTo = -1;
                    this.lastFrom = -1;
                }
                finally
                {
                    Monitor.Exit(this.lockObject);
                }
            }
        }

        public override int GetObjectIndex(object model)
        {
            return this.filteredParameterTableInfoList.IndexOf((ParameterTableInfo)model);
        }

        public override void PrepareCache(int from, int to)
        {
            Slf.ILogger logger = Slf.LoggerService.GetLogger();
            // No read happens while the left button is down or when the list asks for the range
            // already read; the timer is stopped and restarted only in the unchanged-range case,
            // so dragging pauses refreshes.
            if ((Control.MouseButtons == MouseButtons.Left) || ((this.lastFrom == from) && (this.lastTo == to)))
            {
                this.refreshTimer.Enabled = false;
                if ((this.lastFrom == from) && (this.lastTo == to))
                {
                    this.refreshTimer.Enabled = true;
                }
            }
            else
            {
                // Pushed as (to, from); for rows 10 to 19 the worker gets Item1 = 19 and Item2 =
                // 10, and reads 19 - 10 + 1 = 10 rows.
                this.rangeItems.Push(new Tuple<int, int>(to, from));
                ThreadPool.QueueUserWorkItem(o => {
                    Tuple<int, int> tuple;
                    this.rangeItems.TryPop(out tuple);
                    if (tuple != null)
                    {
                        int item = tuple.Item1;
                        int num2 = tuple.Item2;
                        // Drops ranges pushed before this one was taken; their own queued workers
                        // then find the stack empty and do nothing.
                        this.rangeItems.Clear();
                        // Any exception from the lock or the reads ends this work item without
                        // reaching the caller or the list.
                        try
                        {
                            Monitor.Enter(this.lockObject);
                            try
                            {
                                if (!this.cancellationToken.IsCancellationRequested)
                                {
                                    int num3 = (item - num2) + 1;
                                    // Both values are -1 only after construction or
                                    // RefreshVisible, so in those cases the read is treated as a
                                    // refresh.
                                    bool isRefresh = (this.lastTo == -1) && (this.lastFrom == -1);
                                    this.lastTo = item;
                                    this.lastFrom = num2;
                                    // Stopped so no tick resets the range while the drive is being
                                    // read.
                                    this.refreshTimer.Enabled = false;
                                    using (IParameterReader reader = this.drive.CreateReader(this.ApplyProfileScaling))
                                    {
                                        // Scalar parameters are read first and double[] parameters
                                        // after them, both through the same reader over the same
                                        // range.
                                        IEnumerable<ParameterTableInfo> parameters = from x in this.filteredParameterTableInfoList.Skip<ParameterTableInfo>(num2).Take<ParameterTableInfo>(num3)
                                            where x.DeviceParameter.ParameterType != typeof(double[])
                                            select x;
                                        // Without a ParameterAvailable subscriber nothing is read
                                        // from the drive.
                                        if (this.ParameterAvailable != null)
                                        {
                                            this.UpdateParameters(reader, parameters, isRefresh);
                                        }
                                        parameters = from x in this.filteredParameterTableInfoList.Skip<ParameterTableInfo>(num2).Take<ParameterTableInfo>(num3)
                                            where x.DeviceParameter.ParameterType == typeof(double[])
                                            select x;
                                        if (this.ParameterAvailable != null)
                                        {
                                            this.UpdateParameters(reader, parameters, isRefresh);
                                        }
                                    }
                                    if (!this.cancellationToken.IsCancellationRequested)
                                    {
                                        this.refreshTimer.Enabled = true;
                                    }
                                }
                            }
                            finally
                            {
                                Monitor.Exit(this.lockObject);
                            }
                        }
                        catch
                        {
                        }
                    }
                });
            }
        }

        public override object GetNthObject(int n)
        {
            // An index past the end of the filtered list returns null instead of throwing.
            if (n < this.filteredParameterTableInfoList.Count)
            {
                return this.filteredParameterTableInfoList[n];
            }
            return null;
        }

        public override int GetObjectCount()
        {
            return this.filteredParameterTableInfoList.Count<ParameterTableInfo>();
        }

        public override void Sort(OLVColumn column, SortOrder order)
        {
            // Sorts the shown list in place; the master list keeps identifier order, so a later
            // ApplyFilters returns rows in that order.
            this.filteredParameterTableInfoList.Sort(new ParameterTableSorter(column, order));
        }

        public override int SearchText(string value, int first, int last, OLVColumn column)
        {
            return DefaultSearchText(value, first, last, column, this);
        }

        public override void ApplyFilters(IModelFilter modelFilter, IListFilter listFilter)
        {
            if (modelFilter == null)
            {
                this.filteredParameterTableInfoList = new List<ParameterTableInfo>(this.parameterTableInfoList);
            }
            else
            {
                this.filteredParameterTableInfoList = new List<ParameterTableInfo>();
                foreach (ParameterTableInfo info in this.parameterTableInfoList)
                {
                    if (modelFilter.Filter(info))
                    {
                        this.filteredParameterTableInfoList.Add(info);
                    }
                }
            }
        }

        public void SaveParameter(ParameterTableInfo parameter)
        {
            // Writes synchronously on the calling thread with its own writer and does not take
            // lockObject.
            using (IParameterWriter writer = this.drive.CreateWriter(this.ApplyProfileScaling))
            {
                writer.Write(parameter.DeviceParameter);
            }
        }

        public void UpdateParameter(ParameterTableInfo parameter)
        {
            // Reads synchronously on the calling thread with its own reader and does not take
            // lockObject.
            using (IParameterReader reader = this.drive.CreateReader(this.ApplyProfileScaling))
            {
                reader.Read(parameter.DeviceParameter);
            }
        }

        public void Abort()
        {
            // The timer is stopped before cancelling, so no new tick resets the range; a worker
            // already running finishes its current batch and then leaves the timer off.
            this.refreshTimer.Stop();
            this.refreshTimer.Dispose();
            this.cancellationToken.Cancel();
        }

        private void OnRefreshTimerTick(object source, ElapsedEventArgs e)
        {
            // Clears the remembered range first, so a PrepareCache triggered by listeners reads
            // the same rows again as a refresh.
            this.RefreshVisible();
            if (this.OnDataRefreshed != null)
            {
                this.OnDataRefreshed(this, new EventArgs());
            }
        }

        /// <summary>
        /// Reads the parameters in the batches Section returns for 8, one reader.Read call per
        /// batch; batches whose read returns false are left out of the event. An ordinary read
        /// marks each batch initialised and raises ParameterAvailable once per batch, while a
        /// refresh collects every batch it read and raises the event once at the end.
        /// </summary>
        private void UpdateParameters(IParameterReader reader, IEnumerable<ParameterTableInfo> parameters, bool isRefresh)
        {
            List<ParameterTableInfo> list = null;
            foreach (IEnumerable<ParameterTableInfo> enumerable in parameters.Section<ParameterTableInfo>(8))
            {
                // Checked per batch, so Abort stops a long range after the current batch.
                if (!this.cancellationToken.IsCancellationRequested)
                {
                    if (reader.Read(enumerable.Select<ParameterTableInfo, DeviceParameter>(x => x.DeviceParameter)))
                    {
                        List<ParameterTableInfo> list2 = enumerable.ToList<ParameterTableInfo>();
                        if (!isRefresh)
                        {
                            list2.ForEach(x => x.IsInitialised = true);
                            if (this.ParameterAvailable != null)
                            {
                                this.ParameterAvailable(this, new ParameterAvailableEventArgs(list2, isRefresh));
                            }
                        }
                        else
                        {
                            if (list == null)
                            {
                                list = new List<ParameterTableInfo>();
                            }
                            list.AddRange(list2);
                        }
                    }
                }
            }
            if (isRefresh && (list != null))
            {
                this.ParameterAvailable(this, new ParameterAvailableEventArgs(list, isRefresh));
            }
        }

        /// <summary>
        /// Groups entries with a SubIndex above zero under the entry with the same Index; a null or
        /// zero SubIndex counts as top level. Children go to the first entry seen for their Index,
        /// or to a new placeholder that is not added to the result. Example: (5,0), (5,1), (5,2)
        /// returns one row, (5,0), holding two children.
        /// </summary>
        private List<ParameterTableInfo> MakeTreeFromFlatList(IEnumerable<ParameterTableInfo> flatList)
        {
            Dictionary<int, ParameterTableInfo> dictionary = new Dictionary<int, ParameterTableInfo>();
            List<ParameterTableInfo> list = new List<ParameterTableInfo>();
            foreach (ParameterTableInfo info in flatList)
            {
                int? subIndex = info.DeviceParameter.Identifier.SubIndex;
                if ((subIndex.GetValueOrDefault() > 0) && subIndex.HasValue)
                {
                    ParameterTableInfo item;
                    if (dictionary.ContainsKey(info.DeviceParameter.Identifier.Index))
                    {
                        item = dictionary[info.DeviceParameter.Identifier.Index];
                    }
                    else
                    {
                        item = new ParameterTableInfo(string.Empty, info.DeviceParameter.Identifier.Index.ToString());
                        dictionary.Add(info.DeviceParameter.Identifier.Index, item);
                    }
                    item.Children.Add(info);
                }
                else
                {
                    list.Add(info);
                    if (!dictionary.ContainsKey(info.DeviceParameter.Identifier.Index))
                    {
                        dictionary.Add(info.DeviceParameter.Identifier.Index, info);
                    }
                }
            }
            return list;
        }
    }
}
