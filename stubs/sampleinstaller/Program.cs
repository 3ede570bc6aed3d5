// Stand-in for an application's update installer, used to run appupdater on this machine.
// The update server's generator appends install data (see Installer.TrailerMarker) to a copy of
// this exe; the chunks the updater downloads join back into that copy, which it then runs.
using System;
using System.Collections.Generic;
using System.IO;

namespace SampleInstaller
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string self = typeof(Program).Assembly.Location;
            Dictionary<string, string> data = Installer.ReadTrailer(File.ReadAllBytes(self));
            if (data != null && data.ContainsKey("app"))
            {
                Console.WriteLine(data["name"] + " " + data["app"] + ": a sample application installed by sampleinstaller; it does nothing else.");
                return 0;
            }
            if (data == null || !data.ContainsKey("newBuild"))
            {
                Console.Error.WriteLine("sampleinstaller: " + self + " carries no install data; run a copy made by the update server's generator.");
                return 2;
            }

            string newBuild = data["newBuild"];
            string fail;
            data.TryGetValue("fail", out fail);
            if (Environment.GetEnvironmentVariable("SAMPLE_INSTALLER_FAIL") == "1" || fail == "true")
            {
                Console.Error.WriteLine("sampleinstaller: installation of " + newBuild + " failed (as the sample asked).");
                return 1;
            }

            string oldBuild;
            string name;
            string installDir;
            data.TryGetValue("oldBuild", out oldBuild);
            data.TryGetValue("name", out name);
            if (!data.TryGetValue("installDir", out installDir) || installDir == "")
            {
                installDir = Installer.DefaultInstallDir;
            }
            try
            {
                Installer.Install(oldBuild, newBuild, name ?? newBuild, installDir, self);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("sampleinstaller: installation of " + newBuild + " failed: " + e.Message);
                return 1;
            }
            Console.WriteLine("sampleinstaller: installed " + newBuild + " (" + name + ") into " + Path.Combine(installDir, newBuild) + ", replacing " + oldBuild);
            return 0;
        }
    }
}
