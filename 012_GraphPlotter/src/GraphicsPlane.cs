/*
 * Names a plane and holds its horizontal and vertical axis indices.
 */
namespace GraphPlotter {
	public class GraphicsPlane {
		public int indexAxisHorizontal = 0;
		public int indexAxisVertical = 0;
		public string namePlane;
	}
}
