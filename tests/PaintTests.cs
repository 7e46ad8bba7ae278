/*
 * Drives the painting tools through the Painter harness. Each test deletes the saved pages, runs
 * the form with a script of taps on tool zones and pen strokes, and then inspects one of three
 * things: page1.dat as written at Exit, the screen buffer, or form fields read by reflection.
 * Action steps placed inside a script take snapshots mid-run, because the screen is only live
 * while Run plays the script. Pixels are RGB565 words in 240-wide rows, so (x, y) is index y * 240
 * + x.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace vspainter.Tests
{
	/// <summary>The painting jobs, driven at the screen zones a user taps.</summary>
	public class PaintTests
	{
		[Fact]
		public void BrushesPaintInTheChosenColourAndTheEraserClears()
		{
			// Clean removes info.vsd too, so Run taps the intro's OK before this script.
			Painter.Clean();
			var p = new Painter();
			// brush 1, 2, 3, 4, 5, 9, 10 in red, one row each, then the eraser over brush 5's row
			int[] zones = { 8, 9, 23, 9, 38, 9, 53, 9, 68, 9, 53, 23, 68, 23 };
			// The script opens with (202, 10), the same tap that FillAsksThenFillsWithTheColour
			// makes before a fill that comes out Red.
			var script = new System.Collections.Generic.List<object> { p.Tap(202, 10) };
			for (int i = 0; i < zones.Length; i += 2)
			{
				// Pair i / 2 paints at y = 60 + 30 * (i / 2), so brush 1 lands at 60 and brush 5,
				// the fifth pair, at 180, which is the row the eraser later covers.
				int y = 60 + 30 * (i / 2);
				script.Add(p.Tap(zones[i], zones[i + 1]));
				script.Add(p.Stroke(40, y, 70, y, 100, y));
			}
			// (83, 23) takes the eraser, whose stroke runs along y 180 across brush 5's row.
			script.Add(p.Tap(83, 23));
			script.Add(p.Stroke(20, 180, 60, 180, 100, 180, 140, 180));
			p.Run(script.ToArray());

			// The eraser is the last tool chosen, so its number is what CurrentBrush holds at
			// Exit.
			Assert.Equal(12, p.Get<int>("CurrentBrush"));
			ushort[] page = Painter.PageFile(1);
			for (int row = 0; row < 7; row++)
			{
				int y = 60 + 30 * row;
				// Row 180 is skipped because the eraser has cleared it.
				if (y == 180) continue;
				// Red is 0xF800, so each remaining band must hold a changed pixel at full red, R
				// 31, with green under 60 of 63.
				Assert.True(Painter.Any(page, 20, y - 20, 120, y + 16, px => Painter.Changed(px) && Painter.R(px) == 31 && Painter.G(px) < 60), "brush row " + row);
			}
			// Nothing in the eraser's path may keep any paint.
			Assert.False(Painter.Any(page, 40, 176, 100, 186, Painter.Changed));
		}

		[Fact]
		public void LineCircleAndRectangleDraw()
		{
			Painter.Clean();
			var p = new Painter();
			// The taps (8, 23), (23, 23) and (38, 23) choose line, circle and rectangle, and each
			// stroke's first and last points give the shape.
			p.Run(p.Tap(8, 23), p.Stroke(40, 80, 80, 80, 120, 80),
				p.Tap(23, 23), p.Stroke(120, 180, 135, 180, 150, 180),
				p.Tap(38, 23), p.Stroke(40, 250, 70, 265, 100, 280));
			ushort[] page = Painter.PageFile(1);
			// The line runs from x 40 to 120 at y 80, so the box at x 70 to 90 sits in its middle.
			Assert.True(Painter.Any(page, 70, 78, 90, 90, Painter.Changed));		// line
			Assert.True(Painter.Any(page, 120, 210, 130, 220, Painter.Changed));	// circle's bottom, radius 30
			// Centre (120, 180) and last point (150, 180) give the radius of 30, so only an
			// outline near y 210 is drawn and the box at the centre stays white.
			Assert.False(Painter.Any(page, 120, 180, 130, 190, Painter.Changed));	// not its centre
			// The rectangle's corners are (40, 250) and (100, 280); rows 266 to 274 lie inside it
			// and must stay white, so it is drawn as an outline.
			Assert.True(Painter.Any(page, 60, 247, 80, 262, Painter.Changed));	// rectangle's top side
			Assert.False(Painter.Any(page, 60, 266, 80, 274, Painter.Changed));	// not its inside
		}

		/// <summary>
		/// Counts the pixels in the inclusive box whose green lies strictly between 10 and 50. Pure
		/// red has green 0 and white has 63, so these pixels are blends of the two.
		/// </summary>
		static int Mixed(ushort[] px, int x1, int y1, int x2, int y2)
		{
			int n = 0;
			for (int y = y1; y <= y2; y++)
				for (int x = x1; x <= x2; x++)
					if (Painter.G(px[y * 240 + x]) > 10 && Painter.G(px[y * 240 + x]) < 50) n++;
			return n;
		}

		[Fact]
		public void EffectsChangeThePaintUnderThePen()
		{
			Painter.Clean();
			var p = new Painter();
			// Each value first holds a reading taken before the effect, and the second Action
			// turns it into the change, so the asserts test only its sign.
			int lightened = 0, darkened = 0, blurred = 0;
			// Brush 5 at (68, 9) paints red bands at y 60, 120, 180 and 240. Lightning, darkness
			// and blur then work on the first three bands, and smudge and the eyedropper work on
			// the fourth.
			p.Run(p.Tap(202, 10), p.Tap(68, 9),
				p.Stroke(30, 60, 100, 60), p.Stroke(30, 120, 100, 120), p.Stroke(30, 180, 100, 180), p.Stroke(30, 240, 100, 240),
				(Action)(() => { lightened = Painter.Pixel(60, 124); darkened = Painter.Pixel(60, 184); blurred = Mixed(Painter.Screen(), 50, 45, 75, 70); }),
				p.Tap(98, 23), p.Stroke(60, 110, 61, 120, 62, 130),	// lightning
				p.Tap(113, 23), p.Stroke(60, 170, 61, 180, 62, 190),	// darkness
				p.Tap(113, 9), p.Stroke(60, 45, 61, 55, 62, 65),	// blur across the band's edge
				(Action)(() => { lightened = Painter.Pixel(60, 124) - lightened; darkened = Painter.Pixel(60, 184) - darkened; blurred = Mixed(Painter.Screen(), 50, 45, 75, 70) - blurred; }),
				p.Tap(83, 9), p.Stroke(60, 244, 60, 270, 60, 300),	// smudge drags red down
				p.Tap(98, 9), p.Stroke(60, 243, 60, 243));	// eyedropper on red
			// Comparing whole RGB565 words works here because red already has R at 31. Lightening
			// can only add green or blue and so raise the word, while darkening can only lower R,
			// which holds the top bits.
			Assert.True(lightened > 0, "lightning");
			Assert.True(darkened < 0, "darkness");
			Assert.True(blurred > 0, "blur");
			// The eyedropper is the last tool tapped, so its number stays in CurrentBrush and the
			// red it read becomes the colour.
			Assert.Equal(13, p.Get<int>("CurrentBrush"));
			Assert.Equal(6, p.Get<int>("CurrentColor"));
			Assert.Equal(Painter.Red, p.Get<int>("Pickup_color"));
			ushort[] page = Painter.PageFile(1);
			// Smudge starts at y 244 inside the band and drags down to 300, so exact red found
			// from y 262 down comes from the drag.
			Assert.True(Painter.Any(page, 50, 262, 75, 300, px => px == Painter.Red), "smudge");
		}

		[Fact]
		public void SpecialBrushesTakeTheirKind()
		{
			Painter.Clean();
			var p = new Painter();
			int chosen = -1;
			// A red band is painted at y 100 first. The waits give the panel frames to show before
			// the next tap picks from it.
			p.Run(p.Tap(202, 10), p.Tap(68, 9), p.Stroke(30, 100, 100, 100),
				p.Tap(230, 265), Painter.Wait, Painter.Wait, Painter.Wait, Painter.Wait, Painter.Wait,
				p.Tap(195, 188),	// NoGray, the third kind
				(Action)(() => chosen = p.Get<int>("CurrentSpecialBrush")),
				p.Tap(127, 265), Painter.Wait, Painter.Wait, Painter.Wait, Painter.Wait, Painter.Wait,
				p.Stroke(60, 90, 61, 100, 62, 110));
			// Kinds count from 0, so the third kind reads 2.
			Assert.Equal(2, chosen);
			Assert.Equal(32, p.Get<int>("CurrentBrush"));
			Assert.Equal(104, p.Get<int>("SpecialScroll"));
			ushort[] page = Painter.PageFile(1);
			// A grey has equal red and blue fields, so the check compares R with px & 31 and
			// ignores green, which has one more bit. Red itself is excluded, and so is black
			// because R must be above 0.
			Assert.True(Painter.Any(page, 55, 95, 70, 105, px => px != Painter.Red && Painter.R(px) == (px & 31) && Painter.R(px) > 0), "grey");
		}

		[Fact]
		public void ColourPanelPicksTheColourUnderThePen()
		{
			Painter.Clean();
			var p = new Painter();
			// The red band at y 100 from x 180 to 210 lies under the tap at (195, 101), which is
			// where the opened panel picks its colour.
			p.Run(p.Tap(202, 10), p.Tap(68, 9), p.Stroke(180, 100, 210, 100), p.Tap(8, 9),
				p.Tap(223, 52), Painter.Wait, Painter.Wait, Painter.Wait, Painter.Wait,
				p.Tap(195, 101),	// open: the pen picks the red under it
				p.Tap(223, 146), Painter.Wait, Painter.Wait, Painter.Wait, Painter.Wait,
				p.Stroke(40, 250, 80, 250));
			// Both the colour slot and Pickup_color end as read from the band, and the later
			// stroke at y 250 is painted in exact Red.
			Assert.Equal(6, p.Get<int>("CurrentColor"));
			Assert.Equal(Painter.Red, p.Get<int>("Pickup_color"));
			Assert.True(Painter.Any(Painter.PageFile(1), 40, 245, 80, 260, px => px == Painter.Red));
		}

		[Fact]
		public void UndoTakesStrokesBackInTurn()
		{
			Painter.Clean();
			var p = new Painter();
			bool firstKept = false;
			// Two strokes are drawn in the starting colour, at y 60 and y 200. The first undo
			// removes only the y 200 stroke, and the second undo removes the other.
			p.Run(p.Stroke(40, 60, 100, 60), p.Stroke(40, 200, 100, 200),
				p.Tap(134, 9), (Action)(() => firstKept = Painter.Pixel(60, 62) != Painter.White && Painter.Pixel(60, 202) == Painter.White),
				p.Tap(134, 9));
			Assert.True(firstKept);
			ushort[] page = Painter.PageFile(1);
			// After both undos and Exit, page1.dat holds no paint in rows 0 to 280.
			Assert.False(Painter.Any(page, 0, 0, 239, 280, Painter.Changed));
		}

		[Fact]
		public void PagesTurnAndKeepTheirPictures()
		{
			Painter.Clean();
			var p = new Painter();
			var seen = new System.Collections.Generic.List<string>();
			// Each note records the current and total page, adding 1 or 2 when a stroke is seen
			// near y 62 or y 202 on the screen.
			Action note = () => seen.Add(p.Get<int>("CurrentPage") + "/" + p.Get<int>("TotalPage") + (Painter.Pixel(62, 62) != Painter.White ? " 1" : "") + (Painter.Pixel(62, 202) != Painter.White ? " 2" : ""));
			// Next at (228, 300) and previous at (12, 300) walk the pages, and each page must show
			// only its own stroke.
			p.Run(p.Stroke(40, 60, 100, 60), p.Tap(228, 300), note,
				p.Stroke(40, 200, 100, 200), p.Tap(12, 300), note,
				p.Tap(228, 300), note,
				p.Tap(132, 303), p.Tap(90, 188), note);	// delete page 2, Yes
			Assert.Equal(new[] { "2/2", "1/2 1", "2/2 2", "1/1 1" }, seen.ToArray());
			// Deleting page 2 removes its file, and the first two lines of info.vsd both become 1.
			Assert.False(File.Exists(Path.Combine(Painter.Dir, "page2.dat")));
			string[] info = File.ReadAllLines(Path.Combine(Painter.Dir, "info.vsd"));
			Assert.Equal(new[] { "1", "1" }, new[] { info[0], info[1] });
		}

		[Fact]
		public void FillAsksThenFillsWithTheColour()
		{
			Painter.Clean();
			var p = new Painter();
			bool keptOnNo = false;
			ushort[] page = null;
			// (186, 291) asks about the fill. (150, 188) answers No and leaves the page white,
			// while (90, 188) answers Yes.
			p.Run(p.Tap(202, 10), p.Tap(186, 291), p.Tap(150, 188),
				(Action)(() => keptOnNo = Painter.Pixel(100, 150) == Painter.White),
				p.Tap(186, 291), p.Tap(90, 188), (Action)(() => page = Painter.Screen()));
			Assert.True(keptOnNo);
			// The fill reached both (100, 150) and (20, 250), which lie far apart on the page.
			Assert.Equal(Painter.Red, page[150 * 240 + 100]);
			Assert.Equal(Painter.Red, page[250 * 240 + 20]);
		}

		[Fact]
		public void ExportWritesA480x640Jpeg()
		{
			Painter.Clean();
			var p = new Painter();
			string file = Path.Combine(Path.GetTempPath(), "vspainter-export.jpg");
			File.Delete(file);
			// A red stroke crosses y 100 from x 20 to 220. (163, 311) opens the save dialog and
			// Accept enters the path.
			p.Run(p.Tap(202, 10), p.Tap(68, 9), p.Stroke(20, 100, 120, 100, 220, 100),
				p.Tap(163, 311), p.Accept(file), Painter.Wait);
			using (var jpeg = new Bitmap(file))
			{
				// The JPEG is 480x640, twice 240x320, so JPEG (200, 200) maps to page (100, 100)
				// on the stroke and (200, 400) maps to (100, 200) on white. The loose thresholds
				// allow for JPEG loss.
				Assert.Equal(new Size(480, 640), jpeg.Size);
				Color c = jpeg.GetPixel(200, 200);
				Assert.True(c.R > 200 && c.G < 60 && c.B < 60);
				Color w = jpeg.GetPixel(200, 400);
				Assert.True(w.R > 240 && w.G > 240 && w.B > 240);
			}
		}

		static string TwoColourJpeg(int w, int h)
		{
			// The width is part of the name, so the 320- and 640-wide pictures are kept as
			// separate files.
			string file = Path.Combine(Path.GetTempPath(), "vspainter-import-" + w + ".jpg");
			using (var b = new Bitmap(w, h))
			{
				using (Graphics g = Graphics.FromImage(b))
				{
					g.FillRectangle(Brushes.Red, 0, 0, w / 2, h);
					// The blue half starts at w / 2 and is w - w / 2 wide, so an odd width is
					// fully covered too.
					g.FillRectangle(Brushes.Blue, w / 2, 0, w - w / 2, h);
				}
				b.Save(file, ImageFormat.Jpeg);
			}
			return file;
		}

		/// <summary>Import: the open dialog, then the turning screen turned a quarter at a time, and done.</summary>
		static Action[] Import(Painter p, string file, int quarterTurns)
		{
			var steps = new List<Action>();
			steps.AddRange(p.Tap(163, 294));
			steps.Add(p.Accept(file));
			steps.Add(Painter.Wait);
			// Each tap at (95, 25) turns the picture a quarter; (195, 25) then finishes the
			// import.
			for (int i = 0; i < quarterTurns; i++)
				steps.AddRange(p.Tap(95, 25));
			steps.AddRange(p.Tap(195, 25));
			return steps.ToArray();
		}

		/// <summary>
		/// JPEG loss shifts the fields, so red means R above 25 with blue under 6, and Bluish
		/// checks the reverse.
		/// </summary>
		static bool Reddish(ushort px) { return Painter.R(px) > 25 && (px & 31) < 6; }

		static bool Bluish(ushort px) { return Painter.R(px) < 6 && (px & 31) > 25; }

		[Fact]
		public void ImportTurnsThePictureOnThePage()
		{
			Painter.Clean();
			var p = new Painter();
			string file = TwoColourJpeg(320, 240);
			ushort[] page = null;
			// A 320x240 picture, red on the left and blue on the right, is turned once, so red
			// ends at the top (y 60) and blue at the bottom (y 260).
			p.Run(Import(p, file, 1), (Action)(() => page = Painter.Screen()));	// 90°
			Assert.True(Reddish(page[60 * 240 + 120]), "red on top");
			Assert.True(Bluish(page[260 * 240 + 120]), "blue below");
		}

		[Fact]
		public void ImportAt270ScalesAsTheTurningScreenShows()
		{
			Painter.Clean();
			var p = new Painter();
			string file = TwoColourJpeg(640, 480);
			ushort[] page = null;
			// Three quarter turns place the halves of the 640x480 picture the other way round,
			// with blue at the top and red below.
			p.Run(Import(p, file, 3), (Action)(() => page = Painter.Screen()));	// 270°
			Assert.True(Reddish(page[260 * 240 + 120]), "red below");
			Assert.True(Bluish(page[60 * 240 + 120]), "blue on top");
		}

		[Fact]
		public void ASecondImportLandsAsTheTurningScreenShows()
		{
			Painter.Clean();
			var p = new Painter();
			string file = TwoColourJpeg(640, 480);
			ushort[] page = null;
			// The second import, with no turn, lands over the first: red on the left at x 60 and
			// blue on the right at x 180, both at y 90.
			p.Run(Import(p, file, 3), Import(p, file, 0), (Action)(() => page = Painter.Screen()));	// 270°, then 0°
			Assert.True(Reddish(page[90 * 240 + 60]), "red on the left");
			Assert.True(Bluish(page[90 * 240 + 180]), "blue on the right");
		}

		[Fact]
		public void PagesChangedOnlyByACommandAreKept()
		{
			Painter.Clean();
			var p = new Painter();
			string file = TwoColourJpeg(320, 240);
			// Page 1 changes only by the fill and page 2 only by the import, with no stroke on
			// either page, yet both must still reach their files.
			p.Run(p.Tap(202, 10), p.Tap(186, 291), p.Tap(90, 188),	// fill red, Yes
				p.Tap(228, 300),	// a new page: the filled one is written
				Import(p, file, 0));	// then Exit writes it
			Assert.Equal(Painter.Red, Painter.PageFile(1)[150 * 240 + 100]);
			ushort[] second = Painter.PageFile(2);
			Assert.True(Reddish(second[90 * 240 + 60]) && Bluish(second[90 * 240 + 180]));
		}
	}
}
