/*
 * Keeps two editor settings, a DLC version and a branch name, as one-line UTF-8 text files in the
 * Unity data folder. Get returns the file's first line, or the default ("0" or "trunk") when the
 * file is missing or reading throws. Set overwrites the whole file with one line.
 */
using Samurai.App;
using System;
using Samurai;

namespace Samurai.Editor
{
    public class cEditorDlcVersionSettings
    {
        private static string DlcVersionName = "dlcversion.txt";
        private static string BranchName     = "branch.txt";
        public static string dataPath = UnityEngine.Application.dataPath;

        private static string Get(string filename, string defaultValue)
        {
            try
            {
                if (System.IO.File.Exists(dataPath + "/" + filename))
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(dataPath + "/" + filename, System.Text.Encoding.UTF8))
                    {
                        // ReadLine returns null for an empty file, so callers can get null instead
                        // of the default.
                        return sr.ReadLine();
                    }
                }
            }
            catch (System.Exception err)
            {
                // The error is logged and swallowed, so a failed read falls through to the default
                // value.
                UnityEngine.Debug.LogException(err);
            }
            return defaultValue;
        }

        private static void Set(string filename, string value)
        {
            // Passing false replaces the file rather than appending to it. Unlike Get, exceptions
            // from writing reach the caller.
            using (System.IO.StreamWriter sr = new System.IO.StreamWriter(dataPath + "/" + filename, false, System.Text.Encoding.UTF8))
            {
                sr.WriteLine(value);
            }
        }

        public static string GetDlcVersion() { return Get(DlcVersionName, "0"); }
        public static void SetDlcVersion(string value) { Set(DlcVersionName, value); }

        public static string GetBranchName() { return Get(BranchName, "trunk"); }
        public static void SetBranchName(string value) { Set(BranchName, value); }
    }
}
