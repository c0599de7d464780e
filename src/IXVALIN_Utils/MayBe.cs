/*
 * Wraps a reference that may be null and records at construction whether it is. The implicit
 * conversion lets a plain T, including null, be passed where a MayBe<T> is expected.
 */
namespace IXVALIN.Utils
{
    public struct MayBe<T> where T : class
    {
        public MayBe(T value)
        {
            if (value == null)
            {
                _value = default(T);
                IsNotNull = false;
            }
            else
            {
                _value = value;
                IsNotNull = true;
            }
        }

        private readonly T _value;

        public T Value => _value;

        public bool IsNotNull { get; }

        public bool IsNull => !IsNotNull;

        public static implicit operator MayBe<T>(T value)
        {
            return new MayBe<T>(value);
        }
    }
}
