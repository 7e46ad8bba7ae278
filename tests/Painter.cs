using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using vspainter;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace vspainter.Tests
{
	/// <summary>
	/// Runs the program in this process as Form1_Load starts it, on the X display of DISPLAY.
	/// The steps of a script run one a timer tick (every 40 ms, some frames apart), from inside
	/// the program's own loops; pen steps go through the form's mouse handlers.
	/// </summary>
	class Painter
	{
		public static readonly string Dir = Path.GetDirectoryName(typeof(Form1).Assembly.Location);
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public readonly Form1 Form = new Form1();

		public const ushort White = 0xFFFF, Red = 0xF800;

		public static bool Changed(ushort px) { return px != White; }

		/// <summary>The red (0..31) and green (0..63) of an RGB565 pixel.</summary>
		public static int R(int c) { return c >> 11; }
		public static int G(int c) { return (c >> 5) & 63; }

		/// <summary>A fresh start: no pages and no info.vsd, so the intro comes first.</summary>
		public static void Clean()
		{
			foreach (string f in Directory.GetFiles(Dir, "page*.dat"))
				File.Delete(f);
			File.Delete(Path.Combine(Dir, "info.vsd"));
		}

		public T Get<T>(string field)
		{
			return (T)typeof(Form1).GetField(field, Members).GetValue(Form);
		}

		public void Set(string field, object value)
		{
			typeof(Form1).GetField(field, Members).SetValue(Form, value);
		}

		public object Call(string method, params object[] args)
		{
			return typeof(Form1).GetMethod(method, Members).Invoke(Form, args);
		}

		void Mouse(string handler, int x, int y, MouseButtons button)
		{
			Call(handler, new MouseEventArgs(button, 1, x, y, 0));
		}

		public Action Down(int x, int y) { return () => Mouse("OnMouseDown", x, y, MouseButtons.Left); }
		public Action Move(int x, int y) { return () => Mouse("OnMouseMove", x, y, MouseButtons.Left); }
		public Action Up(int x, int y) { return () => Mouse("OnMouseUp", x, y, MouseButtons.Left); }
		public static Action Wait { get { return () => { }; } }

		/// <summary>A tap: pen down, lifted in the same place, then a pause.</summary>
		public Action[] Tap(int x, int y)
		{
			return new[] { Down(x, y), Up(x, y), Wait };
		}

		/// <summary>A stroke through the points, pen down at the first and lifted at the last.</summary>
		public Action[] Stroke(params int[] xy)
		{
			var steps = new List<Action> { Down(xy[0], xy[1]) };
			for (int i = 2; i < xy.Length; i += 2)
				steps.Add(Move(xy[i], xy[i + 1]));
			steps.Add(Up(xy[xy.Length - 2], xy[xy.Length - 1]));
			steps.Add(Wait);
			return steps.ToArray();
		}

		/// <summary>
		/// Starts the program and plays the script (the intro's OK first when there is no info.vsd),
		/// then taps Exit unless the script ended the program itself.
		/// </summary>
		public void Run(params object[] script)
		{
			var steps = new Queue<Action>();
			if (!File.Exists(Path.Combine(Dir, "info.vsd")))
				foreach (Action a in Tap(121, 219)) steps.Enqueue(a);
			foreach (object s in script)
				foreach (Action a in s as Action[] ?? new[] { (Action)s }) steps.Enqueue(a);
			foreach (Action a in Tap(89, 310)) steps.Enqueue(a);
			Exception failed = null;
			var timer = new Timer { Interval = 40 };
			DateTime end = DateTime.Now.AddSeconds(60);
			timer.Tick += (o, e) =>
			{
				try
				{
					if (steps.Count > 0) steps.Dequeue()();
					else if (DateTime.Now > end) Set("m_done", true);
				}
				catch (Exception x)
				{
					failed = failed ?? x;
					steps.Clear();
				}
			};
			timer.Start();
			try
			{
				Call("Form1_Load", this, EventArgs.Empty);
			}
			finally
			{
				timer.Dispose();
			}
			if (failed != null)
				throw new Exception("a step failed", failed);
		}

		/// <summary>Types the file name into the open file dialog and presses Save or Open.</summary>
		public Action Accept(string file)
		{
			return () =>
			{
				foreach (Form f in Application.OpenForms)
					if (f != Form)
					{
						foreach (Control c in f.Controls)
							if (c.GetType() == typeof(ComboBox) && !c.Text.Contains("*."))
								c.Text = file;
						foreach (Control c in f.Controls)
							if (c is Button && (c.Text == "Save" || c.Text == "Open"))
								((Button)c).PerformClick();
						return;
					}
				throw new InvalidOperationException("no file dialog is open");
			};
		}

		/// <summary>A device button (an X key) held for a few frames.</summary>
		public static Action[] Key(string key)
		{
			return new Action[] { () => Xdotool("keydown " + key), Wait, () => Xdotool("keyup " + key), Wait };
		}

		public static string Xdotool(string args)
		{
			var psi = new System.Diagnostics.ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true };
			using (var proc = System.Diagnostics.Process.Start(psi))
			{
				string output = proc.StandardOutput.ReadToEnd();
				proc.WaitForExit();
				return output;
			}
		}

		/// <summary>A pixel of the screen buffer.</summary>
		public static int Pixel(int x, int y)
		{
			return VsGraph.VsGetPixel(x, y);
		}

		/// <summary>Whether any pixel of the rectangle, both corners inclusive, passes the test.</summary>
		public static bool Any(ushort[] page, int x1, int y1, int x2, int y2, Func<ushort, bool> test)
		{
			for (int y = y1; y <= y2; y++)
				for (int x = x1; x <= x2; x++)
					if (test(page[y * 240 + x]))
						return true;
			return false;
		}

		/// <summary>The page as the program holds it (Data[0]), as 240x320 RGB565 pixels.</summary>
		public ushort[] Page()
		{
			IntPtr page = Get<IntPtr[]>("Data")[0];
			var px = new ushort[240 * 320];
			for (int i = 0; i < px.Length; i++)
				px[i] = (ushort)VsGraph.VsGetPixelFromSpriteRaw(page, i % 240, i / 240);
			return px;
		}

		/// <summary>The screen buffer now, as 240x320 RGB565 pixels.</summary>
		public static ushort[] Screen()
		{
			var px = new ushort[240 * 320];
			for (int i = 0; i < px.Length; i++)
				px[i] = (ushort)VsGraph.VsGetPixel(i % 240, i / 240);
			return px;
		}

		/// <summary>The page file of page n (its slot), as 240x320 RGB565 pixels.</summary>
		public static ushort[] PageFile(int slot)
		{
			byte[] b = File.ReadAllBytes(Path.Combine(Dir, "page" + slot + ".dat"));
			var px = new ushort[240 * 320];
			Buffer.BlockCopy(b, 4, px, 0, px.Length * 2);
			return px;
		}
	}
}
