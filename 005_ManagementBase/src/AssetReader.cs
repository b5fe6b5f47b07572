/*
 * Reads a bundled app asset as text through the shared context's asset manager; any exception
 * while opening or reading is logged with the file name and yields null instead of propagating.
 */
using System;
using System.IO;
using BrabeTia;

namespace ManagementBase
{
    public static class AssetReader
    {
        public static string LoadFile(string filename)
        {
            try
            {
                using (StreamReader sr = new StreamReader(SharedApp.Context.Assets.Open(filename)))
                {
                    return sr.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                Report.UIFlow("AssetReader.LoadFile", $"{filename}: {e.Message}");
            }

            return null;
        }
    }
}
