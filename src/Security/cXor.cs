/*
 * XORs a byte buffer with a cycling list of 32-bit keys. Bytes are packed four at a time into
 * little-endian words, and each word is XORed with the next key. The words are then unpacked back
 * to bytes and cut to the given length. Because XOR undoes itself, running process again with the
 * same keys restores the input.
 */
using System;

namespace Samurai.Security
{
    //------------------------------------------------------------------
    //
    //	データ本体のXOR処理
    // 
    //		作成日2015/11/12
    //
    //------------------------------------------------------------------
    public class cXor
    {
        /// <summary>
        /// Keys are used in turn, one per 4-byte word, wrapping to the first after the last; an
        /// empty array makes the first XOR throw IndexOutOfRangeException.
        /// </summary>
        private System.UInt32[] m_CrcKeys;

        //------------------------------------------------------------------
        //	Desc:	読み込んだ時に装着
        //------------------------------------------------------------------
        public cXor(System.UInt32[] crcKeys)
        {
            m_CrcKeys = crcKeys;
        }

        //------------------------------------------------------------------
        //	Desc:	CRC付きデータの差し替え処理
        //	Param	bytes	: 読み込んだデータのバイト列
        //	Param	length	: 読み込んだデータの長さ
        //------------------------------------------------------------------
        public byte[] process(byte[] bytes, int length)
        {
            try
            {
                int keyIndex = 0;

                // One word is made per started group of four bytes; length 6 gives (6+3)/4 = 2
                // words.
                System.UInt32[] updated_data = new System.UInt32[(length + 3) / 4];
                int Count = 0;
                System.UInt32 tmp = 0;
                int tmpShift = 0;

                for (int i = 0; i < bytes.Length; ++i)
                {
                    tmp |= (System.UInt32)bytes[i] << tmpShift;
                    tmpShift += 8;
                    if (tmpShift >= 32)
                    {
                        updated_data[Count] = tmp ^ m_CrcKeys[keyIndex];
                        tmpShift = 0;
                        tmp = 0;
                        Count++;
                        keyIndex++;
                        if (keyIndex >= m_CrcKeys.Length)
                        {
                            keyIndex = 0;
                        }
                    }

                    // Count is a word count compared with a byte length; with length 0 and a
                    // non-empty input it throws on the first byte.
                    if (Count >= length)
                    {
                        throw new Exception("data size over! : " + Count);
                    }
                }
                // A trailing group of one to three bytes is XORed with the next key as a partial
                // word; for 6 bytes, bytes 4 and 5 use the second key.
                if (tmpShift > 0)
                {
                    updated_data[Count] = tmp ^ m_CrcKeys[keyIndex];
                    tmpShift = 0;
                    tmp = 0;
                }

                byte[] converted = new byte[updated_data.Length * 4];
                Array.Clear(converted, 0, converted.Length);
                int s = 0;
                foreach (System.UInt32 t in updated_data)
                {
                    converted[3 + s] = (byte)((t & 0xFF000000) >> (8 * 3));
                    converted[2 + s] = (byte)((t & 0x00FF0000) >> (8 * 2));
                    converted[1 + s] = (byte)((t & 0x0000FF00) >> (8 * 1));
                    converted[0 + s] = (byte)((t & 0x000000FF));
                    s += 4;
                }

                // Drops the padding bytes of the last word, so the result has exactly length
                // bytes.
                Array.Resize(ref converted, length);
                return converted;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
