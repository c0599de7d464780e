/*
 * Holds Preset_Calculator results; the tests expect one presetHF_local character per box.
 */
namespace WelviRa.Model
{
	public class BasePresetOutput
	{
		public double[] presetHF { get; set; }
		public char[] presetHF_local { get; set; }
		public double presetLF { get; set; }
		public double presetLF_local { get; set; }
	}
}
