using System;

namespace TalvaTo
{
    /// <summary>
    /// Rounding to a step. (Not named Math, which would hide System.Math wherever TalvaTo is used.)
    /// </summary>
    public static class MathTools
    {
        /// <summary>Rounds Value to the nearest multiple of Step, halves away from zero.</summary>
        public static decimal Round(decimal Value, decimal Step)
        {
            if (Step == 0) return Value;
            return System.Math.Round(Value / Step, MidpointRounding.AwayFromZero) * Step;
        }

        /// <summary>Rounds Value up to the next multiple of Step: RoundUp(1234, 10) gives 1240.</summary>
        public static int RoundUp(int Value, int Step)
        {
            if (Step == 0) return Value;
            return (int)System.Math.Ceiling((decimal)Value / Step) * Step;
        }
    }
}
