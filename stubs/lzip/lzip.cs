// Stand-in for the lzip zip plugin (not the plugin): the calls CPS makes, handed on to System.IO.Compression.
using System;
using System.IO;
using System.IO.Compression;

public class lzip
{
    // Number of files (folders not counted) in the archive that getFileInfo read last.
    public static int zipFiles;

    // Reads the archive's entries; returns their total unpacked size, or -1 when the archive can't be read.
    public static long getFileInfo(string zipArchive, string path, byte[] FileBuffer)
    {
        zipFiles = 0;
        long size = 0;
        try
        {
            using (ZipArchive zip = ZipFile.OpenRead(zipArchive))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    if (entry.Name == "") continue;
                    zipFiles++;
                    size += entry.Length;
                }
            }
        }
        catch (Exception)
        {
            return -1;
        }
        return size;
    }

    // Unpacks the archive into outPath, overwriting files there; 1 on success, -1 on failure.
    public static int decompress_File(string zipArchive, string outPath, int[] progress, byte[] FileBuffer, int[] proc)
    {
        try
        {
            ZipFile.ExtractToDirectory(zipArchive, outPath, true);
        }
        catch (Exception)
        {
            return -1;
        }
        return 1;
    }
}
