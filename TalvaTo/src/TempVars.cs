/*
 * Holds ten scratch arrays, one per value type, each sized Count (ten when no count is given).
 * Elements start at their type defaults: 0, false, null or DateTime.MinValue.
 */
using System;
using System.Xml.Linq;

namespace TalvaTo
{
    public class TempVars
    {
        public int[] Int;
        public long[] Long;
        public string[] Str;
        public decimal[] Dec;
        public XElement[] Xml;
        public object[] Obj;
        public double[] Dbl;
        public float[] Float;
        public bool[] Bool;
        public DateTime[] DateTime;

        public TempVars() : this(10) { }

        public TempVars(int Count)
        {
            Int = new int[Count];
            Long = new long[Count];
            Str = new string[Count];
            Dec = new decimal[Count];
            Xml = new XElement[Count];
            Obj = new object[Count];
            Dbl = new double[Count];
            Float = new float[Count];
            Bool = new bool[Count];
            DateTime = new DateTime[Count];
        }

    }
}
