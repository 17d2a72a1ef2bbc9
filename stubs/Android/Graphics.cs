// Stand-in for Mono.Android's Android.Graphics (only what the Android head calls); not the real thing.
// A bitmap knows its size (a decoded resource the size of its drawable file) and compresses to a blank PNG of that size;
// a canvas records what is drawn on it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Android.Graphics
{
    public sealed class Bitmap : Java.Lang.Object
    {
        public sealed class CompressFormat : Java.Lang.Object
        {
            public static CompressFormat Png { get; } = new CompressFormat();
        }

        public sealed class Config : Java.Lang.Object
        {
            public static Config Argb8888 { get; } = new Config();
        }

        public int Width { get; private set; }
        public int Height { get; private set; }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentException("width and height must be > 0");
            return new Bitmap { Width = width, Height = height };
        }

        // Writes a blank (black, 1 bit grey) PNG of the bitmap's size.
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            int iRow = 1 + (Width + 7) / 8;
            var oRaw = new MemoryStream();
            using (var oDeflate = new DeflateStream(oRaw, CompressionLevel.Optimal, true))
                for (int y = 0; y < Height; y++)
                    oDeflate.Write(new byte[iRow], 0, iRow);
            // zlib frame: header, deflate data, Adler-32 of all-zero data.
            var aData = new byte[] { 0x78, 0x01 }.Concat(oRaw.ToArray()).Concat(Be((uint)((long)iRow * Height % 65521) << 16 | 1)).ToArray();
            stream.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(stream, "IHDR", Be((uint)Width).Concat(Be((uint)Height)).Concat(new byte[] { 1, 0, 0, 0, 0 }).ToArray());
            Chunk(stream, "IDAT", aData);
            Chunk(stream, "IEND", new byte[0]);
            return true;
        }

        static byte[] Be(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

        static void Chunk(Stream s, string sType, byte[] aData)
        {
            var aBody = System.Text.Encoding.ASCII.GetBytes(sType).Concat(aData).ToArray();
            uint c = 0xFFFFFFFF;
            foreach (byte x in aBody)
            {
                c ^= x;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            s.Write(Be((uint)aData.Length), 0, 4);
            s.Write(aBody, 0, aBody.Length);
            s.Write(Be(~c), 0, 4);
        }
    }

    public class BitmapFactory : Java.Lang.Object
    {
        // The size comes from the PNG header of the drawable file behind the id; null if there is none.
        public static Bitmap DecodeResource(Content.Res.Resources res, int id)
        {
            var sFile = Content.Head.ResourceFile(res.Context, "Drawable", id);
            if (sFile == null)
                return null;
            var aHeader = new byte[24];
            using (var oStream = File.OpenRead(sFile))
                oStream.Read(aHeader, 0, 24);
            return Bitmap.CreateBitmap(aHeader[16] << 24 | aHeader[17] << 16 | aHeader[18] << 8 | aHeader[19], aHeader[20] << 24 | aHeader[21] << 16 | aHeader[22] << 8 | aHeader[23], Bitmap.Config.Argb8888);
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap) { }
        public Canvas() { }

        public List<string> Drawn { get; } = new List<string>();

        public void DrawRoundRect(RectF rect, float rx, float ry, Paint paint) => Drawn.Add($"RoundRect {rect} {rx} {ry} {paint.Color}");
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
        public bool AntiAlias { get; set; }
    }

    public class Rect : Java.Lang.Object
    {
        public int Left, Top, Right, Bottom;
        public void Set(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
    }

    public sealed class RectF : Java.Lang.Object
    {
        public float Left, Top, Right, Bottom;
        public RectF(Rect r) { Left = r.Left; Top = r.Top; Right = r.Right; Bottom = r.Bottom; }
        public override string ToString() => $"RectF({Left}, {Top}, {Right}, {Bottom})";
    }

    public struct Color
    {
        public Color(int r, int g, int b, int a) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }
        public byte R, G, B, A;
        public override string ToString() => $"#{A:X2}{R:X2}{G:X2}{B:X2}";
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        // The resource id when the drawable was set by SetBackgroundResource.
        public int ResourceId { get; internal set; }
    }

    public class StateListDrawable : Drawable { }
}
