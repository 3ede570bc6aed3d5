/*
 * A patch record with a version and URL, plus a download-success flag and a remote executable
 * path.
 */
using System;
using System.Xml.Serialization;

namespace appupdater.utility
{
    public class Binary_Patch
    {
        public string patch_version = "";
        public string patch_url = "";
        
        [NonSerialized]
        public bool downloadSuccessful = false;
        [NonSerialized]
        public string remote_exe_path = "";
    };
}
