/*
 * Declares, for COM interop, only the members the program uses on a library-entity object and on
 * the MSHTML form, input, select and textarea elements, an element collection and an event object,
 * plus a delegate for the form's onsubmit handler. Each interface is marked ComImport and
 * TypeIdentifier with a GUID, so the runtime treats it as equivalent to the full interface with
 * that GUID rather than as a new type. Only the declared members can be reached through these
 * types. The MSHTML interfaces are marked IDispatch, so each call is routed by the DispId on the
 * member, and every id and GUID must match the COM object exactly.
 */
using System;
namespace EvmeDex {
	/// <summary>Summary description for _LibraryEntity2.</summary>
	[System.Runtime.InteropServices.ComImportAttribute][System.Reflection.DefaultMemberAttribute("Item")][System.Runtime.InteropServices.GuidAttribute("84CEB33E-E30D-4D7E-9ABA-C6D6D9EDCBF3")][System.Runtime.InteropServices.TypeIdentifierAttribute]
	public interface _LibraryEntity2 : _LibraryEntity, System.Collections.IEnumerable {
		/// <summary>
		/// Item has DispId 0 and is named by the interface's DefaultMember("Item"), which makes it
		/// the default member. It takes an int and returns the child entry as a LibraryEntity
		/// interface pointer.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(0)][return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]EvmeDex.LibraryEntity Item([System.Runtime.InteropServices.InAttribute()]int index);
		/// <summary>
		/// Count is read-only. Together with Item(int) and the inherited IEnumerable, it lets
		/// callers walk entries either by index or with foreach.
		/// </summary>
		int Count { [System.Runtime.InteropServices.DispIdAttribute(1)]get; }
		/// <summary>
		/// isFolder has only a getter under DispId 5, so assigning to it will not compile.
		/// </summary>
		bool isFolder { [System.Runtime.InteropServices.DispIdAttribute(5)]get; }
		/// <summary>
		/// Title's getter and setter share DispId 6, and both are marshaled as BSTR, so the string
		/// is converted on every read and write. Description (7) and TemplatePath (8) below follow
		/// the same pattern, and changing any one id would route the call to a different member.
		/// </summary>
		string Title { [System.Runtime.InteropServices.DispIdAttribute(6)][return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]get; [System.Runtime.InteropServices.DispIdAttribute(6)][param: System.Runtime.InteropServices.InAttribute()][param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]set; }
		string Description { [System.Runtime.InteropServices.DispIdAttribute(7)][return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]get; [System.Runtime.InteropServices.DispIdAttribute(7)][param: System.Runtime.InteropServices.InAttribute()][param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]set; }
		/// <summary>
		/// TemplatePath can be both read and written, while TemplateFullPath at the end of the
		/// interface has only a getter.
		/// </summary>
		string TemplatePath { [System.Runtime.InteropServices.DispIdAttribute(8)][return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]get; [System.Runtime.InteropServices.DispIdAttribute(8)][param: System.Runtime.InteropServices.InAttribute()][param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]set; }
		/// <summary>
		/// Parent is read-only and typed as LibraryEntity, not _LibraryEntity2, so code moving up
		/// the tree gets that type back.
		/// </summary>
		EvmeDex.LibraryEntity Parent { [System.Runtime.InteropServices.DispIdAttribute(9)][return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]get; }
		/// <summary>
		/// TemplateFullPath uses DispId 101, outside the 0 to 9 run used by the other members here.
		/// That id must be kept as written for the read to reach the right member.
		/// </summary>
		string TemplateFullPath { [System.Runtime.InteropServices.DispIdAttribute(101)][return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]get; }
	}
} 
namespace mshtml {
    
    
	/// <summary>Summary description for DispHTMLFormElement.</summary>
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Reflection.DefaultMemberAttribute("item")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
	[System.Runtime.InteropServices.GuidAttribute("3050F510-98B5-11CF-BB82-00AA00BDCE0B")]
	public interface DispHTMLFormElement {
		/// <summary>
		/// getAttribute reads the named attribute of the form as a VARIANT, which arrives as
		/// object, so callers must check or cast its runtime type. lFlags is optional and is passed
		/// as 0 when omitted.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[System.Runtime.InteropServices.DispIdAttribute(-2147417610)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
		object getAttribute(
            [System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            string strAttributeName, 
            [System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.Optional()]
            [System.Runtime.InteropServices.DefaultParameterValueAttribute(((int)(0)))]
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            int lFlags);
		/// <summary>
		/// all is get-only and marshaled as IDispatch but typed as plain object. Its members must
		/// be reached late-bound or after casting to a declared interface.
		/// </summary>
		object all {
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
			[System.Runtime.InteropServices.DispIdAttribute(-2147417074)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]
			get;
		}
		/// <summary>
		/// getElementsByTagName sends the tag name as a BSTR and returns the IHTMLElementCollection
		/// declared below, which can be walked with foreach through that interface's GetEnumerator.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[System.Runtime.InteropServices.DispIdAttribute(-2147417027)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)]
		IHTMLElementCollection getElementsByTagName([System.Runtime.InteropServices.InAttribute()][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]string v);
	}
    
