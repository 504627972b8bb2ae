/*
 * Wraps a WinForms SplitContainer as an ICommand that collapses or restores one of its two panels.
 * Execute either toggles the collapsed state or sets it from a Boolean parameter, and the private
 * property passes each change on to the container.
 */
using System;
using System.Windows.Input;
using System.Windows.Forms;

namespace BelbeZa.MotionBench.Standard.Domain
{
    class CollapseSplitterCommand : ICommand
    {
        /// <summary>
        /// Starts false and is changed only by the setter, so it holds what this command last set
        /// rather than the container's current state.
        /// </summary>
        Boolean isFullView;
        SplitContainer splitContainer;
        Int32 panelNo;

        Boolean IsFullView
        {
            get
            {
                return isFullView;
            }
            set
            {
                // Equal values are ignored, so setting true twice touches the container once.
                if (isFullView != value)
                {
                    if (panelNo == 1)
                    {
                        splitContainer.Panel1Collapsed = value;
                    }
                    else
                    {
                        splitContainer.Panel2Collapsed = value;
                    }
                    isFullView = value;
                }
            }
        }


        public CollapseSplitterCommand(SplitContainer splitContainer, Int32 panelNo)
        {
            if(splitContainer == null)
            {
                throw new ArgumentNullException("splitContainer");
            }
            this.splitContainer = splitContainer;

            // Only 1 (Panel1) and 2 (Panel2) pass; the setter treats any value other than 1 as
            // Panel2.
            if (panelNo < 1 || panelNo > 2)
            {
                throw new ArgumentException("invalid panel number");
            }
            this.panelNo = panelNo;
        }

        #region ICommand Members

        public event EventHandler CanExecuteChanged;

        public Boolean CanExecute(Object parameter)
        {
            return true;
        }

        /// <summary>
        /// A null parameter toggles the state; any other value is cast to Boolean, so a non-Boolean
        /// argument throws InvalidCastException.
        /// </summary>
        public void Execute(Object parameter)
        {
            if(parameter == null)
            {
                IsFullView = !IsFullView;
            }
            else 
            {
                IsFullView = (Boolean)parameter;
            }
        }

        #endregion
    }
}
