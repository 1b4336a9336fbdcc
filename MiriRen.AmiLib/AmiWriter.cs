/*
 * Maintains a quote file in the reader's layout: a 32-byte header whose first four bytes hold the
 * record count, then 32-byte records ordered by date and time. The constructor creates a zeroed
 * header for an empty file or loads the stored count, and each write method positions the shared
 * stream, writes records, then rewrites the count so the header matches the data. It can append,
 * overwrite from a searched position, replace or add a last record, and truncate to the header.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MiriRen.Entities;
using MiriRen.Support;

namespace MiriRen.AmiLib
{
	public class AmiWriter : IDisposable
	{
		private FileStream _fs;
		/// <summary>
		/// _br and _bw wrap the same stream, so a seek through either one moves the position for
		/// both.
		/// </summary>
		private BinaryReader _br;
		private BinaryWriter _bw;
		private FileHeader _header;

		private bool _disposed;

		public AmiWriter(string file)
		{
			_fs = File.Open(file, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
			_br = new BinaryReader(_fs);
			_bw = new BinaryWriter(_fs);

			if (_fs.Length == 0)
				_WriteHeaderNew();
			else
				_ReadHeader();
		}

		private void _WriteHeaderNew()
		{
			var padding = new byte[28];

			_bw.BaseStream.Seek(0x00, SeekOrigin.Begin);
			_bw.Write(0);

			for (var i=0; i<padding.Length; i++)
				padding[i] = 0x00;

			_bw.Write(padding);

			_header = new FileHeader();
		}

		private void _ReadHeader()
		{
			_br.BaseStream.Seek(0x00, SeekOrigin.Begin);

			var count = _br.ReadInt32();

			_header = new FileHeader { RecordCount = count };
		}

		private void _WriteHeader()
		{
			_bw.BaseStream.Seek(0x00, SeekOrigin.Begin);
			// Only the count is rewritten; the 28 padding bytes stay as first written.
			_bw.Write(_header.RecordCount);
		}

		private void _WriteQuote(Quote rec)
		{
			_bw.Write(rec.Date);
			_bw.Write(rec.Time);

			_bw.Write(rec.Open);
			_bw.Write(rec.High);
			_bw.Write(rec.Low);
			_bw.Write(rec.Close);
			_bw.Write(rec.Volume);
			_bw.Write(rec.OpenInt);
		}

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

		/// <summary>
		/// Binary search on date then time that returns the index of a matching record, or else the
		/// index just past the last earlier record, and leaves the stream there. With dates 10, 20,
		/// 30 and key 25 it probes index 1 then 2 and returns 2; key 40 returns 3, the record
		/// count; an empty file returns 0.
		/// </summary>
		private int _FindLastPos(int date, int time)
		{
			var mn = 0;
			var mx = _header.RecordCount - 1;
			var md = 0;

			while (mn <= mx)
			{
				md = (mn + mx) / 2;

				_bw.BaseStream.Seek(32 + md * 32, SeekOrigin.Begin);

				var curDate = _br.ReadInt32();
				var curTime = _br.ReadInt32();

				if (date == curDate && time == curTime)
					break;
				else if (date < curDate)
					mx = (md - 1);
				else if (date == curDate)
				{
					if (time < curTime)
						mx = md - 1;
					else
					{
						mn = md + 1;
						// Advancing md keeps it on the insertion point when the loop ends after
						// moving right.
						md++;
					}
				}
				else
				{
					mn = md + 1;
					md++;
				}
			}

			_bw.BaseStream.Seek(32 + md * 32, SeekOrigin.Begin);

			return md;
		}

		public void DeleteAllQuotes()
		{
			_header.RecordCount = 0;

			_WriteHeader();

			_bw.BaseStream.SetLength(32);
		}

		public void WriteQuotes(List<Quote> quotes, bool sort)
		{
			if (!sort)
			{
				_bw.BaseStream.Seek(32 + _header.RecordCount * 32, SeekOrigin.Begin);

				foreach (var rec in quotes)
					_WriteQuote(rec);

				_header.RecordCount += quotes.Count;

				_WriteHeader();

				return;
			}

			// Needs at least one quote; the batch overwrites from the first quote's position
			// onward.
			var pos = _FindLastPos(quotes[0].Date, quotes[0].Time);

			foreach (var rec in quotes)
				_WriteQuote(rec);

			// Older records past the batch stay on disk but fall outside the count: with 100
			// records, pos 95 and 3 quotes, the count becomes 98.
			_header.RecordCount = pos + quotes.Count;

			_WriteHeader();
		}

		public void UpdateLastQuote(Quote quote)
		{
			var add = true;

			if (_header.RecordCount > 0)
			{
				_bw.BaseStream.Seek(32 + (_header.RecordCount - 1) * 32, SeekOrigin.Begin);

				var last = _ReadQuote();

				if (last != null)
				{
					// A last record with equal date and time is overwritten in place without
					// growing the count; anything else is appended after it.
					if (last.Date != quote.Date)
						_bw.BaseStream.Seek(32 + _header.RecordCount * 32, SeekOrigin.Begin);
					else if (last.Time != quote.Time)
						_bw.BaseStream.Seek(32 + _header.RecordCount * 32, SeekOrigin.Begin);
					else
					{
						_bw.BaseStream.Seek(32 + (_header.RecordCount - 1) * 32, SeekOrigin.Begin);

						add = false;
					}
				}
			}
			else
				_bw.BaseStream.Seek(32, SeekOrigin.Begin);

			_WriteQuote(quote);

			if (add)
			{
				_header.RecordCount ++;
				_WriteHeader();
			}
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
				_bw.Dispose();
				_br.Dispose();
			}

			_disposed = true;
		}
	}
}
