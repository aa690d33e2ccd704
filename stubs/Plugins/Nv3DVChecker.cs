// Stand-in for the NVIDIA 3D Vision check plug-in: no stereo 3D display here.
public class Nv3DVChecker
{
	public static bool isEnabled()
	{
		return false;
	}
}
