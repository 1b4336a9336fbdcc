/*
 * Serves AmiBroker quotation arrays from files under a data directory read from the current user's
 * registry, and limits which symbols may be served using a license record read from the same key.
 * The constructor loads the license, then the serialized symbol, type and symbol-info lists, then
 * starts a recursive file watcher on the quote folder. GetQuotes applies the license check, then
 * looks in a per-ticker-and-periodicity cache, and otherwise reads and converts the quote file and
 * caches the result. Watcher events map a changed path back to a ticker and data type, drop that
 * cache entry and raise DataSourceChanged so the host can reload.
 */
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using MiriRen.Entities;
using AmiBroker.Plugin.Models;
using MiriRen.AmiLib;
using MiriRen.Lib;
using System.Net.NetworkInformation;
using AmiBroker.Plugin.Properties;

namespace AmiBroker.Plugin
{
    public class DataSource : IDisposable
    {
        public List<SymbolItem> Symbols { get; private set; }
        public List<SymbolInfo> SymbolInfo { get; private set; }
        public List<SymbolType> SymbolTypes { get; private set; }
        public string DatabasePath { get; set; }
        public LicenseInfo License { get; set; }
        public string DataDir { get; set; }
        /// <summary>
        /// Cache of converted quotes keyed "ticker_EOD", "ticker_OneMinute" or "ticker_Intraday";
        /// GetQuotes fills it and NotifyDataChanged empties single keys, possibly from a watcher
        /// thread.
        /// </summary>
        private ConcurrentDictionary<string, Quotation[]> _quotes;
        private Dictionary<string, DateTime> _lastRefreshedDates;
        public delegate void DataSourceChangedHandler(string ticker);
        /// <summary>
        /// Raised with the affected ticker after its cached quotes are dropped; the ticker is null
        /// when a changed file matches no known symbol.
        /// </summary>
        public event DataSourceChangedHandler DataSourceChanged;
        public delegate void RefreshRequiredHandler();
        public event RefreshRequiredHandler RefreshRequired;
        private List<string> _refreshRequests;
        private FileSystemWatcher _watcher;

        public DataSource(string databasePath)
        {
            DatabasePath = databasePath;
            Symbols = new List<SymbolItem>();
            SymbolInfo = new List<SymbolInfo>();
            SymbolTypes = new List<SymbolType>();
            // DataDir is read before the loaders and the watcher because each of them skips its
            // work when it is null or empty.
            DataDir = GetDataDir();
            LoadLicense();
            LoadSymbolList();
            LoadSymbolInfo();
            // The cache is created before WatchData so that a watcher event arriving right after
            // watching starts finds it.
            _quotes = new ConcurrentDictionary<string, Quotation[]>();
            _lastRefreshedDates = new Dictionary<string, DateTime>();
            _refreshRequests = new List<string>();
            // Throws out of the constructor if the AmiBroker folder under DataDir does not exist,
            // since FileSystemWatcher rejects a missing Path.
            WatchData();
        }

        /// <summary>
        /// Tries up to five times, sleeping 100 ms after each failure, so a load that keeps failing
        /// costs about 500 ms; License is always set by the last attempt.
        /// </summary>
        public bool LoadLicense()
        {
            var count = 0;
            bool result;
            do
            {
                result = LoadLicenseInternal();
                if (!result)
                {
                    Thread.Sleep(100);
                    count++;
                }
            } while (!result && count < 5);
            return result;
        }

