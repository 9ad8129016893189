/*
 * Describes one labyrinth to load: the resource to read, a name to show users and a start
 * position, set through constructor overloads or the settable properties.
 */
using System.Drawing;

namespace Galdanor.Irrgarten.Solver {

    public class LabyrinthLoadInfo {

        // Constructors

        public LabyrinthLoadInfo() { }

        /// <summary>
        /// The display name falls back to the resource name when no separate one is given.
        /// </summary>
        public LabyrinthLoadInfo(string resourceName) {

            ResourceName = resourceName;
            DisplayName = resourceName;
        }

        public LabyrinthLoadInfo(string displayName, string resourceName) {

            ResourceName = resourceName;
            DisplayName = displayName;
        }

        public LabyrinthLoadInfo(string displayName, string resourceName, Point startPos) {

            DisplayName = displayName;
            ResourceName = resourceName;
            StartPosition = startPos;
        }

        public LabyrinthLoadInfo(string displayName, string resourceName, int x, int y) {

            DisplayName = displayName;
            ResourceName = resourceName;
            StartPosition = new Point(x, y);
        }

        #region Properties

        public string DisplayName { get; set; }

        public string ResourceName { get; set; }

        /// <summary>
        /// Stays at (0, 0), the default Point, unless a constructor with a position is used or it
        /// is set later.
        /// </summary>
        public Point StartPosition { get; set; }
        #endregion
    }
}
