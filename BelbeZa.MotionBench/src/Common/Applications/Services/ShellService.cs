/*
 * Forwards status items, command items and the workspace New, Save and Open requests to the shell
 * window, so other parts can reach it without holding a reference to it.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;

using BelbeZa.MotionBench.Common.Presentation.Views;

namespace BelbeZa.MotionBench.Common.Applications.Services
{
    [Export( typeof( IShellService ) )]
    [Export]
    internal class ShellService : IShellService
    {
        /// <summary>
        /// Lazy, so the shell window is resolved on the first forwarded call rather than when this
        /// service is constructed.
        /// </summary>
        private readonly Lazy<ShellWindow> shellView;

        [ImportingConstructor]
        public ShellService( Lazy<ShellWindow> shellView )
        {
            this.shellView = shellView;
        }

        public void AddStatusItem( object item )
        {
            shellView.Value.AddStatusItem( item );
        }

        public void RemoveItem( object item )
        {
            shellView.Value.RemoveItem( item );
        }

        public void AddCommandItem( object item )
        {
            shellView.Value.AddCommandItem( item );
        }

        public void New()
        {
            shellView.Value.New();
        }

        public void Save( Stream stream )
        {
            shellView.Value.Save( stream );
        }

        /// <summary>
        /// Passes on the shell window's own result unchanged.
        /// </summary>
        public bool Open( Stream stream )
        {
            return shellView.Value.Open( stream );
        }
    }
}
