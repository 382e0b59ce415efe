// Stand-ins for UnityEngine.Texture, Texture2D and RenderTexture (no GPU): sizes, a CPU pixel buffer and PNG encoding.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    /// <summary>Nothing is ever rendered into it, so reading it back gives transparent black.</summary>
    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;
        RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }

    public class Texture2D : Texture
    {
        byte[] rgba; // rows bottom-up, as Unity's pixel coordinates

        Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        byte[] Pixels { get { return rgba ?? (rgba = new byte[width * height * 4]); } }

        protected internal override void AfterClone() { if (rgba != null) rgba = (byte[])rgba.Clone(); }

        /// <summary>Copies the source rectangle of the active render target to (destX, destY); no target is ever drawn, so it reads as transparent black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            byte[] px = Pixels;
            int x0 = Math.Max(destX, 0), x1 = Math.Min(destX + (int)source.width, width);
            for (int y = Math.Max(destY, 0); y < Math.Min(destY + (int)source.height, height) && x1 > x0; y++)
                Array.Clear(px, (y * width + x0) * 4, (x1 - x0) * 4);
        }

        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            byte[] px = Pixels;
            var data = new MemoryStream();
            using (var z = new ZLibStream(data, CompressionLevel.Fastest, true))
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    z.Write(px, y * width * 4, width * 4);
                }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", data.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] body)
        {
            byte[] b = new byte[body.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(b, body.Length);
            Encoding.ASCII.GetBytes(type).CopyTo(b, 4);
            body.CopyTo(b, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < b.Length - 4; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1)));
            }
            BinaryPrimitives.WriteUInt32BigEndian(b.AsSpan(b.Length - 4), ~crc);
            png.Write(b);
        }
    }
}
