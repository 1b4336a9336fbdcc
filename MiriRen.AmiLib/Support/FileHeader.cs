/*
 * Carries a quote file's record count between header reads and writes.
 */
namespace MiriRen.Support
{
	internal sealed class FileHeader
	{
		public int RecordsCount { get; set; }
	}
}
