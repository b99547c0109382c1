/*
 * Models one wire between two block contacts as a polyline of right-angled segments. The polyline
 * is kept in the Connection model's BreakPoints, edited as points are dragged, and drawn into two
 * bitmaps. InitFracturePoints builds a four-point step from startPoint and endPoint. The edit
 * methods then move, insert or remove points, copying X or Y between neighbours so that, as in
 * that step, a segment starting at an even index is horizontal and one starting at an odd index is
 * vertical. Index 0 and the last index are the contact ends. BreakConnection and EndBreaking
 * bracket a jog-insertion drag through the shared _bLineBreaking flag, and Draw sizes both bitmaps
 * to the route's bounding box plus a margin, re-anchors the ends and draws every segment.
 */
using EvvaVo;
using System;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;

namespace FBComponents
{
    [Serializable]
    public class ConnectionGraph : SoftPLCObjectGraph
    {
        /// <summary>
        /// True from the moment BreakConnection inserts a jog until EndBreaking is called; while
        /// set, further BreakConnection calls only move the inserted pair's Y and the 15-point
        /// limit is not checked.
        /// </summary>
        private bool _bLineBreaking;

        /// <summary>
        /// Contact end positions, in the same unscaled coordinates as BreakPoints; Draw applies the
        /// scale factor to both.
        /// </summary>
        private Point startPoint;

        private Point endPoint;

        private bool activeConnection;

        /// <summary>
        /// When true, Draw paints a filled square of side 2 × the scaled regulator size on every
        /// break point, in the selected-connection colour, onto bmpObject only.
        /// </summary>
        private bool showAdjustSizeOfFracture = false;

        /// <summary>
        /// Margin in pixels added on each side of the bounding box in Draw, so the bitmaps are 40
        /// pixels wider and taller than the route and Left/Top sit 20 pixels before its top-left
        /// corner.
        /// </summary>
        private int deltaFrame = 20;
        /// <summary>
        /// Only records the block and contact indexes and the endpoints; BreakPoints stays as the
        /// new Connection leaves it until InitFracturePoints builds the route.
        /// </summary>
        public ConnectionGraph(int inputBlockIndex, int inputContactIndex, int outputBlockIndex, int outputContactIndex, Point startPoint, Point endPoint) : base()
        {
            this.ModelPlcObject = new Connection(inputBlockIndex, inputContactIndex, outputBlockIndex, outputContactIndex);
            this.startPoint = startPoint;
            this.endPoint = endPoint;
        }

        /// <summary>
        /// Starts with a Connection from its parameterless constructor and (0,0) endpoints;
        /// StartPoint and EndPoint must be set before InitFracturePoints gives a useful route.
        /// </summary>
        public ConnectionGraph() : base()
        {
            this.ModelPlcObject = new Connection();
        }
        public Point StartPoint 
        { 
            get { return this.startPoint; } 
            set { this.startPoint = value; }
        }

        public Point EndPoint
        {
            get { return this.endPoint; }
            set { this.endPoint = value; }
        }

        public bool ActiveConnection
        {
            get { return this.activeConnection; }
            set { this.activeConnection = value; }
        }

        public bool ShowAdjustSizeOfFracture
        {
            get { return this.showAdjustSizeOfFracture; }
            set { this.showAdjustSizeOfFracture = value; }
        }

        /// <summary>
        /// Typed view of ModelPlcObject, null when it holds anything other than a Connection; each
        /// method below that uses BreakPoints checks for that null first (CheckPointPosition throws
        /// instead).
        /// </summary>
        public Connection Model
        {
            get
            {
                if (this.ModelPlcObject == null || !(this.ModelPlcObject is Connection))
                    return null;

                return this.ModelPlcObject as Connection; 
            }
        }

        /// <summary>
        /// A connection never reports a mouse hit through either overload; both return false
        /// unconditionally.
        /// </summary>
        public override bool CheckMouse(int x, int y)
        {
            return false;
        }

        public override bool CheckMouse(int x, int y, double scaleFactor, int horizontalScrollBarValue, int verticalScrollBarValue)
        {
            return false;
        }

