/*
 * String, clamp and interpolation extension helpers used across the library. The decimal Clamp
 * overloads convert to double, clamp, then convert back. IsValidPath checks that a path's parent
 * folder exists and can also require the target itself to exist.
 */
using System;
using System.IO;
using Rhino;

namespace Extension_Library
{
    public static class Primitives
    {
        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        public static bool IsValidPath(this string str)
        {
            return IsValidPath(str, false);
        }

        public static bool IsValidPathAndExists(this string str)
        {
            return IsValidPath(str, true);
        }

        /// <summary>
        /// Sends the string to the Rhino command-line output.
        /// </summary>
        public static void WritteLine(this string str)
        {
            RhinoApp.WriteLine(str);
        }

        public static double Clamp(this double val, double min, double max)
        {
            if (val < min) return min;
            if (val > max) return max;

            return val;
        }

        public static double Clamp(this double val, decimal min, decimal max)
        {
            return Clamp(Convert.ToDouble(val), Convert.ToDouble(min), Convert.ToDouble(max));
        }

        public static decimal Clamp(this decimal val, double min, double max)
        {
            return Convert.ToDecimal(Clamp(Convert.ToDouble(val), min, max));
        }

        public static decimal Clamp(this decimal val, decimal min, decimal max)
        {
            return Clamp(val, Convert.ToDouble(min), Convert.ToDouble(max));
        }

        public static double Clamp(this int val, double min, double max)
        {
            return Clamp(Convert.ToDouble(val), min, max);
        }

        public static int Clamp(this int val, int min, int max)
        {
            if (val < min) return min;
            if (val > max) return max;

            return val;
        }

        /// <summary>
        /// Returns where val lies in [min, max] as a fraction: val 15 in 10..20 gives 0.5, and
        /// values outside the range give results below 0 or above 1. When min equals max the double
        /// division gives infinity or NaN.
        /// </summary>
        public static double Interpolate(this double val, double min, double max)
        {
            var p1 = max - min;
            var p2 = val - min; 

            return p2 / p1;
        }

        public static double Interpolate(this double val, double max)
        {
            return Interpolate(val, 0, max);
        }

        #region Private methods
        /// <summary>
        /// For "C:\data\a.txt" the parent "C:\data" must exist; with checkExists set, the ".txt"
        /// extension makes it test File.Exists, and a path without an extension is tested with
        /// Directory.Exists.
        /// </summary>
        private static bool IsValidPath(this string str, bool checkExists)
        {
            if (string.IsNullOrEmpty(str)) return false;

            if (string.IsNullOrWhiteSpace(str)) return false;
 
            DirectoryInfo parent;
            // An ArgumentException from GetParent, raised for example by invalid path characters,
            // is reported as an invalid path.
            try
            {
                parent = Directory.GetParent(str);
            }
            catch (ArgumentException)
            {
                return false;
            }

            // A root has no parent, so the root itself must exist.
            if (parent == null) return Directory.Exists(str);

            if (!Directory.Exists(parent.FullName)) return false;

            // Without checkExists, a path whose parent exists counts as valid even if the target
            // itself is missing.
            if (!checkExists) return true;

            if (!string.IsNullOrWhiteSpace(Path.GetExtension(str)))
            {
                return File.Exists(str);
            }
            else
            {
                return Directory.Exists(str);
            }
        }
        #endregion

    }
}
