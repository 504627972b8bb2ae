/*
 * Keeps a flat list of parameter table entries in step with an ObjectListView that holds the
 * visible rows. Every add or delete goes to the list view first, and SyncParameterTableEntryList
 * then rebuilds the list from the view's Objects, so the view leads and the list only copies it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using BrightIdeasSoftware;
using System.Windows.Forms;
using System.Windows.Input;

namespace BelbeZa.MotionBench.Devices.Domain
{
    public class ParameterTableViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Mirror of the list view's rows: the setter replaces it, and SyncParameterTableEntryList
        /// refills it in place.
        /// </summary>
        private List<ParameterTableEntry> parameterTableEntryList = new List<ParameterTableEntry>();
        private ObjectListView objectListView;
        
        public ParameterTableViewModel(ObjectListView listview)
        {
            objectListView = listview;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand AddEntryCommand
        {
            // Each read creates a new command bound to this view model.
            get { return new AddToListCommand(this); }
        }

        public ICommand RemoveEntryCommand
        {
            get { return new RemoveFromListCommand(this); }
        }

        public List<ParameterTableEntry> ParameterTableEntryList
        {
            get { return parameterTableEntryList; }
            set { parameterTableEntryList = value; }
        }

        // Sync the internal list that's shown in the print layout
        public void SyncParameterTableEntryList()
        {
            ParameterTableEntryList.Clear();

            // Each object is cast to ParameterTableEntry, so an object of any other type in the
            // view throws here.
            foreach (var item in (IEnumerable)objectListView.Objects)
            {
                ParameterTableEntryList.Add((ParameterTableEntry)item);
            }
        }

        public void AddEntry(ParameterTableEntry entry)
        {
            this.objectListView.AddObject(entry);
            SyncParameterTableEntryList();
            // Invoke runs the scroll on the control's UI thread and waits for it to finish before
            // AddEntry returns.
            this.objectListView.Invoke(new MethodInvoker(() =>
            {
                objectListView.EnsureModelVisible(entry);
            }));
        }

        public void DeleteEntries(IList list)
        {
            if (list != null)
            {
                // Clone the first element if list is going to be empty
                ParameterTableEntry entryClone = null;
                // Equal counts mean the deletion would remove every row, for example deleting 3 of
                // 3 rows. A copy of the first row is taken before removal and added back
                // afterwards, so the table still holds one entry.
                if (list.Count == this.ParameterTableEntryList.Count)
                {
                    entryClone = (ParameterTableEntry)this.ParameterTableEntryList.First().Clone();
                }
                this.objectListView.RemoveObjects(list);
                if (entryClone != null)
                {
                    this.objectListView.AddObject(entryClone);
                }
                SyncParameterTableEntryList();
            }
        }
        
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
