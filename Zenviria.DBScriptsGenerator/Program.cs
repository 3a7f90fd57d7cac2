using System;
using System.Collections.Generic;
using System.IO;


namespace Zenviria.DBScriptsGenerator
{
    class Program
    {
        static readonly string outputFileName = AppDomain.CurrentDomain.BaseDirectory + @"\DBScript.sql";
        const string searchPattern = "*.sql";
        static string sourceDirectory;

        public class FileInfoComparer : IComparer<FileInfo>
        {
            public int Compare(FileInfo x, FileInfo y)
            {
                if ((x == null) && (y == null))
                    return 0;
                if (x == null)
                    return 1;
                if (y == null)
                    return -1;

                return (x.FullName.CompareTo(y.FullName)) * (-1);
            }
        }

        static void Main(string[] args)
        {
            if (args.Length > 0)
                sourceDirectory = (args[0]);
            GenerateScripts();
        }

        private static void GenerateScripts()
        {
            string outputDir = Path.GetDirectoryName(outputFileName);

            if (!Directory.Exists(outputDir))
                Directory.CreateDirectory(outputDir);
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(outputFileName);
                List<FileInfo> fileList = GetUniqueFileList(new DirectoryInfo(sourceDirectory));
                foreach (FileInfo fileInfo in fileList)
                {
                    StreamReader sr = new StreamReader(fileInfo.Open(FileMode.Open, FileAccess.Read));
                    sw.WriteLine(sr.ReadToEnd());
                    sw.WriteLine();
                    sr.Close();
                }
            }
            finally
            {
                if (sw != null)
                    sw.Close();
            }

        }

        private static List<FileInfo> GetUniqueFileList(DirectoryInfo directory)
        {
            FileInfo[] filesInfo = directory.GetFiles(searchPattern, SearchOption.AllDirectories);
            List<FileInfo> lstFileInfo = new List<FileInfo>();
            List<string> uniqueSortedFiles = new List<string>();

            Array.Sort(filesInfo, new FileInfoComparer());

            foreach (FileInfo fileInfo in filesInfo)
            {
                if (!uniqueSortedFiles.Contains(fileInfo.Name) && !(fileInfo.Name.ToLower().StartsWith("setup")))
                {
                    uniqueSortedFiles.Add(fileInfo.Name);
                    lstFileInfo.Add(fileInfo);
                }
            }

            return lstFileInfo;
        }
    }
}
