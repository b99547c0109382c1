/*
 * Compares two objects of the same shape field by field through reflection, building a tree that
 * marks where their values differ and records each leaf's byte offset and size. The static
 * FillSelf creates the root. FillSelfWithouthDiff treats primitives and enums as leaves, and hands
 * arrays and other types to FillSelf_Array and FillSelf_Struct, which create one child per element
 * or field. The ref counters row_index and offset are shared across the whole walk, so items are
 * numbered in pre-order and offsets are running sums of leaf sizes in visit order, with no padding
 * added. SetDiff flags an item and all its ancestors, and Commit copies a differing item's bytes
 * from the right buffer into the left one.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EvvaVo {

	public class ObjDiffItem {

		public enum ItemKind {
			Unknown = 0,
			Struct = 1,
			Array = 2,
			String8 = 3,
			String16 = 4,
			Reserved = 5,
			Enum = 6,
			Value = 7,
		}


		public delegate void DebugPrintDelegate( ObjDiffItem item );


		protected ObjDiffItem		_parent;
		protected Object            _obj_l;
		protected Object            _obj_r;
		protected List<ObjDiffItem> _children;
		protected int				_offset;
		protected int				_size;
		protected int				_level;
		protected string			_name;
		protected int				_index;
		protected bool				_is_diff;
		protected ItemKind			_kind;
		protected int				_row_index;
		protected DebugPrintDelegate _debugPrintDlg;
		protected Type				_type;


		/// <summary>
		/// Taking row_index by ref lets each new item claim the next row number. A child inherits
		/// its parent's print delegate and sits one level below it.
		/// </summary>
		public ObjDiffItem( ObjDiffItem parent, ref int row_index ) {
			_type = null;
			_parent = parent;
			if ( _parent != null ) {
				_debugPrintDlg = parent._debugPrintDlg;
				_level = parent._level + 1;
			} else {
				_debugPrintDlg = null;
				_level = 0;
			}
			_row_index = row_index;
			row_index++;
			_obj_l = null;
			_obj_r = null;
			_children = new List<ObjDiffItem>();
			_offset = 0;
			_size = 0;
			_kind = ItemKind.Unknown;
			_name = "";
			_index = -1;
			_is_diff = false;
		}


		public static ObjDiffItem FillSelf( Object obj_l, Object obj_r ) {
			return ObjDiffItem.FillSelf( obj_l, obj_r, null );
		}


		public static ObjDiffItem FillSelf( Object obj_l, Object obj_r, DebugPrintDelegate debugPrintDlg ) {
			int row_index = 0;
			ObjDiffItem item = new ObjDiffItem( null, ref row_index );
			int offset = 0;
			// Null is returned if either object is null or any step of the walk fails, so a caller
			// never gets a partial tree.
			if ( !item.FillSelf( null, ref row_index, ref offset, obj_l, obj_r, -1 ) ) {
				return null;
			}
			return item;
		}


		public virtual bool FillSelf( FieldInfo fi, ref int row_index, ref int offset, Object obj_l, Object obj_r, int index ) {
			if ( !FillSelfWithouthDiff( fi, ref row_index, ref offset, obj_l, obj_r, index ) ) {
				return false;
			}
			SetDiff();
			return true;
		}


		/// <summary>
		/// Already-flagged items and Reserved items are skipped. Otherwise the left and right
		/// display strings are compared, so values with the same text count as equal. Array items
		/// compare as empty strings and become different only through a child. Flagging walks up to
		/// the root.
		/// </summary>
		public virtual void SetDiff() {
			if ( _is_diff ) {
				return;
			}
			if ( _kind == ItemKind.Reserved ) {
				return;
			}
			if ( String.Equals( ValueR, ValueL ) ) {
				return;
			}
			_is_diff = true;
			ObjDiffItem p = _parent;
			while ( p != null ) {
				p._is_diff = true;
				p = p.Parent;
			}
		}


		public virtual void SetName( FieldInfo fi, Type type ) {
			if ( fi != null ) {
				_name = fi.Name;
			} else {
				_name = type.Name;
			}
		}


		public virtual bool IsReserved( FieldInfo fi ) {
			if ( fi == null ) {
				return false;
			}
			return Attribute.IsDefined( fi, typeof( ReserveAttribute ) );
		}


		public virtual bool IsString8( FieldInfo fi ) {
			if ( fi == null ) {
				return false;
			}
			return Attribute.IsDefined( fi, typeof( String8Attribute ) );
		}


		public virtual bool IsString16( FieldInfo fi ) {
			if ( fi == null ) {
				return false;
			}
			return Attribute.IsDefined( fi, typeof( String16Attribute ) );
		}


		protected virtual void DebugPrintContent() {
			if ( _debugPrintDlg == null ) {
				return;
			}
			try {
				_debugPrintDlg( this );
			} catch {
			}
		}

		
		/// <summary>
		/// The type is taken from the left object. Only child items get a name, because SetName
		/// runs only when there is a parent. A primitive leaf's size comes from Marshal.SizeOf: for
		/// example, an int visited at offset 8 gets size 4 and moves the shared offset to 12.
		/// </summary>
		public virtual bool FillSelfWithouthDiff( FieldInfo fi, ref int row_index, ref int offset, Object obj_l, Object obj_r, int index ) {
			if ( obj_l == null ||  obj_r == null ) {
				return false;
			}
			_type = obj_l.GetType();
			_obj_l = obj_l;
			_obj_r = obj_r;
			_offset = offset;
			_index = index;
			if ( _parent != null ) {
				SetName( fi, _type );
			}
			if ( _type.IsPrimitive ) {
				_size = Marshal.SizeOf( _type );
				offset += _size;
				if ( IsReserved( fi ) ) {
					_kind = ItemKind.Reserved;
				} else {
					_kind = ItemKind.Value;
				}
				DebugPrintContent();
				return true;
			}
			if ( _type.IsEnum ) {
				_size = Marshal.SizeOf( _type );
				offset += _size;
				_kind = ItemKind.Enum;
				DebugPrintContent();
				return true;
			}
			if ( _type.IsArray ) {
				if ( !FillSelf_Array( fi, ref row_index, ref offset, obj_l, obj_r ) ) {
					return false;
				}
			} else {
				if ( !FillSelf_Struct( ref row_index, ref offset, obj_l, obj_r ) ) {
					return false;
				}
			}
			return true;
		}

		
		public bool FillSelf_Array( FieldInfo fi, ref int row_index, ref int offset, Object obj_l, Object obj_r ) {
			Array ar_l = obj_l as Array;
			// An empty array, or two arrays of different lengths, fails the whole tree.
			if ( ar_l == null || ar_l.Length <= 0 ) {
				return false;
			}
			Array ar_r = obj_r as Array;
			if ( ar_r == null || ar_r.Length <= 0 || ar_r.Length != ar_l.Length ) {
				return false;
			}
			_kind = ItemKind.Array;
			Type array_type = obj_l.GetType();
			Type ar_el_type = array_type.GetElementType();
			if ( ar_el_type == null ) {
				return false;
			}
			// A primitive-element array marked Reserve, String8 or String16 becomes a single leaf
			// whose size is the length times the element size: 16 ushort elements give 32 bytes.
			// Unmarked arrays fall through and get one child per element.
			if ( ar_el_type.IsPrimitive ) {
				int el_size = Marshal.SizeOf( ar_el_type );
				SetName( fi, array_type );
				_size = ar_l.Length * el_size;
				if ( IsReserved( fi ) ) {
					_kind = ItemKind.Reserved;
					offset += ( ar_l.Length * el_size );
					DebugPrintContent();
					return true;
				}
				if ( IsString8( fi ) ) {
					_kind = ItemKind.String8;
					offset += ( ar_l.Length * el_size );
					DebugPrintContent();
					return true;
				}
				if ( IsString16( fi ) ) {
					_kind = ItemKind.String16;
					offset += ( ar_l.Length * el_size );
					DebugPrintContent();
					return true;
				}
			}
			for ( int i = 0; i < ar_l.Length; i++ ) {
				Object child_obj_l = ar_l.GetValue( i );
				Object child_obj_r = ar_r.GetValue( i );
				ObjDiffItem child = new ObjDiffItem( this, ref row_index );
				// Each element child receives the array's FieldInfo, so it shares the array's name
				// and attributes and is told apart only by its index.
				if ( !child.FillSelf( fi, ref row_index, ref offset, child_obj_l, child_obj_r, i ) ) {
					return false;
				}
				_children.Add( child );
			}
			return true;
		}


		public bool FillSelf_Struct( ref int row_index, ref int offset, Object obj_l, Object obj_r ) {
			// Поля
			FieldInfo[] ar = obj_l.GetType().GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic );
			if ( ar.Length == 0 ) {
				return false;
			}
			foreach ( FieldInfo fi in ar ) {
				if ( fi == null ) {
					return false;
				}
				Object child_obj_l = fi.GetValue( obj_l );
				if ( child_obj_l == null ) {
					return false;
				}
				Object child_obj_r = fi.GetValue( obj_r );
				if ( child_obj_r == null ) {
					return false;
				}
				ObjDiffItem child = new ObjDiffItem( this, ref row_index );
				if ( !child.FillSelf( fi, ref row_index, ref offset, child_obj_l, child_obj_r, -1 ) ) {
					return false;
				}
				_children.Add( child );
			}
			return true;
		}


		public string Name {
			get {
				string name = _name;
				// _index is zero-based but displayed one-based, so element 0 reads as "[1]".
				if ( _index >= 0 ) {
					name += "[" + ( _index + 1 ).ToString() + "]";
				}
				return name;
			}
		}


		public string XPath {
			get {
				// Starts from the item's bare _name, so the item's own index suffix is left out,
				// while each ancestor contributes its Name including its index.
				string name = _name;
				ObjDiffItem par = _parent;
				while ( par != null ) {
					name = par.Name + "/" + name;
					par = par.Parent;
				}
				return name;
			}
		}


		public string ValueL {
			get {
				return GetValue( _obj_l );
			}
		}


		public string ValueR {
			get {
				return GetValue( _obj_r );
			}
		}


		/// <summary>
		/// Only items flagged as different and with a positive size are copied. It moves _size
		/// bytes at _offset from the right buffer into the left one, at the same position.
		/// </summary>
		public virtual void Commit( ref byte[] mp_data_l, ref byte[] mp_data_r ) {
			if ( !IsDiff ) {
				return;
			}
			if ( _size <= 0 ) {
				return;
			}
			if ( mp_data_l == null || mp_data_r == null ) {
				return;
			}
			Array.Copy( mp_data_r, _offset, mp_data_l, _offset, _size );
		}


		/// <summary>
		/// Copies size bytes from data into the left buffer at this item's offset plus the given
		/// offset. The IsDiff and size checks of the other overload are not applied here.
		/// </summary>
		public virtual void Commit( ref byte[] mp_data_l, byte[] data, int offset, int size ) {
			Array.Copy( data, offset, mp_data_l, _offset + offset, size );
		}
		

		protected string GetValue( Object obj ) {
			if ( obj == null ) {
				return "";
			}
			switch ( _kind ) {
				case ItemKind.Array:
				case ItemKind.Reserved:
					return "";
				case ItemKind.String8:
					return TextUtilites.GetAsciiString( (byte[]) obj );
				case ItemKind.String16:
					return TextUtilites.GetUnicodeString( (byte[]) obj );
				// An enum shows its description when EnumUtilities returns a non-empty one, and
				// otherwise falls back to ToString.
				case ItemKind.Enum:
					string description = EnumUtilities.GetDescription( (Enum) obj );
					if ( String.IsNullOrEmpty( description ) ) {
						goto case ItemKind.Value;
					}
					return description;
				case ItemKind.Value:
					return obj.ToString();
			}
			return obj.ToString();
		}


		public bool IsNode {
			get {
				// An item counts as a node when it has children or has zero size.
				if ( _children.Count > 0 ) {
					return true;
				}
				if ( _size != 0 ) {
					return false;
				}
				return true;
			}
		}


		public bool IsDiff {
			get {
				return _is_diff;
			}
		}


		public ObjDiffItem Parent {
			get {
				return _parent;
			}
		}


		/// <summary>
		/// Recurses up through the parents until it reaches the item that has none.
		/// </summary>
		public ObjDiffItem Root {
			get {
				if ( _parent == null ) {
					return this;
				}
				return _parent.Root;
			}
		}


		public Object Left {
			get {
				return _obj_l;
			}
		}


		public Object Right {
			get {
				return _obj_r;
			}
		}


		public List<ObjDiffItem> Children {
			get {
				return _children;
			}
		}


		public int Offset {
			get {
				return _offset;
			}
		}


		public int Size {
			get {
				return _size;
			}
		}


		public ItemKind Kind {
			get {
				return _kind;
			}
		}


		public int RowIndex {
			get {
				return _row_index;
			}
		}


		public DebugPrintDelegate DebugPrintDlg {
			get {
				return _debugPrintDlg;
			}
			set {
				_debugPrintDlg = value;
			}
		}


		public int Level {
			get {
				return _level;
			}
		}


		public Type ObjType {
			get {
				return _type;
			}
		}

	}

}
