/*
 * Holds a sheet's X and Y lengths and its unit name as plain values, either read from a
 * RhinoNestSheet or given directly. It renders them as text through a format pattern read from the
 * string table.
 */
#region Using directives

using RhinoNestKernel.Kernel.Sheet;
using RhinoNestKernel.Nesting;

#endregion

namespace RhinoNestKernel.Nesting
{
    public class SheetUserInfo
    {
        // Fields.
        private string units;
        private double x;
        private double y;

        // Constructor.
        public SheetUserInfo(RhinoNestKernel.Kernel.Sheet.RhinoNestSheet sheet)
        {
            X = sheet.LenX();
            Y = sheet.LenY();
            // Units is the name of the sheet's unit value.
            Units = sheet.SheetUnits.ToString();
        }

        // Constructor.
        public SheetUserInfo(double x, double y)
        {
            // This constructor leaves Units null.
            X = x;
            Y = y;
        }

        /// <summary>
        /// Sheet Units as string.
        /// </summary>
        public string Units
        {
            get
            {
                return units;
            }
            set
            {
                units = value;
            }
        }

        /// <summary>
        /// X.
        /// </summary> 
        public double X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }

        /// <summary>
        /// Y.
        /// </summary> 
        public double Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }

        /// <summary>
        /// Return text: X, Y, Units.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // X, Y and Units fill the placeholders of a pattern read from the string table by
            // index.
            return string.Format(string.Format(
                Geometry.StringTable.ReadString(2849),
                X, Y, Units));
        }
    }
}
