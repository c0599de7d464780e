/*
 * Rotates vectors by the normalized quaternion q as q·v·q*, where v is a pure quaternion with zero
 * real part.
 */
namespace IXVALIN.Utils
{
    public class Rotation
    {
        private readonly Quaternion _rotation;

        public Rotation(Quaternion q)
        {
            _rotation = q.Normal();
        }

        public Vector3 GetTransformedVector(Vector3 rot)
        {
            var q = new Quaternion(0.0, rot);
            q = _rotation * q * _rotation.Conjugate;
            return q.Imag;
        }
    }
}
