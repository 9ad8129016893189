/*
 * Loads a block maze from a binary stream or file and can draw it as a bitmap. Read checks the
 * magic bytes and the row count, then fills m_Lines with one BitLine per row through
 * BitLine.ReadFrom. Each BitLine packs its blocks 32 to an int, with the same word count on write
 * and read. CreateBitmap then walks the rows and fills one black square for each set bit.
 */
namespace Galdanor.Irrgarten
{
    /// <summary>
    /// Bit i is stored in word i &gt;&gt; 5 at bit position i &amp; 31, so index 37 lands in word 1
    /// as mask 1 &lt;&lt; 5 = 32.
    /// </summary>
    internal class BitLine
    {
        private int m_Count;
        private int[] m_Data;
        public BitLine() { m_Count = 0; m_Data = null; }
        public BitLine(int bitCount) : this(bitCount, false) { }
        public BitLine(int bitCount, bool defaultValue) 
        {
            m_Count = bitCount;
            // A count below 1 leaves m_Data null, so every index access throws, Clear does nothing
            // and WriteTo writes only the count.
            if (bitCount < 1) return;
            // For example, 32 bits need (32 + 31) >> 5 = 1 word and 33 bits need 2.
            int dataSize = (bitCount + 31) >> 5;    // round div 32          
            m_Data = new int[dataSize];
            Clear(defaultValue);
        }
        public int Count { get { return m_Count; } }
        public bool this[int index]
        {
            get
            {
                if (index < 0 || index >= m_Count) throw new System.IndexOutOfRangeException();
                int bit = 1 << (index & 31);
                return ((m_Data[index >> 5] & bit) != 0);
            }
            
            set
            {
                if (index < 0 || index >= m_Count) throw new System.IndexOutOfRangeException();
                if (value)
                {
                    int bit = 1 << (index & 31);
                    m_Data[index >> 5] |= bit;
                }
                else
                {
                    int bit = 1 << (index & 31);
                    m_Data[index >> 5] &= ~bit;
                }
            }
        }

        public void Clear(bool value)
        {
            if (m_Data == null) return;
            int arrayLength = m_Data.Length;
            // Minus one has all 32 bits set, so a true fill also sets the unused tail bits of the
            // last word, and WriteTo writes them out.
            int unpackedValue = value ? -1 : 0;
            for (int i = 0; i < arrayLength; i++) m_Data[i] = unpackedValue;
        }
        public void Clear() { Clear(false); }
        public void WriteTo(System.IO.BinaryWriter writer)
        {
            // The layout is the Int32 count followed by one Int32 per word; ReadFrom uses the same
            // word count, so the two must stay in step.
            writer.Write(m_Count);
            if (m_Data == null) return;
            for (int i = 0; i < m_Data.Length; i++) writer.Write(m_Data[i]);
        }
        public void ReadFrom(System.IO.BinaryReader reader)
        {
            // The data is reset before the count is read, so a count below 1 leaves no old words
            // behind.
            m_Data = null;
            m_Count = reader.ReadInt32();
            if (m_Count < 1) return;
            int dataSize = (m_Count + 31) >> 5;    // round div 32          
            m_Data = new int[dataSize];
            for (int i = 0; i < m_Data.Length; i++)  m_Data[i] = reader.ReadInt32();
        }
    }

    /// <summary>
    /// A block maze: rows of blocks, each row a BitLine whose set bits are wall blocks. The data
    /// starts with the four ASCII bytes "rrib" and an Int32 row count, then holds the rows as
    /// BitLine.WriteTo writes them.
    /// </summary>
    public class Irrgarten
    {
        /// <summary>
        /// Edge length of one block in the bitmap, in pixels.
        /// </summary>
        private const int BlockSize = 10;

        /// <summary>
        /// Row y of the maze is m_Lines[y], kept in file order, and rows may differ in length.
        /// </summary>
        private System.Collections.Generic.List<BitLine> m_Lines = new System.Collections.Generic.List<BitLine>();

        public Irrgarten(string fileName)
        {
            using (System.IO.FileStream stream = System.IO.File.OpenRead(fileName))
            {
                Read(stream);
            }
        }

        public Irrgarten(System.IO.Stream stream)
        {
            Read(stream);
        }

        private void Read(System.IO.Stream stream)
        {
            // The reader is not disposed here, so the stream stays open and is closed only by
            // whoever opened it.
            System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
            byte[] magic = reader.ReadBytes(4);
            // ReadBytes returns fewer bytes at the end of the stream, so the length is checked
            // before any byte is compared.
            if (magic.Length < 4 || magic[0] != 'r' || magic[1] != 'r' || magic[2] != 'i' || magic[3] != 'b')
            {
                throw new System.IO.InvalidDataException("Die Daten sind kein Block-Irrgarten.");
            }
            // A row count of zero or less reads no rows and leaves the maze empty.
            int rowCount = reader.ReadInt32();
            for (int i = 0; i < rowCount; i++)
            {
                BitLine line = new BitLine();
                line.ReadFrom(reader);
                m_Lines.Add(line);
            }
        }

        /// <summary>
        /// Draws each block as a 10 x 10 square, walls black and free blocks white. The bitmap is
        /// as wide as the longest row.
        /// </summary>
        public System.Drawing.Bitmap CreateBitmap()
        {
            // Rows shorter than the widest one keep white blocks on their right; three rows with a
            // longest row of 5 give 50 x 30 pixels.
            int width = 0;
            foreach (BitLine line in m_Lines)
            {
                width = System.Math.Max(width, line.Count);
            }
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width * BlockSize, m_Lines.Count * BlockSize);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bitmap))
            {
                // The background is cleared to white first, so only the wall blocks need drawing.
                g.Clear(System.Drawing.Color.White);
                for (int y = 0; y < m_Lines.Count; y++)
                {
                    for (int x = 0; x < m_Lines[y].Count; x++)
                    {
                        if (m_Lines[y][x])
                        {
                            g.FillRectangle(System.Drawing.Brushes.Black, x * BlockSize, y * BlockSize, BlockSize, BlockSize);
                        }
                    }
                }
            }
            // The caller owns the returned bitmap and must dispose it.
            return bitmap;
        }
    }
}
