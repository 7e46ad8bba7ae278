/*
 * Tests the floating panels, which open from taps at the left edge near x 10. Most tests compare
 * Page(), the in-memory page Data[0] read between steps, with the page file written at Exit.
 * Others read panel state such as Axis_X or Zoom_Factor by reflection.
 */
using System;
using Xunit;

namespace vspainter.Tests
{
	/// <summary>The floating panels, opened from their launchers at the left edge.</summary>
	public class PanelTests
	{
		[Fact]
		public void SymmetryFlipsPlacesTheAxisAndMirrorsStrokes()
		{
			Painter.Clean();
			var p = new Painter();
			ushort[] flippedX = null, flippedY = null;
			// The stroke runs along y 100 from x 40 to 70. In the symmetry panel, (105, 232) flips
			// in x and (122, 232) flips in y, and the two flips add up.
			p.Run(p.Stroke(40, 100, 55, 100, 70, 100), p.Tap(10, 253),
				p.Tap(105, 232), (Action)(() => flippedX = p.Page()),
				p.Tap(122, 232), (Action)(() => flippedY = p.Page()),
				p.Tap(105, 190), p.Down(60, 150), p.Up(60, 150), p.Tap(220, 300),	// place X at 60
				p.Tap(105, 211), p.Stroke(20, 60, 30, 60, 40, 60));	// mirror X
			// Flipping across the 240-wide page sends x 40..70 to about 169..199, so the stroke
			// leaves its place and appears within 160..200.
			Assert.False(Painter.Any(flippedX, 30, 96, 80, 111, Painter.Changed));
			Assert.True(Painter.Any(flippedX, 160, 96, 200, 111, Painter.Changed));
			Assert.True(Painter.Any(flippedY, 160, 223, 200, 223, Painter.Changed));	// row 96 lands on row 319 - 96
			Assert.False(Painter.Any(flippedY, 160, 224, 200, 230, Painter.Changed));
			Assert.False(Painter.Any(flippedY, 160, 96, 200, 111, Painter.Changed));
			// Placing the X axis with a tap at (60, 150) stores 60 in Axis_X, and (105, 211) turns
			// mirroring on.
			Assert.Equal(60, p.Get<int>("Axis_X"));
			Assert.True(p.Get<bool>("Axis_SX"));
			Assert.True(Painter.Any(Painter.PageFile(1), 85, 60, 100, 70, Painter.Changed));	// 2 * 60 - 25
		}

		[Fact]
		public void StampCopiesTheSourceUnderTheStroke()
		{
			Painter.Clean();
			var p = new Painter();
			// (179, 185) starts picking the source, which is taken at (45, 62) on the red stroke
			// at y 60; (168, 210) then takes the second stamp size.
			p.Run(p.Tap(202, 10), p.Tap(68, 9), p.Stroke(40, 60, 50, 60, 60, 60), p.Tap(8, 9),
				p.Tap(10, 213), p.Tap(179, 185), p.Down(45, 62), p.Up(45, 62), p.Tap(220, 300),	// source
				p.Tap(168, 210), p.Stroke(60, 250, 61, 251, 62, 252));	// second size
			Assert.Equal(2, p.Get<int>("Stamp_used"));
			Assert.True(Painter.Any(Painter.PageFile(1), 55, 245, 68, 258, px => px == Painter.Red));
		}

		[Fact]
		public void StampWhileZoomedCopiesFromTheSourceRow()
		{
			Painter.Clean();
			var p = new Painter();
			// The source sits at (100, 100), just above the red stroke at y 105.
			p.Run(p.Tap(202, 10), p.Tap(68, 9), p.Stroke(30, 105, 55, 105, 80, 105), p.Tap(8, 9),
				p.Tap(10, 213), p.Tap(179, 185), p.Down(100, 100), p.Up(100, 100), p.Tap(220, 300),
				p.Tap(168, 210),
				p.Tap(10, 270), p.Tap(178, 310),	// zoom x2 (the warp editor opens too: leave it)
				p.Tap(47, 222),	// the zoom target: canvas offset (0, 60)
				p.Stroke(150, 250, 151, 251, 152, 252));
			// Zoom offsets count in steps of 6 pixels, so Zoom_Y 10 means canvas y 60. At factor 2
			// the screen point (150, 250) lands on canvas (0 + 150 / 2, 60 + 250 / 2) = (75, 185),
			// which is inside the checked box.
			Assert.Equal(60, p.Get<int>("Zoom_Y") * 6);
			Assert.Equal(0, p.Get<int>("Zoom_X"));
			Assert.True(Painter.Any(Painter.PageFile(1), 68, 180, 84, 195, px => px == Painter.Red));
		}

		[Fact]
		public void WarpSavesLeavesAndResets()
		{
			Painter.Clean();
			var p = new Painter();
			ushort[] before = null, left = null, saved = null, reset = null;
			// drag builds fresh steps on each call, so every pass through the warp editor gets its
			// own drag from (60, 80) to (72, 88).
			Func<Action[]> drag = () => new[] { p.Down(60, 80), p.Move(64, 83), p.Move(68, 86), p.Move(72, 88), p.Up(72, 88) };
			// The editor is opened three times. The first time (178, 310) leaves it, the second
			// time (220, 310) saves the warp, and the third time (18, 308) resets before saving.
			p.Run(p.Stroke(40, 75, 60, 75, 80, 75), (Action)(() => before = p.Page()),
				p.Tap(10, 270), drag(), p.Tap(178, 310), (Action)(() => left = p.Page()),
				p.Tap(10, 270), drag(), p.Tap(220, 310), (Action)(() => saved = p.Page()),
				p.Tap(10, 270), drag(), p.Tap(18, 308), p.Tap(220, 310), (Action)(() => reset = p.Page()));
			Assert.Equal(before, left);
			Assert.NotEqual(before, saved);
			// The reset drops the third drag, so saving afterwards leaves the page as it was first
			// saved.
			Assert.Equal(saved, reset);
		}