        /// <summary>
        /// Discards the current route and builds a three-segment step: horizontal from the start to
        /// the middle X, vertical to the end Y, horizontal to the end. For start (0,0) and end
        /// (100,40) this gives (0,0), (50,0), (50,40), (100,40), the four-point minimum that the
        /// delete methods keep.
        /// </summary>
        public void InitFracturePoints(double scaleFactor)
        {
            Connection connection = this.Model as Connection;
            if (connection == null)
                return;

            int startX = this.startPoint.X;
            int startY = this.startPoint.Y;

            int endX = this.endPoint.X;
            int endY = this.endPoint.Y;

            connection.BreakPoints.Clear();

            // Integer division truncates, so start X 0 and end X 101 give a middle X of 50.
            int middleX = (endX + startX) / 2;

            Point pt = new Point(startX, startY);
            connection.BreakPoints.Add(pt);

            pt = new Point(middleX, startY);
            connection.BreakPoints.Add(pt);

            pt = new Point(middleX, endY);
            connection.BreakPoints.Add(pt);

            pt = new Point(endX, endY);
            connection.BreakPoints.Add(pt);
        }

        /// <summary>
        /// Re-anchors an existing route to the current startPoint and endPoint: point 0 and the
        /// last point take them outright, while point 1 and the second-to-last point keep their X
        /// and only take the start or end Y, so the first and last segments stay horizontal. An
        /// empty list is left untouched.
        /// </summary>
        public void UpdateFracturePoints(double scaleFactor, bool changeCcontact = false)
        {
            Connection connection = this.Model as Connection;
            if (connection == null)
                return;

            int startX = this.startPoint.X;
            int startY = this.startPoint.Y;

            int endX = this.endPoint.X;
            int endY = this.endPoint.Y;

            int cnt = connection.BreakPoints.Count;
            if (connection.BreakPoints.Count == 0)
                return;

            // With changeCcontact true no point is written, so the route keeps its stored
            // positions.
            if (!changeCcontact)
                connection.BreakPoints[0] = new Point(startX, startY);

            // Both X values are read before any write, so the inner corners keep the columns they
            // were dragged to.
            int x1 = connection.BreakPoints[1].X;
            int x2 = connection.BreakPoints[cnt - 2].X;

            if (!changeCcontact)
            {
                connection.BreakPoints[1] = new Point(x1, startY);
                connection.BreakPoints[(cnt - 2)] = new Point(x2, endY);
                connection.BreakPoints[(cnt - 1)] = new Point(endX, endY);
            }
        }

        /// <summary>
        /// Must be called when a drag that started with BreakConnection ends; otherwise the next
        /// BreakConnection call moves the old inserted pair instead of adding a new one.
        /// </summary>
        public void EndBreaking()
        {
            _bLineBreaking = false;
        }

