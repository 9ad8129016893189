/*
 * Tests the bundled mazes through the main form's menu, and the block-maze format through
 * Irrgarten. The menu tests click items on a real MainForm and read the view's private state
 * through Helpers. The format tests build a stream with BlockData, read it back through the
 * Irrgarten constructor and check the drawn bitmap, the refused inputs and loading from files into
 * a free-standing IrrSolverControl.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Galdanor.Irrgarten.Solver;
using Xunit;

namespace Galdanor.Irrgarten.Tests
{
    public class BlockMazeTests
    {
        [Fact]
        public void Each_bundled_maze_loads_with_the_dot_at_its_start_free_to_step()
        {
            using (MainForm form = new MainForm())
            {
                IrrSolverControl view = Helpers.View(form);
                // Each maze entry is clicked in turn on the same form, so the checks below apply
                // to the maze just selected; the item text names the failing maze in the message.
                foreach (ToolStripMenuItem item in Helpers.MenuItem(form, "&Irrgarten auswählen").DropDownItems)
                {
                    item.PerformClick();
                    Point start = Helpers.Position(view);
                    Assert.True(view.IsRunning, item.Text);
                    Assert.Equal(Helpers.Get<Point>(view, "m_InitialPosition"), start);
                    Assert.True((bool)Helpers.Call(view, "CheckCanMoveTo", start), item.Text);
                    bool moved = false;
                    // Each key is tried from wherever the previous key left the dot, and moved
                    // stays true once any tick has changed the position, so one open direction is
                    // enough.
                    foreach (Keys key in new[] { Keys.Left, Keys.Right, Keys.Up, Keys.Down })
                    {
                        Helpers.HoldKeys(view, 1, key);
                        moved |= Helpers.Position(view) != start;
                    }
                    Assert.True(moved, item.Text);
                }
            }
        }

        [Fact]
        public void Random_start_shows_all_mazes_in_a_round_and_none_twice_in_a_row()
        {
            using (MainForm form = new MainForm())
            {
                IrrSolverControl view = Helpers.View(form);
                ToolStripMenuItem random = Helpers.MenuItem(form, "&Zufälligen Irrgarten starten");
                // The info text stands for the shown maze; the maze the form opens with is the
                // first entry, so 47 clicks give 48 entries.
                List<string> shown = new List<string> { view.BuildInfoText() };
                for (int i = 1; i < 48; i++)
                {
                    random.PerformClick();
                    shown.Add(view.BuildInfoText());
                }
                // The first 16 entries, the starting maze included, must all differ, so one round
                // shows every bundled maze once.
                Assert.Equal(16, shown.Take(16).Distinct().Count());
                for (int i = 1; i < shown.Count; i++)
                {
                    Assert.NotEqual(shown[i - 1], shown[i]);
                }
            }
        }

        /// <summary>
        /// Block-maze data as the format has it; true is a wall block.
        /// </summary>
        private static byte[] BlockData(params bool[][] rows)
        {
            // The bytes written are the ASCII tag rrib, then the row count as BinaryWriter's
            // four-byte integer, then each row as its BitLine writes itself; rows may differ in
            // length.
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write(Encoding.ASCII.GetBytes("rrib"));
            writer.Write(rows.Length);
            foreach (bool[] row in rows)
            {
                BitLine line = new BitLine(row.Length);
                for (int i = 0; i < row.Length; i++)
                {
                    line[i] = row[i];
                }
                line.WriteTo(writer);
            }
            return stream.ToArray();
        }

        [Fact]
        public void Block_data_reads_back_and_draws_each_block_in_its_place()
        {
            byte[] data = BlockData(new[] { true, false, true }, new[] { false, true });
            using (Bitmap bitmap = new Irrgarten(new MemoryStream(data)).CreateBitmap())
            {
                Assert.Equal(new Size(30, 20), bitmap.Size);
                int[] expected = { 0, 255, 0, 255, 0, 255 };
                for (int i = 0; i < 6; i++)
                {
                    // Cell i is sampled at the centre of column i % 3 and row i / 3; for i = 5
                    // that is (25, 15), the third cell of the two-cell second row, which the data
                    // never sets and which is expected free with green 255, while walls read 0.
                    Assert.Equal(expected[i], bitmap.GetPixel(i % 3 * 10 + 5, i / 3 * 10 + 5).G);
                }
            }
        }

        [Fact]
        public void Data_without_rrib_or_ending_early_is_refused()
        {
            Assert.Throws<InvalidDataException>(() => new Irrgarten(new MemoryStream(Encoding.ASCII.GetBytes("\u0089PNG\r\n"))));
            byte[] data = BlockData(new[] { true, true });
            // Data that stops two bytes before its end must fail with EndOfStreamException.
            Assert.Throws<EndOfStreamException>(() => new Irrgarten(new MemoryStream(data, 0, data.Length - 2)));
        }

        [Fact]
        public void Block_file_and_image_file_load_into_the_view()
        {
            string blockFile = Path.Combine(Path.GetTempPath(), "Test.blockirr");
            string imageFile = Path.Combine(Path.GetTempPath(), "Test.png");
            File.WriteAllBytes(blockFile, Solver.Properties.Resources.Block_01);
            using (Bitmap bitmap = new Bitmap(1200, 1000))
            {
                bitmap.Save(imageFile);
            }
            using (IrrSolverControl view = new IrrSolverControl { Size = new Size(600, 500) })
            {
                view.LoadIrrgarten(new Irrgarten(blockFile));
                Assert.True(view.IsLoaded && !view.IsRunning);
                Assert.Equal(2000, Helpers.Image(view).Width);
                using (Image image = Image.FromFile(imageFile))
                {
                    view.LoadImage(image);
                }
                // 1200 x 1000 lies inside the 1000 to 3000 range and matches the view's landscape
                // shape, so the image is expected at its own size.
                Assert.Equal(new Size(1200, 1000), Helpers.Image(view).Size);
            }
        }
    }
}
