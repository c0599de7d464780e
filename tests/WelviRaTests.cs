/*
 * Exercises the WelviRaViewModel calculations: ArraySolve, ArraySolveOutputConvert,
 * Input_Interface, ModPernoTest, Autosplay with CalcMaxDist and Distance, and Preset_Calculator.
 * Expected values are mostly derived from the view model's own Model tables (CC, CF, BPC, PVGR),
 * so the tests follow changes to those tables. xUnit builds a new class instance for each test, so
 * each test gets its own view model and the PVGR writes in one test don't reach another.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using WelviRa.Model;
using WelviRa.ViewModel;
using Xunit;

public class WelviRaTests
{
    private readonly WelviRaViewModel _vm = new WelviRaViewModel();

    /// <summary>
    /// The point at x = 40 is the farthest, and it sets max_dist in the Autosplay test.
    /// </summary>
    private static readonly List<PointF> Audience = new List<PointF> { new PointF(40, 0), new PointF(5, 0) };

    /// <summary>
    /// Expands (name, count) blocks into one name per box, e.g. ("A",2),("B",1) gives A, A, B.
    /// </summary>
    private static string[] Names(params (string name, int count)[] blocks)
    {
        return blocks.SelectMany(b => Enumerable.Repeat(b.name, b.count)).ToArray();
    }

    [Fact]
    public void ArraySolveRatesAMixedArrayOnItsFlybar()
    {
        var names = Names(("HDL30-A", 6), ("HDL38-AS", 2));
        var splays = new double[] { 0, 1, 1, 2, 2, 3, 0, 0 };

        // Splays are cloned for each call, so both calls start from the same values whatever
        // ArraySolve does with the array.
        var one = _vm.ArraySolve(8, names, (double[])splays.Clone(), 1, 0, 1, 1);
        Assert.True(double.IsFinite(one.Safety_Factor) && one.Safety_Factor > 0);
        Assert.Equal(one.SafetyFactorArray.Min(), one.Safety_Factor);
        var cc = _vm.Model.CC;
        // Six box weights from CC row 15 (HDL30-A), plus two from row 18 (HDL38-AS), plus the
        // flybar weight CF[15,0].
        Assert.Equal(6 * cc[15, 0] + 2 * cc[18, 0] + _vm.Model.CF[15, 0], one.TotalLoad, 9);
        // ConfigNo must lie between 1 and CF[15,1] times CF[15,2], minus one.
        Assert.InRange(one.ConfigNo, 1, _vm.Model.CF[15, 1] * _vm.Model.CF[15, 2] - 1);
        Assert.Equal(0, one.w_imposs_pos_auto);

        // With the sixth argument set to 2 instead of 1, the load splits into front and rear parts
        // that sum to the total.
        var two = _vm.ArraySolve(8, names, (double[])splays.Clone(), 1, 0, 2, 1);
        Assert.Equal(two.TotalLoad, two.Front_Load + two.Rear_Load, 9);

        // The top box hangs its A side on the flybar; each side is rated with its own bolts and pins.
        var topBox = Names(("HDL30-A", 1), ("HDL38-AS", 3));
        // A local function, so each call reads PVGR as it stands at that moment.
        double[] Rate() => _vm.ArraySolve(4, topBox, new double[] { 0, 2, 2, 2 }, 1, 0, 1, 1).SafetyFactorArray;
        var plain = Rate();
        // Raising PVGR[15,0] must leave the first rating unchanged, while PVGR[15,12] lowers the
        // second.
        _vm.Model.PVGR[15, 0] = 100;
        Assert.Equal(plain[0], Rate()[0]);
        _vm.Model.PVGR[15, 12] = 5;
        Assert.True(Rate()[1] < plain[1]);
    }

    [Fact]
    public void ArraySolveReadsTheChosenFlybarAndTheFlybarBracket()
    {
        var model = _vm.Model;
        // Each flybar subtype is read from its own table at column (type−1)·29, e.g. type 2 reads
        // column 29.
        foreach (var (type, subtype, table) in new[]
                 {
                     (2, WelviRaViewModel.EFlySubtype.BASE, model.CF),
                     (1, WelviRaViewModel.EFlySubtype.EXT1, model.CF1),
                     (2, WelviRaViewModel.EFlySubtype.EXT2, model.CF2)
                 })
        {
            var aso = _vm.ArraySolve(2, Names(("HDL30-A", 2)), new double[] { 0, 2 }, type, 0, 1, 1, subtype);
            Assert.Equal(2 * model.CC[15, 0] + table[15, (type - 1) * 29], aso.TotalLoad, 9);
        }

        // BPC[15,11] is zero for HDL30-A, which gives 7 ratings. A nonzero BPC[2,11] for TTL55-A
        // adds an eighth.
        Assert.Equal(0, model.BPC[15, 11]);
        Assert.Equal(7, _vm.ArraySolve(2, Names(("HDL30-A", 2)), new double[] { 0, 2 }, 1, 0, 1, 1).SafetyFactorArray.Length);
        Assert.NotEqual(0, model.BPC[2, 11]);
        Assert.Equal(8, _vm.ArraySolve(2, Names(("TTL55-A", 2)), new double[] { 0, 2 }, 1, 0, 1, 1).SafetyFactorArray.Length);
    }

    [Fact]
    public void ArraySolveOutputConvertNamesTheFlybarConfiguration()
    {
        // PuntoApp 2 leads each label. The last argument 13 instead of 8 turns HDL28-A's A into B,
        // type 2 gives "--", HDL20-A gives an empty string, and a set w_imposs_pos_auto gives X.
        var aso = new ArraySolveOutput { ConfigNo = 3, PuntoApp = 2 };
        Assert.Equal("2-A-F", _vm.ArraySolveOutputConvert("HDL30-A", aso, 1, 8));
        Assert.Equal("2-A-F", _vm.ArraySolveOutputConvert("HDL28-A", aso, 1, 8));
        Assert.Equal("2-B-F", _vm.ArraySolveOutputConvert("HDL28-A", aso, 1, 13));
        Assert.Equal("--", _vm.ArraySolveOutputConvert("HDL30-A", aso, 2, 8));
        Assert.Equal("", _vm.ArraySolveOutputConvert("HDL20-A", aso, 1, 8));
        aso.w_imposs_pos_auto = 1;
        Assert.Equal("X", _vm.ArraySolveOutputConvert("HDL30-A", aso, 1, 8));
    }

    [Fact]
    public void InputInterfaceCountsDeviceBlocks()
    {
        var input = _vm.Input_Interface(5, Names(("HDL30-A", 2), ("HDL38-AS", 3)), new double[] { 0, 1, 2, 3, 4 });
        Assert.Equal(2, input.N_AK);
        Assert.Equal(new[] { 2, 3 }, input.N.Take(2));
        Assert.Equal(new[] { 16, 19 }, input.M.Take(2));
        // ang_inp is indexed by position within the block, then by block: [2,1] is the third box
        // of the second block, whose splay is 4.
        Assert.Equal(4, input.ang_inp[2, 1]);

        // Zero boxes give null, and an unknown model name throws NotImplementedException.
        Assert.Null(_vm.Input_Interface(0, new string[0], new double[0]));
        Assert.Throws<NotImplementedException>(() => _vm.Input_Interface(1, new[] { "HDL99" }, new double[] { 0 }));

        var small = _vm.Input_Interface(3, Names(("HDL6-A", 3)), new double[] { 0, 1, 2 });
        // For HDL6-A the first two angles come back 0.5 above the input and the last is unchanged.
        Assert.Equal(new[] { 0.5, 1.5, 2 }, Enumerable.Range(0, 3).Select(i => small.ang_inp[i, 0]));
    }

    [Fact]
    public void ModPernoDrivesThePinStressToRP02()
    {
        var steel = _vm.ModPernoTest(1, 1, 13, 10, 0, 10, 8, 640);
        foreach (var n in new[] { steel.N1, steel.N2, steel.N3, steel.N4 })
            Assert.True(double.IsFinite(n) && n > 0);

        // Doubling RP02 from 640 to 1280 should roughly double N1 and N2.
        var twice = _vm.ModPernoTest(1, 1, 13, 10, 0, 10, 8, 1280);
        Assert.InRange(twice.N1 / steel.N1, 1.98, 2.02);
        Assert.InRange(twice.N2 / steel.N2, 1.98, 2.02);
        // fly forward: moment a(sPM + 2sp + a sT/2) per unit load, a = 9/44, gives 15596 at RP02 640
        Assert.InRange(steel.N3, 15590, 15597);
    }

    [Fact]
    public void AutosplayAndDistanceCoverTheAudience()
    {
        var splay = _vm.Autosplay(Audience, 0.36, 0.3, 12, 8, 10, 1.7);
        Assert.Equal(0, splay.splay[0]);
        Assert.All(splay.splay, s => Assert.InRange(s, 0, 10));
        // The drop is 12 − 0.3 − 0.18, where 0.18 is half of 0.36, so max_dist = √(1600 + 11.52²)
        // ≈ 41.63.
        Assert.Equal(Math.Sqrt(40 * 40 + Math.Pow(12 - 0.3 - 0.18, 2)), splay.max_dist, 6);
        Assert.Equal(splay.max_dist, _vm.CalcMaxDist(Audience, 0.36, 0.3, 12));

        // Each distance must be smaller than the one before it.
        var dist = _vm.Distance(8, 12, 0.36, 0.3, splay.max_dist, splay.teta1_deg, splay.splay, Audience).DIST;
        for (int i = 1; i < dist.Length; i++)
            Assert.True(dist[i] < dist[i - 1]);

        // a box at 60 degrees spans twice its height: 12 - (0.18 + 0.3) - 0.36 / 0.5 - 0.18 * 0.5
        var steep = _vm.Distance(2, 12, 0.36, 0.3, 40, 0, new double[] { 0, 60 }, Audience);
        // 12 − 0.48 − 0.72 − 0.09 = 10.71.
        Assert.Equal(10.71, steep.H_last_mod, 9);
    }

    [Fact]
    public void PresetCalculatorPicksLowAndHighFrequencyPresets()
    {
        // With all splays zero, 4, 8 and 16 boxes give presetLF 1.1, 2.2 and 4.3, and
        // presetLF_local 1.0, 2.0 and 4.0.
        var presets = new[] { (4, 1.1, 1.0), (8, 2.2, 2.0), (16, 4.3, 4.0) }
            .Select(p => (p, _vm.Preset_Calculator(p.Item1, 20, 50, new double[p.Item1], "HDL30-A")));
        foreach (var (p, output) in presets)
        {
            Assert.Equal(p.Item2, output.presetLF);
            Assert.Equal(p.Item3, output.presetLF_local);
        }

        // Four boxes with splays 5, 30, 50 and 70 get one high-frequency letter each.
        var hf = _vm.Preset_Calculator(4, 20, 50, new double[] { 5, 30, 50, 70 }, "HDL30-A");
        Assert.Equal("CMFH", new string(hf.presetHF_local));
    }
}
