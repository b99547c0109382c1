using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
	///************************************************************************
	/// <summary>
	/// Klasa Marshal helper to klasa z pomocniczymi metodami, wykorzystywanymi
	/// w procesie komunikacji z procesem kernel.
	/// </summary>
	///************************************************************************
	public sealed class MarshalHelper
	{
		/// <summary>
		/// Metoda wyznaczajaca wielkosc struktury obiektu z bufora struktury w bajtach.
		/// </summary>
		/// <param name="obj">struktura</param>
		/// <returns>wielkosc struktury w bajtach, >0 - wielkosc struktury w bajtach</returns>
		public static uint SizeOf(object obj)
		{
			// Returns 0 instead of throwing when the runtime cannot compute a marshalled size, for
			// example for a type without a layout, so callers must treat 0 as a failure.
			try {
				return (uint)Marshal.SizeOf(obj);
			} catch (Exception e) {
				Logger.LogException(e);
				return 0;
			}
		}


		/// <summary>
		/// Metoda zapisu obiektu (struktura) do bufora (bajtow)
		/// </summary>
		/// <param name="obj">struktura</param>
		/// <param name="data">tablica bajtow</param>
		/// <param name="offset">przesuniecie w tablicy bajtow</param>
		/// <returns>kod bledu</returns>
		public static ErrorCodes StructToByteArray(object obj, ref byte[] data, int offset)
		{
			if (data == null || obj == null) {
				return ErrorCodes.GenericError;
			}

			int datasize = Marshal.SizeOf(obj);
			// The record must fit completely between offset and the end of the buffer; a record
			// that would cross the end is rejected before any unmanaged memory is allocated.
			if (datasize > (data.Length - offset)) {
				return ErrorCodes.GenericError;
			}

			try {
				// allocate unmanaged memory
				IntPtr ptr_data = Marshal.AllocHGlobal(datasize);

				if (ptr_data == IntPtr.Zero) {
					return ErrorCodes.GenericError;
				}

				// clear the block so padding bytes are written as zeros
				Marshal.Copy(new byte[datasize], 0, ptr_data, datasize);

				// fDeleteOld is false because the block was just allocated and holds no earlier
				// structure whose fields would need releasing.
				Marshal.StructureToPtr(obj, ptr_data, false);
				// Only datasize bytes are written, starting at offset, so bytes before offset and
				// after the record stay untouched.
				Marshal.Copy(ptr_data, data, offset, datasize);
				Marshal.FreeHGlobal(ptr_data);
			} catch (Exception e) {
				Logger.LogException(e);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}


		/// <summary>
		/// Metoda odczytu strutury z bufora bajtow
		/// </summary>
		/// <typeparam name="T">typ structury</typeparam>
		/// <param name="data">dane (tablica bajtow)</param>
		/// <param name="offset">przesuniecie [w bloku danych]</param>
		/// <param name="structure">struktura</param>
		/// <returns>kod bledu</returns>
		public static ErrorCodes ByteArrayToStruct<T>(ref byte[] data, int offset, ref T structure)
		{
			byte[] myArr = data;
			if (data == null) {
				return ErrorCodes.GenericError;
			}

			// The size is taken from the current value of structure, so for a reference type T the
			// caller must pass an existing instance, not null.
			int datasize = Marshal.SizeOf(structure);
			if (datasize > (data.Length - offset)) {
				return ErrorCodes.GenericError;
			}

			try {
				// For a non-zero offset the record bytes are copied into a separate array so that
				// the pinned address is the start of the record; with offset 0 the caller's array
				// is pinned directly.
				if (offset > 0) {
					// kopiuj dane
					myArr = new byte[datasize];
					Array.Copy(data, offset, myArr, 0, datasize);
				}

				// Pinning keeps the garbage collector from moving the array while PtrToStructure
				// reads from its address.
				GCHandle boatHandle = GCHandle.Alloc(myArr, GCHandleType.Pinned);
				// PtrToStructure builds a new value from the bytes, and the ref parameter is
				// replaced with it.
				structure = (T)Marshal.PtrToStructure(boatHandle.AddrOfPinnedObject(), typeof(T));
				boatHandle.Free();
			} catch (Exception e) {
				Logger.LogException(e);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}


		/// <summary>
		/// Metoda odczytu strutury z bufora bajtow
		/// </summary>
		/// <typeparam name="T">typ structury</typeparam>
		/// <param name="data">dane (tablica bajtow)</param>
		/// <param name="offset">przesuniecie [w bloku danych]</param>
		/// <param name="structure">struktura</param>
		/// <returns>kod bledu</returns>
		public static ErrorCodes ByteArrayToStruct<T>(byte[] data, int offset, ref T structure)
		{
			byte[] myArr = data;
			if (data == null) {
				return ErrorCodes.GenericError;
			}

			int datasize = Marshal.SizeOf(structure);
			if (datasize > (data.Length - offset)) {
				return ErrorCodes.GenericError;
			}

			try {
				// Same slicing as the ref overload: a non-zero offset copies out exactly datasize
				// bytes so that the record starts at index 0 of the pinned array.
				if (offset > 0) {
					// kopiuj dane
					myArr = new byte[datasize];
					Array.Copy(data, offset, myArr, 0, datasize);
				}

				GCHandle boatHandle = GCHandle.Alloc(myArr, GCHandleType.Pinned);
				structure = (T)Marshal.PtrToStructure(boatHandle.AddrOfPinnedObject(), typeof(T));
				boatHandle.Free();
			} catch (Exception e) {
				Logger.LogException(e);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}


		/// <summary>
		/// Metoda kopiujaca zawartosc struktury do innej
		/// </summary>
		/// <typeparam name="T">typ structury</typeparam>
		/// <param name="src_struct">struktura zrodlowa</param>
		/// <param name="dest_struct">struktura docelowa</param>
		/// <returns>kod bledu</returns>
		public static ErrorCodes CopyStruct<T>(ref T src_struct, ref T dest_struct)
		{
			ErrorCodes error = ErrorCodes.NoError;

			if (src_struct == null || dest_struct == null) {
				return ErrorCodes.GenericError;
			}

			// The buffer is sized from the destination, so the source must marshal to no more
			// bytes than that or StructToByteArray returns an error.
			byte[] data = new byte[Marshal.SizeOf(dest_struct)];

			// The copy goes through marshalled bytes, so only fields that take part in marshalling
			// are carried over to the destination.
			error = StructToByteArray(src_struct, ref data, 0);
			if (error != 0) {
				return error;
			}

			error = ByteArrayToStruct(ref data, 0, ref dest_struct);
			if (error != 0) {
				return error;
			}

			return ErrorCodes.NoError;
		}


		/// <summary>
		/// Metoda kopiujaca zawartosc struktury do innej
		/// </summary>
		/// <typeparam name="T">typ structury</typeparam>
		/// <param name="src_struct">struktura zrodlowa</param>
		/// <param name="dest_struct">struktura docelowa</param>
		/// <returns>kod bledu</returns>
		public static ErrorCodes CopyStruct<T>(T src_struct, ref T dest_struct)
		{
			ErrorCodes error = ErrorCodes.NoError;

			if (src_struct == null || dest_struct == null) {
				return ErrorCodes.GenericError;
			}

			// Same rule as the ref overload: the source must fit in the buffer sized from the
			// destination.
			byte[] data = new byte[Marshal.SizeOf(dest_struct)];

			error = StructToByteArray(src_struct, ref data, 0);
			if (error != 0) {
				return error;
			}

			error = ByteArrayToStruct(ref data, 0, ref dest_struct);
			if (error != 0) {
				return error;
			}

			return ErrorCodes.NoError;
		}


		/// <summary>
		/// Metoda porownania 2 struktur/obiektow i zwrocenia wyniku
		/// </summary>
		/// <typeparam name="T">typ structury/obiektu</typeparam>
		/// <param name="struct1">struktura/obiekt pierwszy</param>
		/// <param name="struct2">struktura/obiekt drugi</param>
		/// <param name="diff">czy struktury/obiekty sie roznia</param>
		/// <returns>kod bledu</returns>
		public static ErrorCodes CompareStruct<T>(T struct1, T struct2, out bool diff)
		{
			diff = false;

			ErrorCodes error = ErrorCodes.NoError;

			// Two nulls count as equal and one null as different; in both cases no marshalling is
			// done.
			if (struct1 == null && struct2 == null) {
				diff = false;
				return ErrorCodes.NoError;
			}
			if (struct1 == null || struct2 == null) {
				diff = true;
				return ErrorCodes.NoError;
			}

			int size1, size2;
			byte[] buffer1, buffer2;
			int i;

			// Both buffers are sized from struct1; if struct2 marshals to more bytes,
			// StructToByteArray returns an error and that error is passed on.
			size1 = Marshal.SizeOf(struct1);
			buffer1 = new byte[size1];
			buffer2 = new byte[size1];

			error = StructToByteArray(struct1, ref buffer1, 0);
			if (error != 0) {
				return error;
			}
			error = StructToByteArray(struct2, ref buffer2, 0);
			if (error != 0) {
				return error;
			}

			diff = false;
			// The comparison stops at the first byte that differs; diff stays false only if all
			// size1 bytes match.
			for (i = 0; i < size1; i++) {
				if (buffer1[i] != buffer2[i]) {
					diff = true;
					break;
				}
			}

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Metoda porownania 2 struktur/obiektow na podstawie wartosci zapisanych w buforze struktury/obiektu, zwraca wartosc prawda, gdy sa takie same
		/// </summary>
		/// <typeparam name="T">typ structury/obiektu (IKernelStructure lub IKernelData)</typeparam>
		/// <param name="struct1">struktura/obiekt pierwszy</param>
		/// <param name="struct2">struktura/obiekt drugi</param>
		/// <returns>prawda, gdy sa takie same, w przeciwnym razie falsz</returns>
		public static bool CompareStruct<T>(T struct1, T struct2) where T : IKernelSerialize
		{
			try {
				// If only struct1 is null, GetSizeInBytes throws below, and the catch turns that
				// into false.
				if (struct1 == null && struct2 == null) { return true; }
				if (struct2 == null) { return false; }

				int pos = 0;
				// Each buffer is sized from its own object's GetSizeInBytes, so objects of
				// different sizes end up as arrays of different lengths.
				byte[] buffer1 = new byte[struct1.GetSizeInBytes()];
				byte[] buffer2 = new byte[struct2.GetSizeInBytes()];

				if (struct1.WriteToBuffer(buffer1, ref pos) != ErrorCodes.NoError) {
					return false;
				}

				// WriteToBuffer advances pos, so pos has to be reset before the second object is
				// written from index 0.
				pos = 0;
				if (struct2.WriteToBuffer(buffer2, ref pos) != ErrorCodes.NoError) {
					return false;
				}

				// The objects are compared by their serialized bytes, not by reference or by field
				// values.
				return LabObjUtilites.ArrayEquals(buffer1, buffer2);
			} catch {
				return false;
			}
		}
	}
}
