// Stand-in for the Unity build of ZXing's BarcodeWriter (Color32[] output). Encoding is done by
// the real ZXing.Net package; the matrix becomes black/white pixels, bottom row first as in Texture2D.
using UnityEngine;
using ZXing.Common;

namespace ZXing
{
    public class BarcodeWriter : BarcodeWriterGeneric
    {
        public Color32[] Write(string contents)
        {
            BitMatrix matrix = Encode(contents);
            int width = Options != null && Options.Width > 0 ? Options.Width : matrix.Width;
            int height = Options != null && Options.Height > 0 ? Options.Height : matrix.Height;
            Color32 black = new Color32(0, 0, 0, 255);
            Color32 white = new Color32(255, 255, 255, 255);
            Color32[] pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                int row = (height - 1 - y) * matrix.Height / height;
                for (int x = 0; x < width; x++)
                {
                    pixels[y * width + x] = matrix[x * matrix.Width / width, row] ? black : white;
                }
            }
            return pixels;
        }
    }
}
