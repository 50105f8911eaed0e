using System;
using System.IO;
using System.Runtime.InteropServices;

public class ImportUtilities
{
	public static void ConvertToType<T>(byte[] byteArray, ref T typeIn)
	{
		int num = Marshal.SizeOf(typeIn);
		IntPtr intPtr = Marshal.AllocHGlobal(num);
		Marshal.Copy(byteArray, 0, intPtr, num);
		typeIn = (T)((object)Marshal.PtrToStructure(intPtr, typeof(T)));
		Marshal.FreeHGlobal(intPtr);
	}

	public static void ConvertToString(byte[] byteArray, ref string stringIn, int bytesToRead)
	{
		IntPtr intPtr = Marshal.AllocHGlobal(bytesToRead);
		Marshal.Copy(byteArray, 0, intPtr, bytesToRead);
		stringIn = Marshal.PtrToStringAnsi(intPtr, bytesToRead).TrimEnd('\0');
		Marshal.FreeHGlobal(intPtr);
	}

	public static byte[] ReadBinaryStream(BinaryReader binReader, int size)
	{
		byte[] result = new byte[size];
		binReader.Read(result, 0, size);
		return result;
	}
}
