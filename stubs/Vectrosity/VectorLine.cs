// Stand-in for Vectrosity: a line keeps its points and shown state; there is no renderer, so drawing changes nothing.
using UnityEngine;

namespace Vectrosity
{
	public enum LineType { Continuous, Discrete }
	public enum Joins { Weld }

	public class VectorLine
	{
		public static int vectorLayer3D;

		public Vector3[] points3;
		public bool active = true;

		public VectorLine(string name, Vector3[] points, Color color, Material material, float width, LineType lineType, Joins joins)
		{
			points3 = points;
		}

		// There is no renderer to draw with the camera.
		public static void SetCamera3D(Camera camera) { }

		public static void SetLineParameters(Color color, Material material, float width, float capLength, int depth, LineType lineType, Joins joins)
		{
			// The defaults serve only lines built without these values, and every line here passes them.
		}

		// The line's points are already in world space and nothing renders them.
		public void Draw3D() { }
	}
}
