/*
 * Loads an image through GDI+; if that throws a SystemException, it decodes the file with PixelMap
 * instead.
 */
using System;
using System.Drawing;
using MarkedMarkup;

public class ImageLoader
{
    public static Image load(string fileName)
    {
        try
        {
            return Image.FromFile(fileName);
        }
        catch (SystemException)
        {
            return new PixelMap(fileName).BitMap;
        }
    }
}
