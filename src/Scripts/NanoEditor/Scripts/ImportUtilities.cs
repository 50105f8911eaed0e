/*
 * Converts raw bytes from binary files into marshalled structs and strings by copying them through
 * unmanaged memory.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

public class ImportUtilities
{
	public static void ConvertToType<T>(byte[] byteArray, ref T typeIn)
	{
		// The size comes from the current value of typeIn, so byteArray must hold at least that
		// many bytes.
		int size = Marshal.SizeOf(typeIn);
		IntPtr buffer = Marshal.AllocHGlobal(size);
		Marshal.Copy(byteArray, 0, buffer, size);
		typeIn = (T)Marshal.PtrToStructure(buffer, typeof(T));
		Marshal.FreeHGlobal(buffer);
	}

	public static void ConvertToString(byte[] byteArray, ref string stringIn, int bytesToRead)
	{
		IntPtr buffer = Marshal.AllocHGlobal(bytesToRead);
		Marshal.Copy(byteArray, 0, buffer, bytesToRead);
		// Reads fixed-width ANSI text and strips trailing NULs. For example, five text bytes
		// followed by zeros give a five-character string.
		stringIn = Marshal.PtrToStringAnsi(buffer, bytesToRead).TrimEnd('\0');
		Marshal.FreeHGlobal(buffer);
	}

	public static byte[] ReadBinaryStream(BinaryReader binReader, int size)
	{
		byte[] result = new byte[size];
		binReader.Read(result, 0, size);
		return result;
	}
}
