// Stand-in for Unity's UnityEngine.WWWForm: builds a url-encoded or multipart/form-data body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<string> names = new List<string>();
        readonly List<byte[]> values = new List<byte[]>();
        readonly List<string> fileNames = new List<string>();
        readonly List<string> types = new List<string>();
        readonly string boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N");
        bool containsFiles;

        public void AddField(string fieldName, string value)
        {
            names.Add(fieldName);
            values.Add(Encoding.UTF8.GetBytes(value ?? ""));
            fileNames.Add(null);
            types.Add("text/plain; charset=\"utf-8\"");
        }

        /// <summary>Adds a file part; the form is then sent as multipart/form-data.</summary>
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            containsFiles = true;
            names.Add(fieldName);
            values.Add(contents ?? new byte[0]);
            fileNames.Add(fileName ?? "file.dat");
            types.Add(mimeType ?? "application/octet-stream");
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = containsFiles ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                if (!containsFiles)
                {
                    var sb = new StringBuilder();
                    for (int i = 0; i < names.Count; i++)
                    {
                        if (i > 0) sb.Append('&');
                        sb.Append(Uri.EscapeDataString(names[i])).Append('=')
                          .Append(Uri.EscapeDataString(Encoding.UTF8.GetString(values[i])));
                    }
                    return Encoding.UTF8.GetBytes(sb.ToString());
                }
                for (int i = 0; i < names.Count; i++)
                {
                    string head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + names[i] + "\""
                        + (fileNames[i] != null ? "; filename=\"" + fileNames[i] + "\"" : "")
                        + "\r\nContent-Type: " + types[i] + "\r\n\r\n";
                    Write(ms, Encoding.UTF8.GetBytes(head));
                    Write(ms, values[i]);
                    Write(ms, Encoding.UTF8.GetBytes("\r\n"));
                }
                Write(ms, Encoding.UTF8.GetBytes("--" + boundary + "--\r\n"));
                return ms.ToArray();
            }
        }

        static void Write(Stream s, byte[] b) => s.Write(b, 0, b.Length);
    }
}
