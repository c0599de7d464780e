/*
 * Holds Input_Interface results: N_AK blocks, with N, M and ang_inp for each.
 */
namespace WelviRa.Model
{
	public class InputInterfaceOutput
	{
		public int N_AK { get; set; }
		public int[] N { get; set; }
		public int[] M { get; set; }
		public double[,] ang_inp { get; set; }
	}
}
