/// <summary>
/// Names the three axes X, Y and Z as the values 0, 1 and 2.
/// </summary>
public enum FaceAxis
{
	X,
	Y,
	Z
}
