/*
 * Plane geometry for line segments. Point holds float coordinates, and Line holds two copied
 * endpoints and offers slope and intersection tests. islineCross and islineCross2 solve the two
 * segments' parametric equations with a determinant and accept a crossing only when both
 * parameters fall within 0..1. checkInterSection builds on islineCross to report the crossing
 * point or collinearity. Peresechenie runs it against the line's own endpoints and turns the
 * outcome into a squared distance from point1.
 */
using System.Drawing;
using System;

namespace cyvera
{
    /// <summary>
    /// Mutable float coordinate pair; the parameterless constructor gives the origin.
    /// </summary>
    public class Point
    {
        public float x;
        public float y;

        public Point()
        {
            x = 0.0f;
            y = 0.0f;
        }

        /// <summary>
        /// Copies both coordinates, so later changes to p do not affect the new Point.
        /// </summary>
        public Point(Point p)
        {
            this.x = p.x;
            this.y = p.y;

        }

        public Point(float newX, float newY)
        {

            x = newX;
            y = newY;
        }
    }

    /// <summary>
    /// Segment from point1 to point2; Dx and Dy are signed differences measured from point1 towards
    /// point2.
    /// </summary>
    public class Line
    {
        public Point point1;//начало линии
        public Point point2;//конец линии

        public Line()
        {
            point1 = new Point(); //начало координат - "0" 
            point2 = new Point();
        }

        /// <summary>
        /// Copies are taken, so moving p1 or p2 afterwards does not move this line.
        /// </summary>
        public Line(Point p1, Point p2)
        {
            point1 = new Point(p1); //копируем точки p1,p2 в начало и конец линии
            point2 = new Point(p2);
        }
        public Line(float x1, float y1, float x2, float y2)
        {
            point1 = new Point(x1, y1);
            point2 = new Point(x2, y2);
        }

        public float Dx()
        {
            return point2.x - point1.x;
        }

        public float Dy()
        {
            return point2.y - point1.y;
        }

        /// <summary>
        /// Slope Dy/Dx. A vertical line (Dx zero) returns 1000000 instead of dividing by zero.
        /// Example: (0,0)-(2,4) gives 2.
        /// </summary>
        public float K()
        {
            if (Dx() != 0) return Dy() / Dx();

            return 1000000;
        }

        //Отрезки AB и CD пересекаются тогда и только тогда, когда выполняются два условия:
        //1) прямая AB пересекает отрезок CD,
        //2) прямая CD пересекает отрезок AB.
        
