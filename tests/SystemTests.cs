/*
 * Starts the real program as its own process under Mono and drives it with xdotool on the X
 * display, finding its window by its 240x320 geometry. Other tests run the form in-process and
 * feed it system readings through environment variables and folders: a power-supply tree, a small
 * tmpfs mount for storage, and a call-log file used by Phone.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace vspainter.Tests
{
	/// <summary>The start, and what the program asks of the system and the phone.</summary>
	public class SystemTests
	{
		/// <summary>Starts vspainter.exe and gives its 240x320 client window, once it is shown.</summary>
		static Process Start(out string window)
		{
			// Windows are listed before the start, so only a new 240x320 window counts as the
			// program's.
			var before = Windows();
			var psi = new ProcessStartInfo("mono", "vspainter.exe") { WorkingDirectory = Painter.Dir, UseShellExecute = false };
			// MONO_IOMAP=all makes Mono map file paths case-insensitively and with either kind of
			// slash.
			psi.EnvironmentVariables["MONO_IOMAP"] = "all";
			Process program = Process.Start(psi);
			// Polls up to 100 times, 200 ms apart, for about 20 s in all, and stops early if the
			// program exits; window is then left null.
			for (int i = 0; i < 100 && !program.HasExited; i++, Thread.Sleep(200))
				foreach (string w in Windows())
					if (!before.Contains(w))
					{
						window = w;
						return program;
					}
			window = null;
			return program;
		}

		static System.Collections.Generic.List<string> Windows()
		{
			var found = new System.Collections.Generic.List<string>();
			// An empty name pattern matches every visible window, and empty lines from the split
			// are skipped.
			foreach (string w in Painter.Xdotool("search --onlyvisible --name \"\"").Split('\n'))
				if (w != "" && Painter.Xdotool("getwindowgeometry " + w).Contains("Geometry: 240x320"))
					found.Add(w);
			return found;
		}

		static void Pen(string window, string action, int x, int y)
		{
			Painter.Xdotool("mousemove --window " + window + " " + x + " " + y + " " + action);
			// The pause gives the program frames to see each pen event.
			Thread.Sleep(150);
		}

		static void Tap(string window, int x, int y)
		{
			// Moving first puts the pointer in place, so the press and release land on the same
			// point.
			Pen(window, "", x, y);
			Pen(window, "mousedown 1", x, y);
			Pen(window, "mouseup 1", x, y);
		}

		[Fact]
		public void ASecondStartEndsAtOnce()
		{
			Painter.Clean();
			string window, none;
			using (Process first = Start(out window))
			{
				try
				{
					Assert.NotNull(window);
					using (Process second = Start(out none))
					{
						// While the first instance is running, the second start must end by itself
						// within 15 s, with exit code 0 and no window of its own.
						Assert.True(second.WaitForExit(15000));
						Assert.Equal(0, second.ExitCode);
						Assert.Null(none);
					}
					Assert.False(first.HasExited);
				}
				finally
				{
					// Kill runs even after a failed assert, so no instance is left running for the
					// next test.
					first.Kill();
				}
			}
		}

		[Fact]
		public void TheRealProgramStartsDrawsAndExits()
		{
			Painter.Clean();
			string w;
			using (Process program = Start(out w))
			{
				try
				{
					Tap(w, 150, 199);	// French
					Tap(w, 121, 219);	// OK
					// The stroke runs from (60, 150) to (120, 170) in window coordinates, and the
					// later check at x 85..100, y 150..175 lies on it.
					Pen(w, "mousedown 1", 60, 150);
					Pen(w, "", 90, 160);
					Pen(w, "", 120, 170);
					Pen(w, "mouseup 1", 120, 170);
					Tap(w, 89, 310);	// Exit
					Assert.True(program.WaitForExit(20000));
					Assert.Equal(0, program.ExitCode);
				}
				finally
				{
					if (!program.HasExited) program.Kill();
				}
			}
			Assert.Equal("1", File.ReadAllLines(Path.Combine(Painter.Dir, "info.vsd"))[2]);
			Assert.True(Painter.Any(Painter.PageFile(1), 85, 150, 100, 175, Painter.Changed));
		}

		/// <summary>A power-supply folder with one battery at 15%, named by VSP_POWER_SUPPLY.</summary>
		static string Battery15()
		{
			string dir = Path.Combine(Path.GetTempPath(), "vspainter-power");
			Directory.CreateDirectory(Path.Combine(dir, "BAT0"));
			File.WriteAllText(Path.Combine(dir, "BAT0", "type"), "Battery\n");
			File.WriteAllText(Path.Combine(dir, "BAT0", "capacity"), "15\n");
			// The variable is set for this process, so a Painter run in-process reads this folder.
			Environment.SetEnvironmentVariable("VSP_POWER_SUPPLY", dir);
			return dir;
		}

		[Fact]
		public void LowBatteryRaisesTheMarksBelowEachLevel()
		{
			string dir = Battery15();
			try
			{
				var p = new Painter();
				p.Call("Check_Power");
				// At 15%, the general mark and the marks for 30 and 20 are raised. The marks for
				// 10 and 5, levels not above 15, stay 0.
				Assert.Equal(new[] { 1, 1, 1, 0, 0 }, new[] { p.Get<int>("Power_Low"), p.Get<int>("Power_Low_30"), p.Get<int>("Power_Low_20"), p.Get<int>("Power_Low_10"), p.Get<int>("Power_Low_5") });

				Directory.Delete(Path.Combine(dir, "BAT0"), true);	// no battery: unknown, no mark
				p.Call("Check_Power");
				Assert.Equal(0, p.Get<int>("Power_Low") + p.Get<int>("Power_Low_30") + p.Get<int>("Power_Low_20"));
			}
			finally
			{
				Environment.SetEnvironmentVariable("VSP_POWER_SUPPLY", null);
			}
		}

		[Fact]
		public void TheLowBatteryMarkBlinksOnWhenTheCountStepsOver120()
		{
			Battery15();
			try
			{
				Painter.Clean();
				var p = new Painter();
				int count = 0;
				// Starting at 119 and stepping by 2 skips 120. A count back in 0..119 two frames
				// later therefore shows the reset fires on stepping over 120, not only when the
				// count equals it.
				p.Run((Action)(() => { p.Call("Check_Power"); p.Set("Power_Blink", 119); }),	// odd, and the step is 2
					Painter.Wait, Painter.Wait, (Action)(() => count = p.Get<int>("Power_Blink")));
				Assert.InRange(count, 0, 119);
			}
			finally
			{
				Environment.SetEnvironmentVariable("VSP_POWER_SUPPLY", null);
			}
		}

		[Fact]
		public void LowStorageDropsTheNewPage()
		{
			string small = Path.Combine(Path.GetTempPath(), "vspainter-small");
			Directory.CreateDirectory(small);
			// Mounting needs root, and an empty error text means the 1 MiB tmpfs is ready.
			Assert.Equal("", Run("mount", "-t tmpfs -o size=1m tmpfs " + small));
			try
			{
				Painter.Clean();
				var p = new Painter();
				bool kept = false, dropped = false;
				string page1 = Path.Combine(small, "page1.dat");
				// chm is pointed at the small mount. 153604 bytes is one page file: 4 header bytes
				// plus 240 * 320 pixels of 2 bytes each, as PageFile reads it.
				p.Run((Action)(() => p.Set("chm", small + "/")), (Action)(() => File.WriteAllBytes(page1, new byte[153604])),
					p.Tap(228, 300), p.Tap(115, 234),	// only viewed: the page saved before stays
					(Action)(() => kept = File.Exists(page1)), p.Stroke(40, 100, 100, 100),
					p.Tap(228, 300), p.Tap(115, 234),	// next page; the notice's OK
					(Action)(() => dropped = !File.Exists(page1) && p.Get<int>("TotalPage") == 1));
				// Viewing alone keeps page1.dat. Once a stroke is drawn, the next Next leaves
				// page1.dat gone, one page in all, and page 1 current.
				Assert.True(kept);
				Assert.True(dropped);
				Assert.Equal(1, p.Get<int>("CurrentPage"));
			}
			finally
			{
				// The mount is removed even when an assert fails.
				Run("umount", small);
			}
		}

		/// <summary>
		/// Returns the command's error output, which is empty when the command reported nothing.
		/// </summary>
		static string Run(string file, string args)
		{
			var psi = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardError = true };
			using (Process proc = Process.Start(psi))
			{
				string error = proc.StandardError.ReadToEnd();
				proc.WaitForExit();
				return error;
			}
		}

		[Fact]
		public void PhoneCallsAreLoggedAndReadBack()
		{
			string log = Path.Combine(Path.GetTempPath(), "vspainter-test-calls.log");
			File.Delete(log);
			// VSP_CALLLOG names a log file that was just deleted, so no calls are logged yet.
			Environment.SetEnvironmentVariable("VSP_CALLLOG", log);
			try
			{
				// With no log file, GetCallLog gives null rather than an empty array.
				Assert.Null(Phone.GetCallLog());
				// An empty number is refused.
				Assert.False(Phone.MakeCall(""));
				Assert.True(Phone.MakeCall("0612345678", "Élise"));
				Phone.CALLLOGENTRY[] calls = Phone.GetCallLog();
				Assert.Single(calls);
				Assert.Equal("0612345678", calls[0].Number);
				Assert.Equal("Élise", calls[0].Name);
				Assert.True(calls[0].Outgoing);
				Assert.Equal(Phone.CALLLOGENTRY.CallType.Outgoing, calls[0].CallTyp);
				calls[0].Dispose();
			}
			finally
			{
				// The variable is cleared so later tests see no call log.
				Environment.SetEnvironmentVariable("VSP_CALLLOG", null);
			}
		}
	}
}
