/*
 * Stores the options commands and two user options, an authority level and developer mode, as
 * bindable properties. Each setter raises a change notification named after its property only when
 * the value really changes; nothing here reads or enforces the options.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;

using BelbeZa.MotionBench.Foundation;

namespace BelbeZa.MotionBench.Common.Applications.Services
{
	[Export( typeof( IOptionsService ) )]
	[Export]
	internal class OptionsService : DataModel, IOptionsService
	{
		private ICommand openCommand;
		private ICommand setDefaultsCommand;

		/// <summary>
		/// Starts at 0, and developerMode starts false, until something sets them from outside.
		/// </summary>
		private int authority;
		private bool developerMode;

		#region IOptionsService Members

		public ICommand OpenCommand
		{
			get { return openCommand; }

			set
			{
				if ( openCommand != value )
				{
					openCommand = value;
					RaisePropertyChanged( "OpenCommand" );
				}
			}
		}

		public ICommand SetDefaultsCommand
		{
			get { return setDefaultsCommand; }

			set
			{
				if ( setDefaultsCommand != value )
				{
					setDefaultsCommand = value;
					RaisePropertyChanged( "SetDefaultsCommand" );
				}
			}
		}

		public int Authority
		{
			get { return authority; }

			set
			{
				if ( authority != value )
				{
					authority = value;
					RaisePropertyChanged( "Authority" );
				}
			}
		}
		
        public bool IsDeveloperMode
		{
			get { return developerMode; }

			set
			{
				if ( developerMode != value )
				{
					developerMode = value;
					RaisePropertyChanged( "IsDeveloperMode" );
				}
			}
		}

		#endregion
	}
}
