/*
 * Declares the COM-visible interface that lets outside callers show or hide the outliner.
 */
using System.Windows;
using System.Runtime.InteropServices;

namespace SolnoNex
{
    [ComVisible(true)]
    public interface IAddInComAPI
    {
        void ShowOutliner();
        void HideOutliner();
    }
}
