/*
 * Fetches rule packages, verifies and unzips them, then runs a requirement check from each
 * package's library and records the outcome on its Rule_Info. GetRules downloads the rule list
 * once into the singleton. ApplyRules then walks that list, downloading and calling each rule in
 * turn, and stops at the first failed download. Results are kept in each Rule_Info's ns_ fields,
 * which AnyInvalidRuleInfoData scans for the first rule that did not pass.
 */
using System;
using appupdater.utility;
using System.IO;
using System.Security.Cryptography;
using appupdatercore.utility;

namespace appupdater.controllers
{
    class RuleData
    {
        public RuleData()
        {
        }

    }

    class RulesController
    {
        private Rule_Master m_RuleMaster = null;
        private static volatile RulesController instance;
        private static object syncRoot = new Object();

        private bool m_bPreCheckFail = false;

        #region  Properties
        public bool PreCheckHasFailed
        {
            get { return m_bPreCheckFail; }
            set { m_bPreCheckFail = value; }
        }

        public Rule_Master RuleMaster
        {
            get { return m_RuleMaster; }
            set { m_RuleMaster = value; }
        }
        #endregion

        /// <summary>
        /// Once a rule list is held, later calls return UpdateFound without downloading. While the
        /// list is still null, each call tries the download again.
        /// </summary>
        public au_common.MeldanixExitCode GetRules(Application_Data ad)
        {
            au_common.MeldanixExitCode rc = au_common.MeldanixExitCode.UpdateFound;

            if (m_RuleMaster == null)
            {
                rc = DownloadController.Instance.DownloadRules(ad, ref m_RuleMaster);
            }


            return (rc);
        }

        /// <summary>
        /// Returns true at once for a rule already downloaded. Otherwise it fetches url plus
        /// zipfile_name, saves the file under a new timestamped temp folder, checks its hash and
        /// unzips it in place. ns_isValid is set true here and is later overwritten by CallRule
        /// with the check's own result.
        /// </summary>
        public bool DownloadRule(Rule_Info ri)
        {
            if (ri.ns_bDownloadSuccessful == true)
                return (true);

            Logger.Instance.Info("Rule download url = " + ri.url + ri.zipfile_name);
            byte[] buffer = DownloadController.Instance.DownloadZipfile(ri.url + ri.zipfile_name);
            if (buffer == null)
            {
                Logger.Instance.Error(ri.url + ri.zipfile_name + "returned a null byte array");

                return false;
            }

            try
            {
                SetZipPath(ri);
                File.WriteAllBytes(ri.ns_saveZipFilePath, buffer);
            }
            catch (Exception f)
            {
                Logger.Instance.Error(f.Message + f.StackTrace);

                return (false);
            }

            //check file hash
            SignatureVerifier sv = new SignatureVerifier();
            Logger.Instance.Debug("Check hash for file = " + ri.ns_saveZipFilePath + ", hash = " + ri.hash);

            // The hash is checked against the bytes read back from disk. A mismatch deletes the
            // file and returns false, which makes ApplyRules stop with RuleDownloadFailure.
            if (!sv.ValidateFileHash(File.ReadAllBytes(ri.ns_saveZipFilePath), ri.hash))
            {
                Logger.Instance.Error("Rule file failed signature validation: " + ri.ns_saveZipFilePath + ", hash = " + ri.hash);

                File.Delete(ri.ns_saveZipFilePath);
                return false;
            }

            Logger.Instance.Info("Unzip file " + ri.ns_saveZipFilePath +" to " + ri.ns_saveZipDirectoryName);


            // Extraction errors are not caught here and propagate to the caller of ApplyRules.
            ZipUtility.Unzip(ri.ns_saveZipFilePath, ri.ns_saveZipDirectoryName);
            ri.ns_isValid = true;
            ri.ns_bDownloadSuccessful = true;

            return true;
        }

