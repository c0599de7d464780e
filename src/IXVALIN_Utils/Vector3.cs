/*
 * Provides an immutable three-component double vector with addition, subtraction, negation,
 * scaling, dot product and cross product. Subtraction is built on negation, and negation on
 * scaling by -1, so all arithmetic reduces to + and the scalar *. The vector-by-vector * returns
 * the dot product, which LengthSquared reuses.
 */
namespace IXVALIN.Utils
{
    public struct Vector3
    {
        public Vector3(double x, double y, double z)
            : this()
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }

        public double Y { get; }

        public double Z { get; }

        /// <summary>
        /// Dot product with itself, e.g. (1,2,2) gives 1+4+4 = 9, the square of length 3.
        /// </summary>
        public double LengthSquared => this * this;

        public static Vector3 operator +(Vector3 op1, Vector3 op2)
        {
            return new Vector3(op1.X + op2.X, op1.Y + op2.Y, op1.Z + op2.Z);
        }

        public static Vector3 operator -(Vector3 op1, Vector3 op2)
        {
            return op1 + -op2;
        }

        public static Vector3 operator -(Vector3 op)
        {
            return op * -1.0;
        }

        public static double operator *(Vector3 op1, Vector3 op2)
        {
            return op1.X * op2.X + op1.Y * op2.Y + op1.Z * op2.Z;
        }

        public static Vector3 operator *(Vector3 op1, double op2)
        {
            return new Vector3(op1.X * op2, op1.Y * op2, op1.Z * op2);
        }

        public static Vector3 operator *(double op1, Vector3 op2)
        {
            return op2 * op1;
        }

        /// <summary>
        /// Right-handed component formula: (1,0,0) crossed with (0,1,0) gives (0·0−0·1, 0·0−1·0,
        /// 1·1−0·0) = (0,0,1).
        /// </summary>
        public Vector3 CrossProduct(Vector3 op)
        {
            return new Vector3(
                               Y * op.Z - Z * op.Y,
                               Z * op.X - X * op.Z,
                               X * op.Y - Y * op.X
                              );
        }
    }
}
