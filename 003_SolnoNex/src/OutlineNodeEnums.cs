/*
 * Enums for outline nodes; Util.GetOutlineNodeType maps field keywords onto OutlineNodeType,
 * falling back to Variable.
 */
using System;

namespace SolnoNex
{
    public enum SeparatorVisibility
    {
        None,
        Top,
        Bottom
    }

    public enum OutlineNodeType
    {
        Variable,
        If,
        Else,
        End,
        Ask,
        Insert,
        Repeat,
        Span,
        Assemble,
        Play,
        Language,
        Debug
    }
}
