/*
 * Runs on one side of a remoting channel and downloads, checks and unpacks a zip package when the
 * caller asks. Download returns 1 if uuid.dll or a uuid folder already exists, or after the zip
 * has been fetched, hash-checked, saved as uuid.zip, extracted and deleted. Each failure returns
 * its exit code as a long. Quit or the timer tick ends the application with the stored code.
 */
using System;
using System.IO;
using System.Windows.Forms;
using appupdater.utility;
using au_common;
using appupdater.controllers;
using appupdatercore.utility;
using appupdatercore.controllers;

namespace appupdater.remoting
{
	// This technique was found on http://www.codeproject.com/KB/dotnet/RemotingIntro.aspx
	// This technique allowed me to know when the "server" (aka main AppUpdater process) goes away
	// Inherits from MarshalByRefObject

	internal class RemoteDownload : MarshalByRefObject, IRemoteDownload
	{

		/// <summary>
		/// The tick handler stops this timer before exiting, so it fires only once.
		/// </summary>
		private Timer m_exitTimer = new Timer();
		/// <summary>
		/// Holds the enum's default value until ExitIPC assigns it; Quit and the tick both pass it
		/// to ExitApplication.
		/// </summary>
		private MeldanixExitCode m_exitCode;


		public bool IsAlive()
		{
			Logger.Instance.Info("Is Alive");
			return true;
		}

		/// <summary>
		/// Success and the already-present case both return 1, so a caller cannot tell them apart;
		/// only failures carry a distinct code.
		/// </summary>
		public long Download(string uuid, string urlZip, string saveToFolderPath, string hash)
		{
			Logger.Instance.Info("Download: " + uuid);

			if(DoesFileExist(uuid, saveToFolderPath, "dll" ))
			{
				return 1;
			}

			if(DoesDirectoryExist( uuid, saveToFolderPath))
			{
				return 1;
			}

			byte[] bytesZip = DownloadController.Instance.DownloadZipfile(urlZip);

			if (bytesZip == null)
			{
				Logger.Instance.Error("Download failure: " + MeldanixExitCode.IPCDownloadFailure);

				return (long)MeldanixExitCode.IPCDownloadFailure;
			}
			
			SignatureVerifier sv = new SignatureVerifier();

			// The hash is checked on the bytes in memory, so a package that fails the check is
			// never written to disk.
			if(!sv.ValidateFileHash(bytesZip, hash))
			{
				Logger.Instance.Error("Signature failure, uuid = " + uuid);

				return (long)MeldanixExitCode.IPCSignatureFailure;
			}


			string zipPath = WriteFile(bytesZip, uuid, saveToFolderPath);

			if (string.IsNullOrEmpty(zipPath))
			{
				return (long)MeldanixExitCode.IPCFileSaveFailure;
			}

			if(!ZipUtility.Unzip(zipPath,saveToFolderPath))
			{
				return (long)MeldanixExitCode.IPCFileUnZipFailure;
			}			

			// Reached only after a successful unzip; a failed extraction returns early and leaves
			// uuid.zip in the folder.
			File.Delete(zipPath);

			return 1;
		}

		private bool DoesDirectoryExist(string uuid, string saveToFolderPath)
		{
			// Paths are joined with a literal backslash, e.g. folder C:\apps and uuid abc give
			// C:\apps\abc.
			string directoryPath = saveToFolderPath + @"\" + uuid;

			if((!Directory.Exists(directoryPath)))
			{
				Logger.Instance.Info("Directory does not exist: " + directoryPath );
				return false;
			}

			Logger.Instance.Info("Directory exists: " + directoryPath );

			return true;
		}

		private bool DoesFileExist(string uuid, string saveToFolderPath, string extension )
		{
			string filePath = saveToFolderPath + @"\" + uuid + "." + extension;

			if( ( ! File.Exists(filePath)) )
			{
				Logger.Instance.Info("File does not exist: " + filePath );
				return false;
			}

			Logger.Instance.Info("File exists: " + filePath );

			return true;
		}

		/// <summary>
		/// Returns the written path, or an empty string when the path leaves the folder or the
		/// write throws; Download treats an empty result as a save failure.
		/// </summary>
		private string WriteFile(byte [] bytes, string uuid, string saveToFolderPath)
		{
			Directory.CreateDirectory(saveToFolderPath);

			string outpath = saveToFolderPath + @"\" + uuid + ".zip";

			try
			{
				// Rejects a uuid such as ..\x, whose normalized path would land outside
				// saveToFolderPath.
				if (!IsInsideFolder(outpath, saveToFolderPath))
				{
					Logger.Instance.Error("File path is outside folder: " + outpath );
					return "";
				}

				File.WriteAllBytes(outpath, bytes);
			}
			catch(Exception e)
			{
				Logger.Instance.Error("Failed to write file: " + outpath );
				Logger.Instance.Error(e.Message + e.StackTrace);
				outpath = "";
			}

			return outpath;
		}

		private static bool IsInsideFolder(string path, string folder)
		{
			string fullPath = Path.GetFullPath(path);
			// The trailing separator stops a sibling such as C:\apps2\x from matching the folder
			// C:\apps on prefix alone.
			string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

			return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
		}
		
		private void ExitIPC(MeldanixExitCode e)
		{
			Logger.Instance.Info("Exit IPC");
			m_exitCode = e;
			m_exitTimer.Interval = 2000;
			m_exitTimer.Tick += t_Tick;
			m_exitTimer.Start();
		}

		/// <summary>
		/// Exits at once with the stored code, without the timer's delay.
		/// </summary>
		public void Quit()
		{
			Logger.Instance.Info("Quit");
			ApplicationController.Instance.ExitApplication((int)m_exitCode);
		}

		void t_Tick(object sender, EventArgs e)
		{
			Logger.Instance.Info("IPC Tick");
			m_exitTimer.Stop();
			ApplicationController.Instance.ExitApplication((int)m_exitCode);
		}
	}
}
