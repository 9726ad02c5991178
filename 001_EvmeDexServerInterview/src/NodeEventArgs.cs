namespace EvmeDex.Server.Interview
{
	using System;
	using System.Windows.Controls;
	using System.Windows.Ink;
	using System.Windows.Media.Animation;

	/// <summary>
	/// Provides data for the NodeSelected event.
	/// </summary>
	public class NodeEventArgs : System.EventArgs
	{
		/// <summary>
		/// Set only by the constructor; a handler cannot change which node is reported.
		/// </summary>
		private int _nodeID;

		/// <summary>
		/// Initializes a new instance of the <see cref="NodeEventArgs"/> class.
		/// </summary>
		/// <param name="nodeID">The ID of the node.</param>
		public NodeEventArgs(int nodeID)
		{
			// Stored as given; OutlineControl raises this only for node IDs greater than zero.
			_nodeID = nodeID;
		}

		/// <summary>
		/// Gets the ID of the node that was selected.
		/// </summary>
		/// <value>The node ID.</value>
		public int NodeID
		{
			get
			{
				return _nodeID;
			}
		}
	}
}
