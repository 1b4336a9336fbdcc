/*
 * Stores user indices, symbol info, download status and symbol lists as BinaryFormatter files in
 * the Extra folder under the DataDir setting. Every method takes the same static lock, so within
 * this process no two reads or writes of these files overlap. Loaders return a usable empty object
 * when nothing is stored. Savers create Extra first and then replace the whole file. Status data
 * is kept twice, as a main file and a copy, and loading falls back from one to the other.
 */
using MiriRen.Entities;
using MiriRen.Lib;
using MiriRen.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace MiriRen.Services
{
    class LocalDataService
    {
        /// <summary>
        /// Shared by all methods, including those touching different files, so unrelated calls
        /// still wait on each other.
        /// </summary>
        private static Object _lockObj = new Object();

        public static List<CustomIndex> LoadUserIndices()
        {
            lock (_lockObj)
            {
                // The relative part uses a backslash, which builds a Windows-style path under
                // DataDir.
                var userIndicesFilePath = Path.Combine(Settings.Default.DataDir, @"Extra\userIndices.dat");
                List<CustomIndex> userIndices = null;
                // A missing file yields a new empty list. A file that exists but fails to
                // deserialize throws to the caller, unlike in LoadDataStatus.
                if (File.Exists(userIndicesFilePath))
                {
                    // FileShare.None makes any other open of this file fail while it is being
                    // read, including opens from other processes.
                    using (var fileStream = File.Open(userIndicesFilePath, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        BinaryFormatter binaryFormatter = new BinaryFormatter();
                        userIndices = (List<CustomIndex>)binaryFormatter.Deserialize(fileStream);
                    }
                }
                else
                {
                    userIndices = new List<CustomIndex>();
                }

                return userIndices;
            }
        }

        public static void SaveUserIndices(List<CustomIndex> userIndices)
        {
            lock (_lockObj)
            {
                var userIndicesFilePath = Path.Combine(Settings.Default.DataDir, @"Extra\userIndices.dat");
                var extraDir = Path.GetDirectoryName(userIndicesFilePath);
                // Extra may not exist on the first save. File.Open needs the folder to exist,
                // though FileMode.Create will make the file.
                if (!Directory.Exists(extraDir)) Directory.CreateDirectory(extraDir);

                // FileMode.Create truncates an existing file, so the new list replaces the earlier
                // one rather than appending to it.
                using (var fileStream = File.Open(userIndicesFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Serialize(fileStream, userIndices);
                }
            }
        }

        /// <summary>
        /// symbolInfo.dat follows the same create-folder, truncate and serialize steps as
        /// SaveUserIndices.
        /// </summary>
        public static void SaveSymbolInfo(List<SymbolInfo> symbolInfo)
        {
            lock (_lockObj)
            {
                var symbolInfoFilePath = Path.Combine(Settings.Default.DataDir, @"Extra\symbolInfo.dat");
                var extraDir = Path.GetDirectoryName(symbolInfoFilePath);
                if (!Directory.Exists(extraDir)) Directory.CreateDirectory(extraDir);

                using (var fileStream = File.Open(symbolInfoFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Serialize(fileStream, symbolInfo);
                }
            }
        }

        public static DataStatus LoadDataStatus()
        {
            lock (_lockObj)
            {
                var dataStatusFilePath = Path.Combine(MiriRen.Properties.Settings.Default.DataDir, @"Extra\dataStatus.dat");
                var dataStatusBackupFilePath = Path.Combine(MiriRen.Properties.Settings.Default.DataDir, @"Extra\dataStatus.bak");
                DataStatus dataStatus = null;
                bool bRead = false;
                // Any failure opening or deserializing the main file, including its absence, is
                // swallowed so that the backup gets a chance.
                try
                {
                    using (var fileStream = File.Open(dataStatusFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        BinaryFormatter binaryFormatter = new BinaryFormatter();
                        dataStatus = (DataStatus)binaryFormatter.Deserialize(fileStream);
                    }
                    bRead = true;
                }
                catch
                {
                    // Ignore err
                }

                // The .bak file holds the last fully written status, so it is read only when the
                // main file could not be.
                if (!bRead)
                {
                    try
                    {
                        using (var fileStream = File.Open(dataStatusBackupFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            BinaryFormatter binaryFormatter = new BinaryFormatter();
                            dataStatus = (DataStatus)binaryFormatter.Deserialize(fileStream);
                        }
                        bRead = true;
                    }
                    catch
                    {
                        // Ignore err
                    }
                }

                // When neither file is readable, the fresh status gets empty dictionaries, so the
                // returned object never has null dictionaries on this path.
                if (!bRead)
                {
                    dataStatus = new DataStatus();
                    dataStatus.LastAdjustedDate = new Dictionary<string, long>();
                    dataStatus.LastUpdated = new Dictionary<string, Quote>();
                }

                return dataStatus;
            }
        }

        public static void SaveDataStatus(DataStatus dataStatus)
        {
            lock (_lockObj)
            {
                var dataStatusFilePath = Path.Combine(MiriRen.Properties.Settings.Default.DataDir, @"Extra\dataStatus.dat");
                var dataStatusBackupFilePath = Path.Combine(MiriRen.Properties.Settings.Default.DataDir, @"Extra\dataStatus.bak");
                var extraDir = Path.GetDirectoryName(dataStatusFilePath);
                if (!Directory.Exists(extraDir)) Directory.CreateDirectory(extraDir);

                using (var fileStream = File.Open(dataStatusFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    binaryFormatter.Serialize(fileStream, dataStatus);
                }
                // The copy runs only after the main file is fully written and closed. If
                // serialization throws, the old .bak is left untouched and LoadDataStatus can fall
                // back to it.
                File.Copy(dataStatusFilePath, dataStatusBackupFilePath, true);
            }
        }

        public static void SaveSymbolList(List<SymbolItem> symbols, List<SymbolType> symbolTypes)
        {
            lock (_lockObj)
            {
                var dataExtraFolder = Path.Combine(Properties.Settings.Default.DataDir, "Extra");
                if (!Directory.Exists(dataExtraFolder)) Directory.CreateDirectory(dataExtraFolder);

                // A null argument skips that file, so one list can be saved without changing the
                // other on disk.
                if (symbols != null)
                {
                    var localSymbolsFilePath = Path.Combine(Properties.Settings.Default.DataDir, @"Extra\symbols.dat");
                    using (var fileStream = new FileStream(localSymbolsFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        BinaryFormatter binaryFormatter = new BinaryFormatter();
                        binaryFormatter.Serialize(fileStream, symbols);
                    }
                }
                if (symbolTypes != null)
                {
                    var localTypesFilePath = Path.Combine(Properties.Settings.Default.DataDir, "Extra\\types.dat");
                    // Unlike symbols.dat, types.dat is opened with FileShare.Read, which lets
                    // other readers open it while it is being written.
                    using (var fileStream = new FileStream(localTypesFilePath, FileMode.Create, FileAccess.Write, FileShare.Read))
                    {
                        BinaryFormatter binaryFormatter = new BinaryFormatter();
                        binaryFormatter.Serialize(fileStream, symbolTypes);
                    }
                }
            }
        }
    }
}
