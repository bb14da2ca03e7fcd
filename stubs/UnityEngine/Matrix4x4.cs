// Stand-in for UnityEngine.Matrix4x4 (engine value type): what Transform.localToWorldMatrix,
// CombineInstance and Graphics.DrawMeshNow carry.
namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m01, m02, m03;
		public float m10, m11, m12, m13;
		public float m20, m21, m22, m23;

		/// <summary>Translation, rotation and scale, applied scale first.</summary>
		public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
		{
			Vector3 x_axis = rotation * new Vector3(scale.x, 0f, 0f);
			Vector3 y_axis = rotation * new Vector3(0f, scale.y, 0f);
			Vector3 z_axis = rotation * new Vector3(0f, 0f, scale.z);
			Matrix4x4 m = new Matrix4x4();
			m.m00 = x_axis.x; m.m01 = y_axis.x; m.m02 = z_axis.x; m.m03 = position.x;
			m.m10 = x_axis.y; m.m11 = y_axis.y; m.m12 = z_axis.y; m.m13 = position.y;
			m.m20 = x_axis.z; m.m21 = y_axis.z; m.m22 = z_axis.z; m.m23 = position.z;
			return m;
		}
	}
}
