/*
 * Lists a folder's .xml files and reads a file's whole text. A folder that does not exist gives an
 * empty list rather than an error, and the names are sorted with the default string comparison, so
 * files come in a stable order.
 */
using System.Collections.Generic;
using System.IO;

namespace atfdata
{
    public class FileHandler
    {
        public List<string> getXmlFileNames(string path)
        {
            List<string> fileNames = new List<string>();
            if (Directory.Exists(path))
            {
                fileNames.AddRange(Directory.GetFiles(path, "*.xml"));
                fileNames.Sort();
            }
            return fileNames;
        }

        public string readXmlDocument(string filePath)
        {
            return File.ReadAllText(filePath);
        }
    }
}