        private bool LoadLicenseInternal()
        {
            try
            {
                var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\TelriDex\MiriRen");
                if (key == null)
                {
                    // No key means no license was installed: version 0, which IsSymbolValid limits
                    // to index symbols.
                    License = new LicenseInfo { MACAddress = null, Version = 0, ExpiredDate = DateTime.MaxValue };
                    return true;
                }
                // Read encrypted license from registry
                var encryptedLicense = (byte[])key.GetValue("License");
                key.Close();
                // Decrypt license
                var licenseInfo = Decrypt(Resources.decryptKey, encryptedLicense).Split(';');
                var mac = licenseInfo[0];
                var version = int.Parse(licenseInfo[1]);
                var expired = int.Parse(licenseInfo[2]);
                // Expiry is an integer read in yyyyMMdd form, with 0 meaning no expiry; a zero
                // expiry also forces version 0 below.
                var expiredDate = expired == 0 ? DateTime.MaxValue : DateTime.ParseExact(expired.ToString().PadLeft(6, '0'), "yyyyMMdd", null);
                if (expired == 0)
                {
                    version = 0;
                    expiredDate = DateTime.MaxValue;
                }

                // Validate MAC address
                var foundMac = false;
                var interfaces = NetworkInterface.GetAllNetworkInterfaces();
                foreach (var netInterface in interfaces)
                {
                    // Each adapter's physical address is rendered as uppercase two-digit hex pairs
                    // joined by colons, e.g. bytes 0A 1B 2C become "0A:1B:2C", and compared
                    // exactly with the licensed MAC.
                    if (mac == string.Join(":", netInterface.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2"))))
                    {
                        foundMac = true;
                        break;
                    }
                }

                if (!foundMac)
                {
                    // A license bound to another machine falls back to version 0 but still returns
                    // true, so it is not retried.
                    License = new LicenseInfo { MACAddress = null, Version = 0, ExpiredDate = DateTime.MaxValue };
                    return true;
                }
                else if (expiredDate < DateTime.Now)
                {
                    // An expired license keeps its MAC but drops to version 0 with no expiry.
                    License = new LicenseInfo { MACAddress = mac, Version = 0, ExpiredDate = DateTime.MaxValue };
                    return true;
                }
                License = new LicenseInfo { MACAddress = mac, Version = version, ExpiredDate = expiredDate };
                return true;
            }
            catch
            {
                // Any registry, decrypt or parse failure leaves version 0 and returns false so
                // LoadLicense tries again.
                License = new LicenseInfo { MACAddress = null, Version = 0, ExpiredDate = DateTime.MaxValue };
                return false;
            }

        }

        /// <summary>
        /// Returns null for null input; otherwise decrypts with an RSA key imported from a CSP blob
        /// and reads the plain bytes as ASCII.
        /// </summary>
        private string Decrypt(byte[] decryptKey, byte[] dataToDecrypt)
        {
            if (dataToDecrypt == null)
            {
                return null;
            }

            byte[] decryptedBytes;
            using (var RSA = new RSACryptoServiceProvider())
            {
                RSA.ImportCspBlob(decryptKey);
                // The stored bytes are reversed before decryption, and false selects PKCS#1 v1.5
                // padding rather than OAEP.
                decryptedBytes = RSA.Decrypt(dataToDecrypt.Reverse().ToArray(), false);
            }

            return Encoding.ASCII.GetString(decryptedBytes);
        }

        /// <summary>
        /// Returns null when the key or its DataDir value is missing or not a string, which turns
        /// off file loading and watching.
        /// </summary>
        private string GetDataDir()
        {
            string dataDir = null;
            var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\TelriDex\MiriRen");
            if (key != null)
            {
                dataDir = key.GetValue("DataDir") as string;
                key.Close();
            }
            return dataDir;
        }

        /// <summary>
        /// Same five-attempt, 100 ms retry scheme as LoadLicense.
        /// </summary>
        public bool LoadSymbolList()
        {
            var count = 0;
            bool result;
            do
            {
                result = LoadSymbolListInternal();
                if (!result)
                {
                    Thread.Sleep(100);
                    count++;
                }
            } while (!result && count < 5);
            return result;
        }

        private bool LoadSymbolListInternal()
        {
            try
            {
                // With no DataDir the lists keep their current contents and the load counts as
                // success.
                if (!string.IsNullOrEmpty(DataDir))
                {
                    // Load symbol list
                    var symbolListPath = Path.Combine(DataDir, @"Extra\symbols.dat");
                    // FileShare.Write lets another process keep the file open for writing during
                    // the read; a read that fails partway throws and LoadSymbolList retries it.
                    using (var fs = new FileStream(symbolListPath, FileMode.Open, FileAccess.Read, FileShare.Write))
                    {
                        var formatter = new BinaryFormatter();
                        Symbols = (List<SymbolItem>)formatter.Deserialize(fs);
                    }
                    // Load symbol types
                    var typeListPath = Path.Combine(DataDir, @"Extra\types.dat");
                    // If this second file fails, Symbols has already been replaced but the call
                    // still returns false.
                    using (var fs = new FileStream(typeListPath, FileMode.Open, FileAccess.Read, FileShare.Write))
                    {
                        var formatter = new BinaryFormatter();
                        SymbolTypes = (List<SymbolType>)formatter.Deserialize(fs);
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Same retry scheme as LoadSymbolList, for the symbol-info file.
        /// </summary>
        public bool LoadSymbolInfo()
        {
            var count = 0;
            bool result;
            do
            {
                result = LoadSymbolInfoInternal();
                if (!result)
                {
                    Thread.Sleep(100);
                    count++;
                }
            } while (!result && count < 5);
            return result;
        }

        private bool LoadSymbolInfoInternal()
        {
            try
            {
                if (!string.IsNullOrEmpty(DataDir))
                {
                    // Load symbol info
                    var symbolInfoPath = Path.Combine(DataDir, @"Extra\symbolInfo.dat");
                    using (var fs = new FileStream(symbolInfoPath, FileMode.Open, FileAccess.Read, FileShare.Write))
                    {
                        var formatter = new BinaryFormatter();
                        SymbolInfo = (List<SymbolInfo>)formatter.Deserialize(fs);
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        private SymbolItem GetSymbol(string ticker)
        {
            return Symbols.FirstOrDefault(s => s.Symbol == ticker);
        }

        private SymbolType GetSymbolType(string ticker)
        {
            // Finds the symbol's Type string, then the SymbolType with the same Type; null if
            // either lookup fails.
            var symbol = Symbols.FirstOrDefault(s => s.Symbol == ticker);
            if (symbol != null)
            {
                return SymbolTypes.FirstOrDefault(t => t.Type == symbol.Type);
            }
            return null;
        }

        private string GetDataFilePath(string ticker, Periodicity periodicity)
        {
            // Maps EndOfDay to the EOD file, OneMinute to the one-minute bar file and every other
            // periodicity to the intraday file; null when DataDir is null or the ticker has no
            // known type.
            if (DataDir != null)
            {
                var type = GetSymbolType(ticker);
                if (type != null)
                {
                    return new AmiDataManager(Path.Combine(DataDir, "AmiBroker")).GetQuotePath(ticker, type.Type, periodicity == Periodicity.EndOfDay ? DataType.EOD : periodicity == Periodicity.OneMinute ? DataType.IntradayOneMinuteBar : DataType.Intraday);
                }
            }
            return null;
        }

        private void WatchData()
        {
            // Watches file names and last-write times under DataDir\AmiBroker and all subfolders;
            // changes, creations and deletions share OnChanged.
            if (string.IsNullOrEmpty(DataDir))
            {
                return;
            }
            // Initialize new instance of FileSystemWatcher class
            var watcher = _watcher = new FileSystemWatcher
            {
                Path = Path.Combine(DataDir, "AmiBroker"),
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.LastWrite,
                Filter = "*",
                // Watch for subdirectories
                IncludeSubdirectories = true
            };

            // Add event handlers
            watcher.Changed += OnChanged;
            watcher.Created += OnChanged;
            watcher.Deleted += OnChanged;
            // A rename is reported under its new path only.
            watcher.Renamed += OnRenamed;

            // Begin watching
            watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// Stops watching MiriRen's files.
        /// </summary>
        public void Dispose()
        {
            _watcher?.Dispose();
        }

        private string GetTickerFromPath(string path)
        {
            var manager = new AmiDataManager(Path.Combine(DataDir, "AmiBroker"));
            // Rebuilds the EOD, intraday and one-minute paths of every symbol and returns the
            // first symbol whose path equals the given one exactly, or null; the cost grows with
            // the symbol count on every file event.
            return Symbols.Where(s => new[] { DataType.EOD, DataType.Intraday, DataType.IntradayOneMinuteBar }
                    .Any(d => manager.GetQuotePath(s.Symbol, s.Type, d) == path))
                .Select(s => s.Symbol).FirstOrDefault();
        }

        private string GetDataTypeFromPath(string path)
        {
            var dataType = string.Empty;
            // Only the resolved ticker's EOD and one-minute paths are checked; anything else,
            // including a path that matches no ticker, is labelled Intraday.
            var ticker = GetTickerFromPath(path);
            if (path == GetDataFilePath(ticker, Periodicity.EndOfDay))
            {
                dataType = "EOD";
            }
            else if (path == GetDataFilePath(ticker, Periodicity.OneMinute))
            {
                dataType = "OneMinute";
            }
            else
            {
                dataType = "Intraday";
            }

            return dataType;
        }

        private void OnChanged(object source, FileSystemEventArgs e)
        {
            NotifyDataChanged(GetTickerFromPath(e.FullPath), GetDataTypeFromPath(e.FullPath));
        }

        private void OnRenamed(object source, RenamedEventArgs e)
        {
            NotifyDataChanged(GetTickerFromPath(e.FullPath), GetDataTypeFromPath(e.FullPath));
        }

        public void NotifyDataChanged(string ticker, string type)
        {
            // These type strings must match the ones GetQuotes builds its keys from, or the stale
            // entry would stay cached.
            var key = $"{ticker}_{type}";
            if (_quotes.ContainsKey(key))
            {
                _quotes.TryRemove(key, out _);
            }
            OnDataSourceChanged(ticker);
        }

        private void OnDataSourceChanged(string ticker)
        {
            DataSourceChanged?.Invoke(ticker);
        }

        private void OnRefreshRequired()
        {
            RefreshRequired?.Invoke();
        }

        private bool IsSymbolValid(string ticker)
        {
            if (License == null)
            {
                return false;
            }
            string[] allowedTypes = null;
            // Version 0 allows only type index, version 1 allows stock, index, supplydemand and
            // foreign, and any other version allows every ticker; under version 0 or 1 a ticker
            // with no known type is refused.
            if (License.Version == 0)
            {
                allowedTypes = new[] { "index" };
            }
            else if (License.Version == 1)
            {
                allowedTypes = new[] { "stock", "index", "supplydemand", "foreign" };
            }
            if (allowedTypes == null)
            {
                return true;
            }
            var symbolType = GetSymbolType(ticker);
            if (symbolType != null && allowedTypes.Contains(symbolType.Type))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Results are cached per ticker and periodicity, so limit only affects the read that fills
        /// the cache; later calls return the cached array whatever limit they pass.
        /// </summary>
        public Quotation[] GetQuotes(string ticker, Periodicity periodicity, int limit, Quotation[] existingQuotes)
        {
            if (!IsSymbolValid(ticker))
            {
                // A refused ticker gets an empty array and nothing is cached for it.
                return new Quotation[] { };
            }

            Quotation[] quotes = null;

            var type = string.Empty;
            if (periodicity == Periodicity.EndOfDay)
            {
                type = "EOD";
            }
            else if (periodicity == Periodicity.OneMinute)
            {
                type = "OneMinute";
            }
            else
            {
                type = "Intraday";
            }

            var key = $"{ticker}_{type}";
            if (_quotes.ContainsKey(key))
            {
                _quotes.TryGetValue(key, out quotes);
            }
            if (quotes != null)
            {
                return quotes;
            }

            var dataPath = GetDataFilePath(ticker, periodicity);
            if (dataPath != null)
            {
                try
                {
                    var reader = new AmiReader(dataPath);
                    var candles = reader.ReadQuotes(limit);
                    // OrderBy is stable, so bars sharing a date keep the reader's order; a zero
                    // open, high or low is replaced by the close.
                    quotes = candles.OrderBy(q => q.Date)
                            .Select(q => new Quotation
                            {
                                AuxData1 = 0,
                                AuxData2 = 0,
                                DateTime = new AmiDate(FromMLDate(q.Date, q.Time)),
                                High = q.High == 0 ? q.Close : q.High,
                                Low = q.Low == 0 ? q.Close : q.Low,
                                Open = q.Open == 0 ? q.Close : q.Open,
                                OpenInterest = q.OpenInt,
                                Price = q.Close,
                                Volume = q.Volume
                            }).ToArray();
                }
                catch
                {
                    // Not cached: the next request reads the file again.
                    return new Quotation[] { };
                }
            }
            else
            {
                // A ticker without a quote path gets an empty array, which stays cached until a
                // file event clears it.
                quotes = new Quotation[] { };
            }

            _quotes.AddOrUpdate(key, quotes, (k, v) => quotes);

            return quotes;
        }

        private static DateTime FromMLDate(int mlDate)
        {
            return DateTime.ParseExact(mlDate.ToString(), "yyyyMMdd", null);
        }

        private static DateTime FromMLDate(int mlDate, int mlTime)
        {
            // Date is a yyyyMMdd integer; a non-zero time is an hhmmss integer padded to six
            // digits, e.g. 93000 becomes "093000" and adds 9 h 30 min.
            var date = DateTime.ParseExact(mlDate.ToString(), "yyyyMMdd", null);
            if (mlTime != 0)
            {
                var time = TimeSpan.ParseExact(mlTime.ToString().PadLeft(6, '0'), "hhmmss", null);
                date = date.Add(time);
            }
            return date;
        }
    }
}
