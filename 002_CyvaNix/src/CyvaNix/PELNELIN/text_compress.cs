/*
 * Packs up to eight characters into six bytes at six bits each, using a fixed 64-character table
 * whose positions are the codes. It unpacks six bytes back into eight characters. encode and
 * decode share one bit layout: each group of four codes fills three bytes, most significant bits
 * first.
 */
using System;
using System.Collections;
using System.Text;

namespace CyvaNix.PELNELIN;

internal class text_compress
{
    /// <summary>
    /// Character-to-code and code-to-character maps, both filled from the table in the constructor.
    /// </summary>
    private readonly Hashtable m_hash;
    private readonly Hashtable m_reverse_hash;

    internal text_compress()
    {
        // A character's code is its position here, so 'y' is 24, 'x' is 25 and '8' comes before
        // '6'. All 64 entries must be distinct, since Hashtable.Add throws on a duplicate key.
        var alphabet = new char[64]
        {
            ' ',
            'a', 'b', 'c', 'd', 'e', 'f', 'g', 'h', 'i', 'j', 'k', 'l', 'm', 'n', 'o', 'p', 'q', 'r', 's', 't', 'u',
            'v', 'w', 'y', 'x', 'z',
            '0', '1', '2', '3', '4', '5', '8', '6', '7', '9', '!', '"', '#', '$', '%', '&', '\'', '(', ')', '*', '+',
            ',', '-', '/', ':', ';', '<',
            '=',
            '>', '?', '@', '[', '\\', ']', '^', '_', '|'
        };
        m_hash = new Hashtable();
        m_reverse_hash = new Hashtable();
        for (var index = 0; index < 64; ++index)
        {
            m_hash.Add(alphabet[index], index);
            m_reverse_hash.Add(index, alphabet[index]);
        }
    }

    /// <summary>
    /// Expects at least six bytes and always returns eight characters, so shorter encoded titles
    /// come back padded with spaces. For [4, 32, 0, 0, 0, 0] the codes are 1, 2 and six 0s, giving
    /// ab followed by six spaces.
    /// </summary>
    internal string decode(byte[] input)
    {
        var stringBuilder = new StringBuilder();
        var key1 = input[0] >> 2 & 63;
        stringBuilder.Append(m_reverse_hash[key1]);
        var key2 = (input[0] & 3) << 4 | input[1] >> 4;
        stringBuilder.Append(m_reverse_hash[key2]);
        var key3 = (input[1] & 15) << 2 | input[2] >> 6;
        stringBuilder.Append(m_reverse_hash[key3]);
        var key4 = input[2] & 63;
        stringBuilder.Append(m_reverse_hash[key4]);
        var key5 = input[3] >> 2 & 63;
        stringBuilder.Append(m_reverse_hash[key5]);
        var key6 = (input[3] & 3) << 4 | input[4] >> 4;
        stringBuilder.Append(m_reverse_hash[key6]);
        var key7 = (input[4] & 15) << 2 | input[5] >> 6;
        stringBuilder.Append(m_reverse_hash[key7]);
        var key8 = input[5] & 63;
        stringBuilder.Append(m_reverse_hash[key8]);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Lower-cases the title, keeps only its first eight characters and leaves bits of missing
    /// positions 0, which decode reads as spaces. E.g. ab gives codes 1 and 2: byte 0 is 1 &lt;&lt;
    /// 2 = 4, byte 1 is 2 &lt;&lt; 4 = 32, and the rest stay 0.
    /// </summary>
    internal byte[] encode(string title)
    {
        var packed = new byte[6];
        title = title.ToLower();
        var code = 0;
        if (title != null && title.Length >= 1)
        {
            code = return_hash_value(title[0]);
            packed[0] = (byte)(code << 2);
        }

        if (title.Length >= 2)
        {
            code = return_hash_value(title[1]);
            packed[0] |= (byte)((code >> 4) & 3);
            // The byte cast drops the code's upper two bits, which were already placed in byte 0.
            packed[1] = (byte)(code << 4);
        }

        if (title.Length >= 3)
        {
            code = return_hash_value(title[2]);
            packed[1] |= (byte)((code >> 2) & 15);
            packed[2] = (byte)(code << 6);
        }

        if (title.Length >= 4)
        {
            code = return_hash_value(title[3]);
            packed[2] |= (byte)code;
        }

        if (title.Length >= 5)
        {
            code = return_hash_value(title[4]);
            packed[3] = (byte)(code << 2);
        }

        if (title.Length >= 6)
        {
            code = return_hash_value(title[5]);
            packed[3] |= (byte)((code >> 4) & 3);
            packed[4] = (byte)(code << 4);
        }

        if (title.Length >= 7)
        {
            code = return_hash_value(title[6]);
            packed[4] |= (byte)((code >> 2) & 15);
            packed[5] = (byte)(code << 6);
        }

        if (title.Length >= 8)
        {
            code = return_hash_value(title[7]);
            packed[5] |= (byte)code;
        }

        return packed;
    }

    /// <summary>
    /// Characters missing from the table, such as '.' or '~', map to the space's code 0.
    /// </summary>
    internal byte return_hash_value(char input)
    {
        if (m_hash.ContainsKey(input))
            return byte.Parse(m_hash[input].ToString());
        return byte.Parse(m_hash[' '].ToString());
    }
}
