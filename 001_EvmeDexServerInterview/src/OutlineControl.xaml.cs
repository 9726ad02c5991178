namespace EvmeDex.Server.Interview
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Text;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Ink;
	using System.Windows.Media;
	using Liquid;
	using EvmeDex.Server.Engine;
	using EvmeDex.Server.Dialog.DotCodeParserUtil;
	using EvmeDex.Server.Dialog;

	/// <summary>
	/// Interaction logic for OutlineControl.xaml
	/// </summary>
	public partial class OutlineControl : UserControl
	{
		/// <summary>
		/// Set when we are updating the tree. Suppresses the NodeClick event handler.
		/// </summary>
		private bool _inUpdate;

		/// <summary>
		/// Raised when the user expands a node.
		/// </summary>
		public event EventHandler<EventArgs> NodeExpanded;

		/// <summary>
		/// Initializes a new instance of the <see cref="OutlineControl"/> class.
		/// </summary>
		public OutlineControl()
		{
			this.InitializeComponent();

			// The caption comes from the locale table under the key shown, not from the XAML.
			CaptionText.Text = Locale.GetStr("ui_io");

			Tree.EnableExpandFadeIn = true;
			_inUpdate = false;

			Tree.NodeExpanded += new TreeEventHandler(Tree_NodeExpanded);
		}

		/// <summary>
		/// Handles the NodeExpanded event of the Tree control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Liquid.TreeEventArgs"/> instance containing the event data.</param>
		private void Tree_NodeExpanded(object sender, TreeEventArgs e)
		{
			if (NodeExpanded != null)
				NodeExpanded(this, EventArgs.Empty);
		}

		/// <summary>
		/// Gets the node at the specified point.
		/// </summary>
		/// <param name="point">The point to test for the presence of a node.</param>
		/// <returns>The ID of the node, or -1 if there is none.</returns>
		public int GetNodeAtPoint(Point point)
		{
			Node node = this.Tree.GetNodeAtPoint(point);
			int nodeId;
			// A missing node, an ID that is not a number, or a negative ID all return -1, so
			// callers test for one sentinel.
			if (node == null || !int.TryParse(node.ID, out nodeId) || nodeId < 0)
				return -1;
			return nodeId;
		}

		/// <summary>
		/// Gets the width of the caption text.
		/// </summary>
		public double CaptionWidth
		{
			get
			{
				return CaptionText.ActualWidth;
			}
		}

		/// <summary>
		/// Raised when the user selects a node.
		/// </summary>
		public event EventHandler<NodeEventArgs> NodeSelected;

		/// <summary>
		/// Raises the NodeSelected event.
		/// </summary>
		/// <param name="id">The ID of the node that was selected.</param>
		private void OnNodeSelected(int id)
		{
			if (NodeSelected != null)
				NodeSelected(this, new NodeEventArgs(id));
		}

		/// <summary>
		/// Handles the NodeClick event of the OutlineTree control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Liquid.TreeEventArgs"/> instance containing the event data.</param>
		private void OutlineTree_NodeClick(object sender, TreeEventArgs e)
		{
			// Clicks raised while Update rebuilds or selects nodes are ignored so that
			// programmatic selection does not report a user selection.
			if (!_inUpdate)
			{
				Node node = sender as Node;
				int nodeId;
				// Only positive numeric IDs are reported; the placeholder node and an ID of zero
				// fall through to the tree's default click handling.
				if (int.TryParse(node.ID, out nodeId) && nodeId > 0)
				{
					OnNodeSelected(nodeId);
					// Cancelling leaves the selection to the NodeSelected handler, which is
					// expected to call Update with the new current ID.
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Updates the title (formatted) of a node.
		/// </summary>
		/// <param name="interviewNode">Interview node to update.</param>
		/// <param name="node">UI node to update.</param>
		private void UpdateNodeTitle(InterviewNode interviewNode, InterviewTreeNode node)
		{
			StringBuilder sb = new StringBuilder();
			InterviewNodeOutlineFontFlags outlineFontFlags = InterviewNodeOutlineFontFlags.None;
			// The caption is parsed for dot codes and rendered as unwrapped plain text; the font
			// flags come back through the out parameter.
			DotCodeParser.Parse(new StringParserSource(interviewNode.GetOutlineCaption(out outlineFontFlags)), new StringFormatter(sb, TextWrapping.NoWrap), false);
			node.Title = sb.ToString();
			node.OutlineFontFlags = outlineFontFlags;
		}

		/// <summary>
		/// Updates the answer status of a node.
		/// </summary>
		/// <param name="interviewNode">Interview node to update.</param>
		/// <param name="node">UI node to update.</param>
		private void UpdateNodeStatus(InterviewNode interviewNode, Node node)
		{
            // A spreadsheet repeat is drawn with the dialog icon set, not the repeat one.
            bool isRepeat = (interviewNode.Type == InterviewNodeType.Repeat && !(interviewNode as RepeatNode).IsSpreadsheet);
            char status;
			// The order sets priority: new beats errors, errors beat answered, answered beats
			// required-unanswered, which beats partial; e.g. an enabled node with error text shows
			// "r" even if answered.
			if (!isRepeat && interviewNode.New)
				status = 'n';
            else if (interviewNode.AnsStatus.IsHasErrorText && interviewNode.Enabled)
                status = 'r';
            else if (interviewNode.AnsStatus.Status == AnsweredStatus.Answered)
                status = 'a';
            else if (interviewNode.AnsStatus.IsUnansweredRequired && interviewNode.Enabled)
                status = 'r';
            else if (interviewNode.AnsStatus.Status == AnsweredStatus.Partial)
                status = 'p';
			else
				status = 'u';
			// IsEnabled is touched only when the enabled flag changed; the icon below always
			// follows the current Enabled value.
			if ((interviewNode.UpdateFlags & InterviewNodeUpdateFlags.Enabled) != 0)
				node.IsEnabled = interviewNode.Enabled;
			// The sprite key joins kind and status letter, e.g. a required dialog becomes
			// "hd-dlg-r".
			node.IconContent = new Image()
			{
				Source = SpriteCache.GetImage(string.Format("hd-{0}-{1}", isRepeat ? "rpt" : "dlg", status),
					interviewNode.Enabled ? ImageState.Enabled : ImageState.Disabled),
				Stretch = System.Windows.Media.Stretch.None,
			};
		}

		/// <summary>
		/// Updates all the nodes on the tree.
		/// </summary>
		/// <param name="nodes">GUI nodes.</param>
		/// <param name="interviewNodeList">Interview nodes.</param>
		private void UpdateTreeNode(ObservableCollection<Node> nodes, IEnumerable<InterviewNode> interviewNodeList)
		{
			InterviewTreeNode node;
			int i = 0;
			foreach (InterviewNode interviewNode in interviewNodeList)
			{
				if (interviewNode.ShowInOutline)
				{
					int n;
					// Searches forward from the current position for the node with this ID;
					// earlier positions are already matched.
					for (n = i; n < nodes.Count && nodes[n].ID != interviewNode.ID.ToString(); n++)
						;
					if (n < nodes.Count)
					{
						// Update the existing node.
						for (int m = i; m < n; m++)
						{
							// Nodes that sit before the match no longer appear at that place, so
							// they are removed; each removal shifts the match down to index i.
							nodes.RemoveAt(i);
						}
						node = nodes[i++] as InterviewTreeNode;
						if ((interviewNode.UpdateFlags & InterviewNodeUpdateFlags.OutlineCaption) != 0)
						{
							UpdateNodeTitle(interviewNode, node);
						}
						if ((interviewNode.UpdateFlags & (InterviewNodeUpdateFlags.AnsweredStatus | InterviewNodeUpdateFlags.AnsweredText | InterviewNodeUpdateFlags.Enabled)) != 0)
						{
							UpdateNodeStatus(interviewNode, node);
						}
					}
					else
					{
						// Create a new node.
						node = new InterviewTreeNode()
						{
							Style = (Application.Current.Resources["InterviewOutlineStyle"]) as Style,
						};
						node.ID = interviewNode.ID.ToString();
						node.HasChildren = interviewNode.HasVisibleChildren;
						UpdateNodeTitle(interviewNode, node);
						UpdateNodeStatus(interviewNode, node);
						nodes.Insert(i++, node);
					}
					// Children are rebuilt only when this node's children or any descendant's
					// outline data changed, keeping unchanged branches untouched.
					if ((interviewNode.UpdateFlags & InterviewNodeUpdateFlags.OutlineChildren) != 0 ||
						(interviewNode.DescendantUpdateflags & InterviewNodeUpdateFlags.AnyOutlineFlags) != 0)
					{
						// Update children.
						UpdateTreeNode(node.Nodes, interviewNode.OutlineChildren);
					}
				}
			}
			// When no children are visible and one node remains, a blank node is put first and
			// kept, so the cleanup loop removes only the stale node after it.
			if (i == 0 && nodes.Count == 1)
				nodes.Insert(i++, new Node());
			// Whatever follows the last matched node has no matching interview node and is
			// removed.
			while (i < nodes.Count)
				nodes.RemoveAt(i);
		}

		/// <summary>
		/// Updates the tree to match the interview.
		/// </summary>
		/// <param name="rootInterviewNode">Root of the interview tree.</param>
		/// <param name="currID">ID of current (if not, -1).</param>
		public void Update(RootNode rootInterviewNode, int currID)
		{
			// A nested call during an update is skipped entirely, not queued.
			if (!_inUpdate)
			{
				_inUpdate = true;
				if (rootInterviewNode != null)
				{
					if (rootInterviewNode.HasVisibleChildren)
						UpdateTreeNode(Tree.Nodes, rootInterviewNode.OutlineChildren);
					else
						Tree.Nodes.Clear();
				}
				// An ID below zero means no current node, so nothing is expanded or selected.
				if (currID >= 0)
				{
					Node node = Tree.Get(currID.ToString());
					if (node != null)
					{
						// Every ancestor is expanded first, so the selected node is visible before
						// the tree scrolls to it.
						for (Node pNode = node.ParentNode; pNode != null; pNode = pNode.ParentNode)
						{
							if (!pNode.IsExpanded)
								pNode.Expand();
						}
						if (!node.IsExpanded)
							node.Expand();
						Tree.Selected = node;
						Tree.ScrollIntoPosition();
					}
				}
				// Cleared only at the end, so clicks raised by the expand and select calls above
				// are ignored.
				_inUpdate = false;
			}
		}
	}
}
