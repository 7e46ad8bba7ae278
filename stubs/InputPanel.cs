// Stand-in for Microsoft.WindowsCE.Forms.InputPanel, the soft keyboard of the .NET Compact
// Framework, which the desktop runtime does not have. Only what the program calls: the
// constructor and the EnabledChanged event, which nothing raises here.
using System;

namespace Microsoft.WindowsCE.Forms
{
	public class InputPanel
	{
		public event EventHandler EnabledChanged;
	}
}