        /// <summary>
        /// Splits the first vertical segment (numPoint 1) or the last one (numPoint Count-2) into a
        /// jog at height y. The first call while _bLineBreaking is false inserts two points and
        /// sets the flag; later calls only move the inserted pair to the new y. Returns false when
        /// there is no model, numPoint exceeds Count, or a new jog would start on a route of more
        /// than 15 points, and true in every other case.
        /// </summary>
        public bool BreakConnection(int numPoint, int x, int y)
        {
            Connection connection = this.Model as Connection;
            if (connection == null || numPoint > connection.BreakPoints.Count)
                return false;

            // Caps growth: a new jog is refused once the route has more than 15 points, but a drag
            // already under way may continue.
            if (!_bLineBreaking && 15 < connection.BreakPoints.Count)
                return false;

            // Example with (0,0), (50,0), (50,40), (100,40) and y 20: x1 = 25, x2 = 50, point 1
            // becomes (25,0) and (25,20), (50,20) are inserted after it, giving (0,0), (25,0),
            // (25,20), (50,20), (50,40), (100,40).
            if (numPoint == 1)
            {
                if (!_bLineBreaking)
                {
                    // X halfway between point 0 and point 1; the original X of point 1 is kept in
                    // x2 for the second inserted point.
                    int x1 = (connection.BreakPoints[numPoint].X - connection.BreakPoints[numPoint - 1].X) / 2 + connection.BreakPoints[numPoint - 1].X;
                    int x2 = connection.BreakPoints[numPoint].X;

                    connection.BreakPoints[numPoint] = new Point(x1, connection.BreakPoints[numPoint].Y);
                    Point pt = new Point(x1, y);
                    Point pt1 = new Point(x2, y);

                    connection.BreakPoints.Insert(numPoint + 1, pt);
                    connection.BreakPoints.Insert(numPoint + 2, pt1);

                    _bLineBreaking = true;
                }
                else
                {
                    // Drag under way: the pair inserted at indexes 2 and 3 follows the mouse Y and
                    // keeps its X, so the adjoining segments stay vertical.
                    connection.BreakPoints[numPoint + 1] = new Point(connection.BreakPoints[numPoint + 1].X, y);
                    connection.BreakPoints[numPoint + 2] = new Point(connection.BreakPoints[numPoint + 2].X, y);
                }
            }

            // Count-4 is accepted because after the first insertion the index that was Count-2 is
            // now Count-4, so drag calls with the unchanged index still land here. Count is read
            // after the numPoint 1 branch may have inserted.
            if (numPoint == connection.BreakPoints.Count - 2 || numPoint == connection.BreakPoints.Count - 4)
            {
                if (!_bLineBreaking)
                {
                    // Example with (0,0), (50,0), (50,40), (100,40), numPoint 2 and y 20: x1 =
                    // (50-100)/2 + 100 = 75, x2 = 50, point 2 becomes (75,40), and the two inserts
                    // give (0,0), (50,0), (50,20), (75,20), (75,40), (100,40).
                    int x1 = (connection.BreakPoints[numPoint].X - connection.BreakPoints[numPoint + 1].X) / 2 + connection.BreakPoints[numPoint + 1].X;
                    int x2 = connection.BreakPoints[numPoint].X;

                    connection.BreakPoints[numPoint] = new Point(x1, connection.BreakPoints[numPoint].Y);

                    Point pt = new Point(x1, y);
                    Point pt1 = new Point(x2, y);

                    // Both inserts go at numPoint, so pt1 (the original column) ends up before pt
                    // (the new column) and the points stay in route order.
                    connection.BreakPoints.Insert(numPoint, pt);
                    connection.BreakPoints.Insert(numPoint, pt1);

                    _bLineBreaking = true;
                }
                else
                {
                    // Drag under way: the inserted pair now sits at numPoint and numPoint+1, and
                    // only their Y moves.
                    connection.BreakPoints[numPoint] = new Point(connection.BreakPoints[numPoint].X, y);
                    connection.BreakPoints[numPoint + 1] = new Point(connection.BreakPoints[numPoint + 1].X, y);
                }
            }
            return true;
        }

        /// <summary>
        /// Says whether a point can start or continue a jog through BreakConnection: point 1 and
        /// the second-to-last point always, and the third-to-last only when breakConnection is
        /// true, since Count-2 becomes Count-4 after an insertion.
        /// </summary>
        public bool IsPointForBreakConnection(int pointNum, bool breakConnection)
        {
            Connection connection = this.Model as Connection;
            if (connection == null)
                return false;

            if (pointNum == 1 || pointNum == connection.BreakPoints.Count - 2)
                return true;
            else if (breakConnection && pointNum == connection.BreakPoints.Count - 4)
                return true;

            return false;
        }

        /// <summary>
        /// Slides a point horizontally to x and keeps its Y; any neighbour sharing its old X moves
        /// with it, so a vertical segment through it stays vertical. Both neighbours are read, so
        /// numPoint must have a point on each side.
        /// </summary>
        public void SetCoordinateToFractureBreakPoint(int numPoint, int x, int y)
        {
            Connection connection = this.Model as Connection;
            if (connection == null || numPoint > connection.BreakPoints.Count)
                return;

            // Neighbour comparisons use the point's old X, before it is overwritten on the last
            // line.
            if (connection.BreakPoints[numPoint].X == connection.BreakPoints[numPoint + 1].X)
                connection.BreakPoints[numPoint + 1] = new Point(x, connection.BreakPoints[numPoint + 1].Y);

            if (connection.BreakPoints[numPoint].X == connection.BreakPoints[numPoint - 1].X)
                connection.BreakPoints[numPoint - 1] = new Point(x, connection.BreakPoints[numPoint - 1].Y);

            connection.BreakPoints[numPoint] = new Point(x, connection.BreakPoints[numPoint].Y);
        }

