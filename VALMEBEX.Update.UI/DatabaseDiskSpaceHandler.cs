/*
 * Decides whether deleting deletable M96 message history would free enough space on the database
 * server for a backup, and carries out that deletion in batches followed by an index rebuild.
 * Progress events from the shared progress model are forwarded to the progress view model on the
 * UI thread.
 */
using System;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.UI.Framework;
using VALMEBEX.Update.Prerequisites;
using VALMEBEX.Update.Repositories;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.UI.ViewModel;

namespace VALMEBEX.Update.UI
{
	internal class DatabaseDiskSpaceHandler : IDatabaseDiskSpaceHandler
	{
		private readonly IProgressModel progressModel;
		private readonly IFmServerRepository fmServerRepository;
		private readonly ILog log;

		private static I18NProperties I18N
		{
			get { return I18NProperties.Instance; }
		}

		public DatabaseDiskSpaceHandler(IProgressModel progressModel, IFmServerRepository fmServerRepository, ILog log)
		{
			this.progressModel = progressModel;
			this.fmServerRepository = fmServerRepository;
			this.log = log;
		}


		public bool MayTryToReduceDatabaseSize()
		{
			var result = false;
			var prerequisite = new SufficientDiskSpaceOnDataBaseServer(fmServerRepository, log);
			// The size comparison runs only when the disk space prerequisite check fails; if the
			// check passes, the method returns false.
			if(!prerequisite.Check(false))
			{
				var availableDiskSpace = fmServerRepository.AvailableMBytes();
				// Example: an estimate of 1000 gives 1300 required, and with 1100 available 200
				// are missing, so 200 or more deletable gives true. The cast truncates the
				// fraction.
				var requiredDiskSpaceForBackup = (int)(fmServerRepository.BackupSizeEstimate() * 1.3); // incl. buffer
				var missingMBytesForBackup = requiredDiskSpaceForBackup - availableDiskSpace;
				if(fmServerRepository.GetTotalSizeOfDeletableM96Messages() >= missingMBytesForBackup)
				{
					result = true;
				}
			}
			return result;
		}

		public void ReduceDatabaseSize()
		{
			progressModel.ProgressChanged += ReportProgressChange;

			progressModel.ReportMessage(I18N.M96Preparing);
			var numberOfMessagesToDelete = fmServerRepository.GetNumberOfDeletableM96Messages();
			var number = 0;
			int numberDeleted;
			do
			{
				// Deletes up to 1000 at a time, and the loop ends only when a call returns 0, so
				// the last report repeats the final total.
				numberDeleted = fmServerRepository.DeleteM96MessageHistory(1000);
				number += numberDeleted;
				progressModel.ReportProgressMessage(I18N.M96DeleteProgress(number, numberOfMessagesToDelete));
			} while (numberDeleted > 0);
			progressModel.ReportMessage(I18N.M96RebuildingIndexes);
			fmServerRepository.RebuildDocumentIndex(); // it is very important to rebuild the index - otherwise our backup file will be still big (it seems as if the index will be used while creating the backup - so the obsolete entries will be still in the backup file)
			progressModel.ReportMessage(I18N.M96Done);
		}

		private static void ReportProgressChange(object sender, EventArgs e)
		{
			// Throws an invalid cast exception if ProgressChanged is raised with any other
			// EventArgs type.
			var pri = (ProgressReportInfo) e;
			DispatcherHelper.ExecuteOnUiThread(() => ProgressViewModel.ReportProgress(pri.SubText, pri.MainText, pri.ReplaceLast));
		}
	}
}