	/// <summary>Summary description for DispHTMLInputElement.</summary>
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
	[System.Runtime.InteropServices.GuidAttribute("3050F57D-98B5-11CF-BB82-00AA00BDCE0B")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface DispHTMLInputElement {
		/// <summary>
		/// setAttribute writes a named attribute. The value goes through as a VARIANT, so a boxed
		/// .NET value is converted by the marshaler. lFlags is optional here with a default of 1,
		/// unlike getAttribute's default of 0, so leaving it out of the two calls sends different
		/// flags.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[System.Runtime.InteropServices.DispIdAttribute(-2147417611)]
		void setAttribute(
            [System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            string strAttributeName, 
            [System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
            object AttributeValue, 
            [System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.Optional()]
            [System.Runtime.InteropServices.DefaultParameterValueAttribute(1)]
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            int lFlags);
		/// <summary>
		/// This getAttribute has the same shape, DispId and default of 0 as the form's. It is
		/// declared again because these dispatch interfaces share no base interface here.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[System.Runtime.InteropServices.DispIdAttribute(-2147417610)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
		object getAttribute(
            [System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            string strAttributeName, 
            [System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.Optional()]
            [System.Runtime.InteropServices.DefaultParameterValueAttribute(((int)(0)))]
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            int lFlags);
		/// <summary>
		/// name has a read/write pair on one DispId, each marshaled as BSTR.
		/// </summary>
		string name {
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
			[System.Runtime.InteropServices.DispIdAttribute(-2147418112)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
			get;
            // The setter must carry the same DispId as the getter, or the write would reach a
            // different member from the read.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147418112)]
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
			set;
		}
	}
    
	/// <summary>Summary description for DispHTMLSelectElement.</summary>
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.GuidAttribute("3050F531-98B5-11CF-BB82-00AA00BDCE0B")]
	[System.Reflection.DefaultMemberAttribute("item")]
	[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface DispHTMLSelectElement {
		/// <summary>
		/// The select element declares getAttribute and name but no setAttribute. Through this
		/// type, name is the only attribute that can be changed.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[System.Runtime.InteropServices.DispIdAttribute(-2147417610)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
		object getAttribute(
            [System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            string strAttributeName, 
            [System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.Optional()]
            [System.Runtime.InteropServices.DefaultParameterValueAttribute(((int)(0)))]
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            int lFlags);
		/// <summary>
		/// Same name pair as on the input element, with the same DispId for get and set.
		/// </summary>
		string name {
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
			[System.Runtime.InteropServices.DispIdAttribute(-2147418112)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
			get;
			// The setter keeps the getter's DispId so that reads and writes address one property.
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
			[System.Runtime.InteropServices.DispIdAttribute(-2147418112)]
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
			set;
		}
	}
    
	/// <summary>Summary description for DispHTMLTextAreaElement.</summary>
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.GuidAttribute("3050F521-98B5-11CF-BB82-00AA00BDCE0B")]
	[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface DispHTMLTextAreaElement {
		/// <summary>
		/// The textarea element gets the same setAttribute as the input element, including the
		/// default of 1 for lFlags when it is omitted.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[System.Runtime.InteropServices.DispIdAttribute(-2147417611)]
		void setAttribute(
            [System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            string strAttributeName, 
            [System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
            object AttributeValue, 
            [System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.Optional()]
            [System.Runtime.InteropServices.DefaultParameterValueAttribute(1)]
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            int lFlags);
		/// <summary>
		/// getAttribute returns object from a VARIANT, with lFlags defaulting to 0, as on the other
		/// element types.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
		[System.Runtime.InteropServices.DispIdAttribute(-2147417610)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
		object getAttribute(
            [System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            string strAttributeName, 
            [System.Runtime.InteropServices.In()]
            [System.Runtime.InteropServices.Optional()]
            [System.Runtime.InteropServices.DefaultParameterValueAttribute(((int)(0)))]
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            int lFlags);
		/// <summary>
		/// name is readable and writable through one DispId, with both directions marshaled as
		/// BSTR.
		/// </summary>
		string name {
			[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
			[System.Runtime.InteropServices.DispIdAttribute(-2147418112)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
			get;
            // The setter has to match the getter's DispId for the property to round-trip.
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
            [System.Runtime.InteropServices.DispIdAttribute(-2147418112)]
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
			set;
		}
	}
}
namespace mshtml {
    
    
	/// <summary>Summary description for HTMLFormElementEvents2.</summary>
	[System.Runtime.InteropServices.TypeIdentifierAttribute("3050f1c5-98b5-11cf-bb82-00aa00bdce0b", "mshtml.HTMLFormElementEvents2_onsubmitEventHandler")]
	public delegate bool HTMLFormElementEvents2_onsubmitEventHandler([System.Runtime.InteropServices.InAttribute()][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] IHTMLEventObj pEvtObj);

	/// <summary>Summary description for IHTMLElementCollection.</summary>
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Reflection.DefaultMemberAttribute("item")]
	[System.Runtime.InteropServices.GuidAttribute("3050F21F-98B5-11CF-BB82-00AA00BDCE0B")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IHTMLElementCollection : System.Collections.IEnumerable {
		/// <summary>
		/// GetEnumerator uses new to replace the IEnumerable member, and
		/// EnumeratorToEnumVariantMarshaler wraps the COM enumerator the collection returns as a
		/// .NET IEnumerator, which foreach then uses. Each item comes out as object and must be
		/// cast to the wanted element interface, such as DispHTMLInputElement.
		/// </summary>
		[System.Runtime.InteropServices.DispIdAttribute(-4)]
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.CustomMarshaler, MarshalType="System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.3300.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		new System.Collections.IEnumerator GetEnumerator();
	}

	/// <summary>Summary description for IHTMLEventObj.</summary>
	[System.Runtime.InteropServices.ComImportAttribute()]
	[System.Runtime.InteropServices.GuidAttribute("3050F32D-98B5-11CF-BB82-00AA00BDCE0B")]
	[System.Runtime.InteropServices.TypeIdentifierAttribute()]
	public interface IHTMLEventObj {
		/// <summary>
		/// returnValue is the one member declared on the event object. An IHTMLEventObj is what the
		/// onsubmit delegate receives, and that delegate also returns bool.
		/// </summary>
		object returnValue {
			// The getter hands back a VARIANT as object, so its runtime type depends on what was
			// stored.
			[System.Runtime.InteropServices.DispIdAttribute(1007)]
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
			get;
			// The setter shares the getter's DispId and marshals the value as a VARIANT, so any
			// boxed value can be assigned.
			[System.Runtime.InteropServices.DispIdAttribute(1007)]
            [param: System.Runtime.InteropServices.In()]
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
			set;
		}
	}
}
