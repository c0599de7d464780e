/*
 * Designs one hung line array end to end: the view model picks splay angles for the audience span,
 * turns them into per-box distances, derives LF and HF presets from those distances, then solves
 * rigging loads for the same splays. Distance needs Autosplay's outputs and the presets need the
 * distances, so those calls keep this order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using WelviRa.ViewModel;

// Eight HDL30-A hung at 12 m from a 0.3 m flybar, for an audience from 40 m (far) to 5 m (near).
const string device = "HDL30-A";
const uint boxes = 8;
var audience = new List<PointF> { new PointF(40, 0), new PointF(5, 0) };
double clusterHeight = 12, flybarHeight = 0.3, maxSplay = 10, listenerHeight = 1.7;

var vm = new WelviRaViewModel();
// The row is the device number minus one because the table is zero-based.
double boxHeight = vm.Model.CC[16 - 1, 3] / 1000; // HDL30-A is device 16; pin-to-pin length in metres

var splay = vm.Autosplay(audience, boxHeight, flybarHeight, clusterHeight, boxes, maxSplay, listenerHeight);
Console.WriteLine("Splays (deg):      " + string.Join(" ", splay.splay.Select(s => s.ToString("F1"))));

var distance = vm.Distance((int)boxes, clusterHeight, boxHeight, flybarHeight, splay.max_dist, splay.teta1_deg, splay.splay, audience);
Console.WriteLine("Distances (m):     " + string.Join(" ", distance.DIST.Select(d => d.ToString("F1"))));

// A copy is passed so any change the call makes cannot reach distance.DIST.
var preset = vm.Preset_Calculator((int)boxes, 20, 50, (double[])distance.DIST.Clone(), device);
Console.WriteLine($"LF preset:         {preset.presetLF} (local {preset.presetLF_local})");
Console.WriteLine("HF presets:        " + string.Join(" ", preset.presetHF) + " (local " + new string(preset.presetHF_local) + ")");

// ArraySolve gets one device name per box.
var names = Enumerable.Repeat(device, (int)boxes).ToArray();
var rigging = vm.ArraySolve((int)boxes, names, (double[])splay.splay.Clone(), 1, 0, 1, 1);
Console.WriteLine($"Safety factor:     {rigging.Safety_Factor:F2}");
Console.WriteLine($"Total load (kg):   {rigging.TotalLoad:F1}");
Console.WriteLine($"Flybar pick-up:    {vm.ArraySolveOutputConvert(device, rigging, 1, (int)boxes)} (configuration {rigging.ConfigNo})");

// Only the sixth argument changes, from 1 to 2, before the front and rear loads are read.
var twoPoints = vm.ArraySolve((int)boxes, names, (double[])splay.splay.Clone(), 1, 0, 2, 1);
Console.WriteLine($"Two pick-up points: front {twoPoints.Front_Load:F1} kg, rear {twoPoints.Rear_Load:F1} kg");
