/*
 * Lets the user draw a calibration curve on a panel and turns it into a natural cubic spline
 * through the control points. Mouse events on the panel go to HandleEvent, which adds, moves or
 * deletes points while keeping the list sorted by X. After every change it re-solves the spline
 * with SolveSpline and repaints the panel. Points are kept in panel pixels with Y pointing down,
 * so the value a caller sees is 1 - y/height, taken against oldWidth and oldHeight.
 * Load_drive_data fills the curve from normalized values, EvaluateAtPoint reads normalized values
 * back, and a resize scales the points to the new panel size.
 */
namespace BelbeZa.MotionBench.Advanced.Presentation.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;

    public partial class CurveCalibrationControl : UserControl
    {
        public enum InterpolationMode
        {
            POLY,
            NAT_SPL,
            NAK_SPL

        }
        public enum Actions
        {
            ADD,
            MOVE,
            DELETE
        };
        public enum MouseEvents
        {
            MOUSE_DOWN,
            MOUSE_UP,
            MOUSE_DRAG,
            WINDOW_DESTROY
        };
        /// <summary>
        /// Result of SolveSpline. a holds the second derivative of the curve at each point, with
        /// both end entries left at 0. h[i] is the X gap between points i-1 and i, and h[0] is
        /// unused. points is the control point list itself, not a copy.
        /// </summary>
        public struct TstSplineSolution
        {
            /// <summary>
            /// False when there are fewer than two points, when any two points share an X (a zero
            /// gap), or when the solve gives NaN or Infinity; EvaluateCurve then returns NaN and
            /// nothing is drawn.
            /// </summary>
            public bool isValidSolution;
            public float[] a;
            public float[] h;
            public List<ControlPoint> points;
        }
        public int precision = 20;

        public bool boShowCoordinates = true;
        /// <summary>
        /// Number of grid columns across the panel; new points snap to multiples of dx =
        /// width/(n-1).
        /// </summary>
        int n = 64;
        static int dx;
        /// <summary>
        /// Panel size as last recorded. It is the base for normalized coordinates and for the
        /// resize ratios in PanelSizeChanged.
        /// </summary>
        public float oldWidth;
        public float oldHeight;
        public float scalex;
        public float scaley;
        /// <summary>
        /// Always sorted by ascending X, because SolveSpline and EvaluateCurve assume adjacent
        /// entries bound each interval.
        /// </summary>
        private List<ControlPoint> controlPoints = new List<ControlPoint>();

        public List<PointF> exportPoints = new List<PointF>();
        TstSplineSolution splineSolution;

        private Actions action;

        /// <summary>
        /// Index of the point being dragged, or -1 after a mouse up.
        /// </summary>
        private int movingPoint;

        public event EventHandler ActionChanged;

        

        public CurveCalibrationControl()
        {
            InitializeComponent();
            oldWidth = graphPanel.Size.Width;
            oldHeight = graphPanel.Size.Height;
        }

        #region public

        public CurveCalibrationControl.Actions Action
        {
            get { return action; }
            // Setting this property raises ActionChanged, but the mouse handlers write the field
            // directly, so mouse clicks raise no event.
            set
            {
                action = value;
                if (ActionChanged != null)
                {
                    ActionChanged(this, null);
                }
            }
        }
        
        #endregion


        void GraphPanel_MouseDown(object sender, MouseEventArgs e)
        // Respond to user events in graph area.  Several types of action are defined.
        // ADD_POINT adds new control point with left mouse click, and MOVE_POINT allows the user to move the point or any of its
        //   neighbors with left mouse drag events, and REMOVE_POINT removes any new or moved control points with a right click.
        {
            // A left click on an existing point starts a move, and a left click on empty space
            // adds a point.
            if (FindPoint(e.X, e.Y) >= 0) //mouse down on old point, check action with right mouse button
            {
                action = Actions.MOVE;
            }
            else //No old point, add point to the cursor pos
            {
                action = Actions.ADD;
            }

            // The right button always means delete, even when the click misses every point.
            if (e.Button == MouseButtons.Right)
            {
                action = Actions.DELETE;
            }

            HandleEvent(MouseEvents.MOUSE_DOWN, e.X, e.Y);
        }

        void GraphPanel_MouseUp(object sender, MouseEventArgs e)
        {
            HandleEvent(MouseEvents.MOUSE_UP, e.X, e.Y);
        }
        void GraphPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                HandleEvent(MouseEvents.MOUSE_DRAG, e.X, e.Y);
            }
            // The cursor shows a hand over a point, a cross within 5 px of the curve, and the
            // default arrow elsewhere.
            if (FindPoint(e.X, e.Y) >= 0)
            {
                this.Cursor = Cursors.Hand;
            }
            else
            {
                float y_line = 0;
                if (IsNearLine(e.X, e.Y, out y_line))
                    this.Cursor = Cursors.Cross;
                else
                    this.Cursor = Cursors.Default;
            }
        }
        /// <returns>Whether or not coordinate is less than a certain number of pixels from the interpolated curve</returns>
        private bool IsNearLine(float x_in, float y_in, out float y_line)
        {
            // Only vertical distance is checked: the curve value at x_in is compared with y_in.
            if (!splineSolution.isValidSolution)
            {
                y_line = 0;
                return false;
            }
            y_line = EvaluateCurve(x_in);
            float threshold = 5;

            if (Math.Abs(y_line - y_in) <= threshold)
                return true;
            return false;
        }

        private void GraphPanel_Paint(object sender, PaintEventArgs e)
        {
            RefreshGraph(e);
        }

        /// <summary>
        /// Runs the action chosen in GraphPanel_MouseDown. It returns false only for
        /// WINDOW_DESTROY, which no case handles.
        /// </summary>
        public bool HandleEvent(MouseEvents e, int x, int y)
        {
            float width = (float)graphPanel.Size.Width;
            float height = (float)graphPanel.Size.Height;
            // Example: a 630 px panel gives dx = round(630/63) = 10, so x = 47 snaps to
            // round(4.7)*10 = 50.
            dx = (int)Math.Round(((float)graphPanel.Size.Width) / (n-1));
            int x_discrete = (int) Math.Round((float)x / (float)dx)*dx;

            switch (e)
            {
                case MouseEvents.MOUSE_DOWN:

                    switch (action)
                    {
                        case Actions.ADD:					// add point to table

                            int cpCount = controlPoints.Count;
                            ControlPoint tp;
                            int ix = 0;
                            // Finds the first point whose X is not less than the new X and inserts
                            // before it, so the list stays sorted. A point dropped on an existing
                            // X gives a zero gap and an invalid spline.
                            while ((ix <= cpCount - 1) && (controlPoints[ix].X < x_discrete))
                                ix++;
                            tp = new ControlPoint(x_discrete, y);
                            if (ix <= cpCount - 1)
                                controlPoints.Insert(ix, tp);
                            else
                                controlPoints.Add(tp);
                            splineSolution = SolveSpline(controlPoints.ToArray());
                            graphPanel.Invalidate();
                            break;

                        case Actions.MOVE:					// move a control point
                            // Only records which point was hit; the drag events do the moving.
                            movingPoint = FindPoint(x, y);
                            break;

                        case Actions.DELETE:				// delete a control point
                            int ixmin = FindPoint(x, y);
                            if (ixmin >= 0)
                            {
                                controlPoints.RemoveAt(ixmin);
                                splineSolution = SolveSpline(controlPoints.ToArray());
                                graphPanel.Invalidate();
                            }

                            break;
                        default:
                            throw new ArgumentException();
                    }
                    return true;
                case MouseEvents.MOUSE_UP:
                    // Ends any drag so later MOUSE_DRAG events change nothing.
                    if (movingPoint >= 0)
                    {
                        movingPoint = -1;
                        graphPanel.Invalidate();
                    }
                    return true;
                case MouseEvents.MOUSE_DRAG:
                    {
                        if (movingPoint >= 0)			// can only drag point that exists
                        {
                            int cpCount = controlPoints.Count;
                            ControlPoint tp;
                            bool simpleDrag = false;
                            // The point stays in place in the list while the new x lies between
                            // its neighbours. Only then is it snapped to the grid and clamped to
                            // the panel.
                            if (movingPoint == (cpCount - 1) || x <= controlPoints[movingPoint + 1].X)
                            {
                                if (movingPoint == 0 || x >= controlPoints[movingPoint - 1].X)
                                {
                                    //	no switching of endpoints or sort order, simple drag operation
                                    tp = controlPoints[movingPoint]; tp.X = x_discrete; tp.Y = y;
                                    if (x <= 0)
                                        tp.X = 0;
                                    if (y <= 0)
                                        tp.Y = 0;
                                    if (x >= width)
                                        tp.X = width;
                                    if (y >= height)
                                        tp.Y = height;
                                    simpleDrag = true;
                                }
                            }
                            // When the drag crosses a neighbour, the point is removed and
                            // reinserted at its sorted place with the raw, unsnapped and unclamped
                            // x and y. movingPoint is updated so the drag continues on the same
                            // point.
                            if (!simpleDrag)
                            {
                                controlPoints.RemoveAt(movingPoint); //Just remove and create at new pos
                                int idx = 0;
                                while ((idx <= (cpCount - 2)) && (controlPoints[idx].X < x))
                                    idx++;
                                ControlPoint newcp = new ControlPoint(x, y);
                                if (idx <= (cpCount - 1))
                                    controlPoints.Insert(idx, newcp);
                                else
                                    controlPoints.Add(newcp);
                                movingPoint = idx;
                            }
                            splineSolution = SolveSpline(controlPoints.ToArray());
                            graphPanel.Invalidate();
                        }
                        return true;
                    }
                default:
                    return false;
            }
        }
        /// <summary>
        /// Thomas algorithm on a 1-based system of size n: forward elimination, then back
        /// substitution. It overwrites sub, diag and b, leaving the solution in b[1..n].
        /// </summary>
        private void SolveTridiag(float[] sub, float[] diag, float[] sup, ref float[] b, int n)
        {

            for (int i = 2; i <= n; i++)
            {
                sub[i] = sub[i] / diag[i - 1];
                diag[i] = diag[i] - sub[i] * sup[i - 1];
                b[i] = b[i] - sub[i] * b[i - 1];
            }
            b[n] = b[n] / diag[n];
            for (int i = n - 1; i >= 1; i--)
            {
                b[i] = (b[i] - sup[i] * b[i + 1]) / diag[i];
            }

        }
        private TstSplineSolution SolveSpline(ControlPoint[] myPoints)
        {
            TstSplineSolution mySplineSolution;

            //Init
            mySplineSolution = new TstSplineSolution();
            int numPoints = myPoints.Length;
            // Builds the natural spline system: for each inner point i, h[i]/6*M[i-1] +
            // (h[i]+h[i+1])/3*M[i] + h[i+1]/6*M[i+1] = slope right minus slope left. M at both
            // ends stays 0.
            if (numPoints > 1)
            {
                float[] aSolution = new float[numPoints];
                float[] h = new float[numPoints];
                for (int i = 1; i <= numPoints - 1; i++)
                {
                    // Gaps are read from controlPoints, so the result matches the current list.
                    h[i] = (float)(controlPoints[i].X - controlPoints[i - 1].X);
                }

                if (numPoints > 2)
                {
                    float[] sub = new float[numPoints - 1];
                    float[] diag = new float[numPoints - 1];
                    float[] sup = new float[numPoints - 1];
                    for (int i = 1; i <= numPoints - 2; i++)
                    {
                        // Example: points (0,0), (10,10), (20,0) give h1 = h2 = 10, diag[1] = 20/3
                        // and right side -1 - 1 = -2. The solve yields M1 = -2/(20/3) = -0.3.
                        diag[i] = (h[i] + h[i + 1]) / 3;

                        sup[i] = h[i + 1] / 6;

                        sub[i] = h[i] / 6;
                        aSolution[i] = (float)((controlPoints[i + 1].Y - controlPoints[i].Y) / h[i + 1] - (controlPoints[i].Y - controlPoints[i - 1].Y) / h[i]);
                    }

                    //solve the tridiagonal matrix

                    SolveTridiag(sub, diag, sup, ref aSolution, numPoints - 2);

                }


                //Check if the solution contains NaN values

                mySplineSolution.isValidSolution = true;
                foreach (float i in aSolution)
                {
                    if (float.IsNaN(i) || float.IsInfinity(i))
                    {
                        mySplineSolution.isValidSolution = false;
                    }
                }

                // A zero gap means a division by zero in EvaluateCurve, so it marks the solution
                // invalid even when the solve result looks finite.
                for (int i = 1; i < h.Length; i++)
                {
                    if (h[i] == 0)
                        mySplineSolution.isValidSolution = false;
                }


                // Shares the live list, so later edits are visible through it until the next solve
                // replaces the solution.
                mySplineSolution.points = controlPoints;
                mySplineSolution.h = h;
                mySplineSolution.a = aSolution;
            }
            else
            {
                mySplineSolution.isValidSolution = false;
            }

            return mySplineSolution;

        }
        private void RefreshGraph(PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            g.SmoothingMode = SmoothingMode.HighQuality;

            Pen redPen = new Pen(Color.Red);
            Pen curvePen = new Pen(Color.Red, 1);
            
            int cpCount = controlPoints.Count;
            // Draw the control points

            float oldy = 0, oldx = 0;

            PointF relpoint;
            float y, x;
            relpoint = new PointF();
            if (cpCount > 0)
            {
                for (int i = 0; i < cpCount; i++)
                {
                    // The label shows normalized coordinates. Example: the point (315, 47) on a
                    // 630x235 panel shows as (0.5, 0.8).
                    relpoint.X = (float)controlPoints[i].X / oldWidth;
                    relpoint.Y = (float)controlPoints[i].Y / oldHeight;

                    relpoint.Y = 1 - relpoint.Y;


                    // Each point is drawn as a square of side 2*PointSize centred on it.
                    g.DrawRectangle(redPen, controlPoints[i].X - controlPoints[i].PointSize, controlPoints[i].Y - controlPoints[i].PointSize,
                        controlPoints[i].PointSize * 2, controlPoints[i].PointSize * 2);
                    if (boShowCoordinates)
                        g.DrawString(relpoint.ToString(), new Font("Verdana", 6), Brushes.Black, controlPoints[i].X + controlPoints[i].PointSize + 1, controlPoints[i].Y + controlPoints[i].PointSize + 1);
                }

                if (cpCount > 1)
                {
                    oldx = (float)controlPoints[0].X;
                    oldy = (float)controlPoints[0].Y;
                    try
                    {
                        g.DrawLine(curvePen, (int)oldx, (int)oldy, (int)oldx, (int)oldy);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message + " x1={0} y1={1} x2={0} y2={1}", oldx, oldy);
                    }


                    // The curve is drawn as straight segments sampled every 5 px from x = 0 across
                    // the panel width. Left of the first point and right of the last point it is
                    // flat.
                    if (splineSolution.isValidSolution)
                    {
                        oldx = 0;
                        oldy = EvaluateCurve(oldx);

                        for (int i = 1; i < (int)(graphPanel.Size.Width); i += 5)
                        {

                            x = i;
                            y = EvaluateCurve(x);
                            
                            g.DrawLine(curvePen, (int)oldx, (int)oldy, (int)x, (int)y);
                            oldx = x;
                            oldy = y;
                        }

                    }
                }
            }
        }


        /// <summary>
        /// Takes x-values of data points and returns the values of the curve evaluated at those points
        /// </summary>
        /// <returns></returns>
        public float[] EvaluateAtPoint(float[] xs)
        {
            float y;
            float[] return_ys = new float[xs.Length];
            int i = 0;

            foreach (float x in xs)
            {
                // Takes normalized x in 0..1 and returns normalized y, where 1 is the top. For
                // example, 0.5 on a 630 px panel evaluates at 315. A curve y of 47 on a 235 px
                // panel returns 0.8. An invalid spline gives NaN for every entry.
                y = EvaluateCurve(x * oldWidth);
                return_ys[i] = 1 - y / oldHeight;
                i = i + 1;
            }

            return return_ys;
        }
        /// <summary>
        /// Evaluates single point on the curve
        /// Returns the y-value in panel coordinates, limited to the panel height
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public float EvaluateAtPoint(float x)
        {
            float y;
            // Scales by the current panel width, while the Y normalization uses oldHeight. The two
            // sizes agree once PanelSizeChanged has run.
            float xPanel = x * graphPanel.Size.Width;
            y = EvaluateCurve(xPanel);
            if (y >= oldHeight)
            {
                y = oldHeight;
            }
            if (y <= 0)
            {
                y = 0;
            }

            PointF point = new PointF();
            point.Y = 1 - y / oldHeight;
            point.X = x;

            // Appends a normalized point on each call, and nothing in this class clears
            // exportPoints.
            exportPoints.Add(point);

            return y;
            
        }


        /// <summary>
        /// Takes x-value and calculates y-value from the control points via spline interpolation
        /// </summary>
        /// <returns></returns>
        private float EvaluateCurve(float x)
        {
            if (!splineSolution.isValidSolution)
            {
                return float.NaN;
            }
            float y, t, tp1, a;

            // Find the indexes of the control points that enclose the x point for which we need to calculate the y value
            bool alwaysLin = false;
            // Finds the first point at or right of x, so the point at ix-1 and the point at ix
            // enclose it. Since alwaysLin is false, an x beyond the last point or before the first
            // returns that end point's Y.
            int ix = 1;
            while ((ix < splineSolution.points.Count) && (splineSolution.points[ix].X < x)) ix++;

            if (ix >= splineSolution.points.Count)
            {
                if (!alwaysLin)
                {
                    y = splineSolution.points[splineSolution.points.Count - 1].Y;
                    return y;
                }
                ix--;
            }
            if ((splineSolution.points[0].X > x) && (!alwaysLin))
            {
                return (splineSolution.points[0].Y);
            }
            // tp1 is x - X[ix-1] and a is X[ix] - x. The expression is the standard cubic spline
            // segment, factored: M[ix-1]*a^3 and M[ix]*tp1^3 over 6h, plus linear terms in the end
            // Y values.
            t = (x - splineSolution.points[ix - 1].X) / splineSolution.h[ix];
            tp1 = splineSolution.h[ix] * t;
            a = splineSolution.h[ix] - tp1;
            y = ((- splineSolution.a[ix - 1] / 6 * (a + splineSolution.h[ix]) * tp1 + splineSolution.points[ix - 1].Y) * a +
                (-splineSolution.a[ix] / 6 * (tp1 + splineSolution.h[ix]) * a + splineSolution.points[ix].Y) * tp1) /
            splineSolution.h[ix];

            

            // Clamps the result to the panel's vertical range [0, oldHeight].
            if (y >= oldHeight)
            {
                y = oldHeight;
            }
            if (y <= 0)
            {
                y = 0;
            }

            return y;
        }

        /// <summary>
        /// Returns the first point whose Within test passes for the pixel, or -1 if none does.
        /// </summary>
        private int FindPoint(int x, int y)
        {
            int cpCount = controlPoints.Count, i;
            for (i = 0; i < cpCount; i++)
                if (controlPoints[i].Within(x, y))
                    return i;
            return -1;
        }

        public void ClearPoints()
        {
            controlPoints.Clear();
            // Solving an empty list returns an invalid solution, so no curve is drawn and
            // EvaluateCurve gives NaN.
            splineSolution = SolveSpline(controlPoints.ToArray());
            graphPanel.Invalidate();
        }

        private void ComboBox_InteractionMode_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void Button1_Click(object sender, EventArgs e)
        {
        }

        public void Button_clear_click(object sender, EventArgs e)
        {
            this.ClearPoints();
        }

        private void UserControl1_Load(object sender, EventArgs e)
        {
            
        }

        private void PanelSizeChanged(object sender, EventArgs e)
        {
            // The ratios must be taken before oldWidth and oldHeight are overwritten. Example: a
            // width change from 630 to 945 gives scalex = 0.667, so X 315 becomes 472.5.
            scalex = oldWidth / graphPanel.Size.Width;
            scaley = oldHeight / graphPanel.Size.Height;
            oldWidth = graphPanel.Size.Width;
            oldHeight = graphPanel.Size.Height;
            My_rescale();

        }

        void My_rescale()
        {
            
            int cpCount = controlPoints.Count;
            
            for (int i = 0; i < cpCount; i++)
            {
                // Dividing by old/new multiplies each coordinate by new/old, keeping the points at
                // the same normalized place.
                controlPoints[i].X = controlPoints[i].X / scalex;
                controlPoints[i].Y = controlPoints[i].Y / scaley;

                splineSolution = SolveSpline(controlPoints.ToArray());
                graphPanel.Invalidate();
            }
        }

        /// <summary>
        /// Takes array and places cp curve at the proper place
        /// </summary>
        /// <returns></returns>
        public void Load_drive_data(double[] Ys)
        {
            
                // Spreads the values evenly from x = 0 to the full width and maps value v to y =
                // (1 - v) * height. Example: five values on 630 px land at x = 0, 157, 315, 472
                // and 630, after int truncation.
                controlPoints.Clear();
                float i = 0;
                foreach (double y_d in Ys)
                {
                    
                   float y = (float)y_d;

                    ControlPoint tp = new ControlPoint((int)((i/(Ys.Length-1))*oldWidth), (int)((1 - y) * oldHeight));

                    controlPoints.Add(tp);

                    i = i + 1;
                }
     
                splineSolution = SolveSpline(controlPoints.ToArray());
                graphPanel.Invalidate();
                
            
        }

    }

}
