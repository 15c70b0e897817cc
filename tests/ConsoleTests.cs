using System.Windows.Forms;
using Dport_Lite;
using Xunit;
using static DportLite.Tests.TheProgram;

namespace DportLite.Tests
{
    public class ConsoleTests
    {
        [Fact]
        public void ToggleShowsTheConsoleWhichClearsHidesAndClosesToHidden()
        {
            Run((form, terminal) =>
            {
                CheckBox toggle = Find<CheckBox>(terminal, "cbxConsole");
                extConsole console = extConsole.globalRef;
                toggle.Checked = true;
                Assert.True(console.Visible);
                console.Error("entry", ": Test :");
                Click(console, "btnClearConsole");
                Assert.Equal("", console.rtfConsole.Text);

                console.Close();
                Assert.False(console.Visible);
                Assert.False(console.IsDisposed);
                Assert.False(toggle.Checked);

                toggle.Checked = true;
                Assert.True(console.Visible);
                Click(console, "btnHide");
                Assert.False(console.Visible);
            });
        }
    }
}
