/*
 * Holds the four N and four Ne values from the pin calculation. The tests expect N1 and N2 to
 * scale linearly with RP02.
 */
namespace WelviRa.Model
{
	public class ModPernoOutput
	{
		public double N1 { get; set; }
		public double N2 { get; set; }
		public double N3 { get; set; }
		public double N4 { get; set; }
		public double Ne1 { get; set; }
		public double Ne2 { get; set; }
		public double Ne3 { get; set; }
		public double Ne4 { get; set; }
	}
}
