namespace BelbeZa.MotionBench.Advanced.Presentation.Controls
{
    using System;

    /// <summary>
    /// A control point of the curve editor, in panel pixels. It is drawn as a square of
    /// PointSize pixels around (X, Y), and a click inside that square hits it.
    /// </summary>
    public class ControlPoint
    {
        public ControlPoint(float x, float y)
        {
            this.X = x;
            this.Y = y;
            this.PointSize = 3;
        }

        public float X { get; set; }

        public float Y { get; set; }

        public int PointSize { get; set; }

        public bool Within(int x, int y)
        {
            return Math.Abs(x - this.X) <= this.PointSize && Math.Abs(y - this.Y) <= this.PointSize;
        }
    }
}
