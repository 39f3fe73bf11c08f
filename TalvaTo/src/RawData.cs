/*
 * Byte-array utilities for finding the first or last position of a byte pattern, inserting bytes
 * and inflating gzip data. The search methods copy the input into a List<byte> and jump between
 * candidates with IndexOf or LastIndexOf on the pattern's first byte. They then compare the
 * remaining bytes, return -1 when nothing matches, and print each candidate position to the
 * console.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;

namespace TalvaTo
{
    public class RawData
    {
        /// <summary>
        /// The pattern must not be empty, or PatternToFind[0] throws. A pattern longer than the
        /// data skips the loop and gives -1.
        /// </summary>
        public static int FindBytePattern(byte[] BytesToSearch, byte[] PatternToFind)
        {
            bool Found = false;
            List<byte> BytesToFind = BytesToSearch.ToList();
            int Position = 0;
            while (Position < BytesToFind.Count() - PatternToFind.Length + 1)
            {
                Found = false;
                int pos = BytesToFind.IndexOf(PatternToFind[0], Position);
                // A candidate counts only if the whole pattern fits before the end. Searching
                // {1,2,1,3} for {1,3}, the candidate at 0 fails on 2 and Position moves to 1; the
                // next candidate at 2 matches, so the result is 2.
                if (pos >= 0 && pos <= BytesToFind.Count() - PatternToFind.Length)
                {
                    Found = true;
                    Position = pos;
                    Console.WriteLine(Position.ToString());
                    for (int i = 1; i < PatternToFind.Length; i++)
                    {
                        if (BytesToFind[Position + i] != PatternToFind[i])
                        {
                            Found = false;
                            break;
                        }
                    }
                    if (Found)
                    {
                        break;
                    }
                }
                // After a failed candidate, this moves past it; when no candidate was found, it
                // advances one byte and searches again.
                Position++;
            }
            if (Found)
                return Position;
            else
                return -1;
        }
        public static int FindBytePatternLast(byte[] BytesToSearch, byte[] PatternToFind)
        {
            bool Found = false;
            List<byte> BytesToFind = BytesToSearch.ToList();
            // Starts at the last index where the pattern still fits, so every candidate found
            // going backwards also fits. Searching {1,3,1,3} for {1,3}, the first candidate, 2,
            // matches.
            int Position = BytesToFind.Count - PatternToFind.Length;
            while (Position >= 0)
            {
                Found = false;
                // LastIndexOf searches from Position down to 0.
                int pos = BytesToFind.LastIndexOf(PatternToFind[0], Position);
                if (pos >= 0)
                {
                    Found = true;
                    Position = pos;
                    Console.WriteLine(Position.ToString());
                    for (int i = 1; i < PatternToFind.Length; i++)
                    {
                        if (BytesToFind[Position + i] != PatternToFind[i])
                        {
                            Found = false;
                            break;
                        }
                    }
                    if (Found)
                    {
                        break;
                    }
                }
                Position--;
            }
            if (Found)
                return Position;
            else
                return -1;
        }
        /// <summary>
        /// Encodes the text as ASCII, so characters outside ASCII become '?' before the search.
        /// </summary>
        public static int FindBytePattern(byte[] BytesToSearch, string StringToFind)
        {
            return FindBytePattern(BytesToSearch, System.Text.Encoding.ASCII.GetBytes(StringToFind));
        }
        public static int FindBytePatternLast(byte[] BytesToSearch, string StringToFind)
        {
            return FindBytePatternLast(BytesToSearch, System.Text.Encoding.ASCII.GetBytes(StringToFind));
        }
        /// <summary>
        /// Returns a new array; inserting {9} at 1 in {1,2} gives {1,9,2}. Position must be 0 to
        /// Bytes.Length, or InsertRange throws.
        /// </summary>
        public static byte[] InsertBytes(byte[] Bytes, byte[] BytesToInsert, int Position)
        {
            List<byte> byteList = Bytes.ToList();
            byteList.InsertRange(Position, BytesToInsert.ToList());
            return byteList.ToArray(); 
        }
        public static byte[] InsertBytes(byte[] Bytes, string StringToInsert, int Position)
        {
            return InsertBytes(Bytes, System.Text.Encoding.ASCII.GetBytes(StringToInsert), Position);
        }
        public static byte[] Decompress(byte[] gzip)
        {
            using (GZipStream stream = new GZipStream(new MemoryStream(gzip),
                CompressionMode.Decompress))
            {
                byte[] bytebufferData = new byte[4096];

                using (MemoryStream ms = new MemoryStream())
                {
                    int rb = 0;

                    do
                    {
                        // Keeps reading until Read returns 0, because one Read can return fewer
                        // bytes than remain.
                        rb = stream.Read(bytebufferData, 0, 4096);

                        if (rb > 0)
                        {
                            ms.Write(bytebufferData, 0, rb);
                        }
                    } while (rb > 0);

                    return ms.ToArray();
                }



            }

        }

        /// <summary>
        /// Treats the string's UTF-8 bytes as the gzip stream and decodes the inflated bytes as
        /// UTF-8.
        /// </summary>
        public static string Decompress(string gzip)
        {
            byte[] gzipBytes = System.Text.Encoding.UTF8.GetBytes(gzip);
            byte[] answerBytes = Decompress(gzipBytes);
            return System.Text.Encoding.UTF8.GetString(answerBytes);
        }
    }
}
