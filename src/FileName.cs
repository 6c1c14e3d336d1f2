/*
 * Returns the path unchanged if no file exists there; otherwise it returns the first free variant
 * with _0, _1 and so on added before the extension.
 */
using System.IO;

public class FileName
{
    public static string GetUnique(string fileName)
    {

        if (!File.Exists(fileName))
        {
            return fileName;
        }

        // Example: if photo.jpg and photo_0.jpg both exist, the loop stops at photo_1.jpg.
        int j = 0;
        string name_unique = Path.Combine(Path.GetDirectoryName(fileName),
                             Path.GetFileNameWithoutExtension(fileName) +
                             "_" + j.ToString() + Path.GetExtension(fileName));

        while (File.Exists(name_unique))
        {
            j = j + 1;
            name_unique = Path.Combine(Path.GetDirectoryName(fileName),
                          Path.GetFileNameWithoutExtension(fileName) +
                          "_" + j.ToString() + Path.GetExtension(fileName));

        }
        return name_unique;
    }

}
