using System;
using System.Collections.Generic;
using System.Linq;

namespace TalvaTo
{
    public class Dimensions
    {
        public enum Part
        {
            Length,
            Width,
            Height

        }

        /// <summary>Converts a string (LxWxH) in to an array of 3 numbers, double[3] variable</summary>
        /// <param name="Dims">Length x Width x Height dimension string (Ex:10x11x12)</param>
        /// <param name="DimsArray">Array containing Dimensions Length,Width,Height</param>
        public static bool StringToArray(string Dims, out double[] DimsArray)
        {
            // The array is created before the try, so callers always receive a three-slot array
            // even when parsing fails or Dims is null.
            DimsArray = new double[3];
            try
            {
                // Split on 'X' after upper-casing, so "12x11x10" and "12X11X10" both give three
                // parts. A string with any other count of parts returns false, and the array stays
                // all zeros.
                string[] DimsList = Dims.ToUpper().Split('X');
                if (DimsList.Length == 3)
                {
                    // Each part is parsed with the current culture, so spaces around a number are
                    // accepted but a decimal separator must match that culture. A bad part throws,
                    // the catch swallows it and the method returns false.
                    DimsArray[0] = double.Parse(DimsList[0]);
                    DimsArray[1] = double.Parse(DimsList[1]);
                    DimsArray[2] = double.Parse(DimsList[2]);
                    return true;
                }
            }
            catch
            {
            }
            // Reached for null input, a wrong part count or any parse failure; the caller cannot
            // tell which of these happened.
            return false;
        }

