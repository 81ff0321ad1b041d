// Stand-in for Unity's Matrix4x4 (UnityEngine): a plain 4x4 matrix (mRowColumn fields) with product and scale.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;
		public float m30, m31, m32, m33;

		/// <summary>
		/// In Unity the identity matrix is the public static property identity. This stub keeps it
		/// internal under another name and builds it as a unit scale.
		/// </summary>
		internal static Matrix4x4 Identity
		{
			get { return Scale(new Vector3(1f, 1f, 1f)); }
		}

		public static Matrix4x4 Scale(Vector3 v)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = v.x;
			m.m11 = v.y;
			m.m22 = v.z;
			m.m33 = 1f;
			return m;
		}

		// The sixteen values row by row.
		float[] Values()
		{
			return new float[] { m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33 };
		}

		static Matrix4x4 FromValues(float[] v)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = v[0]; m.m01 = v[1]; m.m02 = v[2]; m.m03 = v[3];
			m.m10 = v[4]; m.m11 = v[5]; m.m12 = v[6]; m.m13 = v[7];
			m.m20 = v[8]; m.m21 = v[9]; m.m22 = v[10]; m.m23 = v[11];
			m.m30 = v[12]; m.m31 = v[13]; m.m32 = v[14]; m.m33 = v[15];
			return m;
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			float[] x = a.Values();
			float[] y = b.Values();
			float[] product = new float[16];
			for (int row = 0; row < 4; row++)
			{
				for (int column = 0; column < 4; column++)
				{
					float sum = 0f;
					for (int k = 0; k < 4; k++)
					{
						sum += x[row * 4 + k] * y[k * 4 + column];
					}
					product[row * 4 + column] = sum;
				}
			}
			return FromValues(product);
		}
	}
}
