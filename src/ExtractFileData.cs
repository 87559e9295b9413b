/*
 * Names one file to extract, with its path and a long size.
 */
using UnityEngine;

public class ExtractFileData
{
    public string FileName;
    public string FilePath;
    public long Size;
}
