// Stand-in for Unity's Sprite, Texture and Texture2D: sizes, and the pixels ReadPixels copies (the screen is
// blank here, so black) for EncodeToPNG, which makes a real PNG. Asset placeholders are 100 x 100.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Sprite : Object
    {
        private Rect m_Rect = new Rect(0, 0, 100, 100);

        private Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.m_Rect = rect;
            return sprite;
        }

        public Rect rect { get { return m_Rect; } }
    }

    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public class Texture2D : Texture
    {
        private Color32[] m_Pixels;

        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color32[width * height];
        }

        /// <summary>Copies a block of the screen to (destX, destY): black, as nothing is drawn here.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = destY; y < destY + (int)source.height && y < m_Height; y++)
                for (int x = destX; x < destX + (int)source.width && x < m_Width; x++)
                    m_Pixels[y * m_Width + x] = new Color32(0, 0, 0, 255);
        }

        /// <summary>Uploads the pixels to the graphics card (none here).</summary>
        public void Apply() { }

        /// <summary>The pixels as a PNG file (8-bit RGBA).</summary>
        public byte[] EncodeToPNG()
        {
            byte[] raw = new byte[m_Height * (m_Width * 4 + 1)];
            int p = 0;
            // PNG rows go from the top; texture rows from the bottom.
            for (int y = m_Height - 1; y >= 0; y--)
            {
                raw[p++] = 0;
                for (int x = 0; x < m_Width; x++)
                {
                    Color32 c = m_Pixels[y * m_Width + x];
                    raw[p++] = c.r;
                    raw[p++] = c.g;
                    raw[p++] = c.b;
                    raw[p++] = c.a;
                }
            }
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Fastest, true))
                zlib.Write(raw, 0, raw.Length);

            byte[] header = new byte[13];
            WriteInt(header, 0, m_Width);
            WriteInt(header, 4, m_Height);
            header[8] = 8;  // bits per channel
            header[9] = 6;  // RGBA
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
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
            // CRC-32 of the type and data.
            uint crc = 0xFFFFFFFFu;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(chunk, 8 + data.Length, (int)(crc ^ 0xFFFFFFFFu));
            stream.Write(chunk, 0, chunk.Length);
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
