// Stand-in for HALCON's .NET interface: only what the PointLine tool and its example call.
// Geometry is computed for real; an image is a blank placeholder that knows its size.
using System;
using System.Collections.Generic;
using System.Linq;

namespace HalconDotNet
{
    [Serializable]
    public class HObject { }

    [Serializable]
    public class HImage : HObject
    {
        public readonly int Width, Height;

        public HImage(int width, int height) { Width = width; Height = height; }
    }

    public class HXLDCont : HObject
    {
        // Each polyline of the contour, as its rows and its columns.
        public readonly List<double[]> Rows = new List<double[]>(), Cols = new List<double[]>();

        public void GenContourPolygonXld(HTuple rows, HTuple cols)
        {
            Rows.Clear();
            Cols.Clear();
            Rows.Add(rows.values);
            Cols.Add(cols.values);
        }

        public void GenCrossContourXld(double row, double col, double size, double angle)
        {
            double c = Math.Cos(angle) * size / 2, s = Math.Sin(angle) * size / 2;
            Rows.Clear();
            Cols.Clear();
            Rows.Add(new[] { row - c, row + c });
            Cols.Add(new[] { col - s, col + s });
            Rows.Add(new[] { row + s, row - s });
            Cols.Add(new[] { col - c, col + c });
        }
    }

    [Serializable]
    public class HTuple
    {
        internal readonly double[] values;

        public HTuple(params double[] values) { this.values = values; }
        public HTuple TupleConcat(HTuple tuple) => new HTuple(values.Concat(tuple.values).ToArray());
        public static implicit operator HTuple(double value) => new HTuple(value);
        public static implicit operator double(HTuple tuple) => tuple.values[0];
        public override string ToString() => string.Join(", ", values);
    }

    public static class HMisc
    {
        // Distance from (row, col) to the line through (row1, col1) and (row2, col2); where the two
        // coincide, the distance to that point.
        public static HTuple DistancePl(double row, double col, double row1, double col1, double row2, double col2)
        {
            double dr = row2 - row1, dc = col2 - col1, length = Math.Sqrt(dr * dr + dc * dc);
            if (length == 0)
                return Math.Sqrt((row - row1) * (row - row1) + (col - col1) * (col - col1));
            return Math.Abs(dr * (col - col1) - dc * (row - row1)) / length;
        }
    }
}
