/*
 * Holds eight unsigned 32-bit memory figures, and its sequential layout keeps them in declared
 * order for native code that reads the struct.
 */
using System.Runtime.InteropServices;

namespace Selretor.Framework
{
	#region MEMORYINFO操作

	[StructLayout(LayoutKind.Sequential)]
	public struct MemoryInfo
	{
		public uint   dwLength;            
		public uint   dwMemoryLoad;    
		public uint   dwTotalPhys;    
		public uint   dwAvailPhys;    
		public uint   dwTotalPageFile;
		public uint   dwAvailPageFile;
		public uint   dwTotalVirtual;  
		public uint   dwAvailVirtual;
	}  
    #endregion
}
