/// <summary>The pen a DCanvas stamps: an ellipse width x height pixels; hardness 1 gives a hard edge.</summary>
public class DPen {

	public int width;
	public int height;
	public float hardness;

	public DPen (int width, int height) : this (width, height, 1f) {}

	public DPen (int width, int height, float hardness) {
		this.width = width;
		this.height = height;
		this.hardness = hardness;
	}
}
