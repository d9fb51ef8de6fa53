// Stand-in for the engine's PNG codec behind Texture2D.EncodeToPNG/LoadImage (zlib from System.IO.Compression).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    // Pixels are rows bottom-up as the engine keeps them; PNG rows are top-down.
    internal static class Png
    {
        static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static uint[] crcTable;

        public static byte[] Encode(Color32[] pixels, int width, int height)
        {
            var raw = new byte[(width * 4 + 1) * height];
            int o = 0;
            for (int row = 0; row < height; row++)
            {
                raw[o++] = 0;
                int src = (height - 1 - row) * width;
                for (int x = 0; x < width; x++)
                {
                    Color32 c = pixels[src + x];
                    raw[o++] = c.r; raw[o++] = c.g; raw[o++] = c.b; raw[o++] = c.a;
                }
            }
            byte[] packed;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
                packed = ms.ToArray();
            }
            using var outp = new MemoryStream();
            outp.Write(Signature, 0, 8);
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, (uint)width);
            WriteBE(ihdr, 4, (uint)height);
            ihdr[8] = 8; ihdr[9] = 6; ihdr[10] = 0; ihdr[11] = 0; ihdr[12] = 0;
            WriteChunk(outp, "IHDR", ihdr);
            WriteChunk(outp, "IDAT", packed);
            WriteChunk(outp, "IEND", new byte[0]);
            return outp.ToArray();
        }

        public static bool TryDecode(byte[] data, out Color32[] pixels, out int width, out int height)
        {
            pixels = null; width = height = 0;
            if (data == null || data.Length < 8) return false;
            for (int i = 0; i < 8; i++) if (data[i] != Signature[i]) return false;
            int bitDepth = 0, colorType = 0, interlace = 0;
            byte[] palette = null, trns = null;
            var idat = new MemoryStream();
            int p = 8;
            while (p + 8 <= data.Length)
            {
                int len = (int)ReadBE(data, p);
                string type = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
                int start = p + 8;
                if (len < 0 || start + len > data.Length) return false;
                switch (type)
                {
                    case "IHDR":
                        width = (int)ReadBE(data, start);
                        height = (int)ReadBE(data, start + 4);
                        bitDepth = data[start + 8];
                        colorType = data[start + 9];
                        interlace = data[start + 12];
                        break;
                    case "PLTE":
                        palette = new byte[len];
                        Array.Copy(data, start, palette, 0, len);
                        break;
                    case "tRNS":
                        trns = new byte[len];
                        Array.Copy(data, start, trns, 0, len);
                        break;
                    case "IDAT":
                        idat.Write(data, start, len);
                        break;
                }
                p = start + len + 4;
                if (type == "IEND") break;
            }
            // Interlaced images are refused here, so LoadImage returns false for them. Unity's
            // loader reads interlaced PNGs.
            if (width <= 0 || height <= 0 || interlace != 0) return false;
            int channels;
            switch (colorType)
            {
                case 0: channels = 1; break;
                case 2: channels = 3; break;
                case 3: channels = 1; break;
                case 4: channels = 2; break;
                case 6: channels = 4; break;
                default: return false;
            }
            int bitsPerPixel = channels * bitDepth;
            int stride = (width * bitsPerPixel + 7) / 8;
            int bpp = Math.Max(1, bitsPerPixel / 8);
            byte[] raw;
            try
            {
                idat.Position = 0;
                using var z = new ZLibStream(idat, CompressionMode.Decompress);
                using var ms = new MemoryStream();
                z.CopyTo(ms);
                raw = ms.ToArray();
            }
            catch (InvalidDataException) { return false; }
            if (raw.Length < (stride + 1) * height) return false;

            var prev = new byte[stride];
            var cur = new byte[stride];
            pixels = new Color32[width * height];
            for (int row = 0; row < height; row++)
            {
                int f = raw[row * (stride + 1)];
                Array.Copy(raw, row * (stride + 1) + 1, cur, 0, stride);
                Unfilter(f, cur, prev, bpp);
                int dst = (height - 1 - row) * width;
                for (int x = 0; x < width; x++) pixels[dst + x] = ReadPixel(cur, x, colorType, bitDepth, palette, trns);
                var t = prev; prev = cur; cur = t;
            }
            return true;
        }

        static void Unfilter(int f, byte[] cur, byte[] prev, int bpp)
        {
            for (int i = 0; i < cur.Length; i++)
            {
                int a = i >= bpp ? cur[i - bpp] : 0;
                int b = prev[i];
                int c = i >= bpp ? prev[i - bpp] : 0;
                int add;
                switch (f)
                {
                    case 1: add = a; break;
                    case 2: add = b; break;
                    case 3: add = (a + b) / 2; break;
                    case 4:
                        int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
                        add = pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
                        break;
                    default: add = 0; break;
                }
                cur[i] = (byte)(cur[i] + add);
            }
        }

        static int Sample(byte[] row, int index, int bitDepth)
        {
            switch (bitDepth)
            {
                case 8: return row[index];
                case 16: return row[index * 2];
                default:
                    int perByte = 8 / bitDepth;
                    int v = row[index / perByte] >> ((perByte - 1 - index % perByte) * bitDepth);
                    return v & ((1 << bitDepth) - 1);
            }
        }

        static byte Scale(int v, int bitDepth) => bitDepth >= 8 ? (byte)v : (byte)(v * 255 / ((1 << bitDepth) - 1));

        static Color32 ReadPixel(byte[] row, int x, int colorType, int bitDepth, byte[] palette, byte[] trns)
        {
            switch (colorType)
            {
                case 0:
                {
                    int raw = Sample(row, x, bitDepth);
                    byte g = Scale(raw, bitDepth);
                    byte a = 255;
                    if (trns != null && trns.Length >= 2 && ((trns[0] << 8) | trns[1]) == (bitDepth == 16 ? (row[x * 2] << 8 | row[x * 2 + 1]) : raw)) a = 0;
                    return new Color32(g, g, g, a);
                }
                case 2:
                    return new Color32((byte)Sample(row, x * 3, bitDepth), (byte)Sample(row, x * 3 + 1, bitDepth), (byte)Sample(row, x * 3 + 2, bitDepth), 255);
                case 3:
                {
                    int i = Sample(row, x, bitDepth);
                    if (palette == null || i * 3 + 2 >= palette.Length) return new Color32(0, 0, 0, 255);
                    byte a = trns != null && i < trns.Length ? trns[i] : (byte)255;
                    return new Color32(palette[i * 3], palette[i * 3 + 1], palette[i * 3 + 2], a);
                }
                case 4:
                {
                    byte g = (byte)Sample(row, x * 2, bitDepth);
                    return new Color32(g, g, g, (byte)Sample(row, x * 2 + 1, bitDepth));
                }
                default:
                    return new Color32((byte)Sample(row, x * 4, bitDepth), (byte)Sample(row, x * 4 + 1, bitDepth), (byte)Sample(row, x * 4 + 2, bitDepth), (byte)Sample(row, x * 4 + 3, bitDepth));
            }
        }

        static void WriteChunk(Stream s, string type, byte[] body)
        {
            var head = new byte[8];
            WriteBE(head, 0, (uint)body.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = Crc(head, 4, 4, 0xFFFFFFFFu);
            crc = Crc(body, 0, body.Length, crc) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            WriteBE(tail, 0, crc);
            s.Write(tail, 0, 4);
        }

        static uint Crc(byte[] buf, int off, int len, uint crc)
        {
            if (crcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                crcTable = t;
            }
            for (int i = off; i < off + len; i++) crc = crcTable[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }

        static void WriteBE(byte[] b, int o, uint v)
        {
            b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v;
        }

        static uint ReadBE(byte[] b, int o) => (uint)(b[o] << 24 | b[o + 1] << 16 | b[o + 2] << 8 | b[o + 3]);
    }
}
