/*
 * Calls the form's page bookkeeping by reflection: PageChange names the page file, checkpage fills
 * the current page's slot in xpage and xnpage, and deletepage shifts the later slots down.
 */
using System.IO;
using Xunit;

namespace vspainter.Tests
{
	public class PageTests
	{
		[Fact]
		public void PageBookkeepingMapsSlotsAndClosesTheGap()
		{
			var p = new Painter();
			p.Call("PageChange", 42);
			Assert.Equal("page42.dat", p.Get<string>("npage"));
			p.Call("PageChange", 100);
			Assert.Equal("page42.dat", p.Get<string>("npage"));

			int[] xpage = p.Get<int[]>("xpage"), xnpage = p.Get<int[]>("xnpage");
			xpage[1] = 1; xpage[2] = 1; xnpage[1] = 1; xnpage[2] = 2;
			p.Set("CurrentPage", 3);
			p.Call("checkpage");
			Assert.Equal(3, xnpage[3]);
			Assert.Equal(1, xpage[3]);

			p.Set("CurrentPage", 2);
			p.Call("deletepage");
			// Deleting page 2 moves page 3's slot down into its place and clears the last slot.
			Assert.Equal(new[] { 1, 3, 0 }, new[] { xnpage[1], xnpage[2], xnpage[3] });
		}
	}
}
