/*
 * Three-component float vector whose components cannot be changed from outside once it is built,
 * and whose every operation returns a new Vector3. It provides an affine transform that treats the
 * third component as a homogeneous weight, along with subtraction, cross and dot products,
 * normalization, scaling, length, and component-wise equality with a matching hash.
 */
using System;

internal sealed class Vector3
{
    private float[] components = new float[3];

    public float this[int index]
    {
        get
        {
            return components[index];
        }
    }

    public Vector3(float x, float y, float z)
    {
        components[0] = x;
        components[1] = y;
        components[2] = z;
    }

    /// <summary>
    /// Matrix entries 0 to 5 are applied with the translation in entries 4 and 5 scaled by z, and z
    /// passes through unchanged. For example, point (1,2,1) with matrix (1,0,0,1,5,7) gives
    /// (6,9,1).
    /// </summary>
    public Vector3 TransformBy(AffineMatrix matrix)
    {
        float x = (float)(components[0] * matrix[0] + components[1] * matrix[2] + components[2] * matrix[4]);
        float y = (float)(components[0] * matrix[1] + components[1] * matrix[3] + components[2] * matrix[5]);
        float z = (float)(components[0] * 0f + components[1] * 0f + components[2]);
        return new Vector3(x, y, z);
    }

    public Vector3 Subtract(Vector3 other)
    {
        float x = components[0] - other.components[0];
        float y = components[1] - other.components[1];
        float z = components[2] - other.components[2];
        return new Vector3(x, y, z);
    }

    public Vector3 Cross(Vector3 other)
    {
        float x = components[1] * other.components[2] - components[2] * other.components[1];
        float y = components[2] * other.components[0] - components[0] * other.components[2];
        float z = components[0] * other.components[1] - components[1] * other.components[0];
        return new Vector3(x, y, z);
    }

    public Vector3 Normalized()
    {
        float num = Length();
        // A zero or NaN length returns the zero vector instead of dividing by it.
        if (float.IsNaN(num) || num == 0f)
        {
            return new Vector3(0f, 0f, 0f);
        }

        float x = components[0] / num;
        float y = components[1] / num;
        float z = components[2] / num;
        return new Vector3(x, y, z);
    }

    public Vector3 Scaled(float factor)
    {
        float x = components[0] * factor;
        float y = components[1] * factor;
        float z = components[2] * factor;
        return new Vector3(x, y, z);
    }

    public float Dot(Vector3 other)
    {
        return components[0] * other.components[0] + components[1] * other.components[1] + components[2] * other.components[2];
    }

    public float Length()
    {
        return (float)Math.Sqrt((double)LengthSquared());
    }

    public float LengthSquared()
    {
        return components[0] * components[0] + components[1] * components[1] + components[2] * components[2];
    }

    public override string ToString()
    {
        // The components are joined by one embedded separator and formatted with the current
        // culture.
        return components[0] + EmbeddedStrings.GetString(-1352013802) + components[1] + EmbeddedStrings.GetString(-1352013802) + components[2];
    }

    public override bool Equals(object obj)
    {
        if (this == obj)
        {
            return true;
        }

        if (obj == null)
        {
            return false;
        }

        if (!(obj is Vector3))
        {
            return false;
        }

        Vector3 other = (Vector3)obj;
        // Uses exact float comparison, so 0f and -0f count as equal, while a vector with a NaN
        // component equals only the same instance, through the reference check above.
        return other.components[0] == components[0] && other.components[1] == components[1] && other.components[2] == components[2];
    }

    public override int GetHashCode()
    {
        // Folds the three component hashes as 31 times the running value plus the next hash,
        // starting from 1.
        int num = 1;
        for (int i = 0; i < components.Length; i++)
        {
            num = 31 * num + components[i].GetHashCode();
        }

        return num;
    }
}
