namespace MiriRen.AmiLib
{
    /// <summary>
    /// Internal class representing AMI file header structure
    /// </summary>
    internal class FileHeader
    {
        /// <summary>
        /// Number of records in the file
        /// </summary>
        public int RecordCount { get; set; }
    }
}
