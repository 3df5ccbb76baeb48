// Stand-in for CabinetLibrary, the wrapper of the Windows cabinet API (cabinet.dll): reads .cab files (stored and MSZIP folders) itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public static class CabinetLibrary
{
    private class CabFolder
    {
        public int Start, Blocks, Type;
    }

    private class CabFile
    {
        public string Name;
        public int Size, Offset, Folder;
    }

    private static byte[] cab;
    private static int dataReserve;
    private static List<CabFolder> folders;
    private static List<CabFile> files;

    public class AStream : MemoryStream
    {
        public AStream(byte[] data) : base(data, false)
        {
        }
    }

    public static bool OpenCabinet(string path)
    {
        CloseCabinet();
        try
        {
            byte[] b = File.ReadAllBytes(path);
            if (U32(b, 0) != 0x4643534D) // "MSCF"
                return false;
            int folderCount = U16(b, 26), fileCount = U16(b, 28), flags = U16(b, 30);
            int p = 36, folderReserve = 0;
            dataReserve = 0;
            if ((flags & 4) != 0)
            {
                folderReserve = b[38];
                dataReserve = b[39];
                p = 40 + U16(b, 36);
            }
            // names of the previous and next cabinets and disks
            for (int s = ((flags & 1) != 0 ? 2 : 0) + ((flags & 2) != 0 ? 2 : 0); s > 0; s--)
                p = Array.IndexOf(b, (byte)0, p) + 1;

            folders = new List<CabFolder>();
            for (int i = 0; i < folderCount; i++, p += 8 + folderReserve)
                folders.Add(new CabFolder { Start = U32(b, p), Blocks = U16(b, p + 4), Type = U16(b, p + 6) & 15 });

            files = new List<CabFile>();
            p = U32(b, 16);
            for (int i = 0; i < fileCount; i++)
            {
                int end = Array.IndexOf(b, (byte)0, p + 16);
                Encoding enc = (U16(b, p + 14) & 0x80) != 0 ? Encoding.UTF8 : Encoding.Default;
                files.Add(new CabFile { Size = U32(b, p), Offset = U32(b, p + 4), Folder = U16(b, p + 8), Name = enc.GetString(b, p + 16, end - p - 16) });
                p = end + 1;
            }
            cab = b;
            return true;
        }
        catch
        {
            CloseCabinet();
            return false;
        }
    }

    public static byte[] GetFileStream(string name)
    {
        if (cab == null)
            throw new InvalidOperationException("No cabinet is open.");
        name = name.Replace('/', '\\');
        CabFile f = files.Find(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
        if (f == null)
            throw new FileNotFoundException("Not in the cabinet.", name);
        byte[] data = ReadFolder(folders[f.Folder], f.Offset + f.Size);
        byte[] result = new byte[f.Size];
        Buffer.BlockCopy(data, f.Offset, result, 0, f.Size);
        return result;
    }

    public static void CloseCabinet()
    {
        cab = null;
        folders = null;
        files = null;
    }

    // Unpacks the CFDATA blocks of a folder until "needed" bytes are out.
    private static byte[] ReadFolder(CabFolder folder, int needed)
    {
        int p = folder.Start, total = 0;
        for (int i = 0; i < folder.Blocks; i++)
        {
            total += U16(cab, p + 6);
            p += 8 + dataReserve + U16(cab, p + 4);
        }
        byte[] output = new byte[total];
        int o = 0;
        p = folder.Start;
        for (int i = 0; i < folder.Blocks && o < needed; i++)
        {
            int packed = U16(cab, p + 4), unpacked = U16(cab, p + 6), start = p + 8 + dataReserve;
            // This stub reads only stored and MSZIP folders and throws for any other type, while
            // cabinet.dll also decompresses LZX and Quantum folders.
            if (folder.Type == 0)
                Buffer.BlockCopy(cab, start, output, o, packed);
            else if (folder.Type != 1)
                throw new NotSupportedException("Compression type " + folder.Type);
            else if (cab[start] != 'C' || cab[start + 1] != 'K' || new Inflater(cab, start + 2, output, o).Run() != o + unpacked)
                throw new InvalidDataException("Bad MSZIP block.");
            o += unpacked;
            p = start + packed;
        }
        return output;
    }

    private static int U16(byte[] b, int p)
    {
        return b[p] | b[p + 1] << 8;
    }

    private static int U32(byte[] b, int p)
    {
        return b[p] | b[p + 1] << 8 | b[p + 2] << 16 | b[p + 3] << 24;
    }

    private class Huffman
    {
        public int[] Count = new int[16], Symbol;

        public Huffman(byte[] lengths, int start, int n)
        {
            int[] offs = new int[16];
            Symbol = new int[n];
            for (int i = 0; i < n; i++)
                Count[lengths[start + i]]++;
            for (int i = 1; i < 15; i++)
                offs[i + 1] = offs[i] + Count[i];
            for (int i = 0; i < n; i++)
                if (lengths[start + i] != 0)
                    Symbol[offs[lengths[start + i]]++] = i;
        }
    }

    // Raw deflate (RFC 1951) into dst from outPos; back-references may reach into
    // the earlier blocks of the folder already in dst, which is how MSZIP keeps its window.
    private class Inflater
    {
        static readonly byte[] Order = { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };
        static readonly int[] LenBase = new int[29], LenExtra = new int[29], DistBase = new int[30], DistExtra = new int[30];
        static readonly Huffman FixedLit, FixedDist;

        byte[] src, dst;
        int pos, outPos, bits, bitCount;

        static Inflater()
        {
            LenBase[0] = 3;
            for (int i = 0; i < 28; i++)
            {
                LenExtra[i] = i < 8 ? 0 : (i - 4) >> 2;
                LenBase[i + 1] = LenBase[i] + (1 << LenExtra[i]);
            }
            LenBase[28] = 258;
            DistBase[0] = 1;
            for (int i = 0; i < 30; i++)
            {
                DistExtra[i] = i < 4 ? 0 : (i - 2) >> 1;
                if (i < 29)
                    DistBase[i + 1] = DistBase[i] + (1 << DistExtra[i]);
            }
            byte[] l = new byte[318];
            for (int i = 0; i < 318; i++)
                l[i] = (byte)(i < 144 ? 8 : i < 256 ? 9 : i < 280 ? 7 : i < 288 ? 8 : 5);
            FixedLit = new Huffman(l, 0, 288);
            FixedDist = new Huffman(l, 288, 30);
        }

        public Inflater(byte[] src, int pos, byte[] dst, int outPos)
        {
            this.src = src;
            this.pos = pos;
            this.dst = dst;
            this.outPos = outPos;
        }

        public int Run()
        {
            int last;
            do
            {
                last = Bits(1);
                int type = Bits(2);
                if (type == 0)
                {
                    bits = bitCount = 0;
                    int len = src[pos] | src[pos + 1] << 8;
                    Buffer.BlockCopy(src, pos + 4, dst, outPos, len);
                    pos += 4 + len;
                    outPos += len;
                }
                else if (type == 1)
                    Codes(FixedLit, FixedDist);
                else if (type == 2)
                    Dynamic();
                else
                    throw new InvalidDataException("Bad deflate block.");
            } while (last == 0);
            return outPos;
        }

        int Bits(int n)
        {
            while (bitCount < n)
            {
                bits |= src[pos++] << bitCount;
                bitCount += 8;
            }
            int v = bits & ((1 << n) - 1);
            bits >>= n;
            bitCount -= n;
            return v;
        }

        int Decode(Huffman h)
        {
            int code = 0, first = 0, index = 0;
            for (int len = 1; len < 16; len++)
            {
                code |= Bits(1);
                int count = h.Count[len];
                if (code - first < count)
                    return h.Symbol[index + code - first];
                index += count;
                first = (first + count) << 1;
                code <<= 1;
            }
            throw new InvalidDataException("Bad Huffman code.");
        }

        void Dynamic()
        {
            int litCount = Bits(5) + 257, distCount = Bits(5) + 1, codeCount = Bits(4) + 4;
            byte[] lengths = new byte[19];
            for (int i = 0; i < codeCount; i++)
                lengths[Order[i]] = (byte)Bits(3);
            Huffman codes = new Huffman(lengths, 0, 19);
            lengths = new byte[litCount + distCount];
            for (int i = 0; i < lengths.Length; )
            {
                int sym = Decode(codes);
                if (sym < 16)
                    lengths[i++] = (byte)sym;
                else
                {
                    byte prev = sym == 16 ? lengths[i - 1] : (byte)0;
                    for (int rep = sym == 16 ? 3 + Bits(2) : sym == 17 ? 3 + Bits(3) : 11 + Bits(7); rep > 0; rep--)
                        lengths[i++] = prev;
                }
            }
            Codes(new Huffman(lengths, 0, litCount), new Huffman(lengths, litCount, distCount));
        }

        void Codes(Huffman lit, Huffman dist)
        {
            for (int sym; (sym = Decode(lit)) != 256; )
            {
                if (sym < 256)
                    dst[outPos++] = (byte)sym;
                else
                {
                    sym -= 257;
                    int len = LenBase[sym] + Bits(LenExtra[sym]);
                    int d = Decode(dist);
                    d = DistBase[d] + Bits(DistExtra[d]);
                    for (; len > 0; len--, outPos++)
                        dst[outPos] = dst[outPos - d];
                }
            }
        }
    }
}
