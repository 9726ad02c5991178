/*
 * Wraps one library item for display in a tree, passing most reads and error calls straight
 * through to the wrapped item and deriving validity and visibility from its type, required files,
 * server flag and error text. The required file names are copied once at construction into an
 * observable list exposed read-only, so later changes to the item's own list do not show there.
 * The error text is split around one angle-bracketed section into the text before it, the link
 * text and the text after it. Validation lookups through the indexer also switch on the shared
 * error style whenever the item reports an error.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls;

using EvmeDex.UploadPlugin.View;
using EvmeDex.UploadPlugin.Model.Interfaces;

namespace EvmeDex.UploadPlugin.ViewModel
{
    /// <summary> 
    /// Represents a single library item that will be displayed as one of the tree items
    /// </summary>
    public class LibraryItemViewModel : IDataErrorInfo, INotifyPropertyChanged
    {
        /// <summary>
        /// Nearly every value here comes from this item; the constructor dereferences it, so a null
        /// item throws at once.
        /// </summary>
        readonly ILibraryItem _libraryItem;

        public LibraryItemViewModel(ILibraryItem libraryItem)
        {
            _libraryItem = libraryItem;

            // Each name is copied into the backing collection, which already exists at this point
            // because it is created by a field initializer.
            foreach (string file in _libraryItem.RequiredFiles)
            {
                requiredFiles.Add(file);
            }

            RequiredFiles = new ReadOnlyObservableCollection<string>(requiredFiles);

            // Starts as an empty string rather than null; nothing in this class assigns it
            // afterwards.
            CommonConfusionsUrl = string.Empty;
        }

        public void AddErrorString(string errorString)
        {
            _libraryItem.AddErrorString(errorString);
        }

        public void ClearErrors()
        {
            _libraryItem.ClearErrors();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when there is a subscriber.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        public string Title
        {
            get { return this._libraryItem.Title; }
        }

        public string Description
        {
            get { return this._libraryItem.Description; }
        }

        public string TemplateFileName
        {
            get { return this._libraryItem.FileName; }
        }

        public string PackageFileName
        {
            get { return this._libraryItem.PackageFileName; }
        }

        public string CommonConfusionsUrl
        {
            get;
            set;
        }

        public ILibraryItem LibraryItem
        {
            get { return this._libraryItem; }
        }

        /// <summary>
        /// Backing store for RequiredFiles; the read-only wrapper shows whatever this collection
        /// holds.
        /// </summary>
        ObservableCollection<string> requiredFiles = new ObservableCollection<string>();
        public ReadOnlyObservableCollection<string> RequiredFiles { get; private set; }

        public bool TemplateIsValid
        {
            get
            {
                // A template package is valid only with at least one required file, the server
                // enabled and no error text; files and urls are always valid, template libraries
                // and unknown types never.
                switch (_libraryItem.UploadItemType)
                {
                    case UploadItemType.hdpkg:
                        // The count is read from the live item, not from the RequiredFiles copy
                        // made at construction.
                        return (_libraryItem.RequiredFiles.Count > 0 && 
                            this._libraryItem.ServerIsEnabled &&
                            string.IsNullOrEmpty(this._libraryItem.Error));

                    case UploadItemType.File:
                        return true;

                    case UploadItemType.templateLibrary:
                        return false;

                    case UploadItemType.Url:
                        return true;

                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Visible exactly when TemplateIsValid is true; TemplateErrorsVisibility gives the
        /// opposite result.
        /// </summary>
        public System.Windows.Visibility LibraryItemVisibility
        {
            get
            {
                if (TemplateIsValid)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        public System.Windows.Visibility LibraryItemIsTemplateVisibility
        {
            get
            {
                // Depends only on the file name, not on whether the item is valid.
                if (HelperClass.IsTemplateFile(this._libraryItem.FileName))
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        public System.Windows.Visibility TemplateErrorsVisibility
        {
            get
            {
                return this.TemplateIsValid ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            }
        }

        public string ErrorTextBeforeHyperLink
        {
            get
            {
                if (string.IsNullOrEmpty(Error)) return string.Empty;

                // Returns everything before the first '<', or the whole error when there is no
                // '<'; for example, "See <help> now" gives "See ".
                int startIndex = Error.IndexOf('<');
                if (startIndex == -1) return Error;

                return Error.Substring(0, startIndex);
            }
            // The setters are empty, so any value a binding writes back is discarded.
            set
            {
            }
        }

        public string ErrorTextOfHyperLink
        {
            get
            {
                if (string.IsNullOrEmpty(Error)) return string.Empty;

                // Both indexes are of first occurrences, so a '>' that comes before the first '<'
                // yields no link text.
                int startIndex = Error.IndexOf('<'); // skip the < symbol
                int endIndex = Error.IndexOf('>'); // exclude the > symbol
                if (startIndex == -1 || endIndex == -1 || startIndex >= endIndex)
                {
                    return string.Empty;
                }

                // Example: in "See <help> now", '<' is at 4 and '>' at 9, so after the shifts
                // start is 5 and end is 8, and Substring(5, 4) gives "help"; "<>" gives start 1
                // and end 0, a length of 0 and an empty string.
                startIndex++;
                endIndex--;
                return Error.Substring(startIndex, endIndex - startIndex + 1); // zero based indexing
            }
            set
            {
            }
        }

        public string ErrorTextAfterHyperLink
        {
            get
            {
                if (string.IsNullOrEmpty(Error)) return string.Empty;

                // Returns the text after the first '>', even when no '<' comes before it; for "See
                // <help> now" this is " now".
                int endIndex = Error.IndexOf('>');
                if (endIndex == -1) return string.Empty;

                return Error.Substring(endIndex + 1);
            }
            set
            {
            }
        }

        /// <summary>
        /// Read from the item on every access, so the three split properties always reflect the
        /// item's current error text.
        /// </summary>
        public string Error
        {
            get
            {
                return this._libraryItem.Error;
            }
        }
        public string this[string columnName]
        {
            get
            {
                // The validation text for each column comes from the item; a non-empty result also
                // calls HelperClass.SetErrorStyle before it is returned.
                string result = this._libraryItem[columnName];
                if (!string.IsNullOrEmpty(result))
                {
                    HelperClass.SetErrorStyle();
                }
                return result;
            }
        }

        
        /// <summary>
        /// Set the color that appears on a row in the library treeview when mouse clicked down on that row
        /// </summary>
        private static Brush _mouseOverValidBrush;
        /// <summary>
        /// Created on first read and then shared by all instances, because the backing field is
        /// static.
        /// </summary>
        private static Brush MouseOverValidBrush
        {
            get
            {
                if (_mouseOverValidBrush == null)
                {
                    _mouseOverValidBrush = new SolidColorBrush(Colors.Aquamarine);
                }
                return _mouseOverValidBrush;
            }
        }

        private static Brush _mouseOverErrorBrush;
        /// <summary>
        /// Uses the same lazily created static brush pattern as MouseOverValidBrush.
        /// </summary>
        private static Brush MouseOverErrorBrush
        {
            get
            {
                if (_mouseOverErrorBrush == null)
                {
                    _mouseOverErrorBrush = new SolidColorBrush(Colors.IndianRed);
                }
                return _mouseOverErrorBrush;
            }
        }
    }
}