        /// <summary>Converts a string (LxWxH) in to an array of 3 numbers, decimal[3] variable</summary>
        /// <param name="Dims">Length x Width x Height dimension string (Ex:10x11x12)</param>
        /// <param name="DimsArray">Array containing Dimensions Length,Width,Height</param>
        public static bool StringToArray(string Dims, out decimal[] DimsArray)
        {
            DimsArray = new decimal[3];
            try
            {
                string[] DimsList = Dims.ToUpper().Split('X');
                if (DimsList.Length == 3)
                {
                    DimsArray[0] = decimal.Parse(DimsList[0]);
                    DimsArray[1] = decimal.Parse(DimsList[1]);
                    DimsArray[2] = decimal.Parse(DimsList[2]);
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>Converts a string (LxWxH) in to an array of 3 numbers, float[3] variable</summary>
        /// <param name="Dims">Length x Width x Height dimension string (Ex:10x11x12)</param>
        /// <param name="DimsArray">Array containing Dimensions Length,Width,Height</param>
        public static bool StringToArray(string Dims, out float[] DimsArray)
        {
            DimsArray = new float[3];
            try
            {
                string[] DimsList = Dims.ToUpper().Split('X');
                if (DimsList.Length == 3)
                {
                    DimsArray[0] = float.Parse(DimsList[0]);
                    DimsArray[1] = float.Parse(DimsList[1]);
                    DimsArray[2] = float.Parse(DimsList[2]);
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>Converts a string (LxWxH) in to an array of 3 numbers, int[3] variable</summary>
        /// <param name="Dims">Length x Width x Height dimension string (Ex:10x11x12)</param>
        /// <param name="DimsArray">Array containing Dimensions Length,Width,Height</param>
        public static bool StringToArray(string Dims, out int[] DimsArray)
        {
            // The int overload rejects fractional text: "10.5x11x12" fails to parse and returns
            // false, while the double, decimal and float overloads accept it.
            DimsArray = new int[3];
            try
            {
                string[] DimsList = Dims.ToUpper().Split('X');
                if (DimsList.Length == 3)
                {
                    // Values outside the int range make int.Parse throw, which the catch turns
                    // into a false return.
                    DimsArray[0] = int.Parse(DimsList[0]);
                    DimsArray[1] = int.Parse(DimsList[1]);
                    DimsArray[2] = int.Parse(DimsList[2]);
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>Returns the Longest dimension (Lenght) out of a given array Length x Width x Height</summary>
        /// <param name="Dims">A single dimension (number) or an array of 3 dimensions (double x double x double), doesn't have to be ordered</param>
        public static object GetLength(params object[] Dims)
        {
            // The element at index 2, or the last one when fewer are passed, is the largest when at
            // most three values are passed. One value returns itself, and with more than three the
            // element at index 2 is not the maximum.
            Dims = SortDims(Dims);
            // Object values are sorted with the default comparer, so they must all be of one
            // comparable type; mixing int and double throws.
            return Dims[Math.Min(2, Dims.Length - 1)];
        }

        /// <summary>Returns the Longest dimension (Lenght) out of a given array Length x Width x Height</summary>
        /// <param name="Dims">A single dimension (number) or an array of 3 dimensions (double x double x double), doesn't have to be ordered</param>
        public static double GetLength(params double[] Dims)
        {
            // The sort works on a copy, so the caller's array keeps its original order. For
            // example 10,12,11 sorts to 10,11,12 and the method returns 12.
            Dims = SortDims(Dims);
            return Dims[Math.Min(2, Dims.Length - 1)];
        }

        /// <summary>Returns the Longest dimension (Lenght) out of a given array Length x Width x Height</summary>
        /// <param name="Dims">A single dimension (number) or an array of 3 dimensions (decimal x decimal x decimal), doesn't have to be ordered</param>
        public static decimal GetLength(params decimal[] Dims)
        {
            Dims = SortDims(Dims);
            return Dims[Math.Min(2, Dims.Length - 1)];
        }

        /// <summary>Returns the Longest dimension (Lenght) out of a given array Length x Width x Height</summary>
        /// <param name="Dims">A single dimension (number) or an array of 3 dimensions (short x short x short), doesn't have to be ordered</param>
        public static short GetLength(params short[] Dims)
        {
            Dims = SortDims(Dims);
            return Dims[Math.Min(2, Dims.Length - 1)];
        }

        /// <summary>Returns the Longest dimension (Lenght) out of a given array Length x Width x Height</summary>
        /// <param name="Dims">A single dimension (number) or an array of 3 dimensions (int x int x int), doesn't have to be ordered</param>
        public static int GetLength(params int[] Dims)
        {
            Dims = SortDims(Dims);
            return Dims[Math.Min(2, Dims.Length - 1)];
        }

        /// <summary>Returns the Longest dimension (Lenght) out of a given array Length x Width x Height</summary>
        /// <param name="Dims">A single dimension (number) or an array of 3 dimensions (long x long x long), doesn't have to be ordered</param>
        public static long GetLength(params long[] Dims)
        {
            Dims = SortDims(Dims);
            return Dims[Math.Min(2, Dims.Length - 1)];
        }

        /// <summary>Returns the Longest dimension (Lenght) out of a given array Length x Width x Height</summary>
        /// <param name="Dims">A dimensions string (doesn't have to be ordered).</param>
        public static string GetLength(string Dims)
        {
            // Returns the original text of the largest part, trimmed of nothing, and ordered by
            // numeric value rather than as text, so "9x10x2" gives "10". A single part returns itself.
            string[] Sorted = SortDims(Dims);
            return Sorted[Math.Min(2, Sorted.Length - 1)];
        }

        /// <summary>Tries to gets the Larges dimension out of string (LxWxH)</summary>
        /// <param name="Dims">Dimension string (i.e. 12x11x10)</param>
        /// <param name="Length">Passing a parameter by reference is even flexible then ref.
        /// The called function must assign it before use. No need to initialize before passing
        /// to the function. </param>
        public static bool TryGetLength(string Dims, out double Length)
        {
            Length = 0;
            double[] DimSort;
            if (StringToArray(Dims, out DimSort))
            {
                Length = Dimensions.GetLength(DimSort);
                return true;
            }
            return false;
        }

        /// <summary>Tries to gets the Larges dimension out of string (LxWxH)</summary>
        /// <param name="Dims">Dimension string (i.e. 12x11x10)</param>
        /// <param name="Length">Passing a parameter by reference is even flexible then ref.
        /// The called function must assign it before use. No need to initialize before passing
        /// to the function. </param>
        public static bool TryGetLength(string Dims, out decimal Length)
        {
            Length = 0;
            decimal[] DimSort;
            if (StringToArray(Dims, out DimSort))
            {
                Length = Dimensions.GetLength(DimSort);
                return true;
            }
            return false;
        }

        /// <summary>Tries to gets the Larges dimension out of string (LxWxH)</summary>
        /// <param name="Dims">Dimension string (i.e. 12x11x10)</param>
        /// <param name="Length">Passing a parameter by reference is even flexible then ref.
        /// The called function must assign it before use. No need to initialize before passing
        /// to the function. </param>
        public static bool TryGetLength(string Dims, out int Length)
        {
            Length = 0;
            int[] DimSort;
            if (StringToArray(Dims, out DimSort))
            {
                Length = Dimensions.GetLength(DimSort);
                return true;
            }
            return false;
        }

        /// <summary>Tries to gets the Largest or Smallest dimension, or any dimension of string (LxWxH)</summary>
        /// <param name="Dims">Dimension string (i.e. 12x11x10)</param>
        /// <param name="DimPart">The dimension on Length, Width and Height</param>
        /// <param name="DimValue">The dimension's value. Passing a parameter by reference is even flexible then ref.
        /// The called function must assign it before use. No need to initialize before passing
        /// to the function. </param>
        public static bool TryGetDim(string Dims, Dimensions.Part DimPart, out int DimValue)
        {
            DimValue = 0;
            int[] DimArray;
            if (StringToArray(Dims, out DimArray))
            {
                // Unlike TryGetLength, this indexes the parsed array without sorting, so
                // Part.Length gives the first number as written, not the largest. For "10x12x11",
                // Part.Length gives 10.
                DimValue = DimArray[(int)DimPart];
                return true;
            }
            return false;
        }

        /// <summary>Tries to gets the Largest or Smallest dimension, or any dimension of string (LxWxH)</summary>
        /// <param name="Dims">Dimension string (i.e. 12x11x10)</param>
        /// <param name="DimPart">The dimension on Length, Width and Height</param>
        /// <param name="DimValue">The dimension's value. Passing a parameter by reference is even flexible then ref.
        /// The called function must assign it before use. No need to initialize before passing
        /// to the function. </param>
        public static bool TryGetDim(string Dims, Dimensions.Part DimPart, out float DimValue)
        {
            DimValue = 0;
            float[] DimArray;
            if (StringToArray(Dims, out DimArray))
            {
                DimValue = DimArray[(int)DimPart];
                return true;
            }
            return false;
        }

        /// <summary>Tries to gets the Larges dimension out of string (LxWxH)</summary>
        /// <param name="Dims">Dimension string (i.e. 12x11x10)</param>
        /// <param name="Length">The Larges Length. Passing a parameter by reference is even flexible then ref.
        /// The called function must assign it before use. No need to initialize before passing
        /// to the function. </param>
        public static bool TryGetLength(string Dims, out string Length)
        {
            Length = null;
            double[] DimSort;
            if (StringToArray(Dims, out DimSort))
            {
                // ToString uses the current culture, so the decimal separator in the result
                // follows the machine's settings.
                Length = Dimensions.GetLength(DimSort).ToString();
                return true;
            }
            return false;
        }

        /// <summary>Returns the Second Longest dimension (Width) out of a given array Length x Width x Height</summary>
        /// <param name="Dims">A single dimension (number) or an array of 3 dimensions (double x double x double), doesn't have to be ordered</param>
        public static double GetWidth(params double[] Dims)
        {
            Dims = SortDims(Dims);
            // Index 1 of the ascending sort is the middle value: 12x10x11 gives 11.
            return Dims[Math.Min(1, Dims.Length - 1)];
        }

        /// <summary>Returns the Second Longest dimension (Width) out of a given array Length x Width x Height</summary>
        /// <param name="Dims">A single dimension (number) or an array of 3 dimensions (decimal x decimal x decimal), doesn't have to be ordered</param>
        public static decimal GetWidth(params decimal[] Dims)
        {
            Dims = SortDims(Dims);
            return Dims[Math.Min(1, Dims.Length - 1)];
        }

        /// <summary>Returns the Second Longest dimension (Width) out of a given array Length x Width x Height</summary>
        /// <param name="Dims">A single dimension (number) or an array of 3 dimensions (int x int x int), doesn't have to be ordered</param>
        public static int GetWidth(params int[] Dims)
        {
            Dims = SortDims(Dims);
            return Dims[Math.Min(1, Dims.Length - 1)];
        }

        /// <summary>Returns the Second Longest dimension (Width) out of a given array Length x Width x Height</summary>
        /// <param name="Dims">A dimensions string (doesn't have to be ordered).</param>
        public static string GetWidth(string Dims)
        {
            // Like GetLength(string), this throws "Invalid string format" when the text does not
            // parse.
            string[] Sorted = SortDims(Dims);
            return Sorted[Math.Min(1, Sorted.Length - 1)];
        }

        /// <summary>Tries to gets the Second Larges dimension (width) out of string (LxWxH)</summary>
        /// <param name="Dims">Dimension string (i.e. 12x11x10)</param>
        /// <param name="Width">The Second Larges Width. Passing a parameter by reference is even flexible then ref.
        /// The called function must assign it before use. No need to initialize before passing
        /// to the function. </param>
        public static bool TryGetWidth(string Dims, out double Width)
        {
            Width = 0;
            double[] DimSort;
            if (StringToArray(Dims, out DimSort))
            {
                Width = Dimensions.GetWidth(DimSort);
                return true;
            }
            return false;
        }

        /// <summary>Tries to gets the Second Larges dimension (width) out of string (LxWxH)</summary>
        /// <param name="Dims">Dimension string (i.e. 12x11x10)</param>
        /// <param name="Width">The Second Larges Width. Passing a parameter by reference is even flexible then ref.
        /// The called function must assign it before use. No need to initialize before passing
        /// to the function. </param>
        public static bool TryGetWidth(string Dims, out decimal Width)
        {
            Width = 0;
            decimal[] DimSort;
            if (StringToArray(Dims, out DimSort))
            {
                Width = Dimensions.GetWidth(DimSort);
                return true;
            }
            return false;
        }

        /// <summary>Tries to gets the Second Larges dimension (width) out of string (LxWxH)</summary>
        /// <param name="Dims">Dimension string (i.e. 12x11x10)</param>
        /// <param name="Width">The Second Larges Width. Passing a parameter by reference is even flexible then ref.
        /// The called function must assign it before use. No need to initialize before passing
        /// to the function. </param>
        public static bool TryGetWidth(string Dims, out int Width)
        {
            Width = 0;
            int[] DimSort;
            if (StringToArray(Dims, out DimSort))
            {
                Width = Dimensions.GetWidth(DimSort);
                return true;
            }
            return false;
        }

        /// <summary>Tries to gets the Second Larges dimension (width) out of string (LxWxH)</summary>
        /// <param name="Dims">Dimension string (i.e. 12x11x10)</param>
        /// <param name="Width">The Second Larges Width. Passing a parameter by reference is even flexible then ref.
        /// The called function must assign it before use. No need to initialize before passing
        /// to the function. </param>
        public static bool TryGetWidth(string Dims, out string Width)
        {
            Width = null;
            double[] DimSort;
            if (StringToArray(Dims, out DimSort))
            {
                Width = Dimensions.GetWidth(DimSort).ToString();
                return true;
            }
            return false;
        }

        /// <summary>Returns the Smallest dimension (Height or thickness) out of a given array Length x Width x Height</summary>
        /// <param name="Dims">A single dimension (number) or an array of 3 dimensions (double x double x double), doesn't have to be ordered</param>
        public static double GetHeight(params double[] Dims)
        {
            Dims = SortDims(Dims);
            // Index 0 of the ascending sort is the smallest value, which is treated as height or
            // thickness.
            return Dims[0];
        }

        /// <summary>Returns the Smallest dimension (Height or thickness) out of a given array Length x Width x Height</summary>
        /// <param name="Dims">A single dimension (number) or an array of 3 dimensions (decimal x decimal x decimal), doesn't have to be ordered</param>
        public static decimal GetHeight(params decimal[] Dims)
        {
            Dims = SortDims(Dims);
            return Dims[0];
        }

        /// <summary>Returns the Smallest dimension (Height or thickness) out of a given array Length x Width x Height</summary>
        /// <param name="Dims">A single dimension (number) or an array of 3 dimensions (int x int x int), doesn't have to be ordered</param>
        public static int GetHeight(params int[] Dims)
        {
            Dims = SortDims(Dims);
            return Dims[0];
        }

        /// <summary>Returns the Smallest dimension (Height or thickness) out of a given array Length x Width x Height</summary>
        /// <param name="Dims">A dimensions string (doesn't have to be ordered).</param>
        public static string GetHeight(string Dims)
        {
            // For a string with fewer than three parts, the lookup at index 0 still succeeds as
            // long as the parts parse.
            return SortDims(Dims)[0];
        }

        /// <summary>Tries to gets the Third Larges dimension (Smallest, thickness) out of string (LxWxH)</summary>
        /// <param name="Dims">Dimension string (i.e. 12x11x10)</param>
        /// <param name="Height">The Third Larges Height. Passing a parameter by reference is even flexible then ref.
        /// The called function must assign it before use. No need to initialize before passing
        /// to the function. </param>
        public static bool TryGetHeight(string Dims, out double Height)
        {
            Height = 0;
            double[] DimSort;
            if (StringToArray(Dims, out DimSort))
            {
                Height = Dimensions.GetHeight(DimSort);
                return true;
            }
            return false;
        }

        /// <summary>Tries to gets the Third Larges dimension (Smallest, thickness) out of string (LxWxH)</summary>
        /// <param name="Dims">Dimension string (i.e. 12x11x10)</param>
        /// <param name="Height">The Third Larges Height. Passing a parameter by reference is even flexible then ref.
        /// The called function must assign it before use. No need to initialize before passing
        /// to the function. </param>
        public static bool TryGetHeight(string Dims, out decimal Height)
        {
            Height = 0;
            decimal[] DimSort;
            if (StringToArray(Dims, out DimSort))
            {
                Height = Dimensions.GetHeight(DimSort);
                return true;
            }
            return false;
        }

        /// <summary>Tries to gets the Third Larges dimension (Smallest, thickness) out of string (LxWxH)</summary>
        /// <param name="Dims">Dimension string (i.e. 12x11x10)</param>
        /// <param name="Height">The Third Larges Height. Passing a parameter by reference is even flexible then ref.
        /// The called function must assign it before use. No need to initialize before passing
        /// to the function. </param>
        public static bool TryGetHeight(string Dims, out int Height)
        {
            Height = 0;
            int[] DimSort;
            if (StringToArray(Dims, out DimSort))
            {
                Height = Dimensions.GetHeight(DimSort);
                return true;
            }
            return false;
        }

        /// <summary>Tries to gets the Third Larges dimension (Smallest, thickness) out of string (LxWxH)</summary>
        /// <param name="Dims">Dimension string (i.e. 12x11x10)</param>
        /// <param name="Height">The Third Larges Height. Passing a parameter by reference is even flexible then ref.
        /// The called function must assign it before use. No need to initialize before passing
        /// to the function. </param>
        public static bool TryGetHeight(string Dims, out string Height)
        {
            Height = null;
            double[] DimSort;
            if (StringToArray(Dims, out DimSort))
            {
                Height = Dimensions.GetHeight(DimSort).ToString();
                return true;
            }
            return false;
        }

        /// <summary>Returns the Girth dimension ((Width + Height) x 2) of a given array Length x Width x Height</summary>
        /// <param name="Dims">An array of 3 dimensions (double x double x double), doesn't have to be ordered</param>
        public static double GetGirth(params double[] Dims)
        {
            // Girth uses the two smallest sides whatever order they are given in. For 12x11x10 the
            // girth is (10+11)*2 = 42.
            Dims = SortDims(Dims);
            return ((Dims[0] + Dims[1]) * 2);
        }

        /// <summary>Returns the Girth dimension ((Width + Height) x 2) of a given array Length x Width x Height</summary>
        /// <param name="Dims">An array of 3 dimensions (decimal x decimal x decimal), doesn't have to be ordered</param>
        public static decimal GetGirth(params decimal[] Dims)
        {
            Dims = SortDims(Dims);
            return ((Dims[0] + Dims[1]) * 2);
        }

        /// <summary>Returns the Girth dimension ((Width + Height) x 2) of a given array Length x Width x Height</summary>
        /// <param name="Dims">An array of 3 dimensions (int x int x int), doesn't have to be ordered</param>
        public static int GetGirth(params int[] Dims)
        {
            Dims = SortDims(Dims);
            // The int arithmetic is unchecked by default, so very large sides wrap around instead
            // of throwing.
            return ((Dims[0] + Dims[1]) * 2);
        }

        /// <summary>Returns the Length + Girth dimension of a given array Length x Width x Height</summary>
        /// <param name="Dims">A single dimension (number) or an array of 3 dimensions (double x double x double), doesn't have to be ordered</param>
        public static double GetLengthPlusGirth(params double[] Dims)
        {
            // Each call sorts its own copy of Dims. For 12x11x10 the result is 12 + 42 = 54.
            return GetLength(Dims) + GetGirth(Dims);
        }

        /// <summary>Returns the Length + Girth dimension of a given array Length x Width x Height</summary>
        /// <param name="Dims">A single dimension (number) or an array of 3 dimensions (decimal x decimal x decimal), doesn't have to be ordered</param>
        public static decimal GetLengthPlusGirth(params decimal[] Dims)
        {
            return GetLength(Dims) + GetGirth(Dims);
        }

        /// <summary>Returns the Length + Girth dimension of a given array Length x Width x Height</summary>
        /// <param name="Dims">A single dimension (number) or an array of 3 dimensions (int x int x int), doesn't have to be ordered</param>
        public static int GetLengthPlusGirth(params int[] Dims)
        {
            return GetLength(Dims) + GetGirth(Dims);
        }

        /// <summary>Sorts an array of 3 dimensions (double x double x double), into [Height x Width x Length]</summary>
        /// <param name="Dims">An array of 3 dimensions (double x double x double)</param>
        private static double[] SortDims(params double[] Dims)
        {
            // ToList copies the input, so sorting never reorders the caller's array.
            List<double> listDims = Dims.ToList();
            listDims.Sort();
            return listDims.ToArray();
        }

        /// <summary>Sorts an array of 3 dimensions (decimal x decimal x decimal), into [Height x Width x Length]</summary>
        /// <param name="Dims">An array of 3 dimensions (decimal x decimal x decimal)</param>
        private static decimal[] SortDims(params decimal[] Dims)
        {
            List<decimal> listDims = Dims.ToList();
            listDims.Sort();
            return listDims.ToArray();
        }

        /// <summary>Sorts an array of 3 dimensions (short x short x short), into [Height x Width x Length]</summary>
        /// <param name="Dims">An array of 3 dimensions (short x short x short)</param>
        private static short[] SortDims(params short[] Dims)
        {
            List<short> listDims = Dims.ToList();
            listDims.Sort();
            return listDims.ToArray();
        }

        /// <summary>Sorts an array of 3 dimensions (int x int x int), into [Height x Width x Length]</summary>
        /// <param name="Dims">An array of 3 dimensions (int x int x int)</param>
        private static int[] SortDims(params int[] Dims)
        {
            List<int> listDims = Dims.ToList();
            listDims.Sort();
            return listDims.ToArray();
        }

        /// <summary>Sorts an array of 3 dimensions (long x long x long), into [Height x Width x Length]</summary>
        /// <param name="Dims">An array of 3 dimensions (long x long x long)</param>
        private static long[] SortDims(params long[] Dims)
        {
            List<long> listDims = Dims.ToList();
            listDims.Sort();
            return listDims.ToArray();
        }

        /// <summary>Sorts an array of 3 dimensions (object x object x object), into [Height x Width x Length] using the default comparer</summary>
        /// <param name="Dims">An array of 3 dimensions (object x object x object)</param>
        private static object[] SortDims(params object[] Dims)
        {
            // List.Sort on objects uses Comparer.Default and throws InvalidOperationException when
            // the elements cannot be compared with one another.
            List<object> listDims = Dims.ToList();
            listDims.Sort();
            return listDims.ToArray();
        }

        /// <summary>Sorts an array of 3 dimensions (string x string x string), into [Height x Width x Length]</summary>
        /// <param name="Dims">An array of 3 dimensions (string x string x string)</param>
        private static string[] SortDims(string Dims)
        {
            try
            {
                // Parts are kept as the original text; each one is parsed only as a sort key, with
                // the current culture.
                List<string> listDims = Dims.ToUpper().Split('X').ToList();
                string[] returnArray = listDims.OrderBy(X => double.Parse(X)).ToArray();
                return returnArray;
            }
            catch
            {
                // Every failure is rethrown as a plain Exception, which discards the original
                // exception type and message, including for null input.
                throw new Exception("Invalid string format");
            }
        }
    }
}
