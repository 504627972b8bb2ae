/*
 * Keeps the navigation tree, which has one root page node per device, the selected node, and a
 * guided-configuration text remembered per device. Roots enter and leave through AddPageNode and
 * RemovePageNode, and these also move the selection so it points at a node still in the tree.
 * Callers see the roots only through a read-only observable view. User states are gathered from
 * every imported page provider.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

using BelbeZa.MotionBench.Devices.Domain;
using BelbeZa.MotionBench.Foundation;
using BelbeZa.MotionBench.Standard.Applications.Services;
using BelbeZa.MotionBench.Standard.Models;

using BelbeZa.MotionBench.Properties;


namespace BelbeZa.MotionBench.Common.Applications.Services
{
	[Export( typeof( INavigationService ) )]
	[Export]
	internal class NavigationService : DataModel, INavigationService
	{
		/// <summary>
		/// This is the only changeable store of roots. readOnlyPageNodes wraps this same
		/// collection, so changes show through it and raise its collection events.
		/// </summary>
		private readonly ObservableCollection<PageNode> pageNodes;
		private readonly ReadOnlyObservableCollection<PageNode> readOnlyPageNodes;

		private readonly IEnumerable<IPageProvider> pageProviders;

		private ICommand refreshCommand;
		private PageNode selectedNode;
        /// <summary>
        /// Maps each device to the guided-configuration text last set while one of its nodes was
        /// selected.
        /// </summary>
        private Dictionary<Device, string> guidedConfigContextMap;

		[ImportingConstructor]
		public NavigationService( [ImportMany] IEnumerable<IPageProvider> pageProviders )
		{
			pageNodes = new ObservableCollection<PageNode>();
			readOnlyPageNodes = new ReadOnlyObservableCollection<PageNode>( pageNodes );

			this.pageProviders = pageProviders;
            this.guidedConfigContextMap = new Dictionary<Device, string>();
		}

		public ICommand RefreshCommand
		{
			get { return refreshCommand; }

			set
			{
				if ( refreshCommand != value )
				{
					refreshCommand = value;
					RaisePropertyChanged( "RefreshCommand" );
				}
			}
		}

		public ReadOnlyObservableCollection<PageNode> PageNodes
		{
			get { return readOnlyPageNodes; }
		}

		public PageNode SelectedNode
		{
			get { return selectedNode; }

			set
			{
				if ( selectedNode != value )
				{
					selectedNode = value;
					RaisePropertyChanged( "SelectedNode" );
				}
			}
		}

		public Type ActivePage { get; set; }

		public string GuidedConfigurationContext
		{
			get
			{
                string result = string.Empty;
                if (selectedNode != null)
                {
                    // If no device matches, FirstOrDefault over key/value pairs returns a default
                    // pair whose Value is null, which is why the null check follows.
                    result = guidedConfigContextMap.Where(m => m.Key == selectedNode.Device).FirstOrDefault().Value;
                    if (result == null)
                        result = string.Empty;
                }
                return result;
			}
			set
			{
                // Removing the key first lets Add replace an existing entry instead of throwing on
                // a duplicate key.
                if (guidedConfigContextMap.ContainsKey(selectedNode.Device))
                    guidedConfigContextMap.Remove(selectedNode.Device);

                guidedConfigContextMap.Add(selectedNode.Device, value);
			}
		}
		
		public void AddPageNode( PageNode pageNode )
		{
            // Finds the root already shown for the same device. Roots added here replace any
            // earlier root for their device, which keeps at most one per device.
            PageNode oldNode = pageNodes.SingleOrDefault(x => x.Device == pageNode.Device);
			PageNode activeNode = null;

			if ( oldNode != null )
			{
				// The selection is remembered and then cleared before the old root is removed, so
				// no listener keeps holding a node that has left the tree.
				activeNode = SelectedNode;
				SelectedNode = null;
				pageNodes.Remove( oldNode );
			}

			pageNodes.Add( pageNode );

			if ( activeNode != null )
			{
				// Restores the selection by text within the new root's tree. For example, if a
				// node titled "Motor" was selected and the rebuilt tree also has a "Motor" node,
				// that node becomes selected.
				var sameActiveNode = FindNodeByText( pageNode, activeNode.Text );

				if ( sameActiveNode != null )
				{
					SelectedNode = sameActiveNode;
				}
			}

			// This also covers the very first root: when nothing is selected, the new root becomes
			// the selection.
			if ( SelectedNode == null )
			{
				SelectedNode = pageNode;
			}
		}

		public void RemovePageNode( PageNode pageNode )
		{
			pageNodes.Remove( pageNode );

			if ( pageNodes.Count == 0 )
			{
				SelectedNode = null;
			}

			// When the removed device owned the selection, it moves to the first remaining root,
			// or to null if none is left.
			if ( SelectedNode != null && SelectedNode.Device == pageNode.Device )
			{
				SelectedNode = pageNodes.FirstOrDefault();
			}
		}

		public bool SelectNodeByName( string nodeName )
		{
			bool success = false;

			if ( pageNodes.Count > 0 )
			{
				// Only the first root's tree is searched, so nodes under other roots cannot be
				// selected by name.
				var node = FindNodeByText( pageNodes[0], nodeName );

				if ( node != null )
				{
					SelectedNode = node;
					success = true;
				}
			}

			return success;
		}

		public IEnumerable<object> GetUserStates( Device device )
		{
			var states = new List<object>();
			// The default state always comes first, followed by each provider's states in import
			// order.
			states.Insert( 0, Resources.DefaultState );

			foreach ( IPageProvider pageProvider in pageProviders )
			{
				states.AddRange( pageProvider.GetUserStates( device ) );
			}

			return states;
		}

		/// <summary>
		/// Searches depth-first in pre-order, the node itself before each child subtree in turn.
		/// The comparison is an ordinal, case-sensitive string match, and the first hit wins, so
		/// duplicate texts resolve to the one found earliest.
		/// </summary>
		private PageNode FindNodeByText( PageNode pageNode, string text )
		{
			if ( pageNode.Text.Equals( text ) )
			{
				return pageNode;
			}

			foreach ( var pn in pageNode.Nodes )
			{
				var matchingNode = FindNodeByText( pn, text );

				if ( matchingNode != null )
				{
					return matchingNode;
				}
			}

			return null;
		}
	}
}