        /// <summary>
        /// Moves an end point (index 0 or the last) to (x,y) and gives its neighbour the same Y, so
        /// the first or last segment stays horizontal; any other index is just set to (x,y).
        /// Example: moving point 0 of (0,0), (50,0), … to (5,10) makes point 1 (50,10).
        /// </summary>
        public void SetCoordinateToUltermostPoint(int numPoint, int x, int y)
        {
            Connection connection = this.Model as Connection;
            if (connection == null || numPoint >= connection.BreakPoints.Count)
                return;

            if (numPoint == 0)
            {
                int n1 = numPoint + 1;
                connection.BreakPoints[n1] = new Point(connection.BreakPoints[n1].X, y);
            }
            else if (numPoint == connection.BreakPoints.Count - 1)
            {
                int n1 = numPoint - 1;
                connection.BreakPoints[n1] = new Point(connection.BreakPoints[n1].X, y);
            }
            connection.BreakPoints[numPoint] = new Point(x, y);
        }

        /// <summary>
        /// Moves an inner corner to (x,y) and drags each neighbour along one axis, so every segment
        /// keeps its direction.
        /// </summary>
        public void SetCoordinateToFracturePoint(int numPoint, int x, int y)
        {
            Connection connection = this.Model as Connection;
            if (connection == null || numPoint >= connection.BreakPoints.Count)
                return;

            // Odd index: the segment from the previous point is horizontal, so the previous point
            // takes y, and the segment to the next point is vertical, so the next point takes x.
            // Even indexes are the mirror case.
            if (numPoint % 2 > 0)
            {
                // These guards skip index 0 and the last index, so the contact ends are not moved
                // here; on a four-point route, dragging point 1 changes only point 1 and point 2's
                // X.
                if (numPoint - 1 > 0)
                    connection.BreakPoints[numPoint - 1] = new Point(connection.BreakPoints[numPoint - 1].X, y);

                if ((numPoint + 1) != (connection.BreakPoints.Count - 1))
                    connection.BreakPoints[numPoint + 1] = new Point(x, connection.BreakPoints[numPoint + 1].Y);
            }
            else
            {
                if ((numPoint - 1) > 0)
                    connection.BreakPoints[numPoint - 1] = new Point(x, connection.BreakPoints[numPoint - 1].Y);

                if ((numPoint + 1) != (connection.BreakPoints.Count - 1))
                    connection.BreakPoints[numPoint + 1] = new Point(connection.BreakPoints[numPoint + 1].X, y);
            }

            connection.BreakPoints[numPoint] = new Point(x, y);
        }

        /// <summary>
        /// Removes the corner at numPoint together with two neighbours, merging a jog back into a
        /// straight run. Routes of four or fewer points are left as they are, so the minimal step
        /// survives.
        /// </summary>
        public void DeleteDoubleClickedPoint(int numPoint)
        {
            Connection connection = this.Model as Connection;
            if (connection == null || numPoint >= connection.BreakPoints.Count)
                return;

            if (connection.BreakPoints.Count <= 4)
                return;

            int n1 = numPoint - 2;
            int n2 = numPoint - 1;
            int n3 = numPoint + 1;
            int n4 = numPoint + 2;

            // Example with (0,0), (25,0), (25,20), (50,20), (50,40), (100,40): point 1 takes point
            // 3's X and becomes (50,0), then indexes 3 and 2 are removed, leaving (0,0), (50,0),
            // (50,40), (100,40). Removing the higher index first keeps the lower index valid.
            if (numPoint == 1)
            {
                connection.BreakPoints[numPoint] = new Point(connection.BreakPoints[n4].X, connection.BreakPoints[numPoint].Y);
                connection.BreakPoints.RemoveAt(n4);
                connection.BreakPoints.RemoveAt(n3);
            }

            // Mirror case for the second-to-last point, tested against the current Count. On
            // (0,0), (50,0), (50,20), (75,20), (75,40), (100,40), point 4 takes point 2's X and
            // becomes (50,40), and index 2 is removed twice, taking out the old points 2 and 3.
            if (numPoint == connection.BreakPoints.Count - 2)
            {
                connection.BreakPoints[numPoint] = new Point(connection.BreakPoints[n1].X, connection.BreakPoints[numPoint].Y);
                connection.BreakPoints.RemoveAt(n1);
                connection.BreakPoints.RemoveAt(n1);
            }

            // Inner corner: the point takes X from the neighbour across its horizontal segment and
            // Y from the neighbour across its vertical one, then both neighbours are removed. On a
            // right-angled route this lines it up with the points at numPoint-2 and numPoint+2,
            // which become its new neighbours.
            if (numPoint > 1 && numPoint < connection.BreakPoints.Count - 2)
            {
                if (numPoint % 2 == 0)
                {
                    connection.BreakPoints[numPoint] = new Point(connection.BreakPoints[n3].X, connection.BreakPoints[n2].Y);
                    connection.BreakPoints.RemoveAt(n3);
                    connection.BreakPoints.RemoveAt(n2);
                }
                else
                {
                    connection.BreakPoints[numPoint] = new Point(connection.BreakPoints[n2].X, connection.BreakPoints[n3].Y);
                    connection.BreakPoints.RemoveAt(n3);
                    connection.BreakPoints.RemoveAt(n2);
                }
            }
        }

