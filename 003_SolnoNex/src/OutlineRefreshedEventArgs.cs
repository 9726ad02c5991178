/*
 * Carries the outline tree and sorted variable names produced by one RefreshOutline call to
 * OutlineRefreshed handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SolnoNex
{
    public class OutlineRefreshedEventArgs : EventArgs
    {
        /// <summary>
        /// Stores the given references, so handlers share the same collections the model keeps.
        /// </summary>
        public OutlineRefreshedEventArgs(ObservableCollection<OutlineNode> outlineNodes, SortedSet<string> variableNames)
        {
            OutlineNodes = outlineNodes;
            VariableNames = variableNames;
        }

        public ObservableCollection<OutlineNode> OutlineNodes { get; private set; }

        public SortedSet<string> VariableNames { get; private set; }
    }
}
