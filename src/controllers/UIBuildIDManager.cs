/*
 * Keeps an ordered list of build status entries queued for download and passes progress on to
 * listeners through events. Adding or removing an entry raises the list-count event with the new
 * size. UpdateDownloadComplete records the saved file and state on matching entries, then raises
 * the download-complete event once no entry is Waiting or DownloadFailed. The other Update methods
 * and KickStartDownloadableItem only forward their argument to their event when it has
 * subscribers. HasUpdate and Optimization_RemoveInvalidBuildsForDownloads both test each entry's
 * IsNextBuildIDAvailable flag, the first to report a match and the second to drop entries without
 * it.
 */
using appupdatercore.utility;
namespace appupdater.controllers
{
	using System;
	using System.Collections.Generic;
	using appupdater.utility;

	class UIBuildIDManager
	{
        public delegate void ListItemCount(long count);
        public delegate void NotifiyDownloadDelegate(bool bFlag);
        public delegate void NotifiyInstallDelegate(string buildID);
        public delegate void NotifyDownloadResumeDelegate(string buildID);
        public delegate void NotifyRetryDownloadDelegate(string buildID);

        public event ListItemCount ListItemCountEvent;
        public event ListItemCount DownloadableItem;
        public event NotifiyDownloadDelegate DownloadCompleteEvent;
        public event NotifiyInstallDelegate InstallCompleteEvent;
        public event NotifyRetryDownloadDelegate RetryDownloadEvent;
        public event NotifyDownloadResumeDelegate ResumeDownloadEvent;

        /// <summary>
        /// Entries stay in the order AddBuildID received them; Count and the indexer read this list
        /// directly, so indexes shift after any removal.
        /// </summary>
        List<UIBuildIDStatusData> m_BuildIDsForDownload = new List<UIBuildIDStatusData>();

        public void UpdateResumeDownloadEvent(string buildID)
        {
            if (ResumeDownloadEvent != null)
            {
                ResumeDownloadEvent(buildID);
            }
        }

        public void UpdateRetryDownloadEvent(string buildID)
        {
            if (RetryDownloadEvent != null)
            {
                RetryDownloadEvent(buildID);
            }
        }

        public void UpdateInstallCompleteEvent(string buidID)
        {
            if (InstallCompleteEvent != null)
            {
                Logger.Instance.Info("Install Complete Event = " + buidID);
                InstallCompleteEvent(buidID);
            }
        }

        /// <summary>
        /// Every entry with a matching ID is updated, so duplicates all change; an unknown ID
        /// changes nothing, but the completion check below still runs.
        /// </summary>
        public void UpdateDownloadComplete(string buildID, string saveFileName, UIBuildIDStatusData.DownloadStates state)
        {
            foreach (UIBuildIDStatusData bd in m_BuildIDsForDownload)
            {
                if (bd.BuildID == buildID)
                {
                    bd.LocalExePath = saveFileName;
                    bd.State = state;
                }
            }

            // Example: entries A and B; A completes while B is still Waiting, so no event; when B
            // completes, neither entry is Waiting or DownloadFailed and the event fires. With an
            // empty list the event fires at once.
            if (DownloadCompleteEvent != null)
            {
                bool bResult = true;
                foreach (UIBuildIDStatusData bd in m_BuildIDsForDownload)
                {
                    if ((bd.State == UIBuildIDStatusData.DownloadStates.Waiting) ||
                        (bd.State == UIBuildIDStatusData.DownloadStates.DownloadFailed))
                    {
                        bResult = false;
                        break;
                    }
                }
                if (bResult == true)
                {
                    Logger.Instance.Info("Download Complete Event = " + buildID + ", " + saveFileName);
                    // The argument is always true here; the event is never raised with false.
                    DownloadCompleteEvent(bResult);
                }
            }
        }

        /// <summary>
        /// Private, so the count event is raised only from AddBuildID and RemoveBuildID, never from
        /// the pruning method.
        /// </summary>
        void listItemCount(long count)
        {
            if (ListItemCountEvent != null)
            {
                ListItemCountEvent(count);
            }
        }

        public void KickStartDownloadableItem(long count)
        {
            if (DownloadableItem != null)
            {
                DownloadableItem(count);
            }
        }

        public void AddBuildID(UIBuildIDStatusData bd)
        {
            m_BuildIDsForDownload.Add(bd);
            listItemCount(m_BuildIDsForDownload.Count);
        }

        public void RemoveBuildID(UIBuildIDStatusData bd)
        {
            m_BuildIDsForDownload.Remove(bd);
            // Removing an entry that is not in the list still raises the event, with the unchanged
            // count.
            listItemCount(m_BuildIDsForDownload.Count);
        }

        public int Count
        {
            get
            {
                return m_BuildIDsForDownload.Count;
            }
        }

        public UIBuildIDStatusData this[int index]
        {
            get
            {
                return m_BuildIDsForDownload[index];
            }
        }

        /// <summary>
        /// Stops at the first entry whose flag is set and logs only that one; an empty list gives
        /// false.
        /// </summary>
        internal bool HasUpdate()
        {
            for (int i = 0; i < m_BuildIDsForDownload.Count; i++)
            {
                UIBuildIDStatusData bd = m_BuildIDsForDownload[i];
                if (bd.IsNextBuildIDAvailable)
                {
                    Logger.Instance.Info("Add Build ID: " + bd.BuildID);
                    return true;
                }
            }
            return false;
        }

        public void Optimization_RemoveInvalidBuildsForDownloads()
        {
            int count = m_BuildIDsForDownload.Count;
            for (int n = 0; n < count; n++)
            {
                UIBuildIDStatusData bd = m_BuildIDsForDownload[n];

                if (!bd.IsNextBuildIDAvailable)
                {
                    Logger.Instance.Error("Removing invalid Build ID: " + bd.BuildID);
                    // Stepping n and count back after RemoveAt makes the next pass read the entry
                    // that shifted into slot n. Example: [A, B] with A invalid: A is removed, n
                    // goes to -1 then 0, count to 1, so B is still checked.
                    m_BuildIDsForDownload.RemoveAt(n);
                    n--;
                    count--;
                }
            }                
        }

	}
}
