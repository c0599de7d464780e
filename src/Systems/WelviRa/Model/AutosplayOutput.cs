/*
 * Holds splay angles, teta1_deg and max_dist returned by Autosplay.
 */
namespace WelviRa.Model
{
	public class AutosplayOutput
	{
		public double[] splay { get; set; }
		public double teta1_deg { get; set; }
		public double max_dist { get; set; }
	}
}
