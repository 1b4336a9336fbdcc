/*
 * Holds the host's function table as it is laid out in memory, with the function pointers in
 * native order. Each public method turns one pointer into a cdecl delegate on every call and
 * invokes it, so nothing is kept between calls. The struct is Sequential, so the count and order
 * of fields must match the host's table even for pointers that have no wrapper here. String
 * arguments are marshalled as ANSI.
 */
using System;
using System.Runtime.InteropServices;

namespace AmiBroker.Plugin.Models
{
    /// <summary>
    /// The ADK's InfoSite: the table of host functions that AmiBroker hands to Configure so that the
    /// plug-in can fill its symbol list and categories.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct InfoSite
    {
        public int StructSize;
        private IntPtr _getStockQty;
        private IntPtr _addStock;
        private IntPtr _setCategoryName;
        private IntPtr _getCategoryName;
        private IntPtr _setIndustrySector;
        private IntPtr _getIndustrySector;
        private IntPtr _addStockNew;

        /// <summary>
        /// Each delegate's parameters, return type and cdecl convention must match the host
        /// function, or its arguments are passed and read wrongly.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int GetStockQtyDelegate();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate int SetCategoryNameDelegate(int category, int item, string name);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int SetIndustrySectorDelegate(int industry, int sector);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate IntPtr AddStockNewDelegate(string ticker);

        public int GetStockQty()
        {
            return Marshal.GetDelegateForFunctionPointer<GetStockQtyDelegate>(_getStockQty)();
        }

        public int SetCategoryName(int category, int item, string name)
        {
            return Marshal.GetDelegateForFunctionPointer<SetCategoryNameDelegate>(_setCategoryName)(category, item, name);
        }

        public int SetIndustrySector(int industry, int sector)
        {
            return Marshal.GetDelegateForFunctionPointer<SetIndustrySectorDelegate>(_setIndustrySector)(industry, sector);
        }

        /// <summary>
        /// Returns a pointer into host-owned memory. The StockInfo there is read and written with
        /// PtrToStructure and StructureToPtr, and it is not freed by the plug-in.
        /// </summary>
        public IntPtr AddStockNew(string ticker)
        {
            return Marshal.GetDelegateForFunctionPointer<AddStockNewDelegate>(_addStockNew)(ticker);
        }
    }
}
