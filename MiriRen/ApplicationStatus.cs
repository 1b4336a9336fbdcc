/*
 * A plain state holder: four fields behind get/set properties, with no validation, defaults or
 * change notification, so every value stays null until assigned.
 */
using System.Collections.Generic;

namespace MiriRen
{
	public class ApplicationStatus
	{
		private List<string> waitingDownloadSymbolTypes;

		private string downloadingSymbolType;

		private string updatingSymbol;

		private string statusText;

		/// <summary>
		/// The getter hands out the stored list itself, so callers' edits change this state
		/// directly.
		/// </summary>
		public List<string> WaitingDownloadSymbolTypes
		{
			get
			{
				return waitingDownloadSymbolTypes;
			}
			set
			{
				waitingDownloadSymbolTypes = value;
			}
		}

		public string DownloadingSymbolType
		{
			get
			{
				return downloadingSymbolType;
			}
			set
			{
				downloadingSymbolType = value;
			}
		}

		public string UpdatingSymbol
		{
			get
			{
				return updatingSymbol;
			}
			set
			{
				updatingSymbol = value;
			}
		}

		public string StatusText
		{
			get
			{
				return statusText;
			}
			set
			{
				statusText = value;
			}
		}
	}
}
