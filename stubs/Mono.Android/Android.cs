// Stand-in for the parts of the Android API (Mono.Android) that QualaRex calls: bitmaps are decoded,
// scaled and written as JPEG by SkiaSharp; resource ids need no update off Android.
using System;
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public class Bitmap : IDisposable
    {
        public enum CompressFormat { Jpeg }

        readonly SKBitmap bitmap;

        internal Bitmap(SKBitmap bitmap) => this.bitmap = bitmap;

        public int Width => bitmap.Width;
        public int Height => bitmap.Height;

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) =>
            new Bitmap(src.bitmap.Resize(new SKImageInfo(dstWidth, dstHeight), filter ? SKSamplingOptions.Default : new SKSamplingOptions(SKFilterMode.Nearest)));

        public bool Compress(CompressFormat format, int quality, Stream stream) =>
            bitmap.Encode(stream, SKEncodedImageFormat.Jpeg, quality);

        public void Dispose() => bitmap.Dispose();
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            var bitmap = SKBitmap.Decode(new MemoryStream(data, offset, length));
            return bitmap == null ? null : new Bitmap(bitmap);
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
