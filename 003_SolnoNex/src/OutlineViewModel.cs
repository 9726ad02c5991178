namespace SolnoNex
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;
  using System.Windows;
  using System.Windows.Threading;
  using System.Collections.ObjectModel;
  using System.Windows.Media;

  /// <summary>
  /// This is a ViewModel class for my Outliner window (WPF).
  /// </summary>
  public class OutlineViewModel : ViewModelBase
  {
    /// <summary>
    /// How long do we wait for selection changes to 'settle down'
    /// before doing something about it.
    /// </summary>
    private const int SelectionChangeTimeoutMS = 700;

    /// <summary>
    /// Dummy string value used to force node filtering to cursor position.
    /// </summary>
    private const string LimitToCursorPositionString = "<cursor position>";

    /// <summary>
    /// Constructor
    /// </summary>
    public OutlineViewModel(IOutlineModel model)
    {
      // The model is subscribed before Refresh below, so the OutlineRefreshed raised by that first
      // refresh is already handled here and fills OutlineNodes.
      _model = model;

      // Hook up model events.
      _model.SelectionChanged += this._model_SelectionChanged;
      _model.OutlineRefreshed += this._model_OutlineRefreshed;

      // The timer is created before the properties are set, because the IsActive and SyncOutline
      // setters can call Stop on it.
      _selectionChangeTimer = new DispatcherTimer();
      _selectionChangeTimer.Interval = TimeSpan.FromMilliseconds(SelectionChangeTimeoutMS);
      _selectionChangeTimer.Tick += _selectionChangeTimer_Tick;

      // Initialize properties.
      IsActive = true; // Change to false to avoid processing selection changes.
      // Each setter only acts when the value differs from the field default, so
      // SelectedOutlineNode, LimitToFilter, SyncOutline and SelectedVariableName change nothing
      // here. ShowVariables does run its setter and writes true back to the model.
      SelectedOutlineNode = null;
      LimitToFilter = false;
      ShowVariables = true;
      IsShowVariablesEnabled = true;
      SyncOutline = false;
      SelectedVariableName = null;
      // Regular is not the enum default, so this runs ApplyColor. That is harmless now, because
      // ApplyColor returns early while OutlineNodes is still empty.
      SelectedColorOption = ColorOption.Regular;

      // Populate the outline.
      Refresh();

      // Initialize command objects.
      this.ExpandAllCommand = new RelayCommand(this.ExpandAll);
      // The commands are built after Refresh, so a CanExecute query made while refreshing would
      // find these properties still null.
      this.CollapseAllCommand = new RelayCommand(this.CollapseAll);
      this.RefreshOutlineCommand = new RelayCommand(p => { this.Refresh(); });
      this.ApplyColorCommand = new RelayCommand(p => { this.ApplyColor(p); });
      this.CopyCommand = new RelayCommand(this.Copy);
      this.HelpCommand = new RelayCommand(p => { Util.RunMacro("Hd2007edit.HD6Help.DisplayOutlinerHelp"); });
      this.OutlineNodeSelectedCommand = new RelayCommand(this.OutlineNodeSelected);
      this.EditFieldCommand = new RelayCommand(this.EditField);
      this.TestInstructionBlockCommand = new RelayCommand(this.TestInstructionBlock, this.CanTestInstructionBlock);
      this.FindMatchingEndCommand = new RelayCommand(this.FindMatchingEnd, this.CanFindMatchingEnd);
      this.SelectNodeCommand = new RelayCommand(this.SelectNode);
    }

    /// <summary>
    /// Tell the model to do anything it needs to do before the document is saved.
    /// This is really a "Save bookmarks in the document" function.
    /// </summary>
    public void BeforeSave()
    {
      _model.BeforeSave();
    }

    /// <summary>
    /// Event that is raised when a selected OutlineNode should be scrolled into view.
    /// </summary>
    public event EventHandler<OutlineNodeEventArgs> ScrollOutlineNodeIntoView;

    /// <summary>
    /// Get/set property indicating whether or not this object is "active."
    /// An object becomes inactive when the corresponding task pane is hidden.
    /// </summary>
    public bool IsActive
    {
      get
      {
        return _isActive;
      }
      set
      {
        // This guard keeps a repeated false from stopping the timer again. Going back to true does
        // not restart the timer; it waits for the next selection change.
        if (value != _isActive)
        {
          _isActive = value;

          if (!_isActive)
          {
            _selectionChangeTimer.Stop();
          }
        }
      }
    }

    /// <summary>
    /// Get the OutlineNode objects that belong to the main outline.
    /// This property is bound to the ItemsSource property of the tree view.
    /// </summary>
    public ObservableCollection<OutlineNode> OutlineNodes
    {
      get
      {
        // The collection is created lazily so the tree view and the visitors never see null before
        // the model first refreshes.
        _outlineNodes = _outlineNodes ?? new ObservableCollection<OutlineNode>();
        return _outlineNodes;
      }
      set
      {
        if (value != _outlineNodes)
        {
          _outlineNodes = value;
          OnPropertyChanged("OutlineNodes");
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether or not variable nodes
    /// should be displayed in the outline.
    /// </summary>
    public bool ShowVariables
    {
      get
      {
        return _showVariables;
      }
      set
      {
        if (value != _showVariables)
        {
          _showVariables = value;
          
          // Tell the model object to save this setting somewhere it will be remembered.
          _model.ShowVariables = value;

          // Adjust the visibility of the variable nodes.
          if (!LimitToFilter)
          {
            // While a filter is active its own visibility rules win. The new ShowVariables value
            // is then stored only, and is applied when the filter is cleared.
            Util.VisitOutlineNodes(OutlineNodes, this.ChangeVariableVisibilityVisitor, 0, _showVariables);

            if (SyncOutline)
            {
              SyncOutlineToSelection();
            }
          }

          // Signal the view object regarding the change to the value of this property.
          this.OnPropertyChanged("ShowVariables");
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether or not the 
    /// ShowVariable option is enabled in the view.
    /// </summary>
    public bool IsShowVariablesEnabled
    {
      get
      {
        return _isShowVariablesEnabled;
      }
      set
      {
        if (value != _isShowVariablesEnabled)
        {
          _isShowVariablesEnabled = value;

          this.OnPropertyChanged("IsShowVariablesEnabled");
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether or not the variable nodes
    /// displayed should be limited by name and/or node position.
    /// </summary>
    public bool LimitToFilter
    {
      get
      {
        return _limitToFilter;
      }
      set
      {
        if (value != _limitToFilter)
        {
          _limitToFilter = value;

          // Turning the filter on with no variable name selected changes no visibility, because
          // SetLimitToFilter ignores a null or empty name.
          if (_limitToFilter)
          {
            this.SetLimitToFilter();
          }
          else
          {
            // Clearing the filter makes every block node visible again, and makes variable nodes
            // visible only if ShowVariables is on.
            Util.VisitOutlineNodes(OutlineNodes, this.ClearLimitToFilterVisitor, 0, this.ShowVariables);
          }

          if (SyncOutline)
          {
            SyncOutlineToSelection();
          }

          // The ShowVariables option is disabled while filtering, because changes to it would be
          // stored but not applied.
          IsShowVariablesEnabled = !_limitToFilter;
          OnPropertyChanged("LimitToFilter");
        }
      }
    }

    /// <summary>
    /// Get the variable names that will appear in the combobox.
    /// </summary>
    public SortedSet<string> VariableNames
    {
      get
      {
        _variableNames = _variableNames ?? new SortedSet<string>();
        return _variableNames;
      }
      set
      {
        if (value != _variableNames)
        {
          _variableNames = value;
          OnPropertyChanged("VariableNames");
        }
      }
    }

    /// <summary>
    /// Gets or sets the currently selected variable name used to filter outline nodes.
    /// </summary>
    public string SelectedVariableName
    {
      get
      {
        return _selectedVariableName;
      }
      set
      {
        // An ordinal comparison treats null and "" as different values, so switching between them
        // still runs the filter.
        if (String.CompareOrdinal(value, _selectedVariableName) != 0)
        {
          _selectedVariableName = value;

          // The name filters the nodes only while LimitToFilter is on; switching it on applies the
          // name chosen meanwhile.
          if (LimitToFilter)
          {
            SetLimitToFilter();
          }

          if (SyncOutline)
          {
            SyncOutlineToSelection();
          }

          OnPropertyChanged("SelectedVariableName");
        }
      }
    }

    /// <summary>
    /// Gets or sets the currently selected OutlineNode object.
    /// </summary>
    public OutlineNode SelectedOutlineNode
    {
      get
      {
        return _selectedOutlineNode;
      }
      set
      {
        if (value != _selectedOutlineNode)
        {
          // The old node is only unselected when the selection is cleared. When a new node is
          // assigned, the tree view is expected to unselect the old one itself.
          if (value == null && _selectedOutlineNode != null)
          {
            _selectedOutlineNode.IsSelected = false;
          }

          _selectedOutlineNode = value;

          OnPropertyChanged("SelectedOutlineNode");
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether or not the outline node and 
    /// editor cursor should be synchronized on editor text changes.
    /// </summary>
    public bool SyncOutline
    {
      get
      {
        return _syncOutline;
      }
      set
      {
        if (value != _syncOutline)
        {
          _syncOutline = value;

          if (_syncOutline)
          {
            SyncOutlineToSelection();
          }
          else
          {
            // Turning sync off removes any separator line and drops a pending sync. The timer is
            // still stopped even if cursor-position filtering would want it.
            SeparatorOutlineNode = null;
            _selectionChangeTimer.Stop();
          }

          OnPropertyChanged("SyncOutline");
        }
      }
    }

    /// <summary>
    /// Gets a collection of all possible coloring options.
    /// </summary>
    public IEnumerable<ColorOptionDescriptor> ColorOptions
    {
      get
      {
        if (_colorOptions == null)
        {
          // These are built once, and the same array instance is returned every time, so the
          // combobox binding sees a stable list.
          _colorOptions = new ColorOptionDescriptor[]
                          {
                            new ColorOptionDescriptor(ColorOption.None, "None"),
                            new ColorOptionDescriptor(ColorOption.Regular, "Regular"),
                            new ColorOptionDescriptor(ColorOption.Nested, "Nested"),
                            new ColorOptionDescriptor(ColorOption.Sequential, "Sequential")
                          };
        }

        return _colorOptions;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating which outline coloring option to use.
    /// </summary>
    public ColorOption SelectedColorOption
    {
      get
      {
        return _selectedColorOption;
      }
      set
      {
        if (value != _selectedColorOption)
        {
          _selectedColorOption = value;

          ApplyColor();

          OnPropertyChanged("SelectedColorOption");
        }
      }
    }

    /// <summary>
    /// These command objects are hooked up with the corresponding
    /// XAML instances defined in the associated Window.
    /// </summary>
    public RelayCommand ExpandAllCommand { get; private set; }
    public RelayCommand CollapseAllCommand { get; private set; }
    public RelayCommand RefreshOutlineCommand { get; private set; }
    public RelayCommand CopyCommand { get; private set; }
    public RelayCommand OutlineNodeSelectedCommand { get; private set; }
    public RelayCommand HelpCommand { get; private set; }
    public RelayCommand ApplyColorCommand { get; private set; }
    public RelayCommand EditFieldCommand { get; private set; }
    public RelayCommand TestInstructionBlockCommand { get; private set; }
    public RelayCommand FindMatchingEndCommand { get; private set; }
    public RelayCommand SelectNodeCommand { get; private set; }
    #region Command Methods.
    private void ExpandAll(object parameter)
    {
      Util.VisitOutlineNodes(this.OutlineNodes, this.ChangeOutlineNodeExpansionVisitor, 0, true);

      if (this.SyncOutline)
      {
        SyncOutlineToSelection();
      }
    }

    private void CollapseAll(object parameter)
    {
      Util.VisitOutlineNodes(this.OutlineNodes, this.ChangeOutlineNodeExpansionVisitor, 0, false);

      if (this.SyncOutline)
      {
        SyncOutlineToSelection();
      }
    }

    /// <summary>
    /// Handles the situation in which the user clicks on an outline node
    /// in the user interface.
    /// </summary>
    private void OutlineNodeSelected(object parameter)
    {
      // Tree view selection events raised while Refresh swaps the collections are ignored, so they
      // cannot move the editor selection.
      if (!_inRefresh)
      {
        OutlineNode selectedNode = parameter as OutlineNode;
        if (selectedNode != null)
        {
          this.SelectedOutlineNode = selectedNode;
          SynchSelectionToOutline();
        }
      }
    }

    private void Copy(object parameter)
    {
      StringBuilder outlineText = new StringBuilder();
      Util.VisitOutlineNodes(this.OutlineNodes, this.AppendNodeTextVisitor, 0, outlineText);
      Clipboard.SetText(outlineText.ToString());
    }

    private void ApplyColor(object parameter)
    {
      if (parameter != null)
      {
        // A direct cast is used here, so any non-null parameter that is not a
        // ColorOptionDescriptor throws InvalidCastException.
        ColorOptionDescriptor colorOptionDescriptor = (ColorOptionDescriptor)parameter;
        this.SelectedColorOption = colorOptionDescriptor.ColorOption;
      }
    }

    private void EditField(object parameter)
    {
      // Select the field's bookmark.
      string bookmarkName = ((OutlineNode)parameter).BookmarkName;
      if (_model.BookmarkExists(bookmarkName))
      {
        _model.SelectBookmark(bookmarkName);

        // Run the HD6 macro.
        Util.RunMacro("HD6Variable.DisplayDialog");
      }
    }

    /// <summary>
    /// Handles the situation in which the user selects the Test command.
    /// </summary>
    private void TestInstructionBlock(object parameter)
    {
      OutlineNode node = (OutlineNode)parameter;

      if (node.NodeType == OutlineNodeType.Else)
      {
        // Back up to be sure that we have the 'If' parent bookmark that we care about...
        IList<OutlineNode> siblingsAndMe = (node.Parent == null) ? this.OutlineNodes : node.Parent.ChildNodes;
        // This walks backwards through the siblings to the nearest preceding If, because an Else
        // is tested as part of its If block. If no If comes before it, node becomes null and
        // nothing runs.
        int startIndex = siblingsAndMe.IndexOf(node) - 1;
        while ((startIndex >= 0) && (siblingsAndMe[startIndex].NodeType != OutlineNodeType.If))
        {
          startIndex--;
        }

        node = (startIndex >= 0) ? siblingsAndMe[startIndex] : null;
      }

      if ((node != null) && _model.BookmarkExists(node.BookmarkName) && _model.BookmarkExists(node.EndBookmarkName))
      {
        IRange range = _model.GetBookmark(node.BookmarkName).Range;
        // The range starts one character before the start bookmark and ends at the end of the end
        // bookmark. For example, start 120 and end-bookmark end 340 select 119 to 340.
        range.Start = range.Start - 1;
        range.End = _model.GetBookmark(node.EndBookmarkName).Range.End;
        range.Select();

        // Run the HD6 macro.
        Util.RunMacro("HD6Assemble.Main");
      }
    }

    /// <summary>
    /// Determines whether or not command is currently OK to execute.
    /// If this method returns true, the command is "enabled."
    /// </summary>
    private bool CanTestInstructionBlock(object parameter)
    {
      // If, Else, Repeat and Span qualify. Other node types and a null parameter disable the
      // command.
      return this.IsBlockNode(parameter);
    }

    private void FindMatchingEnd(object parameter)
    {
      OutlineNode node = (OutlineNode)parameter;
      if (_model.BookmarkExists(node.EndBookmarkName))
      {
        _model.SelectBookmark(node.EndBookmarkName);
      }
    }

    private bool CanFindMatchingEnd(object parameter)
    {
      return this.IsBlockNode(parameter);
    }

    /// <summary>
    /// Sets the Selected property of the indicated node parameter to true.
    /// </summary>
    private void SelectNode(object parameter)
    {
      ((OutlineNode)parameter).IsSelected = true;
    }
    #endregion
    #region Visitor Methods.
    /// <summary>
    /// Delegate for Util.VisitOutlineNodes() method.
    /// Finds the closest visible outline node with a bookmark following
    /// the selected offset.
    /// </summary>
    private bool SelectSeparatorOutlineNodeVisitor(OutlineNode outlineNode, int level, object userState)
    {
      // The walk stops at the first visible node whose bookmark starts at or after the offset.
      // PreviousOutlineNode then holds the last visible node before it, whether or not that node
      // has a bookmark.
      SelectNodeSeparatorState selectInfo = (SelectNodeSeparatorState)userState;

      if (selectInfo.SeparatorOutlineNode == null)
      {
        if (outlineNode.IsVisible)
        {
          IBookmark bookmark = _model.GetBookmark(outlineNode.BookmarkName);
          // A visible node whose bookmark is missing still becomes PreviousOutlineNode, so it can
          // be chosen as the node before the cursor.
          if ((bookmark != null) && (bookmark.Range.Start >= selectInfo.Offset))
          {
            selectInfo.SeparatorOutlineNode = outlineNode;
            return false;
          }
          else
          {
            selectInfo.PreviousOutlineNode = outlineNode;
          }
        }
      }

      return true;
    }

    /// <summary>
    /// Delegate for Util.VisitOutlineNodes() method.
    /// </summary>
    private bool ChangeVariableVisibilityVisitor(OutlineNode outlineNode, int level, object userState)
    {
      // If this is a field (as opposed to flag) node, adjust visibility.
      if (outlineNode.NodeType == OutlineNodeType.Variable)
      {
        outlineNode.IsVisible = (bool)userState;
      }

      return true;
    }

    /// <summary>
    /// Delegate for Util.VisitOutlineNodes() method.
    /// Expands or collapses a node that has child nodes.
    /// </summary>
    private bool ChangeOutlineNodeExpansionVisitor(OutlineNode outlineNode, int level, object userState)
    {
      if (outlineNode.ChildNodes.Count > 0)
      {
        outlineNode.IsExpanded = (bool)userState;
      }

      return true;
    }

    /// <summary>
    /// Delegate for Util.VisitOutlineNodes() method.
    /// </summary>
    private bool SetCursorPositionFilterVisitor(OutlineNode outlineNode, int level, object userState)
    {
      // A null bookmark at the cursor hides every node. Otherwise only the matching node and its
      // ancestors are left visible.
      if ((userState != null) && (String.CompareOrdinal(outlineNode.BookmarkName, (string)userState) == 0))
      {
        outlineNode.IsVisible = true;
        // The whole parent chain is shown and expanded so a matching node is never hidden under a
        // collapsed or invisible parent.
        ExpandAncestry(outlineNode);
      }
      else
      {
        outlineNode.IsVisible = false;
      }

      return true;
    }

    /// <summary>
    /// Delegate for Util.VisitOutlineNodes() method.
    /// </summary>
    private bool SetVariableNameFilterVisitor(OutlineNode outlineNode, int level, object userState)
    {
      // Block nodes are hidden here as well. They come back only as ancestors of a matching
      // variable node, through ExpandAncestry.
      if ((outlineNode.NodeType == OutlineNodeType.Variable) && 
          (String.CompareOrdinal(outlineNode.NodeText, (string)userState) == 0))
      {
        outlineNode.IsVisible = true;
        ExpandAncestry(outlineNode);
      }
      else
      {
        outlineNode.IsVisible = false;
      }

      return true;
    }

    /// <summary>
    /// Delegate for Util.VisitOutlineNodes() method.
    /// </summary>
    private bool ClearLimitToFilterVisitor(OutlineNode outlineNode, int level, object userState)
    {
      if (outlineNode.NodeType == OutlineNodeType.Variable)
      {
        // Field (as opposed to Flag) node.
        outlineNode.IsVisible = (bool)userState;
      }
      else
      {
        outlineNode.IsVisible = true;
      }

      return true;
    }

    /// <summary>
    /// Delegate for Util.VisitOutlineNodes() method.
    /// </summary>
    private bool AppendNodeTextVisitor(OutlineNode outlineNode, int level, object userState)
    {
      StringBuilder builder = (StringBuilder)userState;

      // Indentation is three spaces per level. For example, level 2 gets six spaces before the
      // node text.
      if (level > 0)
      {
        // Indent the output line by 3 spaces per level beyond the top.
        builder.Append(' ', level * 3);
      }

      builder.AppendLine(outlineNode.NodeText);

      return true;
    }

    /// <summary>
    /// Delegate for Util.VisitOutlineNodes() method.
    /// </summary>
    private bool ColorNoneVisitor(OutlineNode outlineNode, int level, object userState)
    {
      outlineNode.NodeForegroundColor = Colors.Black;
      outlineNode.NodeBackgroundColor = Colors.White;
      return true;
    }

    /// <summary>
    /// Delegate for Util.VisitOutlineNodes() method.
    /// </summary>
    private bool ColorRegularVisitor(OutlineNode outlineNode, int level, object userState)
    {
      ColorRegularState state = (ColorRegularState)userState;

      switch (outlineNode.NodeType)
      {
        case OutlineNodeType.If:
        case OutlineNodeType.Else:
          // Each node type uses a fixed index into the standard palette, so the palettes from
          // Util.GetStandardColors need at least six entries.
          outlineNode.NodeForegroundColor = state.StandardColors[(int)StandardColor.If];
          outlineNode.NodeBackgroundColor = state.StandardColorsB[(int)StandardColor.If];
          break;

        case OutlineNodeType.Repeat:
          outlineNode.NodeForegroundColor = state.StandardColors[(int)StandardColor.Repeat];
          outlineNode.NodeBackgroundColor = state.StandardColorsB[(int)StandardColor.Repeat];
          break;

        case OutlineNodeType.Span:
          outlineNode.NodeForegroundColor = state.StandardColors[(int)StandardColor.Span];
          outlineNode.NodeBackgroundColor = state.StandardColorsB[(int)StandardColor.Span];
          break;

        case OutlineNodeType.Ask:
          outlineNode.NodeForegroundColor = state.StandardColors[(int)StandardColor.Ask];
          outlineNode.NodeBackgroundColor = state.StandardColorsB[(int)StandardColor.Ask];
          break;

        case OutlineNodeType.Insert:
          outlineNode.NodeForegroundColor = state.StandardColors[(int)StandardColor.Insert];
          outlineNode.NodeBackgroundColor = state.StandardColorsB[(int)StandardColor.Insert];
          break;

        default:
          outlineNode.NodeForegroundColor = state.StandardColors[(int)StandardColor.Variable];
          outlineNode.NodeBackgroundColor = state.StandardColorsB[(int)StandardColor.Variable];
          break;
      }

      return true;
    }
    private class ColorRegularState
    {
      internal ColorRegularState(Color[] standardColors, Color[] standardColorsB)
      {
        this.StandardColors = standardColors;
        this.StandardColorsB = standardColorsB;
      }

      internal Color[] StandardColors { get; private set; }
      internal Color[] StandardColorsB { get; private set; }
    }

    /// <summary>
    /// Delegate for Util.VisitOutlineNodes() method.
    /// </summary>
    private bool ColorHierarchyVisitor(OutlineNode outlineNode, int level, object userState)
    {
      ColorHierarchyState state = (ColorHierarchyState)userState;

      switch (outlineNode.NodeType)
      {
        case OutlineNodeType.If:
        case OutlineNodeType.Else:
        case OutlineNodeType.Repeat:
        case OutlineNodeType.Span:
          // Block colours cycle with nesting depth. For example, with 4 colours, level 5 uses
          // index 1. HierarchyColorsCount must be above zero and no larger than either array.
          outlineNode.NodeForegroundColor = state.HierarchyColors[level % state.HierarchyColorsCount];
          outlineNode.NodeBackgroundColor = state.HierarchyColorsB[level % state.HierarchyColorsCount];
          break;

        default:
          outlineNode.NodeForegroundColor = state.StandardColors[(int)StandardColor.Variable];
          outlineNode.NodeBackgroundColor = state.StandardColorsB[(int)StandardColor.Variable];
          break;
      }

      return true;
    }
    private class ColorHierarchyState
    {
      internal ColorHierarchyState(Color[] standardColors, Color[] standardColorsB, Color[] hierarchyColors, Color[] hierarchyColorsB, int hierarchyColorsCount)
      {
        this.StandardColors = standardColors;
        this.StandardColorsB = standardColorsB;
        this.HierarchyColors = hierarchyColors;
        this.HierarchyColorsB = hierarchyColorsB;
        this.HierarchyColorsCount = hierarchyColorsCount;
      }

      internal Color[] StandardColors { get; private set; }
      internal Color[] StandardColorsB { get; private set; }
      internal Color[] HierarchyColors { get; private set; }
      internal Color[] HierarchyColorsB { get; private set; }
      internal int HierarchyColorsCount { get; private set; }
    }
    #endregion
    #region Event handlers.
    private void _model_SelectionChanged(object sender, EventArgs e)
    {
      // We want to wait until the user has 'settled' on a selection
      // before we process it, because it can change frequently as
      // the user scrolls around the document.
      if (this.IsActive && !_inOutlineNodeSelection)
      {
        if (SyncOutline || LimitToCursorPosition)
        {
          // Stop followed by Start restarts the 700 ms countdown, so only the last change in a
          // burst is handled.
          _selectionChangeTimer.Stop();
          _selectionChangeTimer.Start();
        }
      }
    }

    private void _model_OutlineRefreshed(object sender, OutlineRefreshedEventArgs e)
    {
      // Replacing the collection raises PropertyChanged, so the tree view rebinds to the new
      // nodes.
      this.OutlineNodes = e.OutlineNodes;

      // Append a dummy variable name to allow filtering on cursor node.
      e.VariableNames.Add(LimitToCursorPositionString);
      VariableNames = e.VariableNames;        // This will notify the combobox view.

      // If necessary, limit the outline nodes.
      if (LimitToFilter)
      {
        SetLimitToFilter();
      }

      // If we're not 'showing' variables, make the outline node visibility disappear.
      else if (!ShowVariables)
      {
        Util.VisitOutlineNodes(OutlineNodes, this.ChangeVariableVisibilityVisitor, 0, false);
      }

      if (SyncOutline)
      {
        SyncOutlineToSelection();
      }

      // Colouring comes last so nodes created by this refresh get the current colour option.
      ApplyColor();
    }

    private void _selectionChangeTimer_Tick(object sender, EventArgs e)
    {
      // If the model is not active, the timer keeps ticking and retries every interval until the
      // model becomes active or the timer is stopped.
      if (_model.IsActive)
      {
        _selectionChangeTimer.Stop();

        if (LimitToCursorPosition)
        {
          SetLimitToFilter();
        }

        if (SyncOutline)
        {
          SyncOutlineToSelection();
        }
      }
    }
    #endregion
    /// <summary>
    /// Call this method to force a re-scan of the entire document with results
    /// applied to displaying the current outline.
    /// </summary>
    public void Refresh()
    {
      // The flag is cleared in finally, so a throwing RefreshOutline cannot leave node clicks
      // ignored for good.
      _inRefresh = true;
      try
      {
        // Clear the selection before refreshing the outline, since changes
        // to the underlying collections can otherwise cause exceptions.
        this.SelectedOutlineNode = null;
        this.SeparatorOutlineNode = null;

        _model.RefreshOutline();
      }
      finally
      {
        _inRefresh = false;
      }
    }

    /// <summary>
    /// Determines whether or not the indicated node represents the
    /// beginning of a block (e.g., If, Repeat, Span)
    /// </summary>
    private bool IsBlockNode(object node)
    {
      if (node == null)
      {
        return false;
      }

      OutlineNodeType type = ((OutlineNode)node).NodeType;
      return (type == OutlineNodeType.If) ||
              (type == OutlineNodeType.Else) ||
              (type == OutlineNodeType.Repeat) ||
              (type == OutlineNodeType.Span);
    }

    /// <summary>
    /// Determines whether or not the combobox item indicates that the filtering of
    /// variable nodes in the outline should be done based solely on cursor position.
    /// </summary>
    private bool LimitToCursorPosition
    {
      get
      {
        // Cursor mode needs both the filter switched on and the placeholder entry chosen in the
        // combobox.
        return (this.LimitToFilter && (string.CompareOrdinal(this.SelectedVariableName, LimitToCursorPositionString) == 0));
      }
    }

    /// <summary>
    /// Adjust the visibility and selection of visible outline nodes based
    /// on the VariableToFilter and LimitToCursorPosition properties.
    /// </summary>
    private void SetLimitToFilter()
    {
      // With no name selected, visibility is left as it is rather than everything being hidden.
      if (!String.IsNullOrEmpty(SelectedVariableName))
      {
        if (LimitToCursorPosition)
        {
          // Filter outline nodes to show only node preceding the current cursor position offset.
          Util.VisitOutlineNodes(OutlineNodes, this.SetCursorPositionFilterVisitor, 0, _model.BookmarkAtCursorPosition);
        }
        else
        {
          // Filter outline nodes to show only the node(s) corresponding to the indicated variable name.
          Util.VisitOutlineNodes(OutlineNodes, this.SetVariableNameFilterVisitor, 0, this.SelectedVariableName);
        }
      }
    }

    /// <summary>
    /// Expand all of the nodes consecutively in the parent chain of the 
    /// parameter node.
    /// </summary>
    private void ExpandAncestry(OutlineNode outlineNode)
    {
      while (outlineNode.Parent != null)
      {
        outlineNode.Parent.IsExpanded = true;
        outlineNode.Parent.IsVisible = true;
        outlineNode = outlineNode.Parent;
      }
    }

    /// <summary>
    /// Gets or sets the OutlineNode object corresponding to the separator line
    /// corresponding to the selected bookmark.
    /// </summary>
    private OutlineNode SeparatorOutlineNode
    {
      get
      {
        return _separatorOutlineNode;
      }
      set
      {
        if (value != _separatorOutlineNode)
        {
          // The separator line is cleared only when the value is set to null. Every caller sets
          // null before assigning a new node, so the old line is always removed.
          if ((value == null) && (_separatorOutlineNode != null))
          {
            _separatorOutlineNode.SeparatorVisibility = SeparatorVisibility.None;
          }

          _separatorOutlineNode = value;
        }
      }
    }

    /// <summary>
    /// Syncs the outline node with the cursor position.
    /// </summary>
    private void SyncOutlineToSelection()
    {
      IBookmark bookmark;
      OutlineNode newSelectNode;

      // First see if we can keep the current outline node selection unchanged.
      bookmark = _model.Selection.Bookmarks.FirstOrDefault(bm =>
        {
          // Avoid looking through all of the outline nodes if simply extending the current selection.
          if ((this.SelectedOutlineNode != null) && this.SelectedOutlineNode.IsVisible && 
              (string.CompareOrdinal(bm.Name, this.SelectedOutlineNode.BookmarkName) == 0))
          {
            return true;
          }

          // Otherwise, check to see if the corresponding outline node is visible
          // and select it, returning true (terminating the loop) if so.
          FindOutlineNodeState visitorState = new FindOutlineNodeState(bm.Name);
          Util.VisitOutlineNodes(OutlineNodes, Util.FindOutlineNodeVisitor, 0, visitorState);
          // An already selected node is passed over here, so the search carries on to the next
          // bookmark unless the first check above matched it.
          if ((visitorState.FoundOutlineNode != null) && 
              visitorState.FoundOutlineNode.IsVisible && 
              !visitorState.FoundOutlineNode.IsSelected)
          {
            // This marks the tree-driven OutlineNodeSelected that follows as ours, so
            // SynchSelectionToOutline does not move the editor selection back.
            _ignoreNextOutlineNodeSelection = true;
            visitorState.FoundOutlineNode.IsSelected = true;
            this.ExpandAncestry(visitorState.FoundOutlineNode);
            return true;
          }

          return false;
        });

      if (bookmark != null)
      {
        // Leave the current outline node selection as is.
        newSelectNode = this.SelectedOutlineNode;
        SeparatorOutlineNode = null;
      }

      // We couldn't connect the selection with a visible outline node, so now we
      // search for the visible outline node that most recently precedes the selection.
      else
      {
        SeparatorOutlineNode = null;
        newSelectNode = null;

        // First visit the next following bookmark and adjust the separator node.
        SelectNodeSeparatorState visitorState = new SelectNodeSeparatorState(_model.Selection.Start);
        Util.VisitOutlineNodes(OutlineNodes, this.SelectSeparatorOutlineNodeVisitor, 0, visitorState);
        if (visitorState.SeparatorOutlineNode != null)
        {
          this.SeparatorOutlineNode = visitorState.SeparatorOutlineNode;
          this.SeparatorOutlineNode.SeparatorVisibility = SeparatorVisibility.Top;
          // When no visible node comes before the cursor, the first node after it is selected
          // instead, with its separator line drawn on top.
          newSelectNode = visitorState.PreviousOutlineNode ?? visitorState.SeparatorOutlineNode;
        }

        else if (visitorState.PreviousOutlineNode != null)
        {
          this.SeparatorOutlineNode = visitorState.PreviousOutlineNode;
          // The cursor is past every visible node, so the line is drawn under the last one.
          this.SeparatorOutlineNode.SeparatorVisibility = SeparatorVisibility.Bottom;
          newSelectNode = this.SeparatorOutlineNode;
        }

        // Only select the outline node if it's not already selected. 
        if ((newSelectNode != null) && !newSelectNode.IsSelected)
        {
          _ignoreNextOutlineNodeSelection = true;
          newSelectNode.IsSelected = true;
          this.ExpandAncestry(newSelectNode);
        }

        // The node that carries the separator is scrolled into view, so the line stays on screen
        // even when a different node is selected.
        newSelectNode = this.SeparatorOutlineNode ?? newSelectNode;
      }

      if ((newSelectNode != null) && (this.ScrollOutlineNodeIntoView != null))
      {
        this.ScrollOutlineNodeIntoView(this, new OutlineNodeEventArgs(newSelectNode));
      }
    }
    private class SelectNodeSeparatorState
    {
      internal SelectNodeSeparatorState(int offset)
      {
        this.Offset = offset;
        this.SeparatorOutlineNode = null;
        this.PreviousOutlineNode = null;
      }

      internal int Offset { get; private set; }
      internal OutlineNode PreviousOutlineNode { get; set; }
      internal OutlineNode SeparatorOutlineNode { get; set; }
    }

    /// <summary>
    /// Synchronizes the selected bookmark and outline node.
    /// </summary>
    private void SynchSelectionToOutline()
    {
      // Prevent feedback loop.
      if (_ignoreNextOutlineNodeSelection)
      {
        // The flag is used once: only the next tree selection is skipped.
        _ignoreNextOutlineNodeSelection = false;
        return;
      }

      if (this.SelectedOutlineNode != null)
      {
        if (_model.BookmarkExists(this.SelectedOutlineNode.BookmarkName))
        {
          // Select the bookmark without updating the outline.
          _inOutlineNodeSelection = true;
          _model.SelectBookmark(this.SelectedOutlineNode.BookmarkName);
          _inOutlineNodeSelection = false;

          SeparatorOutlineNode = null;
        }
        else
        {
          // This is an unrecoverable outline node.  It's bookmark is gone, and
          // nothing below it can be recovered.
          OutlineNode outlineNode = this.SelectedOutlineNode;
          this.SelectedOutlineNode = null;
          // A node with children is kept, so its children stay reachable; only leaf nodes are
          // removed.
          if (outlineNode.ChildNodes.Count == 0)
          {
            // Remove the node from its containing collection so that
            // future synchonizations won't try to look for it.
            if (outlineNode.Parent == null)
            {
              this.OutlineNodes.Remove(outlineNode);
            }
            else
            {
              outlineNode.Parent.ChildNodes.Remove(outlineNode);
            }
          }
        }
      }
    }

    /// <summary>
    /// Applies the currently selected color option to outline node text.
    /// </summary>
    private void ApplyColor()
    {
      // Avoid problem of tree view not updating when already empty.
      if (OutlineNodes.Count == 0)
      {
        return;
      }

      switch (SelectedColorOption)
      {
        case ColorOption.None:
          Util.VisitOutlineNodes(OutlineNodes, ColorNoneVisitor, 0, null);
          break;

        case ColorOption.Regular:
          Color[] standardColors;
          Color[] standardColorsB;
          Util.GetStandardColors(out standardColors, out standardColorsB);
          ColorRegularState regularState = new ColorRegularState(standardColors, standardColorsB);
          Util.VisitOutlineNodes(OutlineNodes, ColorRegularVisitor, 0, regularState);
          break;

        case ColorOption.Nested:
          Color[] nestedStandardColors;
          Color[] nestedStandardColorsB;
          Util.GetStandardColors(out nestedStandardColors, out nestedStandardColorsB);

          Color[] nestedColors;
          Color[] nestedColorsB;
          int nestedColorCount;
          Util.GetNestedColors(out nestedColors, out nestedColorsB, out nestedColorCount);

          ColorHierarchyState nestedState = new ColorHierarchyState(
                                              nestedStandardColors,
                                              nestedStandardColorsB, 
                                              nestedColors,
                                              nestedColorsB,
                                              nestedColorCount);
          Util.VisitOutlineNodes(OutlineNodes, ColorHierarchyVisitor, 0, nestedState);
          break;

        case ColorOption.Sequential:
          Color[] sequentialStandardColors;
          Color[] sequentialStandardColorsB;
          Util.GetStandardColors(out sequentialStandardColors, out sequentialStandardColorsB);

          Color[] sequentialColors;
          Color[] sequentialColorsB;
          int sequentialColorCount;
          Util.GetSequentialColors(out sequentialColors, out sequentialColorsB, out sequentialColorCount);

          ColorHierarchyState sequentialState = new ColorHierarchyState(
                                              sequentialStandardColors,
                                              sequentialStandardColorsB,
                                              sequentialColors,
                                              sequentialColorsB,
                                              sequentialColorCount);
          Util.VisitOutlineNodes(OutlineNodes, ColorHierarchyVisitor, 0, sequentialState);
          break;

        default:
          // This covers enum values added later without a colour branch.
          throw new Exception(String.Format("Invalid color option '{0}'.", SelectedColorOption.ToString()));
      }
    }
    #region Data.
    private IOutlineModel _model;
    private ObservableCollection<OutlineNode> _outlineNodes;
    private OutlineNode _selectedOutlineNode;             // Remember the selected tree view item.
    private OutlineNode _separatorOutlineNode;            // The outline node that gets the separator line (if any).
    private SortedSet<string> _variableNames;
    private bool _showVariables;
    private bool _limitToFilter;
    private bool _syncOutline;
    private string _selectedVariableName;
    private ColorOption _selectedColorOption;
    private bool _inRefresh;
    private bool _isShowVariablesEnabled;
    private bool _inOutlineNodeSelection;                 // Indicates the situation in which the selection is being changed
                                                          // by this object (as opposed to the end user).
    private bool _ignoreNextOutlineNodeSelection;         // Prevent endless cycles of selection changed / scroll into view events.
    private DispatcherTimer _selectionChangeTimer;        // Used to 'wait' for a selection change to settle down.
    private ColorOptionDescriptor[] _colorOptions;
    private bool _isActive;                               // Flag indicating whether or not the object is inactive, like when
                                                          // the task pane window is hidden.
    #endregion
  }
}
