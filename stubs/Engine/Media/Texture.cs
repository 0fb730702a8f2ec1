// Stand-in for Unity's Texture, Texture2D and TextureFormat: a texture keeps its size and the pixels the
// game sets (blank until set); ReadPixels copies the screen, which is blank here; EncodeToPNG makes a
// real PNG of the pixels; LoadImage takes the size from PNG/JPEG data (the pixels stay blank).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }

    public class Texture2D : Texture
    {
        private Color32[] m_Pixels;
        private TextureFormat m_Format;

        /// <summary>A placeholder texture (an asset with no image data here): 100 x 100, blank.</summary>
        private Texture2D() : this(100, 100) { }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width;
            m_Height = height;
            m_Format = format;
        }

        public TextureFormat format { get { return m_Format; } }

        private Color32[] pixels
        {
            get
            {
                if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
                    m_Pixels = new Color32[m_Width * m_Height];
                return m_Pixels;
            }
        }

        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, m_Width - 1);
            y = Mathf.Clamp(y, 0, m_Height - 1);
            return pixels[y * m_Width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height)
                return;
            pixels[y * m_Width + x] = color;
        }

        /// <summary>All pixels, row by row from the bottom-left.</summary>
        public Color[] GetPixels()
        {
            Color32[] source = pixels;
            Color[] result = new Color[source.Length];
            for (int i = 0; i < source.Length; i++)
                result[i] = source[i];
            return result;
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            Color32[] target = pixels;
            for (int i = 0; i < target.Length && i < colors.Length; i++)
                target[i] = colors[i];
        }

        public void SetPixels32(Color32[] colors)
        {
            Color32[] target = pixels;
            for (int i = 0; i < target.Length && i < colors.Length; i++)
                target[i] = colors[i];
        }

        /// <summary>Uploads the pixels to the graphics card (nothing to do here).</summary>
        public void Apply() { }

        public void Apply(bool updateMipmaps) { }

        /// <summary>Copies a block of the screen to (destX, destY); nothing is drawn here, so the block is black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.black);
            }
        }

        public bool Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = null;
            return true;
        }

        /// <summary>Takes the size of the PNG or JPEG image in data; false if the data is neither.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ImageSize(data, out w, out h))
                return false;
            Resize(w, h);
            return true;
        }

        /// <summary>The pixels as a PNG file (8-bit RGBA).</summary>
        public byte[] EncodeToPNG()
        {
            Color32[] source = pixels;
            byte[] raw = new byte[m_Height * (m_Width * 4 + 1)];
            int p = 0;
            // PNG rows go from the top; texture rows from the bottom.
            for (int y = m_Height - 1; y >= 0; y--)
            {
                raw[p++] = 0;
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = source[y * m_Width + x];
                    raw[p++] = c.r;
                    raw[p++] = c.g;
                    raw[p++] = c.b;
                    raw[p++] = c.a;
                }
            }

            MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Fastest, true))
                zlib.Write(raw, 0, raw.Length);

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteInt(header, 0, m_Width);
            WriteInt(header, 4, m_Height);
            header[8] = 8;  // bit depth
            header[9] = 6;  // RGBA
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] chunk = new byte[data.Length + 12];
            WriteInt(chunk, 0, data.Length);
            for (int i = 0; i < 4; i++)
                chunk[4 + i] = (byte)type[i];
            Buffer.BlockCopy(data, 0, chunk, 8, data.Length);
            WriteInt(chunk, 8 + data.Length, (int)Crc32.Compute(chunk, 4, data.Length + 4));
            stream.Write(chunk, 0, chunk.Length);
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        /// <summary>Width and height from a PNG header or a JPEG start-of-frame marker.</summary>
        internal static bool ImageSize(byte[] data, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (data == null)
                return false;
            if (data.Length >= 24 && data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71)
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF)
                        return false;
                    byte marker = data[i + 1];
                    int length = (data[i + 2] << 8) | data[i + 3];
                    // SOF0..SOF15, except DHT (C4), JPG (C8) and DAC (CC).
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = (data[i + 5] << 8) | data[i + 6];
                        width = (data[i + 7] << 8) | data[i + 8];
                        return true;
                    }
                    i += 2 + length;
                }
            }
            return false;
        }
    }
}