        /// <summary>
        /// Clears ns_isValid first, so any early return or exception leaves the rule marked as
        /// failed.
        /// </summary>
        public bool CallRule(Rule_Info ri)
        {
            ri.ns_isValid = false;
            try
            {
                String dllFile = ri.ns_saveZipDirectoryName + "\\" + ri.dll_name;
                // Both paths are resolved to absolute form before comparing. A dll_name such as
                // "..\x.dll" resolves to the parent folder, so it is rejected.
                if (!IsInsideDirectory(ri.ns_saveZipDirectoryName, dllFile))
                {
                    Logger.Instance.Error("Rule library is outside its folder: " + ri.dll_name);
                    return (ri.ns_isValid);
                }
                String method = "IsRequirementMet";

                String xmlOut = ""; 

                // xmlOut is filled through the ref argument. An empty or malformed reply makes
                // Deserialize throw, which the catch below logs, leaving the rule failed.
                au_common.LoadLibraryHelper.CheckRequirementManaged(dllFile,
                    ri.class_name, method, ri.xml_message_in, ref xmlOut);

                au_common.XmlData xd = au_common.XmlMessage.Deserialize(xmlOut);
                
                ri.ns_isValid = xd.pass;
                ri.ns_errorCode = xd.errorCode;
                ri.ns_xmlMessageOut = xmlOut;

            }
            catch (Exception e)
            {
                Logger.Instance.Error("Rule failed to load: " + ri.dll_name + "\r\n" + e.Message);
            }

            return (ri.ns_isValid);
        }

        /// <summary>
        /// Stops at the first rule whose download fails. A rule whose check fails does not stop the
        /// loop; its result stays on its Rule_Info. Throws if GetRules has not loaded a list.
        /// </summary>
        public au_common.MeldanixExitCode ApplyRules()
        {
            foreach (Rule_Info ri in m_RuleMaster.rules)
            {

                // download dlls
                if (Instance.DownloadRule(ri))
                {
                    Instance.CallRule(ri);
                }
                else
                {
                    return au_common.MeldanixExitCode.RuleDownloadFailure;
                }
            }

            return au_common.MeldanixExitCode.UpdateFound;
        }

        /// <summary>
        /// Runs the same loop as the overload above, over the given list instead of the held one.
        /// </summary>
        public au_common.MeldanixExitCode ApplyRules(Rule_Master rm)
        {
            foreach (Rule_Info ri in rm.rules)
            {

                // download dlls
                if (Instance.DownloadRule(ri))
                {
                    Instance.CallRule(ri);
                }
                else
                {
                    return au_common.MeldanixExitCode.RuleDownloadFailure;
                }
            }

            return au_common.MeldanixExitCode.UpdateFound;
        }

        /// <summary>
        /// Creates %TEMP%\appupdater\&lt;yyyy-MM-dd hh-mm-ss&gt;\rules\&lt;name without
        /// extension&gt; and records both the folder and the archive path inside it. For example,
        /// "check.zip" gives ...\rules\check\check.zip. Rules with the same name saved within the
        /// same second share a folder.
        /// </summary>
        public void SetZipPath(Rule_Info ri)
        {
            string path = "";
            // As in HTMLPath, Replace strips every occurrence of the extension, and a name with no
            // extension makes Replace throw. DownloadRule catches that and returns false.
            FileInfo info = new FileInfo(ri.zipfile_name);


            // remove the zip extension
            string strippedFileName = info.Name.Replace(info.Extension, "");

            path = System.IO.Path.GetTempPath()
                 + @"appupdater\"
                 + DateTime.Now.ToString("yyyy-MM-dd hh-mm-ss")
                 + @"\rules" + "\\" + strippedFileName;

            ri.ns_saveZipDirectoryName = path;
            System.IO.Directory.CreateDirectory(path);

            ri.ns_saveZipFilePath = path + "\\" + info.Name;
            Logger.Instance.Info("Set zip file path = " + ri.ns_saveZipFilePath);
        }

        /// <summary>
        /// A separator is appended to the base so that a sibling folder sharing its prefix is
        /// rejected. For example, with base C:\t\r, the path C:\t\r2\x.dll fails and C:\t\r\x.dll
        /// passes. The comparison ignores case.
        /// </summary>
        private static bool IsInsideDirectory(string directory, string path)
        {
            string baseDir = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        public static RulesController Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new RulesController();
                    }
                }


                return instance;
            }
        }

        /// <summary>
        /// Returns the first rule whose ns_isValid is false. When every rule passed, or the list is
        /// empty, it returns null.
        /// </summary>
        public Rule_Info AnyInvalidRuleInfoData()
        {
            foreach (Rule_Info info in m_RuleMaster.rules)
            {
                if (info.ns_isValid == false)
                {
                    return (info);
                }
            }

            return (null);
        }
        
    }
}
