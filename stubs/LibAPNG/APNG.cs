// Stand-in for LibAPNG: reads an animated PNG (acTL/fcTL/fdAT chunks) into separate PNG frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LibAPNG
{
    /// <summary>How a frame's area is treated after the frame was shown (fcTL dispose_op).</summary>
    public enum DisposeOps : byte
    {
        APNGDisposeOpNone = 0,
        APNGDisposeOpBackground = 1,
        APNGDisposeOpPrevious = 2,
    }

    /// <summary>How a frame is drawn over the canvas (fcTL blend_op).</summary>
    public enum BlendOps : byte
    {
        APNGBlendOpSource = 0,
        APNGBlendOpOver = 1,
    }

    /// <summary>One PNG chunk.</summary>
    public class Chunk
    {
        public Chunk(string chunkType, byte[] chunkData)
        {
            ChunkType = chunkType;
            ChunkData = chunkData;
        }

        public string ChunkType { get; }

        public byte[] ChunkData { get; }

        public void WriteTo(Stream stream)
        {
            byte[] type = Encoding.ASCII.GetBytes(ChunkType);
            WriteUInt32(stream, (uint)ChunkData.Length);
            stream.Write(type, 0, 4);
            stream.Write(ChunkData, 0, ChunkData.Length);
            uint crc = Crc32.Update(0xFFFFFFFFu, type, 0, 4);
            crc = Crc32.Update(crc, ChunkData, 0, ChunkData.Length) ^ 0xFFFFFFFFu;
            WriteUInt32(stream, crc);
        }

        internal static uint ReadUInt32(byte[] data, int offset)
        {
            return (uint)(data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3]);
        }

        internal static ushort ReadUInt16(byte[] data, int offset)
        {
            return (ushort)(data[offset] << 8 | data[offset + 1]);
        }

        internal static void WriteUInt32(Stream stream, uint value)
        {
            stream.WriteByte((byte)(value >> 24));
            stream.WriteByte((byte)(value >> 16));
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }
    }

    /// <summary>One frame control (fcTL): the frame's area, delay and dispose/blend operations.</summary>
    public class FrameControl
    {
        internal FrameControl(byte[] data)
        {
            SequenceNumber = Chunk.ReadUInt32(data, 0);
            Width = Chunk.ReadUInt32(data, 4);
            Height = Chunk.ReadUInt32(data, 8);
            XOffset = Chunk.ReadUInt32(data, 12);
            YOffset = Chunk.ReadUInt32(data, 16);
            DelayNum = Chunk.ReadUInt16(data, 20);
            DelayDen = Chunk.ReadUInt16(data, 22);
            DisposeOp = (DisposeOps)data[24];
            BlendOp = (BlendOps)data[25];
        }

        public uint SequenceNumber { get; }
        public uint Width { get; }
        public uint Height { get; }
        public uint XOffset { get; }
        public uint YOffset { get; }
        public ushort DelayNum { get; }
        public ushort DelayDen { get; }
        public DisposeOps DisposeOp { get; }
        public BlendOps BlendOp { get; }

        /// <summary>The delay in seconds; a denominator of 0 means hundredths of a second.</summary>
        public double Delay => DelayNum / (double)(DelayDen == 0 ? 100 : DelayDen);
    }

    /// <summary>One image: the chunks of a stand-alone PNG file.</summary>
    public class Frame
    {
        private static readonly byte[] Signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        internal Frame(Chunk ihdr, List<Chunk> otherChunks, List<byte[]> imageData, FrameControl control)
        {
            IHDR = ihdr;
            OtherChunks = otherChunks;
            ImageData = imageData;
            FrameControl = control;
        }

        public Chunk IHDR { get; }

        public List<Chunk> OtherChunks { get; }

        public List<byte[]> ImageData { get; }

        /// <summary>The frame's fcTL; null for the default image of a file whose IDAT is no frame.</summary>
        public FrameControl FrameControl { get; }

        /// <summary>The frame as a PNG file.</summary>
        public MemoryStream GetStream()
        {
            var stream = new MemoryStream();
            stream.Write(Signature, 0, Signature.Length);
            IHDR.WriteTo(stream);
            foreach (Chunk chunk in OtherChunks)
            {
                chunk.WriteTo(stream);
            }
            foreach (byte[] data in ImageData)
            {
                new Chunk("IDAT", data).WriteTo(stream);
            }
            new Chunk("IEND", new byte[0]).WriteTo(stream);
            stream.Position = 0;
            return stream;
        }
    }

    /// <summary>An animated (or plain) PNG file.</summary>
    public class APNG
    {
        private static readonly byte[] Signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        public APNG(byte[] fileBytes)
        {
            if (fileBytes == null || fileBytes.Length < Signature.Length)
            {
                throw new InvalidDataException("The data is no PNG file.");
            }
            for (int i = 0; i < Signature.Length; i++)
            {
                if (fileBytes[i] != Signature[i])
                {
                    throw new InvalidDataException("The data is no PNG file.");
                }
            }

            Chunk ihdr = null;
            var otherChunks = new List<Chunk>();
            var defaultData = new List<byte[]>();
            var frames = new List<Frame>();
            FrameControl current = null;
            List<byte[]> currentData = null;
            bool idatSeen = false;
            bool actlSeen = false;

            int pos = Signature.Length;
            while (pos + 12 <= fileBytes.Length)
            {
                int length = (int)Chunk.ReadUInt32(fileBytes, pos);
                if (length < 0 || pos + 12 + length > fileBytes.Length)
                {
                    throw new InvalidDataException("A PNG chunk runs past the end of the data.");
                }
                string type = Encoding.ASCII.GetString(fileBytes, pos + 4, 4);
                var data = new byte[length];
                Buffer.BlockCopy(fileBytes, pos + 8, data, 0, length);
                pos += 12 + length;

                switch (type)
                {
                    case "IHDR":
                        ihdr = new Chunk(type, data);
                        break;
                    case "acTL":
                        actlSeen = true;
                        NumFrames = Chunk.ReadUInt32(data, 0);
                        NumPlays = Chunk.ReadUInt32(data, 4);
                        break;
                    case "fcTL":
                        current = new FrameControl(data);
                        currentData = new List<byte[]>();
                        frames.Add(new Frame(null, otherChunks, currentData, current));
                        break;
                    case "IDAT":
                        idatSeen = true;
                        defaultData.Add(data);
                        // An fcTL before the first IDAT makes the default image the first frame.
                        currentData?.Add(data);
                        break;
                    case "fdAT":
                        var frameData = new byte[length - 4];
                        Buffer.BlockCopy(data, 4, frameData, 0, frameData.Length);
                        currentData?.Add(frameData);
                        break;
                    case "IEND":
                        pos = fileBytes.Length;
                        break;
                    default:
                        // Palette, transparency, gamma and the like belong to every frame, when they come before the image data.
                        if (!idatSeen)
                        {
                            otherChunks.Add(new Chunk(type, data));
                        }
                        break;
                }
            }

            if (ihdr == null || defaultData.Count == 0)
            {
                throw new InvalidDataException("The PNG file has no IHDR or no image data.");
            }

            IHDR = ihdr;
            IsSimplePNG = !actlSeen || frames.Count == 0;
            DefaultImage = new Frame(ihdr, otherChunks, defaultData, null);
            Frames = new List<Frame>();
            foreach (Frame frame in frames)
            {
                // Each frame is a PNG of its own size, so its IHDR carries the fcTL width and height.
                var header = (byte[])ihdr.ChunkData.Clone();
                WriteUInt32(header, 0, frame.FrameControl.Width);
                WriteUInt32(header, 4, frame.FrameControl.Height);
                Frames.Add(new Frame(new Chunk("IHDR", header), frame.OtherChunks, frame.ImageData, frame.FrameControl));
            }
        }

        public Chunk IHDR { get; }

        /// <summary>True when the file has no animation control, i.e. is one plain image.</summary>
        public bool IsSimplePNG { get; }

        /// <summary>The image that viewers without APNG support show.</summary>
        public Frame DefaultImage { get; }

        public List<Frame> Frames { get; }

        public uint NumFrames { get; }

        /// <summary>How often the animation plays; 0 means without end.</summary>
        public uint NumPlays { get; }

        public int Width => (int)Chunk.ReadUInt32(IHDR.ChunkData, 0);

        public int Height => (int)Chunk.ReadUInt32(IHDR.ChunkData, 4);

        private static void WriteUInt32(byte[] data, int offset, uint value)
        {
            data[offset] = (byte)(value >> 24);
            data[offset + 1] = (byte)(value >> 16);
            data[offset + 2] = (byte)(value >> 8);
            data[offset + 3] = (byte)value;
        }
    }

    internal static class Crc32
    {
        private static readonly uint[] Table = CreateTable();

        private static uint[] CreateTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[n] = c;
            }
            return table;
        }

        internal static uint Update(uint crc, byte[] data, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++)
            {
                crc = Table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc;
        }
    }
}