		[Fact]
		public void ColourAdjustChangesThePageOnOkOnly()
		{
			Painter.Clean();
			var p = new Painter();
			ushort grey = 0, contrastCancelled = 0, redder = 0, darker = 0, reset = 0;
			// Index 50000 is pixel (80, 208), since 208 * 240 + 80 = 50000. The page is first
			// filled with the colour at (203, 25).
			p.Run(p.Tap(203, 25), p.Tap(186, 291), p.Tap(90, 188), (Action)(() => grey = p.Page()[50000]),
				p.Tap(10, 233),
				p.Tap(25, 110), p.Tap(80, 290), p.Tap(178, 310), (Action)(() => contrastCancelled = p.Page()[50000]),
				p.Tap(25, 128), p.Tap(80, 240), p.Tap(220, 300), (Action)(() => redder = p.Page()[50000]),
				p.Tap(25, 94), p.Tap(40, 290), p.Tap(220, 300), (Action)(() => darker = p.Page()[50000]),
				p.Tap(25, 94), p.Tap(40, 290), p.Tap(220, 265), p.Tap(178, 310),	// brightness: reset, cancel
				p.Tap(25, 110), p.Tap(40, 290), p.Tap(220, 265), p.Tap(178, 310),	// contrast: reset, cancel
				(Action)(() => reset = p.Page()[50000]));
			// Contrast moved and then cancelled leaves the page unchanged. The colour slider
			// followed by OK raises red without raising blue, and brightness followed by OK lowers
			// both.
			Assert.Equal(grey, contrastCancelled);
			Assert.True(Painter.R(redder) > Painter.R(grey));
			Assert.True((redder & 31) <= (grey & 31));
			Assert.True(Painter.R(darker) < Painter.R(redder) && (darker & 31) < (grey & 31));
			Assert.Equal(darker, reset);	// the reset buttons only reset the sliders
			Assert.Equal(darker, Painter.PageFile(1)[50000]);	// kept at Exit with no stroke drawn
		}

		[Fact]
		public void PixelPanelChangesThePickedColour()
		{
			Painter.Clean();
			var p = new Painter();
			p.Run(p.Tap(68, 9), p.Tap(10, 193),
				p.Tap(116, 120), p.Tap(116, 120), p.Tap(116, 120), p.Tap(116, 120), p.Tap(77, 120),	// R + 4, - 1
				p.Tap(116, 148),	// B + 1
				p.Tap(100, 104), p.Tap(118, 75),	// third palette; close
				p.Tap(190, 52), p.Stroke(40, 250, 60, 250, 80, 250));
			// Red ends at 3 and blue at 1, and red sits from bit 11, so the colour is 3 * 2048 + 1
			// = 6145. Palette_Win 2 is the third palette, counted from 0.
			Assert.Equal(3 * 2048 + 1, p.Get<int>("Pickup_color"));
			Assert.Equal(2, p.Get<int>("Palette_Win"));
			Assert.True(Painter.Any(Painter.PageFile(1), 40, 245, 80, 258, px => px == 3 * 2048 + 1));
		}

		[Fact]
		public void PanelsHomeBringsMovedPanelsBack()
		{
			Painter.Clean();
			var p = new Painter();
			int moved = 0;
			p.Run(p.Tap(10, 253), p.Down(100, 165), p.Move(120, 185), p.Move(140, 205), p.Up(140, 205), Painter.Wait,
				(Action)(() => moved = p.Get<int>("Axis_Windows_X")), p.Tap(196, 312));
			// Dragging the symmetry panel moves it to x 135, and (196, 312) brings it back to (93,
			// 160).
			Assert.Equal(135, moved);
			Assert.Equal(93, p.Get<int>("Axis_Windows_X"));
			Assert.Equal(160, p.Get<int>("Axis_Windows_Y"));
		}

		[Fact]
		public void ZoomFactorsTargetAndStrokesLandOnTheCanvas()
		{
			Painter.Clean();
			var p = new Painter();
			var factors = new System.Collections.Generic.List<int>();
			// Each note adds Zoom_Factor: opening gives 2, the taps on row y 187 at x 60, 77 and
			// 44 give 4, 8 and 2, and (83, 166) at the end gives 1.
			Action note = () => factors.Add(p.Get<int>("Zoom_Factor"));
			ushort[] page = null;
			p.Run(p.Tap(10, 270), p.Tap(178, 310), note,
				p.Tap(60, 187), note, p.Tap(77, 187), note, p.Tap(44, 187), note,
				p.Tap(60, 230), p.Stroke(150, 100, 160, 100, 170, 100), (Action)(() => page = p.Page()),
				p.Tap(83, 166), note);
			Assert.Equal(new[] { 2, 4, 8, 2, 1 }, factors.ToArray());
			// At 6 pixels a step, Zoom_X 13 and Zoom_Y 18 put the canvas view at (78, 108).
			Assert.Equal(new[] { 13, 18 }, new[] { p.Get<int>("Zoom_X"), p.Get<int>("Zoom_Y") });
			Assert.True(Painter.Any(page, 150, 154, 170, 169, Painter.Changed));	// (78 + 150 / 2, 108 + 100 / 2)
			// Nothing lands at the stroke's screen position, so pen points are mapped through the
			// zoom.
			Assert.False(Painter.Any(page, 140, 90, 180, 115, Painter.Changed));
		}
	}
}
