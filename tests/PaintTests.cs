using System.IO;
using Xunit;

namespace vspainter.Tests
{
	public class PaintTests
	{
		[Fact]
		public void PenStrokeIsSavedOnExit()
		{
			Painter.Clean();
			var p = new Painter();
			p.Run(p.Tap(8, 9), p.Stroke(40, 100, 60, 110, 80, 120, 100, 130));
			Assert.Equal(1, p.Get<int>("CurrentBrush"));
			ushort[] page = Painter.PageFile(1);
			Assert.NotEqual(0xFFFF, page[110 * 240 + 60]);
			Assert.Equal(0xFFFF, page[300 * 240 + 200]);
			Assert.True(File.Exists(Path.Combine(Painter.Dir, "info.vsd")));
		}
	}
}
