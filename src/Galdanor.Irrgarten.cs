namespace Galdanor.Irrgarten
{
    internal class BitLine
    {
        private int m_Count;
        private int[] m_Data;
        public BitLine() { m_Count = 0; m_Data = null; }
        public BitLine(int bitCount) : this(bitCount, false) { }
        public BitLine(int bitCount, bool defaultValue) 
        {
            m_Count = bitCount;
            if (bitCount < 1) return;
            // For example, 33 bits need (33 + 31) >> 5 = 2 words.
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
                // Index 37 maps to word 1, bit 5.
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
            // -1 sets all 32 bits of each word, including unused bits past Count in the last word,
            // and WriteTo saves those bits too.
            int unpackedValue = value ? -1 : 0;
            for (int i = 0; i < arrayLength; i++) m_Data[i] = unpackedValue;
        }
        public void Clear() { Clear(false); }
        public void WriteTo(System.IO.BinaryWriter writer)
        {
            // Layout is an Int32 count, then (count + 31) >> 5 Int32 words; ReadFrom expects
            // exactly this.
            writer.Write(m_Count);
            if (m_Data == null) return;
            for (int i = 0; i < m_Data.Length; i++) writer.Write(m_Data[i]);
        }
        public void ReadFrom(System.IO.BinaryReader reader)
        {
            m_Data = null;
            m_Count = reader.ReadInt32();
            // A count below 1 leaves the row empty and reads no words.
            if (m_Count < 1) return;
            int dataSize = (m_Count + 31) >> 5;    // round div 32          
            m_Data = new int[dataSize];
            for (int i = 0; i < m_Data.Length; i++)  m_Data[i] = reader.ReadInt32();
        }
    }
}
