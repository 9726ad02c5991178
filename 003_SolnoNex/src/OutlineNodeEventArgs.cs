namespace SolnoNex
{
  using System;

  /// <summary>
  /// Event argument object that indicates an outline node.
  /// </summary>
  public class OutlineNodeEventArgs : EventArgs
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="outlineNode">The outline node of interest.</param>
    public OutlineNodeEventArgs(OutlineNode outlineNode)
    {
      // The node passed here may be the separator node rather than the selected node.
      this.OutlineNode = outlineNode;
    }

    /// <summary>
    /// Gets the outline node of interest.
    /// </summary>
    public OutlineNode OutlineNode { get; private set; }
  }
}
