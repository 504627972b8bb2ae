// Stand-in for NationalInstruments.UI's item collections (not served as a package): lists of plots, axes,
// cursors, legend items and custom divisions that tell their owner when items come and go.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace NationalInstruments.UI
{
    public abstract class ItemCollection<T> : Collection<T> where T : class
    {
        internal ItemCollection()
        {
        }

        internal Action<T> ItemAdded;
        internal Action<T> ItemRemoved;
        internal Action Changed;

        public void AddRange(T[] items)
        {
            foreach (T item in items)
            {
                Add(item);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Added(item);
            Notify();
        }

        protected override void SetItem(int index, T item)
        {
            T old = this[index];
            base.SetItem(index, item);
            Removed(old);
            Added(item);
            Notify();
        }

        protected override void RemoveItem(int index)
        {
            T old = this[index];
            base.RemoveItem(index);
            Removed(old);
            Notify();
        }

        protected override void ClearItems()
        {
            List<T> old = new List<T>(this);
            base.ClearItems();
            old.ForEach(Removed);
            Notify();
        }

        private void Added(T item)
        {
            if (ItemAdded != null)
            {
                ItemAdded(item);
            }
        }

        private void Removed(T item)
        {
            if (ItemRemoved != null)
            {
                ItemRemoved(item);
            }
        }

        private void Notify()
        {
            if (Changed != null)
            {
                Changed();
            }
        }
    }

    public sealed class ScatterPlotCollection : ItemCollection<ScatterPlot>
    {
        internal ScatterPlotCollection()
        {
        }
    }

    public sealed class WaveformPlotCollection : ItemCollection<WaveformPlot>
    {
        internal WaveformPlotCollection()
        {
        }
    }

    public sealed class XAxisCollection : ItemCollection<XAxis>
    {
        internal XAxisCollection()
        {
        }
    }

    public sealed class YAxisCollection : ItemCollection<YAxis>
    {
        internal YAxisCollection()
        {
        }
    }

    public sealed class XYCursorCollection : ItemCollection<XYCursor>
    {
        internal XYCursorCollection()
        {
        }
    }

    public sealed class LegendItemCollection : ItemCollection<LegendItem>
    {
        internal LegendItemCollection()
        {
        }
    }

    public sealed class AxisCustomDivisionCollection : ItemCollection<AxisCustomDivision>
    {
        internal AxisCustomDivisionCollection()
        {
        }
    }
}