        /// <summary>
        /// Range guard for DeleteImpositionPoint: throws when there is no model or the index is
        /// outside 0..Count-1. The caller's catch logs the exception and abandons the rest of the
        /// cleanup.
        /// </summary>
        private void CheckPointPosition(int position)
        {
            Connection connection = this.Model as Connection;

            if (connection == null)
            {
                throw new ArgumentNullException();
            }

            if (position < 0 || position >= connection.BreakPoints.Count)
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Cleans up after a point is dropped close to another. When numPoint lies within 10 pixels
        /// (IsPointsMatch) of a neighbour, or two of the points beside it coincide, two adjacent
        /// points are removed. One remaining point then copies X or Y from its new neighbour,
        /// picked by index parity. Nothing happens on routes of four or fewer points or when
        /// numPoint is the last index.
        /// </summary>
        public void DeleteImpositionPoint(int numPoint)
        {
            Connection connection = this.Model as Connection;
            if (connection == null || numPoint >= connection.BreakPoints.Count - 1)
                return;

            if (connection.BreakPoints.Count <= 4)
                return;

            int n1 = numPoint - 2;
            int n2 = numPoint - 1;
            int n3 = numPoint + 1;
            int n4 = numPoint + 2;
            // Example: numPoint 1 lying on point 0 makes CheckPointPosition(n1) throw for index
            // -1, and the catch ends the method with the route unchanged.
            try
            {
                CheckPointPosition(n2);
                CheckPointPosition(numPoint);
                CheckPointPosition(n3);

                Point beforePt = connection.BreakPoints[n2];
                Point pt = connection.BreakPoints[numPoint];
                Point afterPt = connection.BreakPoints[n3];

                bool breakFuture = false;

                // The point sits on its predecessor. The pair to remove depends on whether the
                // point two back (n1) or the next point also matches; the n1 > 0, n3 < Count-1 and
                // n2 > 0 tests keep index 0 and the last index out of the removals.
                if (IsPointsMatch(beforePt, pt))
                {
                    CheckPointPosition(n1);

                    Point fpt = connection.BreakPoints[n1];
                    if (n1 > 0 && IsPointsMatch(pt, fpt))
                    {
                        // точки n1, n2 и numPoint лежат на одной прямой
                        breakFuture = true;
                        connection.BreakPoints.RemoveAt(numPoint);
                        connection.BreakPoints.RemoveAt(n2);

                        // After the two removals, index n2 holds the old n3. n1 takes its X when
                        // n1 is odd (vertical segment) or its Y when n1 is even (horizontal
                        // segment).
                        if (n1 % 2 == 1)
                            connection.BreakPoints[n1] = new Point(connection.BreakPoints[n2].X, connection.BreakPoints[n1].Y);
                        else
                            connection.BreakPoints[n1] = new Point(connection.BreakPoints[n1].X, connection.BreakPoints[n2].Y);
                    }

                    if (!breakFuture && (n3 < (connection.BreakPoints.Count - 1) && IsPointsMatch(pt, afterPt)))
                    {
                        // точки n2, numPoint и n3 лежат на одной прямой
                        breakFuture = true;
                        connection.BreakPoints.RemoveAt(n3);
                        connection.BreakPoints.RemoveAt(numPoint);

                        if (n2 % 2 == 1)
                            connection.BreakPoints[n2] = new Point(connection.BreakPoints[numPoint].X, connection.BreakPoints[n2].Y);
                        else
                            connection.BreakPoints[n2] = new Point(connection.BreakPoints[n2].X, connection.BreakPoints[numPoint].Y);
                    }

                    // Only the predecessor matches: the point and its predecessor are dropped, and
                    // the old n3, now at n2, is aligned to n1 by n1's parity.
                    if (!breakFuture && n2 > 0)
                    {
                        breakFuture = true;
                        connection.BreakPoints.RemoveAt(numPoint);
                        connection.BreakPoints.RemoveAt(n2);

                        if (n1 % 2 == 1)
                            connection.BreakPoints[n2] = new Point(connection.BreakPoints[n1].X, connection.BreakPoints[n2].Y);
                        else
                            connection.BreakPoints[n2] = new Point(connection.BreakPoints[n2].X, connection.BreakPoints[n1].Y);
                    }
                }

                // The point sits on its successor. If n4 also matches, the point and its successor
                // are removed and the old n4, now at numPoint, is aligned to n2; otherwise the
                // same two are removed and n2 is aligned to the old n4.
                if (!breakFuture && IsPointsMatch(pt, afterPt))
                {
                    if (n4 < (connection.BreakPoints.Count - 1))
                    {
                        CheckPointPosition(n4);

                        // точки numPoint, n3 и  n4 лежат на одной прямой
                        Point forepointPt = connection.BreakPoints[n4];
                        if (IsPointsMatch(pt, forepointPt))
                        {
                            breakFuture = true;
                            connection.BreakPoints.RemoveAt(n3);
                            connection.BreakPoints.RemoveAt(numPoint);

                            if (numPoint % 2 == 1)
                                connection.BreakPoints[numPoint] = new Point(connection.BreakPoints[numPoint].X, connection.BreakPoints[n2].Y);
                            else
                                connection.BreakPoints[numPoint] = new Point(connection.BreakPoints[n2].X, connection.BreakPoints[numPoint].Y);
                        }

                    }
                    if (!breakFuture && n3 < (connection.BreakPoints.Count - 1))
                    {
                        connection.BreakPoints.RemoveAt(n3);
                        connection.BreakPoints.RemoveAt(numPoint);

                        if (numPoint % 2 == 1)
                            connection.BreakPoints[n2] = new Point(connection.BreakPoints[n2].X, connection.BreakPoints[numPoint].Y);
                        else
                            connection.BreakPoints[n2] = new Point(connection.BreakPoints[numPoint].X, connection.BreakPoints[n2].Y);
                    }
                }

                // If nothing has been removed yet and the two points before it (n1 and n2)
                // coincide, both are removed. The old numPoint, now at n1, is then aligned by
                // parity with the point at numPoint-3.
                if (!breakFuture && n1 > 0)
                {
                    CheckPointPosition(n1);

                    // точка n1 предшевствует точке n2
                    if (IsPointsMatch(connection.BreakPoints[n1], beforePt))
                    {
                        breakFuture = true;

                        connection.BreakPoints.RemoveAt(n2);
                        connection.BreakPoints.RemoveAt(n1);

                        int pos = numPoint - 3;
                        if (numPoint % 2 == 1)
                            connection.BreakPoints[n1] = new Point(connection.BreakPoints[n1].X, connection.BreakPoints[pos].Y);
                        else
                            connection.BreakPoints[n1] = new Point(connection.BreakPoints[pos].X, connection.BreakPoints[n1].Y);
                    }
                }

                // Likewise, if the two points after it (n3 and n4) coincide, they are removed and
                // numPoint is aligned with the old point after n4, now at n3.
                if (!breakFuture && n4 < (connection.BreakPoints.Count - 1))
                {
                    CheckPointPosition(n4);

                    if (IsPointsMatch(afterPt, connection.BreakPoints[n4]))
                    {
                        breakFuture = true;

                        connection.BreakPoints.RemoveAt(n4);
                        connection.BreakPoints.RemoveAt(n3);

                        if (numPoint % 2 == 1)
                            connection.BreakPoints[numPoint] = new Point(connection.BreakPoints[n3].X, connection.BreakPoints[numPoint].Y);
                        else
                            connection.BreakPoints[numPoint] = new Point(connection.BreakPoints[numPoint].X, connection.BreakPoints[n3].Y);

                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
            
        }

        /// <summary>
        /// Points match when both coordinates differ by less than 10: (100,40) and (109,31) match,
        /// (100,40) and (110,40) do not.
        /// </summary>
        private static bool IsPointsMatch(Point firstPoint, Point secondPoint)
        {
            if (Math.Abs(firstPoint.X - secondPoint.X) < 10 && Math.Abs(firstPoint.Y - secondPoint.Y) < 10)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Top-left of the route's bounding box: the minimum X and minimum Y taken separately, so
        /// the result need not be a break point. Falls back to startPoint when there are no points.
        /// </summary>
        private Point getFirstBmpPoint()
        {
            Connection connection = this.Model as Connection;
            if (connection == null || connection.BreakPoints.Count <= 0)
                return new Point(this.startPoint.X, this.startPoint.Y);

            int n = connection.BreakPoints[0].X;
            int k = connection.BreakPoints[0].Y;

            for (int i = 1; i < connection.BreakPoints.Count; i++)
            {
                if (connection.BreakPoints[i].X < n)
                    n = connection.BreakPoints[i].X;

                if (connection.BreakPoints[i].Y < k)
                    k = connection.BreakPoints[i].Y;
            }
            return new Point(n, k);
        }

        /// <summary>
        /// Bottom-right counterpart: maximum X and maximum Y taken separately, falling back to
        /// endPoint.
        /// </summary>
        private Point getLastBmpPoint()
        {
            Connection connection = this.Model as Connection;
            if (connection == null || connection.BreakPoints.Count <= 0)
                return new Point(this.endPoint.X, this.endPoint.Y);

            int n = connection.BreakPoints[0].X;
            int k = connection.BreakPoints[0].Y;

            for (int i = 1; i < connection.BreakPoints.Count; i++)
            {
                if (connection.BreakPoints[i].X > n)
                    n = connection.BreakPoints[i].X;

                if (connection.BreakPoints[i].Y > k)
                    k = connection.BreakPoints[i].Y;
            }
            return new Point(n, k);
        }

        /// <summary>
        /// Second rendering of the same route, drawn with settings.PenActiveConnections and without
        /// handles; Draw keeps it the same size as bmpObject.
        /// </summary>
        protected Bitmap bmpActiveConnection;

        [XmlIgnore]
        public Bitmap BmpActiveConnection
        {
            get { return bmpActiveConnection; }
            set { bmpActiveConnection = value; }
        }

        /// <summary>
        /// Default drawing re-anchors the route ends to startPoint and endPoint.
        /// </summary>
        public override void Draw(double scaleFactor, FBComponentsSettings settings)
        {
            this.Draw(scaleFactor, settings, false);
        }

        /// <summary>
        /// Sizes both bitmaps from the route's bounding box, sets Left and Top so the box plus
        /// margin starts at bitmap (0,0), picks the pen from the model state, then draws every
        /// segment and the optional handles. changeContact is passed to UpdateFracturePoints and
        /// suppresses its re-anchoring.
        /// </summary>
        public void Draw(double scaleFactor, FBComponentsSettings settings, bool changeContact)
        {
            Graphics g = null;
            Graphics gActive = null;
            // Half the side of the handle squares drawn when showAdjustSizeOfFracture is set.
            int radiusBreakPoint = FBComponentsCommon.GetSizeConnectionRegulatorScale(scaleFactor);

            Connection connection = this.Model as Connection;
            if (connection == null)
                return;

            Pen pen = null;
            Pen penActive = settings.PenActiveConnections;

            try
            {
                Point frameStart = getFirstBmpPoint();
                Point frameEnd = getLastBmpPoint();

                // Frame corners come from unscaled break points and are scaled here, so the bitmap
                // size follows the zoom.
                Point frameStartScale = new Point(FBComponentsCommon.GetIntValueScale(frameStart.X, scaleFactor), FBComponentsCommon.GetIntValueScale(frameStart.Y, scaleFactor));
                Point frameEndScale = new Point(FBComponentsCommon.GetIntValueScale(frameEnd.X, scaleFactor), FBComponentsCommon.GetIntValueScale(frameEnd.Y, scaleFactor));

                // The +1 keeps the bitmap at least one pixel wide or high when the route is a
                // straight line. Example: scaled corners (10,5) and (110,45) give w 101 and h 41,
                // bitmaps of 141 × 81, Left -10 and Top -15.
                int w = Math.Abs(frameStartScale.X - frameEndScale.X) + 1;
                int h = Math.Abs(frameStartScale.Y - frameEndScale.Y) + 1;

                // Bitmaps are recreated only when the required size changes, and the old one is
                // disposed first; otherwise they are reused and cleared.
                if (this.bmpObject == null || this.bmpObject.Width != (w + this.deltaFrame * 2) || this.bmpObject.Height != (h + this.deltaFrame * 2))
                {
                    if (this.bmpObject != null)
                        this.bmpObject.Dispose();

                    this.bmpObject = new Bitmap(w + this.deltaFrame * 2, h + this.deltaFrame * 2);
                }

                if (this.bmpActiveConnection == null || this.bmpActiveConnection.Width != (w + this.deltaFrame * 2) || this.bmpActiveConnection.Height != (h + this.deltaFrame * 2))
                {
                    if (bmpActiveConnection != null)
                        this.bmpActiveConnection.Dispose();

                    this.bmpActiveConnection = new Bitmap(w + this.deltaFrame * 2, h + this.deltaFrame * 2);
                }

                // Left and Top are the smaller scaled corner minus the margin; every drawing
                // coordinate below subtracts them to land inside the bitmap.
                this.Left = frameStartScale.X < frameEndScale.X ? frameStartScale.X - this.deltaFrame : frameEndScale.X - this.deltaFrame;
                this.Top = frameStartScale.Y < frameEndScale.Y ? frameStartScale.Y - this.deltaFrame : frameEndScale.Y - this.deltaFrame;

                g = Graphics.FromImage(this.BmpObject);
                gActive = Graphics.FromImage(this.bmpActiveConnection);

                // Cleared to transparent so earlier drawings vanish and the area around the lines
                // stays see-through.
                g.Clear(Color.Transparent);
                gActive.Clear(Color.Transparent);
            }
            catch (Exception ex)
            {
                // Any failure while sizing or preparing the bitmaps is logged and nothing is
                // drawn.
                Logger.LogException(ex);
                return;
            }


            if (g == null)
                return;

            // A working connection uses the selected or normal pen from settings; a non-working
            // one gets a new pen in a fixed RGB colour with the normal pen's width.
            if (connection.ConnectionActiveWork)
            {
                if (this.Selected == true)
                    pen = settings.PenConnectionSelected;
                else
                    pen = settings.PenConnections;
            }
            else
            {
                pen = new Pen(Color.FromArgb(238, 128, 131), settings.PenConnections.Width);
            }

            // Re-anchors the route ends to startPoint and endPoint, unless changeContact is set,
            // just before the segments are drawn.
            UpdateFracturePoints(scaleFactor, changeContact);

            int cnt = connection.BreakPoints.Count;
            // Draws segment i from point i to point i+1 on both bitmaps, each coordinate scaled
            // and shifted by Left and Top; fewer than two points draw nothing.
            for (int counterBreakPoints = 0; counterBreakPoints < (cnt - 1); counterBreakPoints++)
            {
                g.DrawLine(pen,
                   FBComponentsCommon.GetIntValueScale(connection.BreakPoints[counterBreakPoints].X, scaleFactor) - this.Left,
                   FBComponentsCommon.GetIntValueScale(connection.BreakPoints[counterBreakPoints].Y, scaleFactor) - this.Top,
                   FBComponentsCommon.GetIntValueScale(connection.BreakPoints[counterBreakPoints + 1].X, scaleFactor) - this.Left,
                       FBComponentsCommon.GetIntValueScale(connection.BreakPoints[counterBreakPoints + 1].Y, scaleFactor) - this.Top);

                gActive.DrawLine(penActive,
                   FBComponentsCommon.GetIntValueScale(connection.BreakPoints[counterBreakPoints].X, scaleFactor) - this.Left,
                   FBComponentsCommon.GetIntValueScale(connection.BreakPoints[counterBreakPoints].Y, scaleFactor) - this.Top,
                   FBComponentsCommon.GetIntValueScale(connection.BreakPoints[counterBreakPoints + 1].X, scaleFactor) - this.Left,
                   FBComponentsCommon.GetIntValueScale(connection.BreakPoints[counterBreakPoints + 1].Y, scaleFactor) - this.Top);
            }


            // Handles: one filled square per break point, centred on it, drawn on bmpObject only.
            if (showAdjustSizeOfFracture)
            {
                foreach (Point pt in connection.BreakPoints)
                    g.FillRectangle(new SolidBrush(settings.PenConnectionSelected.Color),
                                    FBComponentsCommon.GetIntValueScale(pt.X, scaleFactor) - this.Left - radiusBreakPoint,
                                    FBComponentsCommon.GetIntValueScale(pt.Y, scaleFactor) - radiusBreakPoint - this.Top,
                                    radiusBreakPoint * 2,
                                    radiusBreakPoint * 2);
            }

            // The Graphics objects are released here; the bitmaps stay in their fields for the
            // next Draw.
            g.Dispose();
            gActive.Dispose();
        }
    }
}
