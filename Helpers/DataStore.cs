/*
 * Saves and loads the program's lists and status objects as BinaryFormatter files under
 * Settings.Default.DataDir, each file name coming from a decoder method. Every public method holds
 * the lock on the shared syncRoot for its whole body, so loads and saves within the process run
 * one at a time. The static constructor sets that lock object before any of them can run. Saves
 * create a missing directory and then overwrite the file. LoadDataStatus tries two files in turn
 * and falls back to an empty status.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Threading;
using MiriRen;
using MiriRen.Entities;
using MiriRen.Lib;
using MiriRen.Properties;

namespace Helpers
{
	internal sealed class DataStore
	{
		/// <summary>
		/// Lock object shared by every method; locking on a null object would throw
		/// ArgumentNullException, so it must be assigned before first use.
		/// </summary>
		private static object syncRoot;

		public static List<CustomIndex> LoadIndexes()
		{
			List<CustomIndex> result;
			// A missing file gives an empty list, but a file that exists and fails to open or
			// deserialize throws to the caller.
			lock (DataStore.syncRoot)
			{
				string path = Path.Combine(Settings.Default.DataDir, AmiBrokerFolderForm.DecodeStringD(971963442));
				if (File.Exists(path))
				{
					// FileShare.None makes the open fail while any other handle, in this or
					// another process, has the file open.
					FileStream fileStream = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.None);
					try
					{
						result = (List<CustomIndex>)new BinaryFormatter().Deserialize(fileStream);
					}
					finally
					{
						if (fileStream != null)
						{
							((IDisposable)fileStream).Dispose();
						}
					}
				}
				else
				{
					result = new List<CustomIndex>();
				}
			}
			return result;
		}

		public static void SaveIndexes(List<CustomIndex> indexes)
		{
			// Monitor.Enter and Exit inside try/finally behave like a lock statement, so the lock
			// is released even when the write throws.
			Monitor.Enter(DataStore.syncRoot);
			try
			{
				string path = Path.Combine(Settings.Default.DataDir, AmiBrokerFolderForm.DecodeStringC(785570392));
				string directoryName = Path.GetDirectoryName(path);
				// The directory is created first because File.Open with FileMode.Create does not
				// create missing parent folders.
				if (!Directory.Exists(directoryName))
				{
					Directory.CreateDirectory(directoryName);
				}
				// FileMode.Create truncates an existing file, so the new list replaces the old one
				// rather than being appended.
				FileStream fileStream = File.Open(path, FileMode.Create, FileAccess.Write, FileShare.None);
				try
				{
					BinaryFormatter binaryFormatter = new BinaryFormatter();
					binaryFormatter.Serialize(fileStream, indexes);
				}
				finally
				{
					if (fileStream != null)
					{
						((IDisposable)fileStream).Dispose();
					}
				}
			}
			finally
			{
				Monitor.Exit(DataStore.syncRoot);
			}
		}

		/// <summary>
		/// Follows the same steps as SaveIndexes, writing a SymbolInfo list under its own file
		/// name.
		/// </summary>
		public static void SaveSymbolInfos(List<SymbolInfo> symbolInfos)
		{
			Monitor.Enter(DataStore.syncRoot);
			try
			{
				string path = Path.Combine(Settings.Default.DataDir, AmiBrokerFolderForm.DecodeStringB(248887340));
				string directoryName = Path.GetDirectoryName(path);
				if (!Directory.Exists(directoryName))
				{
					Directory.CreateDirectory(directoryName);
				}
				FileStream fileStream = File.Open(path, FileMode.Create, FileAccess.Write, FileShare.None);
				try
				{
					BinaryFormatter binaryFormatter = new BinaryFormatter();
					binaryFormatter.Serialize(fileStream, symbolInfos);
				}
				finally
				{
					if (fileStream != null)
					{
						((IDisposable)fileStream).Dispose();
					}
				}
			}
			finally
			{
				Monitor.Exit(DataStore.syncRoot);
			}
		}

		public static DataStatus LoadDataStatus()
		{
			DataStatus result;
			lock (DataStore.syncRoot)
			{
				// These two paths are the first file tried and the second one; only their FullName
				// is used.
				FileInfo fileInfo = new FileInfo(Path.Combine(Settings.Default.DataDir, CreateEditIndex.DecodeString(1731071282)));
				FileInfo fallbackFile = new FileInfo(Path.Combine(Settings.Default.DataDir, AmiBrokerFolderForm.DecodeStringA(1054844002)));
				DataStatus dataStatus = null;
				bool loaded = false;
				// Any failure with the first file, from a missing file to an unreadable payload,
				// is swallowed and only leaves loaded false.
				try
				{
					FileStream fileStream = File.Open(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);
					try
					{
						dataStatus = (DataStatus)new BinaryFormatter().Deserialize(fileStream);
					}
					finally
					{
						if (fileStream != null)
						{
							((IDisposable)fileStream).Dispose();
						}
					}
					// loaded is set only after the stream has been read and closed, so an
					// exception at either step skips it and the second file is tried.
					loaded = true;
				}
				catch
				{
				}
				if (!loaded)
				{
					try
					{
						FileStream fileStream = File.Open(fallbackFile.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);
						try
						{
							dataStatus = (DataStatus)new BinaryFormatter().Deserialize(fileStream);
						}
						finally
						{
							if (fileStream != null)
							{
								((IDisposable)fileStream).Dispose();
							}
						}
						loaded = true;
					}
					catch
					{
					}
				}
				// When neither file can be read, a new status starts with both dictionaries empty
				// rather than null, so callers can add entries straight away.
				if (!loaded)
				{
					dataStatus = new DataStatus();
					dataStatus.LastAdjustedDate = new Dictionary<string, long>();
					dataStatus.LastUpdated = new Dictionary<string, Quote>();
				}
				result = dataStatus;
			}
			return result;
		}

		public static void SaveDataStatus(DataStatus dataStatus)
		{
			string path;
			lock (DataStore.syncRoot)
			{
				path = Path.Combine(Settings.Default.DataDir, AmiBrokerFolderForm.DecodeStringA(1054844003));
				FileInfo fileInfo = new FileInfo(path);
				string copyPath = Path.Combine(Settings.Default.DataDir, AmiBrokerFolderForm.DecodeStringD(971963445));
				string directoryName = fileInfo.DirectoryName;
				if (!Directory.Exists(directoryName))
				{
					Directory.CreateDirectory(directoryName);
				}
				FileStream fileStream = File.Open(path, FileMode.Create, FileAccess.Write, FileShare.None);
				try
				{
					BinaryFormatter binaryFormatter = new BinaryFormatter();
					binaryFormatter.Serialize(fileStream, dataStatus);
				}
				finally
				{
					if (fileStream != null)
					{
						((IDisposable)fileStream).Dispose();
					}
				}
				// The copy runs after the stream is disposed, because the file is still locked
				// with FileShare.None while it is open; passing true overwrites an earlier copy.
				File.Copy(path, copyPath, true);
			}
		}

		public static void SaveSymbols(List<SymbolItem> symbols, List<SymbolType> symbolTypes)
		{
			string path;
			lock (DataStore.syncRoot)
			{
				path = Path.Combine(Settings.Default.DataDir, AmiBrokerFolderForm.DecodeStringD(971963444));
				// This creates a directory at the combined path, while the two list files below
				// are written directly under DataDir.
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}
				// A null list skips its file and leaves any earlier file untouched, so either list
				// can be saved on its own.
				if (symbols != null)
				{
					FileStream fileStream = new FileStream(Path.Combine(Settings.Default.DataDir, AmiBrokerFolderForm.DecodeStringA(1054844000)), FileMode.Create, FileAccess.Write, FileShare.None);
					try
					{
						new BinaryFormatter().Serialize(fileStream, symbols);
					}
					finally
					{
						if (fileStream != null)
						{
							((IDisposable)fileStream).Dispose();
						}
					}
				}
				if (symbolTypes != null)
				{
					// Unlike the symbols file, this one is opened with FileShare.Read, so other
					// readers can open it during the write.
					FileStream fileStream2 = new FileStream(Path.Combine(Settings.Default.DataDir, AmiBrokerFolderForm.DecodeStringD(971963447)), FileMode.Create, FileAccess.Write, FileShare.Read);
					try
					{
						BinaryFormatter binaryFormatter = new BinaryFormatter();
						binaryFormatter.Serialize(fileStream2, symbolTypes);
					}
					finally
					{
						if (fileStream2 != null)
						{
							((IDisposable)fileStream2).Dispose();
						}
					}
				}
			}
		}

		public DataStore()
		{
		}

		[SecuritySafeCritical]
		static DataStore()
		{
			// The runtime finishes the static constructor before any static method runs, so
			// syncRoot is always set by the time a method locks on it.
			AddPhoneNumberForm.InitializeResolver();
			DataStore.syncRoot = new object();
		}
	}
}
