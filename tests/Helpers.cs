/*
 * Drives IrrSolverControl and MainForm by reflection: Get reads a field by name, Call invokes a
 * method by name, and Tick, HoldKeys and Paint build on Call to replay timer, key and paint events
 * in a fixed order. Test parallelization is off for the whole assembly, so the tests run one at a
 * time.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Galdanor.Irrgarten.Solver;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Galdanor.Irrgarten.Tests
{
    /// <summary>
    /// Reaches the private state and handlers of the forms and the view, the way the running
    /// program's events do.
    /// </summary>
    internal static class Helpers
    {
        /// <summary>
        /// Public and non-public instance members both, so private fields and protected handlers
        /// are reachable.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public static T Get<T>(object obj, string field)
        {
            // GetField searches from the runtime type, which does not reach a private field
            // declared on a base class; the null FieldInfo then makes GetValue throw.
            return (T)obj.GetType().GetField(field, Any).GetValue(obj);
        }

        public static object Call(object obj, string method, params object[] args)
        {
            // The search climbs from the runtime type through each base type and takes the first
            // method with the given name and parameter count, so an override on the view is found
            // before the Control method it overrides; argument types are not compared.
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Any | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == method && m.GetParameters().Length == args.Length)
                    {
                        return m.Invoke(obj, args);
                    }
                }
            }
            throw new MissingMethodException(method);
        }

        public static Point Position(IrrSolverControl view)
        {
            return Get<Point>(view, "m_Position");
        }

        public static Bitmap Image(IrrSolverControl view)
        {
            return Get<Bitmap>(view, "m_IrrImage");
        }

        public static void Tick(IrrSolverControl view, int count)
        {
            for (int i = 0; i < count; i++)
            {
                Call(view, "timerMove_Tick", view, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Holds the keys down for some timer ticks, then lets them go.
        /// </summary>
        public static void HoldKeys(IrrSolverControl view, int ticks, params Keys[] keys)
        {
            // All keys go down before any tick, so keys held together act in the same ticks, as
            // the diagonal move test needs.
            foreach (Keys key in keys)
            {
                Call(view, "OnKeyDown", new KeyEventArgs(key));
            }
            Tick(view, ticks);
            foreach (Keys key in keys)
            {
                Call(view, "OnKeyUp", new KeyEventArgs(key));
            }
        }

        /// <summary>
        /// Paints the view into a bitmap of its size; painting also sets the screen mapping.
        /// </summary>
        public static Bitmap Paint(IrrSolverControl view)
        {
            Bitmap bitmap = new Bitmap(view.Width, view.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                Call(view, "OnPaint", new PaintEventArgs(g, view.ClientRectangle));
            }
            return bitmap;
        }

        public static ToolStripMenuItem MenuItem(MainForm form, string text)
        {
            // Only items directly under each top-level menu are searched, so deeper entries such
            // as the single mazes are reached through DropDownItems.
            foreach (ToolStripMenuItem menu in form.MainMenuStrip.Items)
            {
                foreach (ToolStripItem item in menu.DropDownItems)
                {
                    if (item.Text == text)
                    {
                        return (ToolStripMenuItem)item;
                    }
                }
            }
            throw new ArgumentException(text);
        }

        public static IrrSolverControl View(MainForm form)
        {
            return Get<IrrSolverControl>(form, "m_View");
        }
    }
}
