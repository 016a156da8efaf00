/*
 * Provides a Clamp extension that keeps a double between min and max.
 */
using System;
using System.Linq;

namespace classesAPP
{
    public static class DoubleExtensions
    {
        public static double Clamp(this double self, double min, double max)
        {
            // Max first raises the value to at least min, then Min caps it at max, so Clamp(12, 0,
            // 10) gives 10. If min exceeds max, the result is max.
            return Math.Min(max, Math.Max(self, min));
        }
    }
}
