/*
 * Every thirty seconds, until IsRefreshing turns true, this loop compares each symbol type's
 * remote last-adjusted date with the locally known one and downloads the type when the remote date
 * is newer.
 */
using MiriRen.Entities;
using MiriRen.Services;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;

namespace MiriRen
{
    public partial class MainForm : MetroForm
    {
        private async Task DownloadHistory()
        {
            // The flag is checked only before each delay, so a pass that has started always runs
            // to its end.
            while (!IsRefreshing)
            {
                await Task.Delay(30000);

                foreach (var groupType in GetSymbolTypesWithoutParents())
                {
                    long? latestTimestamp = await MarketService.GetLastAdjustedDateAsync(QueuedQuoteItem.GetSymbolTypeName(groupType, 593, 563));
                    long? timestamp = GetLastAdjustedDate(groupType);

                    // LastTimestamps is shared, so it is read under a lock; a stored entry
                    // overrides GetLastAdjustedDate.
                    lock (LastTimestamps)
                    {
                        if (LastTimestamps.ContainsKey(QueuedQuoteItem.GetSymbolTypeName(groupType, 150, 244)))
                            timestamp = LastTimestamps[QueuedQuoteItem.GetSymbolTypeName(groupType, 817, 851)];
                    }

                    if (latestTimestamp == null)
                    {
                        continue;
                    }

                    // No local date means a download; remote 200 against local 200 is skipped.
                    if (timestamp != null && latestTimestamp.Value <= timestamp.Value)
                    {
                        continue;
                    }

                    // On failure, the stored timestamp stays unchanged, so the next pass retries.
                    if (!(await DownloadSymbolAsync(groupType, timestamp)))
                    {
                        continue;
                    }

                    // This records the remote timestamp, not the local one.
                    lock (LastTimestamps)
                    {
                        if (LastTimestamps.ContainsKey(QueuedQuoteItem.GetSymbolTypeName(groupType, 851, 817)))
                            LastTimestamps[QueuedQuoteItem.GetSymbolTypeName(groupType, 403, 497)] = ((long)latestTimestamp);
                        else
                            LastTimestamps.Add(QueuedQuoteItem.GetSymbolTypeName(groupType, 879, 781), ((long)latestTimestamp));
                    }
                }
            }
        }
    }
}
