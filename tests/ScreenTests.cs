/*
 * Runs the program in-process with the Painter harness. It tests the bottom bar's remaining
 * buttons, the device keys sent as X key events through xdotool, the clock, and a second start
 * reading what the first one saved.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace vspainter.Tests
{
	/// <summary>The bottom bar's other buttons, the keys, the clock, and the start after an exit.</summary>
	public class ScreenTests
	{
		[Fact]
		public void HelpOpensAndATapAnywhereClosesIt()
		{
			Painter.Clean();
			var p = new Painter();
			ushort[] before = null, after = null;
			bool open = false;
			p.Run(p.Stroke(40, 100, 70, 100), (Action)(() => before = p.Page()),
				p.Tap(204, 291), (Action)(() => open = !p.Get<bool>("m_done") && p.Get<int>("my") == -1),
				p.Tap(228, 300), (Action)(() => after = p.Page()));	// where Next is: it only closes the help
			// While help is up, m_done is false and my is -1. The later tap where Next sits only
			// closes help, so the page and the 1/1 count stay as they were.
			Assert.True(open);
			Assert.Equal(before, after);
			Assert.Equal(new[] { 1, 1 }, new[] { p.Get<int>("CurrentPage"), p.Get<int>("TotalPage") });
		}

		[Fact]
		public void FullScreenSwitchesByButtonAndKeys()
		{
			Painter.Clean();
			var p = new Painter();
			var modes = new System.Collections.Generic.List<bool>();
			Action note = () => modes.Add(p.Get<bool>("fullscreen_mode"));
			p.Run(p.Tap(47, 303), note, p.Tap(8, 9), p.Tap(12, 300), Painter.Key("F1"), note,
				Painter.Key("F4"), note, p.Tap(217, 303), note);
			// (47, 303) and F4 enter full screen, while F1 and (217, 303) leave it.
			Assert.Equal(new[] { true, false, true, false }, modes.ToArray());
			Assert.Equal(2, p.Get<int>("CurrentBrush"));	// the tool bar did not answer in full screen
		}

		[Fact]
		public void ExitSavesAndTheNextStartShowsIt()
		{
			Painter.Clean();
			var first = new Painter();
			// The first run draws on page 1 at y 60, goes to page 2 and draws at y 200, and its
			// Exit then saves both pages.
			first.Run(first.Stroke(40, 60, 70, 60), first.Tap(228, 300), first.Stroke(40, 200, 70, 200));
			var next = new Painter();
			bool shown = false;
			// info.vsd now exists, so the second Run skips the intro and shows page 2 at once.
			next.Run((Action)(() => shown = Painter.Pixel(50, 202) != Painter.White && Painter.Pixel(50, 62) == Painter.White));
			Assert.True(shown);
			Assert.Equal(new[] { 2, 2 }, new[] { next.Get<int>("CurrentPage"), next.Get<int>("TotalPage") });
			Assert.True(Painter.Any(Painter.PageFile(1), 40, 55, 70, 70, Painter.Changed));
		}

		[Fact]
		public void TheClockShowsTheHourAndMinute()
		{
			Painter.Clean();
			var p = new Painter();
			string shown = null, before = null, after = null;
			p.Run((Action)(() =>
			{
				IntPtr[] data = p.Get<IntPtr[]>("Data");
				for (int digit = 0; digit < 10; digit++)
				{
					// Six bytes hold width, height and one pixel as three 16-bit values, so slots
					// 32 to 41 each draw their own digit as a colour.
					IntPtr sprite = VsGraph.VsAllocData(6);	// a 1x1 sprite whose colour is the digit
					Marshal.WriteInt16(sprite, 0, 1);
					Marshal.WriteInt16(sprite, 2, 1);
					Marshal.WriteInt16(sprite, 4, (short)digit);
					data[32 + digit] = sprite;
				}
			}), (Action)(() => before = DateTime.Now.ToString("HHmm")),
				(Action)(() => shown = "" + Painter.Pixel(123, 19) + Painter.Pixel(129, 19) + Painter.Pixel(137, 19) + Painter.Pixel(143, 19)),
				(Action)(() => after = DateTime.Now.ToString("HHmm")));
			// The four digit pixels read back as HHmm. The minute may turn between the reads, so
			// the time taken on either side is accepted.
			Assert.Contains(shown, new[] { before, after });
		}

		[Fact]
		public void KeysTurnPagesAndCycleBrushes()
		{
			Painter.Clean();
			var p = new Painter();
			var seen = new System.Collections.Generic.List<int>();
			p.Run(Painter.Key("Right"), (Action)(() => seen.Add(p.Get<int>("CurrentPage"))),
				Painter.Key("Left"), (Action)(() => seen.Add(p.Get<int>("CurrentPage"))),
				Painter.Key("F2"), (Action)(() => seen.Add(p.Get<int>("CurrentBrush"))),
				p.Tap(113, 23), Painter.Key("F2"), (Action)(() => seen.Add(p.Get<int>("CurrentBrush"))),
				Painter.Key("F3"), (Action)(() => seen.Add(p.Get<int>("CurrentBrush"))),
				Painter.Key("F3"), (Action)(() => seen.Add(p.Get<int>("CurrentBrush"))),
				p.Tap(113, 23), Painter.Key("F3"), (Action)(() => seen.Add(p.Get<int>("CurrentBrush"))));
			// Right and Left turn the pages. F2 steps from the starting brush 2 to 3, and after
			// (113, 23) it gives 1. F3 then gives 11 and 12, and after (113, 23) it gives 11.
			Assert.Equal(new[] { 2, 1, 3, 1, 11, 12, 11 }, seen.ToArray());
		}

		[Fact]
		public void NextGoesOnPastTheSixthPage()
		{
			Painter.Clean();
			var p = new Painter();
			var script = new System.Collections.Generic.List<object>();
			for (int i = 0; i < 7; i++)
				script.Add(p.Tap(228, 300));
			p.Run(script.ToArray());
			// Seven Next taps from page 1 end on 8/8, with no stop after the sixth page.
			Assert.Equal(new[] { 8, 8 }, new[] { p.Get<int>("CurrentPage"), p.Get<int>("TotalPage") });
		}
	}
}
