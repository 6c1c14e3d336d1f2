using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace MarkedMarkup
{
    /// <summary>
    /// Reads a Netpbm image (P1-P6: .pbm, .pgm, .ppm, ASCII or binary) into BitMap, for the files
    /// Image.FromFile rejects. Samples are scaled from the file's maximum value to 0..255.
    /// </summary>
    public class PixelMap
    {
        public Bitmap BitMap { get; private set; }

        private readonly byte[] bytes;
        private int position;

        public PixelMap(string fileName)
        {
            bytes = File.ReadAllBytes(fileName);
            if (bytes.Length < 2 || bytes[0] != 'P' || bytes[1] < '1' || bytes[1] > '6')
            {
                throw new InvalidDataException("Not a Netpbm image: " + fileName);
            }
            int kind = bytes[1] - '0';
            position = 2;
            int width = ReadNumber();
            int height = ReadNumber();
            bool bitmapKind = kind == 1 || kind == 4;
            int maxValue = bitmapKind ? 1 : ReadNumber();
            int channels = (kind == 3 || kind == 6) ? 3 : 1;
            bool binary = kind >= 4;
            // A single whitespace byte separates the header from binary samples.
            position++;

            byte[] pixels = new byte[width * height * 3];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    for (int c = 0; c < channels; c++)
                    {
                        int value;
                        if (bitmapKind)
                        {
                            // In a bitmap 1 is black; binary rows are packed eight pixels a byte.
                            int bit = binary ? (bytes[position + y * ((width + 7) / 8) + x / 8] >> (7 - x % 8)) & 1 : ReadNumber(true);
                            value = bit == 1 ? 0 : 255;
                        }
                        else if (binary)
                        {
                            value = maxValue < 256 ? bytes[position++] : (bytes[position++] << 8) | bytes[position++];
                            value = value * 255 / maxValue;
                        }
                        else
                        {
                            value = ReadNumber() * 255 / maxValue;
                        }
                        int index = (y * width + x) * 3;
                        if (channels == 1)
                        {
                            pixels[index] = pixels[index + 1] = pixels[index + 2] = (byte)value;
                        }
                        else
                        {
                            // Bitmap rows hold blue, green, red.
                            pixels[index + 2 - c] = (byte)value;
                        }
                    }
                }
            }

            BitMap = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            BitmapData data = BitMap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            for (int y = 0; y < height; y++)
            {
                Marshal.Copy(pixels, y * width * 3, data.Scan0 + y * data.Stride, width * 3);
            }
            BitMap.UnlockBits(data);
        }

        /// <summary>
        /// Skips whitespace and # comments, then reads a decimal number, or one digit where digits
        /// may stand unseparated (the pixels of an ASCII bitmap).
        /// </summary>
        private int ReadNumber(bool oneDigit = false)
        {
            while (position < bytes.Length && (char.IsWhiteSpace((char)bytes[position]) || bytes[position] == '#'))
            {
                if (bytes[position] == '#')
                {
                    while (position < bytes.Length && bytes[position] != '\n')
                    {
                        position++;
                    }
                }
                else
                {
                    position++;
                }
            }
            if (position >= bytes.Length || !char.IsDigit((char)bytes[position]))
            {
                throw new InvalidDataException("Netpbm image ends early or holds a non-number.");
            }
            int value = 0;
            do
            {
                value = value * 10 + (bytes[position++] - '0');
            } while (!oneDigit && position < bytes.Length && char.IsDigit((char)bytes[position]));
            return value;
        }
    }
}
