/*
 * Carries one array solve result. The tests expect Safety_Factor to equal the minimum of
 * SafetyFactorArray, and Front_Load plus Rear_Load to equal TotalLoad.
 */
namespace WelviRa.Model
{
	public class ArraySolveOutput
	{
		public double Front_Load { get; set; }
		public double Rear_Load { get; set; }
		public double Safety_Factor { get; set; }
		public double TotalLoad { get; set; }
		public double PuntoApp { get; set; }
		public int ShHole { get; set; }
		public int ConfigNo { get; set; }
		public int w_imposs_pos_auto { get; set; }
		public double[] SafetyFactorArray { get; set; }
	}
}
