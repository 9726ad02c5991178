/*
 * Declares COM interop types for the host's library. It defines a parameterless delegate type for
 * the library-interface close event. It also defines an embedded COM interface for a library
 * entity that exposes a read/write Title, marshalled as a BSTR, and a read-only Parent, marshalled
 * as an interface pointer. Each accessor is bound to a fixed dispatch ID.
 */
namespace EvmeDex
{
    using System;
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.Windows;
    using System.Windows.Interop;

    /// <summary>
    /// Event handler for EvmeDex Library OnCloseEvent event
    /// </summary>
    [TypeIdentifier("ce28a102-60fa-4772-9301-90bb1e887161", "EvmeDex._ApplicationEvents_OnLibraryInterfaceCloseEventEventHandler")]
    public delegate void _ApplicationEvents_OnLibraryInterfaceCloseEventEventHandler();

    /// <summary>
    /// ComImport with TypeIdentifier makes this an embedded interop type, matched to the COM
    /// interface by its GUID; DefaultMember names Item as the default member.
    /// </summary>
    [
    DefaultMember("Item"),
    ComImport, 
    Guid("84CEB33D-E30D-4D7E-9ABA-C6D6D9EDCBF3"), 
    TypeIdentifier]
    public interface _LibraryEntity : IEnumerable
    {
        /// <summary>
        /// The getter and setter both carry DispId 6, so late-bound callers reach the same dispatch
        /// member for reading and writing.
        /// </summary>
        [DispId(6)]
        string Title{
            [DispId(6)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [DispId(6)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }
        
        [DispId(9)]
        LibraryEntity Parent{
            [DispId(9)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}
