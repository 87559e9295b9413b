/*
 * File-system helpers built on System.IO and SharpZipLib: text reading, MD5 hashing, sizes,
 * recursive copying, zip extraction and zip compression. UpzipFile streams each zip entry to disk
 * and uses IsInsideFolder to keep every written path under the target folder. It reports progress
 * through a callback and deletes the zip once all entries are done. CompressFolder opens the
 * output zip and lets CompressFolderInternal recurse through the tree, writing entries with paths
 * relative to the root. Failures are handled per method: some log and return an empty value,
 * UpzipFile reports through its failed callback, and CompressFolder, CopyFile and
 * GetFileSizeFromZip let exceptions escape.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public class FileUtil
{
    /// <summary>
    /// Returns an empty string after logging when the file is missing, so callers can't tell a
    /// missing file from an empty one.
    /// </summary>
    public static string FileReadAllText(string filePath)
    {
        if (!File.Exists(filePath))
        {
            Debug.LogError(string.Format("文件不存在:{0}", filePath));
            return "";
        }

        return File.ReadAllText(filePath);
    }

    /// <summary>
    /// 获取文件MD5
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static string GetMD5FromFile(string filePath)
    {
        try
        {
            FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] md5hash = md5.ComputeHash(fs);
            StringBuilder SB = new StringBuilder();
            // Each of the 16 hash bytes becomes two lowercase hex digits, so a successful result
            // is 32 characters. Any failure logs and returns an empty string.
            for (int i = 0; i < md5hash.Length; i++)
            {
                SB.Append(md5hash[i].ToString("x2"));
            }

            fs.Close();
            fs.Dispose();
            fs = null;
            return SB.ToString().ToLower();
        }
        catch (System.Exception ex)
        {
            Debug.LogError("GetMD5FromFile fail,error:" + ex.Message);
            return "";
        }
    }

    /// <summary>
    /// 获取文件大小
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public static long GetFileSize(string filePath)
    {
        long size = 0;
        // A missing file gives 0; OpenOrCreate only runs after the existence check.
        if (File.Exists(filePath))
        {
            using (FileStream fs = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Read))
            {
                size = fs.Length;
            }
        }

        return size;
    }

    /// <summary>
    /// Sums the uncompressed Size of each file entry while walking the zip, and directory entries
    /// add nothing. Nothing here catches, so a missing zip makes File.OpenRead throw to the caller.
    /// </summary>
    public static long GetFileSizeFromZip(string zipFilePath)
    {
        long size = 0;
        using (ZipInputStream zipInputStream = new ZipInputStream(File.OpenRead(zipFilePath)))
        {
            ZipEntry zipEntry = zipInputStream.GetNextEntry();
            while (zipEntry != null)
            {
                if (zipEntry.IsFile)
                {
                    size += zipEntry.Size;
                }

                zipEntry = zipInputStream.GetNextEntry();
            }
        }

        return size;
    }

    /// <summary>
    /// 复制文件夹（及文件夹下所有子文件夹和文件）
    /// </summary>
    /// <param name="sourDir">待复制的文件夹路径</param>
    /// <param name="destDir">目标路径</param>
    public static void CopyDirectory(string sourDir, string destDir, bool overwrite = true)
    {
        // A missing source is logged and returned from without creating destDir.
        if (!Directory.Exists(sourDir))
        {
            Debuger.LogError("Copy 源目录不存在 " + sourDir);
            return;
        }

        if (!Directory.Exists(destDir))
        {
            Directory.CreateDirectory(destDir);
        }

        // Backslashes become forward slashes only after the directory exists; child paths are then
        // joined with '/'.
        destDir = destDir.Replace("\\", "/");

        var sourceDir = new DirectoryInfo(sourDir);
        string curDestFile = "";
        FileInfo[] files = sourceDir.GetFiles();
        for (int i = 0, max = files.Length; i < max; i++)
        {
            curDestFile = destDir + "/" + files[i].Name;
            CopyFile(files[i].FullName, curDestFile, overwrite);
        }

        // Files at this level are copied before recursing into each subfolder, and overwrite is
        // passed down unchanged. With false, File.Copy throws on an existing target.
        var dirs = sourceDir.GetDirectories();

        for (int i = 0, max = dirs.Length; i < max; i++)
        {
            curDestFile = destDir + "/" + dirs[i].Name;
            CopyDirectory(dirs[i].FullName, curDestFile, overwrite);
        }
    }


    /// <summary>
    /// A missing source is only logged, while File.Copy exceptions are not caught.
    /// </summary>
    public static void CopyFile(string sourFile, string destFile, bool overwrite = true)
    {
        if (!File.Exists(sourFile))
        {
            Debuger.LogError("Copy 源文件不存在 " + sourFile);
            return;
        }

        File.Copy(sourFile, destFile, overwrite);
    }



    /// <summary>
    /// 解压文件
    /// </summary>
    public static void UpzipFile(string zipFilePath, string extractPath, Action<int, int, string> callback, Action<string> failed = null)
    {
        try
        {
            // callback gets (0, bytes so far, zip path) after each chunk of up to 2048 bytes, and
            // (1, total, zip path) once at the end. The counts are uncompressed bytes written, and
            // the zip is deleted before that final call.
            int size = 0;
            using (ZipInputStream zipInputStream = new ZipInputStream(File.OpenRead(zipFilePath)))
            {
                ZipEntry zipEntry = zipInputStream.GetNextEntry();
                while (zipEntry != null)
                {
                    if (zipEntry.IsFile)
                    {
                        // Resolving to a full path collapses ".." segments, so IsInsideFolder
                        // tests where the entry would really land. Entries outside extractPath are
                        // logged and skipped while extraction continues.
                        string entryPath = Path.GetFullPath(Path.Combine(extractPath, zipEntry.Name));

                        if (!IsInsideFolder(extractPath, entryPath))
                        {
                            Debuger.LogError("--- 解压路径不在目标目录内: " + zipEntry.Name);
                        }
                        else
                        {
                            string directoryName = Path.GetDirectoryName(entryPath);

                            // Parent folders are derived from each file's path, so zips without
                            // explicit directory entries still extract.
                            if (!Directory.Exists(directoryName))
                            {
                                Directory.CreateDirectory(directoryName);
                            }

                            using (FileStream fs = File.Create(entryPath))
                            {
                                int bytesRead;
                                byte[] buffer = new byte[2048];

                                while ((bytesRead = zipInputStream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    fs.Write(buffer, 0, bytesRead);
                                    size += bytesRead;

                                    callback?.Invoke(0, size, zipFilePath);
                                }
                            }
                        }
                    }

                    zipEntry = zipInputStream.GetNextEntry();
                }
            }

            if (File.Exists(zipFilePath))
            {
                Debug.Log("--- 解压完成,删除源文件");
                File.Delete(zipFilePath);
            }

            callback?.Invoke(1, size, zipFilePath);
        }
        catch (Exception ex)
        {
            Debuger.LogError("--- 文件解压失败: " + zipFilePath + "\nException: " + ex.Message);

            // Any exception ends extraction and leaves the files already written and the zip in
            // place. It is reported only through failed, and the final callback is not made.
            failed?.Invoke(zipFilePath);
        }
    }


    /// <summary>
    /// Appends a separator to the root before the ordinal prefix test, so with root "/data/out" the
    /// path "/data/outside/a" is rejected while "/data/out/a" passes. An empty base means the
    /// current directory.
    /// </summary>
    private static bool IsInsideFolder(string basePath, string fullPath)
    {
        string root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
        {
            root += Path.DirectorySeparatorChar;
        }

        return fullPath.StartsWith(root, StringComparison.Ordinal);
    }


    //压缩文件夹
    public static void CompressFolder(string folderPath, string zipPath)
    {
        // A missing folder throws rather than being logged, and File.Create overwrites an existing
        // zip at zipPath.
        if (!Directory.Exists(folderPath))
        {
            throw new DirectoryNotFoundException("The specified folder does not exist.");
        }

        using (ZipOutputStream zipOutputStream = new ZipOutputStream(File.Create(zipPath)))
        {
            zipOutputStream.SetLevel(9); // 设置压缩质量 0-9, 0最低质量, 9最高质量

            // Starting with an empty parent path makes entries relative to folderPath, so the
            // folder's own name is not stored.
            CompressFolderInternal(folderPath, zipOutputStream, "");

            zipOutputStream.Finish();
            zipOutputStream.Close();
        }
    }


    /// <summary>
    /// Writes this level's files, then for each subfolder adds an entry ending in "/" and recurses
    /// with that path as prefix. E.g. the entry "a/" comes first, then "a/b.txt"; paths always use
    /// '/'.
    /// </summary>
    private static void CompressFolderInternal(string path, ZipOutputStream zipOutputStream, string parentPath)
    {
        // 压缩文件
        foreach (var file in Directory.GetFiles(path))
        {
            string fileName = Path.GetFileName(file);
            string entryPath = Path.Combine(parentPath, fileName).Replace('\\', '/');
            FileStream fileStream = File.OpenRead(file);
            ZipEntry entry = new ZipEntry(entryPath);

            zipOutputStream.PutNextEntry(entry);
            int bytesRead;
            byte[] buffer = new byte[4096];
            do
            {
                // The do-while makes one last zero-length write when Read returns 0, which adds no
                // data.
                bytesRead = fileStream.Read(buffer, 0, buffer.Length);
                zipOutputStream.Write(buffer, 0, bytesRead);
            } while (bytesRead > 0);

            fileStream.Close();
        }

        // 压缩子文件夹
        foreach (var folder in Directory.GetDirectories(path))
        {
            string folderName = Path.GetFileName(folder);
            string entryPath = Path.Combine(parentPath, folderName).Replace('\\', '/');
            ZipEntry folderEntry = new ZipEntry(entryPath + "/");
            zipOutputStream.PutNextEntry(folderEntry);

            CompressFolderInternal(folder, zipOutputStream, entryPath); // 递归压缩子文件夹
        }
    }

}
