using System;
using System.Drawing;
using MarkedMarkup;

public class ImageLoader
{
    /// <summary>
    /// Tries the standard image decoders first and falls back to PixelMap for formats
    /// Image.FromFile rejects.
    /// </summary>
    public static Image load(string fileName)
    {
        try
        {
            Image currFrame = Image.FromFile(fileName);
            return currFrame;
        }
        catch (SystemException)
        {
            PixelMap currFrame = new PixelMap(fileName);
            return currFrame.BitMap;
        }
    }
}
