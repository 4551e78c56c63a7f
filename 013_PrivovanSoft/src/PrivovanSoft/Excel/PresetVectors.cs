/*
 * Shared read-only vectors, created once on first use. Three single-value vectors holding 0, 0.5
 * and 1 come from VectorFactory.Z(). Three three-component unit vectors come from
 * VectorFactory.u(), and three four-component unit vectors come from VectorFactory.C(), each with
 * a 1 in one place.
 */
namespace PrivovanSoft.Excel
{
    internal static class PresetVectors
    {
        public static readonly Vector Zero = new Vector(VectorFactory.Z(), 0d);

        public static readonly Vector Half = new Vector(VectorFactory.Z(), 0.5);

        public static readonly Vector One = new Vector(VectorFactory.Z(), 1d);

        public static readonly Vector UnitX3 = new Vector(VectorFactory.u(), 1, 0, 0);

        public static readonly Vector UnitY3 = new Vector(VectorFactory.u(), 0, 1, 0);

        public static readonly Vector UnitZ3 = new Vector(VectorFactory.u(), 0, 0, 1);

        public static readonly Vector UnitX4 = new Vector(VectorFactory.C(), 1, 0, 0, 0);

        public static readonly Vector UnitY4 = new Vector(VectorFactory.C(), 0, 1, 0, 0);

        public static readonly Vector UnitZ4 = new Vector(VectorFactory.C(), 0, 0, 1, 0);
    }
}
