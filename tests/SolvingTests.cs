/*
 * Tests dot movement, start picking, marking, turning, restarting and image loading on the view
 * NewView builds, whose maze is simple enough to trace by hand. Input reaches the view as direct
 * calls to its mouse, key, timer and paint handlers through Helpers, so each test replays an exact
 * sequence of events and then reads private fields such as m_Position and m_MarkerImage.
 */
using System.Drawing;
using System.Windows.Forms;
using Galdanor.Irrgarten.Solver;
using Xunit;

namespace Galdanor.Irrgarten.Tests
{
    public class SolvingTests
    {
        /// <summary>
        /// A white 1200 x 1000 maze with a wall at x = 600 to 619, shown at half size in a
        /// 600 x 500 view, so a screen point is half the world point.
        /// </summary>
        private static IrrSolverControl NewView(Point start)
        {
            Bitmap image = new Bitmap(1200, 1000);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Black, 600, 0, 20, 1000);
            }
            IrrSolverControl view = new IrrSolverControl { Size = new Size(600, 500) };
            // An empty point means no load info, so the view waits for a start to be picked; any
            // other point is handed over as the preset start.
            view.LoadImage(image, start.IsEmpty ? null : new LabyrinthLoadInfo("Test", "Test", start));
            // The painted bitmap itself is not needed and is disposed at once.
            Helpers.Paint(view).Dispose();
            return view;
        }

        private static void Mouse(IrrSolverControl view, string handler, int x, int y)
        {
            Helpers.Call(view, handler, new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        }

        private static bool Marked(IrrSolverControl view, int x, int y)
        {
            return Helpers.Get<Bitmap>(view, "m_MarkerImage").GetPixel(x, y).A != 0;
        }

        [Fact]
        public void Click_on_a_free_spot_sets_the_start_and_on_a_wall_does_not()
        {
            using (IrrSolverControl view = NewView(Point.Empty))
            {
                // Screen (305, 250) is world (610, 500), inside the wall, so pressing there starts
                // nothing.
                Mouse(view, "OnMouseDown", 305, 250);
                Assert.False(view.IsRunning);
                // Screen (150, 250) is world (300, 500), a free spot; running is checked only
                // after both press and release.
                Mouse(view, "OnMouseDown", 150, 250);
                Mouse(view, "OnMouseUp", 150, 250);
                Assert.True(view.IsRunning);
                Assert.Equal(new Point(300, 500), Helpers.Position(view));
            }
        }

        [Fact]
        public void Held_arrow_key_moves_the_dot_until_the_wall_stops_it()
        {
            using (IrrSolverControl view = NewView(new Point(562, 500)))
            {
                // Twenty ticks are far more than the 35 pixels from 562 to 597 need at 14 pixels a
                // tick; at 597 the covered pixels reach 599, and one step more would touch 600,
                // the first wall column.
                Helpers.HoldKeys(view, 20, Keys.Right);
                // The wall test covers two pixels beside the centre, corners left out.
                Assert.Equal(597, Helpers.Position(view).X);
            }
        }

        [Fact]
        public void Two_arrow_keys_move_the_dot_diagonally()
        {
            using (IrrSolverControl view = NewView(new Point(300, 500)))
            {
                Helpers.HoldKeys(view, 1, Keys.Right, Keys.Down);
                Assert.Equal(new Point(314, 514), Helpers.Position(view));
            }
        }

        [Fact]
        public void Dragging_moves_the_dot_toward_the_mouse()
        {
            using (IrrSolverControl view = NewView(new Point(300, 500)))
            {
                // The press at screen (150, 250) lands on the dot at world (300, 500), and the
                // move to screen (200, 250) aims at world (400, 500).
                Mouse(view, "OnMouseDown", 150, 250);
                Mouse(view, "OnMouseMove", 200, 250);
                // The move event alone steps the dot 21 pixels, and the five ticks after it end at
                // 399, one short of the aimed point.
                Assert.Equal(new Point(321, 500), Helpers.Position(view));
                Helpers.Tick(view, 5);
                Assert.Equal(new Point(399, 500), Helpers.Position(view));
                Mouse(view, "OnMouseUp", 200, 250);
            }
        }

        [Fact]
        public void Marking_paints_a_five_pixel_trail_only_when_on_and_ClearMarkers_empties_it()
        {
            using (IrrSolverControl view = NewView(new Point(300, 500)))
            {
                // One tick down lays a five-pixel-wide trail below (300, 500) that reaches x 302
                // but not 303.
                Helpers.HoldKeys(view, 1, Keys.Down);
                Assert.True(Marked(view, 302, 510));
                Assert.False(Marked(view, 303, 510));
                view.ClearMarkers();
                Assert.False(Marked(view, 300, 510));
                view.MarkerColor = Color.Transparent;
                Helpers.HoldKeys(view, 1, Keys.Down);
                Assert.False(Marked(view, 300, 530));
            }
        }

        [Fact]
        public void ShowMarker_switches_the_drawing_of_the_marks()
        {
            using (IrrSolverControl view = NewView(new Point(300, 500)))
            {
                // Screen (150, 260) is world (300, 520), on the trail the three ticks laid, and is
                // expected in lime while marks are shown.
                Helpers.HoldKeys(view, 3, Keys.Down);
                using (Bitmap shown = Helpers.Paint(view))
                {
                    Assert.Equal(Color.Lime.ToArgb(), shown.GetPixel(150, 260).ToArgb());
                }
                view.ShowMarker = false;
                using (Bitmap hidden = Helpers.Paint(view))
                {
                    Assert.Equal(Color.White.ToArgb(), hidden.GetPixel(150, 260).ToArgb());
                }
            }
        }

        [Fact]
        public void Turning_turns_the_maze_and_the_dot_and_four_turns_bring_them_back()
        {
            using (IrrSolverControl view = NewView(new Point(300, 500)))
            {
                // The expected numbers fit (x, y) turning into (1000 - y, x), so (300, 500)
                // becomes (500, 300) and the wall columns 600 to 619 become rows, which is why
                // (500, 610) is black.
                view.TurnRight();
                Assert.Equal(new Size(1000, 1200), Helpers.Image(view).Size);
                Assert.Equal(new Point(500, 300), Helpers.Position(view));
                Assert.Equal(0, Helpers.Image(view).GetPixel(500, 610).G);
                view.TurnLeft();
                Assert.Equal(new Point(300, 500), Helpers.Position(view));
                // Turning left fits (x, y) turning into (y, 1200 - x), so (300, 500) becomes (500,
                // 900); with three more left turns that makes four, which restore size and
                // position.
                view.TurnLeft();
                Assert.Equal(new Point(500, 900), Helpers.Position(view));
                view.TurnLeft();
                view.TurnLeft();
                view.TurnLeft();
                Assert.Equal(new Size(1200, 1000), Helpers.Image(view).Size);
                Assert.Equal(new Point(300, 500), Helpers.Position(view));
            }
        }

        [Fact]
        public void Restart_goes_back_to_the_preset_start_or_to_picking_one()
        {
            using (IrrSolverControl view = NewView(new Point(300, 500)))
            {
                Helpers.HoldKeys(view, 1, Keys.Down);
                view.Restart();
                Assert.Equal(new Point(300, 500), Helpers.Position(view));
                Assert.False(Marked(view, 300, 510));
                Assert.True(view.IsRunning);
            }
            using (IrrSolverControl view = NewView(Point.Empty))
            {
                // Only a press, no release, comes before Restart; without a preset start the view
                // goes back to waiting for one.
                Mouse(view, "OnMouseDown", 150, 250);
                view.Restart();
                Assert.False(view.IsRunning);
            }
        }

        [Fact]
        public void LoadImage_scales_to_2000_outside_1000_to_3000_and_turns_to_the_view()
        {
            using (IrrSolverControl view = new IrrSolverControl { Size = new Size(600, 500) })
            {
                // The 500 x 400 image is scaled by 4 to 2000 x 1600, and the start (100, 50) with
                // it to (400, 200).
                view.LoadImage(new Bitmap(500, 400), new LabyrinthLoadInfo("Test", "Test", 100, 50));
                Assert.Equal(new Size(2000, 1600), Helpers.Image(view).Size);
                Assert.Equal(new Point(400, 200), Helpers.Position(view));
                view.LoadImage(new Bitmap(4000, 1000));
                Assert.Equal(new Size(2000, 500), Helpers.Image(view).Size);
                // The portrait 1000 x 1500 image in the landscape view is turned to 1500 x 1000
                // and kept unscaled; the start (100, 50) follows (y, 1000 - x) to (50, 900).
                view.LoadImage(new Bitmap(1000, 1500), new LabyrinthLoadInfo("Test", "Test", 100, 50));
                Assert.Equal(new Size(1500, 1000), Helpers.Image(view).Size);
                Assert.Equal(new Point(50, 900), Helpers.Position(view));
            }
        }

        [Fact]
        public void Menus_follow_the_view()
        {
            using (MainForm form = new MainForm())
            {
                IrrSolverControl view = Helpers.View(form);
                ToolStripMenuItem mark = Helpers.MenuItem(form, "&Wege markieren");
                // Both switches are expected on at first, so one click turns each off and unchecks
                // its item.
                mark.PerformClick();
                Assert.Equal(Color.Transparent, view.MarkerColor);
                Assert.False(mark.Checked);
                ToolStripMenuItem show = Helpers.MenuItem(form, "Wegmarkierungen &anzeigen");
                show.PerformClick();
                Assert.False(view.ShowMarker || show.Checked);
                view.LoadImage(new Bitmap(1200, 1000));
                // The Irrgarten menu's opening handler is called directly because the menu is
                // never opened; with no start picked for the new image, restarting is expected off
                // and turning on.
                Helpers.Call(form, "menuLabyrinth_DropDownOpening", form, System.EventArgs.Empty);
                Assert.False(Helpers.MenuItem(form, "&Neu starten").Enabled);
                Assert.True(Helpers.MenuItem(form, "&Drehen (entgegen Uhrzeigersinn)").Enabled);
            }
        }
    }
}