        public static bool islineCross(float x11, float y11, float x12, float y12, float x21, float y21, float x22, float y22)
        {
            // ua is the determinant of A + t(B-A) = C + s(D-C), where the first segment is A-B and
            // the second C-D. Zero means parallel or collinear segments, which are reported as not
            // crossing.
            var ua = (x12 - x11) * (y21 - y22) - (x21 - x22) * (y12 - y11);        
            if (ua == 0) return false;

            var ub = (x21 - x11) * (y21 - y22) - (x21 - x22) * (y21 - y11);
            var u = (x12 - x11) * (y21 - y11) - (x21 - x11) * (y12 - y11);
            // u1 is t along the first segment and u2 is s along the second; both within 0..1, ends
            // included, means they meet. Example: (0,0)-(2,2) and (0,2)-(2,0) give ua 8, ub 4 and
            // u 4. So u1 = u2 = 0.5 and the crossing is at (1,1).
            var u1 = ub / ua;
            var u2 = u / ua;

            if (u1 >= 0 && u1 <= 1 && u2 >= 0 && u2 <= 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs the same parametric test as islineCross without dividing, after two extra early
        /// rejections.
        /// </summary>
        public static bool islineCross2(float x11, float y11, float x12, float y12, float x21, float y21, float x22, float y22)
        {
                
            float xmax1 = Math.Max(x11, x12);
            float ymax1 = Math.Max(y11, y12);
            float xmin1 = Math.Min(x11, x12);
            float ymin1 = Math.Min(y11, y12);
            float xmax2 = Math.Max(x21, x22);
            float ymax2 = Math.Max(y21, y22);
            float xmin2 = Math.Min(x21, x22);
            float ymin2 = Math.Min(y21, y22);
            // When the first segment ends exactly where the second starts, the result is false.
            // The reverse order, or other shared endpoints, are left to the general test.
            if (x12 == x21 && y12 == y21)
            {
                return false;
            }
                   
            // Disjoint bounding boxes cannot meet, so this cheap check runs before any cross
            // product.
            if (xmin1 > xmax2 || xmax1 < xmin2 || ymin1 > ymax2 || ymax1 < ymin2)
            {
                return false;
            }

            float vy1x11 = x12 - x11;
            float vy1y11 = y12 - y11;
            float vx2x21 = x22 - x21;
            float vy2y21 = y22 - y21;
            float vx12x11 = x11 - x21;
            float vy2y11 = y11 - y21;
            float opr;
            // opr is the cross product of the two direction vectors; zero means parallel or
            // collinear, which returns false.
            if ((opr = vy2y21 * vy1x11 - vx2x21 * vy1y11) == 0)
            {
                return false;
            }

            // Each parameter would be numerator divided by opr, so it lies in 0..1 exactly when
            // the numerator lies between 0 and opr. For negative opr both sides are negated to
            // keep the comparison's direction. The first check tests the parameter along the
            // second segment, the second along the first.
            if (opr > 0)
            {
                if (vy1x11 * vy2y11 - vy1y11 * vx12x11 < 0 || vy1x11 * vy2y11 - vy1y11 * vx12x11 > opr)
                {
                    return false;
                }
            
                if (vx2x21 * vy2y11 - vy2y21 * vx12x11 < 0 || vx2x21 * vy2y11 - vy2y21 * vx12x11 > opr)
                {
                    return false;
                }
            }
            else
            {
                if (-(vy1x11 * vy2y11 - vy1y11 * vx12x11) < 0 || -(vy1x11 * vy2y11 - vy1y11 * vx12x11) > -opr)
                {
                    return false;
                }
            
                if (-(vx2x21 * vy2y11 - vy2y21 * vx12x11) < 0 || -(vx2x21 * vy2y11 - vy2y21 * vx12x11) > -opr)
                {
                    return false;
                }
            }

            return true;
        }

        /**
         * @param x11 координата Х первой точки 1 отрезка
         * @param y11 координата Y первой точки 1 отрезка
         * @param x12 координата Х второй точки 1 отрезка
         * @param y12 координата Y второй точки 1 отрезка
         * @param x21 координата Х первой точки 2 отрезка
         * @param y21 координата Y первой точки 2 отрезка
         * @param x22 координата Х второй точки 2 отрезка
         * @param y22 координата Y второй точки 2 отрезка
         * @param xc координата Х точки пересечения
         * @param yc координата Y точки пересечения
         * @return < 0 если пересечения нет;
         *         = 0 отрезки лежат на одной прямой;
         *         = 1 если есть пересечение отрезков
         */
        
        public static int checkInterSection(float x11, float y11, float x12, float y12,
                                     float x21, float y21, float x22, float y22, ref float cx, ref float cy)
        {
            // The point is computed only after islineCross finds a crossing. The parameter along
            // the first segment is recomputed from a second determinant, and cx and cy are written
            // only when 1 is returned.
            if (islineCross(x11, y11, x12, y12, x21, y21, x22, y22))
            {
                float ua_t = (x11 - x12) * (y22 - y21) - (y11 - y12) * (x22 - x21);
                float ub_t = (x11 - x21) * (y22 - y21) - (y11 - y21) * (x22 - x21);
                float u_b = (x11 - x12) * (y11 - y21) - (y11 - y12) * (x11 - x21);
                        
                // A determinant below 0.000001 in magnitude is treated as collinear: 0 is returned
                // and cx, cy are left untouched.
                if (Math.Abs(ua_t) < 0.000001)
                {
                    return 0;
                }
                    
                float ua = ub_t / ua_t;
                float ub = u_b / ua_t;
                if (0 <= ua && ua <= 1 && 0 <= ub && ub <= 1)
                {
                    cx = x11 + ua * (x12 - x11);
                    cy = y11 + ua * (y12 - y11);
                    return 1;
                }
                return -1;
            }
            // Without a crossing, 0 is returned when the determinant is zero and (x21,y21) lies on
            // the line through the first segment, so the two are collinear. Otherwise -1 is
            // returned. Collinear segments give 0 whether or not they overlap.
            return (x12 - x11) * (y21 - y22) - (x21 - x22) * (y12 - y11) == 0 && (x12 - x11) * (y21 - y11) - (x21 - x11) * (y12 - y11) == 0 ? 0 : -1;
        }

        /// <summary>
        /// Tests this line against the segment (x1,y1)-(x2,y2). It returns -1 for no crossing, and
        /// 0 for collinear segments, a shared endpoint or a crossing at point1. Otherwise it
        /// returns the squared distance from point1 to the crossing written into x and y. Example:
        /// line (0,0)-(2,2) against (0,2)-(2,0) sets x = y = 1 and returns 2.
        /// </summary>
        public float Peresechenie(float x1, float y1, float x2, float y2, ref float x, ref float y)
        {
            int isCross = checkInterSection(point1.x, point1.y, point2.x, point2.y, x1, y1, x2, y2, ref x, ref y);

            // A shared endpoint forces 0 even though checkInterSection has already run and may
            // have written x and y.
            if ((x1 == point1.x && y1 == point1.y) || (x2 == point1.x && y2 == point1.y) ||
                (x1 == point2.x && y1 == point2.y) || (x2 == point2.x && y2 == point2.y))
            {                    
                return 0;
            }
                
            if (isCross == 1)//Если есть пересечение двух отрезков
            {
                // The distance is left squared. Values within 0.000001 collapse to 0, the same
                // result as touching at point1.
                if ((x - point1.x) * (x - point1.x) + (y - point1.y) * (y - point1.y) > 0.000001)
                {
                    return (x - point1.x) * (x - point1.x) + (y - point1.y) * (y - point1.y);
                }

                return 0;
            }

            return isCross;
            }
    }

}
