/*
 * Names a queued download by kind and data type only, without symbols.
 */
using MiriRen.Entities;
using MiriRen.Lib;

namespace MiriRen
{
    public class QueuedDownload
    {
        public SymbolType SymbolType { get; set; }
        public DataType DataType { get; set; }
    }    
}
