/*
 * Checks how the program comes up: the main form's three menus, its 16 maze entries, and a view
 * placed in a panel and already running. Then it checks the info text the view builds, and that
 * the About dialog shows a given text.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Galdanor.Irrgarten.Solver;
using Xunit;

namespace Galdanor.Irrgarten.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainForm_comes_up_with_menus_bundled_mazes_and_view()
        {
            using (MainForm form = new MainForm())
            {
                Assert.Equal(new[] { "&Datei", "&Irrgarten", "&Info" }, form.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.Equal(16, Helpers.MenuItem(form, "&Irrgarten auswählen").DropDownItems.Count);
                IrrSolverControl view = Helpers.View(form);
                Assert.IsType<Panel>(view.Parent);
                Assert.True(view.IsRunning);
            }
        }

        [Fact]
        public void Info_text_tells_size_scale_start_and_position()
        {
            using (IrrSolverControl view = new IrrSolverControl { Size = new Size(600, 500) })
            {
                Assert.Equal("Kein Irrgarten geladen.", view.BuildInfoText());
                // The 500 x 400 image is scaled by 4, which the size, scale and start lines show;
                // the position equals the start because nothing has moved yet.
                view.LoadImage(new Bitmap(500, 400), new LabyrinthLoadInfo("Test", "Test", 100, 50));
                string text = view.BuildInfoText();
                Assert.Contains("Bildgröße: 2000 x 1600 Pixel", text);
                Assert.Contains("Skalierungsfaktor: 4", text);
                Assert.Contains("Startposition: 400, 200", text);
                Assert.Contains("Aktuelle Position: 400, 200", text);
                // Loading without load info leaves no preset start, which the text reports as
                // keine vorgegeben.
                view.LoadImage(new Bitmap(1500, 1200));
                Assert.Contains("Startposition: keine vorgegeben", view.BuildInfoText());
            }
        }

        [Fact]
        public void About_dialog_shows_the_given_text()
        {
            using (AboutDialog dialog = new AboutDialog())
            {
                dialog.SetInfoText("Zeile 1\r\nZeile 2");
                TextBox box = dialog.Controls.OfType<TextBox>().Single();
                Assert.Equal("Zeile 1\r\nZeile 2", box.Text);
                Assert.True(box.ReadOnly && box.Multiline);
            }
        }
    }
}
