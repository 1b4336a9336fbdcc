/*
 * Reads quote records from a binary file made of a 32-byte header, whose first four bytes hold the
 * record count, followed by fixed 32-byte records. ReadQuotes loads the header, seeks to the last
 * records and reads them one by one until the limit is reached or a read fails.
 */
using System;
using System.IO;
using System.Collections.Generic;
using MiriRen.Entities;
using MiriRen.Support;

namespace MiriRen.AmiLib
{
	public class AmiReader : IDisposable
	{
		private FileStream _fs;
		private BinaryReader _br;
		private FileHeader _header;

		private bool _disposed;

		public AmiReader(string file)
		{
			// FileShare.ReadWrite lets this handle stay open while another handle writes to the
			// same file.
			_fs = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
			_br = new BinaryReader(_fs);
		}

		private void _ReadHeader()
		{
			_br.BaseStream.Seek(0x00, SeekOrigin.Begin);

			// A file shorter than four bytes leaves the header null, and ReadQuotes then returns
			// an empty list.
			try
			{
				var count = _br.ReadInt32();

				_header = new FileHeader { RecordCount = count };
			}
			catch { _header = null; }
		}

		/// <summary>
		/// Each record is two int32 values then six singles, 32 bytes in all; any read failure,
		/// such as reaching the end of the stream, returns null and ends the ReadQuotes loop.
		/// </summary>
		private Quote _ReadQuote()
		{
			try
			{
				var rec = new Quote();

				rec.Date = _br.ReadInt32();
				rec.Time = _br.ReadInt32();

				rec.Open = _br.ReadSingle();
				rec.High = _br.ReadSingle();
				rec.Low = _br.ReadSingle();
				rec.Close = _br.ReadSingle();
				rec.Volume = _br.ReadSingle();
				rec.OpenInt = _br.ReadSingle();

				return rec;
			}
			catch { return null; }
		}

		public List<Quote> ReadQuotes(int limit)
		{
			var list = new List<Quote>();

			_ReadHeader();

			if (_header == null)
				return list;

			var records = (limit <= _header.RecordCount) ? limit : _header.RecordCount;

			// Skips to the last limit records: with 100 records and limit 10 it seeks to 32 +
			// 90*32 = 2912, while a limit above the count starts at the first record.
			_br.BaseStream.Seek(32 + Math.Max(0, _header.RecordCount - limit) * 32, SeekOrigin.Begin);

			Quote rec;

			do
			{
				rec = _ReadQuote();

				if (rec != null)
					list.Add(rec);
			}
			while (rec != null && list.Count < records);

			return list;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (_disposed)
				return;

			if (disposing)
			{
				_fs.Dispose();
				_br.Dispose();
			}

			_disposed = true;
		}
	}
}
