/*
 * A three-component float vector whose values are never changed after construction. Every
 * operation returns a new instance, and the components are read through the indexer in x, y, z
 * order. Transform applies an affine matrix to x and y, while the other methods give plain vector
 * algebra.
 */
using System;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document;

internal sealed class Vector3D {
    private float[] coordinates = new float[3];

    public Vector3D(float x, float y, float z) {
        coordinates[0] = x;
        coordinates[1] = y;
        coordinates[2] = z;
    }

    /// <summary>
    /// Indices other than 0, 1 or 2 throw IndexOutOfRangeException from the array.
    /// </summary>
    public float this[int index] {
        get { return coordinates[index]; }
    }

    /// <summary>
    /// Matrix entries 0 to 3 form the linear part, and entries 4 and 5 are scaled by z. With z = 1
    /// they act as a translation: (2, 3, 1) with [1, 0, 0, 1, 10, 20] gives (12, 23, 1). z passes
    /// through unchanged.
    /// </summary>
    public Vector3D Transform(Matrix matrix) {
        float x = (float) (coordinates[0] * matrix[0] + coordinates[1] * matrix[2] + coordinates[2] * matrix[4]);

        float y = (float) (coordinates[0] * matrix[1] + coordinates[1] * matrix[3] + coordinates[2] * matrix[5]);

        float z = (float) (coordinates[0] * 0 + coordinates[1] * 0 + coordinates[2]);

        return new Vector3D(x, y, z);
    }

    public Vector3D Subtract(Vector3D other) {
        float x = coordinates[0] - other.coordinates[0];

        float y = coordinates[1] - other.coordinates[1];

        float z = coordinates[2] - other.coordinates[2];

        return new Vector3D(x, y, z);
    }

    /// <summary>
    /// A right-handed cross product: for example, (1, 0, 0) crossed with (0, 1, 0) gives (0, 0, 1).
    /// </summary>
    public Vector3D Cross(Vector3D other) {
        float x = coordinates[1] * other.coordinates[2] - coordinates[2] * other.coordinates[1];

        float y = coordinates[2] * other.coordinates[0] - coordinates[0] * other.coordinates[2];

        float z = coordinates[0] * other.coordinates[1] - coordinates[1] * other.coordinates[0];

        return new Vector3D(x, y, z);
    }

    public Vector3D Normalized() {
        float mag = Magnitude();

        // A zero or NaN length returns the zero vector instead of dividing by it.
        if (float.IsNaN(mag) || mag == 0)
            return new Vector3D(0, 0, 0);

        float x = coordinates[0] / mag;

        float y = coordinates[1] / mag;

        float z = coordinates[2] / mag;

        return new Vector3D(x, y, z);
    }

    public Vector3D Scale(float factor) {
        float x = coordinates[0] * factor;

        float y = coordinates[1] * factor;

        float z = coordinates[2] * factor;

        return new Vector3D(x, y, z);
    }

    public float Dot(Vector3D other) {
        return coordinates[0] * other.coordinates[0] + coordinates[1] * other.coordinates[1] + coordinates[2] * other.coordinates[2];
    }

    /// <summary>
    /// For (3, 4, 0) the squared length is 25, so this returns 5.
    /// </summary>
    public float Magnitude() {
        return (float) Math.Sqrt(SquaredLength());
    }

    public float SquaredLength() {
        return coordinates[0] * coordinates[0] + coordinates[1] * coordinates[1] + coordinates[2] * coordinates[2];
    }

    public override string ToString() {
        return coordinates[0] + StringTable.Z(-1806760626) + coordinates[1] + StringTable.Z(-1806760626) + coordinates[2];
    }

    public override bool Equals(object obj) {
        if (this == obj) {
            return true;
        }

        if (obj == null) {
            return false;
        }

        if (!(obj is Vector3D)) {
            return false;
        }

        Vector3D other = (Vector3D) obj;

        // Components are compared exactly, so a vector with any NaN component equals no other
        // instance, though it still equals itself through the reference check.
        if (other.coordinates[0] != coordinates[0] || other.coordinates[1] != coordinates[1] || other.coordinates[2] != coordinates[2]) {
            return false;
        }

        return true;
    }

    public override int GetHashCode() {
        int result = 1;

        for (int i = 0; i < coordinates.Length; i++) {
            // Starting from 1, each component hash is folded in as 31 * result + hash, over the
            // same three values that Equals compares.
            result = 31 * result + coordinates[i].GetHashCode();
        }

        return result;
    }
}
