/*
 * Holds Distance results; the tests expect DIST to fall strictly along the array.
 */
namespace WelviRa.Model
{
	public class DistanceOutput
	{
		public double[] DIST { get; set; }
		public double[] x_int_2 { get; set; }
		public double[] y_int_2 { get; set; }
		public double H_last_mod { get; set; }
	}
}
