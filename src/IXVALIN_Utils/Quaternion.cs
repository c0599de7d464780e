/*
 * An immutable quaternion stored as a scalar Real part and a Vector3 Imag part. It offers sum,
 * difference, negation, scalar scaling, the Hamilton product, length, normalization and conjugate,
 * each returning a new value.
 */
using System;

namespace IXVALIN.Utils
{
    public struct Quaternion
    {
        public Quaternion(double w, double x, double y, double z)
            : this()
        {
            Real = w;
            Imag = new Vector3(x, y, z);
        }

        public Quaternion(double w, Vector3 x) : this()
        {
            Real = w;
            Imag = x;
        }

        public double Real { get; }

        public Vector3 Imag { get; }

        public double Length()
        {
            return Math.Sqrt(Real * Real + Imag.LengthSquared);
        }

        public Quaternion Normal()
        {
            // For w = 1 and Imag.LengthSquared = 3 the length is 2, so every part is halved. A
            // zero quaternion divides by zero and gives non-finite parts instead of throwing.
            var size = Length();

            return new Quaternion(
                                  Real / size,
                                  Imag * (1.0 / size)
                                 );
        }

        public static Quaternion operator +(Quaternion op1, Quaternion op2)
        {
            return new Quaternion(op1.Real + op2.Real, op1.Imag + op2.Imag);
        }

        public static Quaternion operator -(Quaternion op1, Quaternion op2)
        {
            return new Quaternion(op1.Real - op2.Real, op1.Imag - op2.Imag);
        }

        public static Quaternion operator -(Quaternion op)
        {
            return new Quaternion(-op.Real, -op.Imag);
        }

        /// <summary>
        /// Operand order matters: the cross product term changes sign when the operands swap, so
        /// op1 * op2 and op2 * op1 differ in general.
        /// </summary>
        public static Quaternion operator *(Quaternion op1, Quaternion op2)
        {
            var real = op1.Real * op2.Real - op1.Imag * op2.Imag;
            var imag = op1.Real * op2.Imag + op1.Imag * op2.Real + op1.Imag.CrossProduct(op2.Imag);

            return new Quaternion(real, imag);
        }

        public static Quaternion operator *(Quaternion op1, double op2)
        {
            return new Quaternion(op1.Real * op2, op1.Imag * op2);
        }

        public static Quaternion operator *(double op1, Quaternion op2)
        {
            return op2 * op1;
        }

        /// <summary>
        /// For a unit quaternion the conjugate is also its inverse, which Rotation relies on.
        /// </summary>
        public Quaternion Conjugate => new Quaternion(Real, -Imag);
    }
}
