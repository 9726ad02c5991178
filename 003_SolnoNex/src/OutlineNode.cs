/*
 * Holds one outline entry for data binding: its field text and type, the bookmark names linking it
 * to the document, its child nodes and its display state. Each settable display property raises
 * PropertyChanged only when the value actually changes, and some setters also raise notifications
 * for properties computed from them. OutlineModel builds the nodes during a refresh and sets
 * EndBookmarkName and IsVisible after construction.
 */
using System;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows;

namespace SolnoNex
{
    [DebuggerDisplay("{NodeText} ({NodeType})")]
    public class OutlineNode : ViewModelBase
    {
        private bool _isExpanded;
        private bool _isSelected;
        private bool _isVisible;
        private Color _foregroundColor;
        private Color _backgroundColor;
        private SeparatorVisibility _separatorVisibility;
        private bool _isTopSeparatorVisible;
        private bool _isBottomSeparatorVisible;
        private ObservableCollection<OutlineNode> _childNodes;

        /// <summary>
        /// Parent is null for a top-level node.
        /// </summary>
        public OutlineNode(OutlineNode parent, string fieldText, string bookmarkName)
        {
            Parent = parent;
            // FieldText is stored trimmed, but the type is read from the untrimmed text as passed
            // in.
            FieldText = fieldText.Trim();
            NodeType = Util.GetOutlineNodeType(fieldText);
            NodeForegroundColor = Colors.Black;
            NodeBackgroundColor = Colors.White;
            BookmarkName = bookmarkName;
            this.IsVisible = true;
            this.IsExpanded = true;
            this.SeparatorVisibility = SeparatorVisibility.None;
        }

        /// <summary>
        /// OutlineModel.BookmarkAtCursorPosition follows this to find the block enclosing a closed
        /// block.
        /// </summary>
        public OutlineNode Parent { get; private set; }

        public string FieldText { get; private set; }

        public OutlineNodeType NodeType { get; private set; }

        public string BookmarkName { get; private set; }

        /// <summary>
        /// Bookmark of the End field closing this block. It stays null for unclosed blocks and for
        /// fields that do not open one, and all If and Else nodes of one group share the same
        /// value.
        /// </summary>
        public string EndBookmarkName { get; set; }

        public ObservableCollection<OutlineNode> ChildNodes
        {
            get
            {
                // The list is created on first read, so every node exposes one even without
                // children; creating it raises no notification.
                _childNodes = _childNodes ?? new ObservableCollection<OutlineNode>();
                return _childNodes;
            }
            set
            {
                // Replacing the collection notifies bindings. Items added to it later are reported
                // by the collection's own change events.
                if (value != _childNodes)
                {
                    _childNodes = value;
                    this.OnPropertyChanged("ChildNodes");
                }
            }
        }

        public Uri NodeImageUri
        {
            get
            {
                string file;
                // Else shares the If icon, while Span and any unlisted type get the generic icon.
                switch (NodeType)
                {
                    case OutlineNodeType.Variable:
                        file = "Var16.png";
                        break;
                    case OutlineNodeType.If:
                    case OutlineNodeType.Else:
                        file = "If16.png";
                        break;
                    case OutlineNodeType.Ask:
                        file = "Ask16.png";
                        break;
                    case OutlineNodeType.Insert:
                        file = "Insert16.png";
                        break;
                    case OutlineNodeType.Repeat:
                        file = "Repeat16.png";
                        break;
                    default:
                        file = "Other16.png";
                        break;
                }

                // A relative WPF resource URI into the assembly's Images folder, e.g.
                // "/SolnoNex;component/Images/Var16.png" for a variable.
                return new Uri(string.Format("/SolnoNex;component/Images/{0}", file), UriKind.Relative);
            }
        }

        public string NodeText
        {
            get
            {
                // Derived on every read and never notified, since FieldText cannot change after
                // construction.
                return Util.GetOutlineNodeText(FieldText);
            }
        }

        public Color NodeForegroundColor
        {
            get { return _foregroundColor; }
            set
            {
                if (value != _foregroundColor)
                {
                    _foregroundColor = value;
                    OnPropertyChanged("NodeForegroundColor");
                }
            }
        }

        public Color NodeBackgroundColor
        {
            // Reads Transparent while the node is selected, whatever colour was set; the stored
            // colour shows again once it is deselected.
            get { return IsSelected ? Colors.Transparent : _backgroundColor; }
            set
            {
                if (value != _backgroundColor)
                {
                    _backgroundColor = value;
                    OnPropertyChanged("NodeBackgroundColor");
                }
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }
            }
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value != _isSelected)
                {
                    _isSelected = value;
                    OnPropertyChanged("IsSelected");
                    // NodeBackgroundColor depends on IsSelected, so its bindings are told to
                    // re-read as well.
                    OnPropertyChanged("NodeBackgroundColor");
                }
            }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (value != _isVisible)
                {
                    _isVisible = value;
                    OnPropertyChanged("IsVisible");
                }
            }
        }

        public string EditCommandName
        {
            // Variables get "Edit Component"; every other type gets "Edit Instruction".
            get { return NodeType == OutlineNodeType.Variable ? "Edit Component" : "Edit Instruction"; }
        }

        public SeparatorVisibility SeparatorVisibility
        {
            get { return _separatorVisibility; }
            set
            {
                if (value != _separatorVisibility)
                {
                    _separatorVisibility = value;
                    // Top and Bottom each turn exactly one flag on, and any other value turns both
                    // off. The flags raise their own notifications, but this property raises none
                    // for itself.
                    switch (_separatorVisibility)
                    {
                        case SeparatorVisibility.Top:
                            IsTopSeparatorVisible = true;
                            IsBottomSeparatorVisible = false;
                            break;
                        case SeparatorVisibility.Bottom:
                            IsTopSeparatorVisible = false;
                            IsBottomSeparatorVisible = true;
                            break;
                        default:
                            IsTopSeparatorVisible = false;
                            IsBottomSeparatorVisible = false;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Usually driven through SeparatorVisibility; setting it directly leaves
        /// SeparatorVisibility unchanged.
        /// </summary>
        public bool IsTopSeparatorVisible
        {
            get { return _isTopSeparatorVisible; }
            set
            {
                if (value != _isTopSeparatorVisible)
                {
                    _isTopSeparatorVisible = value;
                    OnPropertyChanged("IsTopSeparatorVisible");
                }
            }
        }

        public bool IsBottomSeparatorVisible
        {
            get { return _isBottomSeparatorVisible; }
            set
            {
                if (value != _isBottomSeparatorVisible)
                {
                    _isBottomSeparatorVisible = value;
                    OnPropertyChanged("IsBottomSeparatorVisible");
                }
            }
        }
    }
}
