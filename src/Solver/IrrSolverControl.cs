using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;


namespace Galdanor.Irrgarten.Solver
{
    /// <summary>
    /// The maze is held at image resolution in m_IrrImage. The trail lives in a same-sized
    /// transparent m_MarkerImage, and both are scaled into the control when painted. All game logic
    /// works in image (world) coordinates.
    /// </summary>
    public class IrrSolverControl : UserControl
    {
        #region private types

        /// <summary>
        /// The values run clockwise from North. None means no movement and is returned unchanged by
        /// the turn and mirror helpers.
        /// </summary>
        private enum Direction
        {
            None = 0,
            North = 1,
            Northeast = 2,
            East = 3,
            Southeast = 4,
            South = 5,
            Southwest = 6,
            West = 7,
            Northwest = 8
        }

        /// <summary>
        /// Drawing means the left mouse button is held and the dot follows the mouse. Running means
        /// a start is set and the arrow keys steer.
        /// </summary>
        private enum GameState
        {
            NotStarted = 0, // Start-Position ist noch nicht gesetzt
            Running = 1,    // das Labyrint soll gelöst werden
            Drawing = 2     // Stift ist gesenkt
        }

        #endregion
        #region Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timerMove;

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerMove = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timerMove
            // 
            this.timerMove.Interval = 50;
            this.timerMove.Tick += new System.EventHandler(this.timerMove_Tick);
            // 
            // IrrSolverControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(10F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.Name = "IrrSolverControl";
            this.Size = new System.Drawing.Size(250, 231);
            this.ResumeLayout(false);

        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                // Both bitmaps hold GDI resources and are owned by this control.
                if (m_MarkerImage != null)
                {
                    m_MarkerImage.Dispose();
                    m_MarkerImage = null;
                }

                if (m_IrrImage != null)
                {
                    m_IrrImage.Dispose();
                    m_IrrImage = null;
                }
            }
            
            base.Dispose(disposing);
        }

        #endregion
        #region ctor, properties

		public IrrSolverControl()
		{
            InitializeComponent();
			// Double buffering avoids flicker while the dot is repainted every 50 ms.
			DoubleBuffered = true;
		}

        private Color m_MarkerColor = Color.Lime;

        public Color MarkerColor
        {
            get
            {
                return m_MarkerColor;
            }
            set
            {
                m_MarkerColor = value;
            }
        }

        public bool IsLoaded 
        { 
            get
            {
                return m_IrrImage != null;
            }
        }

        public bool IsRunning
        {
            get
            {
                if (m_IrrImage == null) return false;
                // This is also true while the mouse is steering the dot (Drawing).
                return m_State != GameState.NotStarted;
            }
        }

        private bool m_ShowMarker = true;

        public bool ShowMarker
        {
            get
            {
                return m_ShowMarker;
            }
            set
            {
                if (m_ShowMarker == value)
                {
                    return;
                }
                m_ShowMarker = value;

                Invalidate();
            }
        }

        #endregion
        #region private variables

        /// <summary>
		/// Labyrinth-Bild-Quelle
		/// </summary>
		private Bitmap m_IrrImage;
		
		/// <summary>
		/// Kontrollflächendarstellungsbild
		/// </summary>
		private Bitmap m_MarkerImage;

		/// <summary>
		/// akt. Kerbe-Position, in Labyrinth (aka. Bild)-Koordinaten, relativ zu links oben. Kann auch leer sein, wenn noch nicht am Start platziert
		/// </summary>
		private Point m_Position;

        /// <summary>
        /// ursprüngliche Startposition (Crash-Position) ... = Empty wenn noch nicht am Start
        /// </summary>
        private Point m_InitialPosition;

		/// <summary>
		/// Spielstatus
		/// </summary>
        private GameState m_State;

		/// <summary>
		/// Umrechnungsfaktor: Bild-Pixel pro Form-(Monitor-)Pixel
		/// </summary>
		private double m_DrawFactor;

		/// <summary>
		/// Form-Koordinaten des (außerhalb des sichtbaren Bildbereiches liegenden) Punktes (0,0) des Bildes, um den Bild zentriert darzustellen. 
		/// </summary>
		private Point m_DrawOffset;

		/// <summary>
		/// letzte bekannte Mausposition, in Form-(Monitor-)Koordinaten
		/// </summary>
		private Point m_LastMouseLocation;

        /// <summary>
        /// Faktor, um IRR-Bilder auf 2000-Pixel-Seitenlänge zu skalieren
        /// </summary>
        private double m_ImageScaleFactor;

        private int m_KeyXPressed;

        private int m_KeyYPressed;

        #endregion
        #region private functions

        /// <summary>
        /// Beschreibt den geladenen Irrgarten: Bildgröße, Skalierungsfaktor, Start und Position
        /// </summary>
        public string BuildInfoText()
        {
            if (m_IrrImage == null)
            {
                return "Kein Irrgarten geladen.";
            }
            string txt = string.Empty;
            txt += string.Format("Bildgröße: {0} x {1} Pixel", m_IrrImage.Width, m_IrrImage.Height) + Environment.NewLine;
            txt += string.Format("Skalierungsfaktor: {0:0.###}", m_ImageScaleFactor) + Environment.NewLine;
            if (m_InitialPosition.IsEmpty)
            {
                txt += "Startposition: keine vorgegeben" + Environment.NewLine;
            }
            else
            {
                txt += string.Format("Startposition: {0}, {1}", m_InitialPosition.X, m_InitialPosition.Y) + Environment.NewLine;
            }
            if (m_State == GameState.NotStarted)
            {
                txt += "Aktuelle Position: noch nicht gesetzt";
            }
            else
            {
                txt += string.Format("Aktuelle Position: {0}, {1}", m_Position.X, m_Position.Y);
            }
            return txt;
        }
        
		/// <summary>
		/// Ermittelt anhand der aktuell gehaltenen Pfeiltasten die Richtung, stoppt ggfs. Timer
		/// </summary>
		private void MoveAccordingPressedKeys()
		{
			// Irrpunkt wandern ....

			if (m_KeyXPressed == 0 && m_KeyYPressed == 0)
			{
				StopTimerIfNotRequired();
				return;
			}

			Direction dir = Direction.None;

			// The two held axes combine into one of eight directions, for example Left plus Up
			// gives Northwest.
			if (m_KeyXPressed == -1)
			{
				if (m_KeyYPressed == -1)
				{
					dir = Direction.Northwest;
				}
				else if (m_KeyYPressed == 1)
				{
					dir = Direction.Southwest;
				}
				else
				{
					dir = Direction.West;
				}
			}
			else if (m_KeyXPressed == 1)
			{
				if (m_KeyYPressed == -1)
				{
					dir = Direction.Northeast;
				}
				else if (m_KeyYPressed == 1)
				{
					dir = Direction.Southeast;
				}
				else
				{
					dir = Direction.East;
				}
			}
			else if (m_KeyYPressed == -1)
			{
				dir = Direction.North;
			}
			else if (m_KeyYPressed == 1)
			{
				dir = Direction.South;
			}

			if (dir != Direction.None)
			{
				TryMoveCursorTo(dir);
			}
		}

		/// <summary>
		/// Linksdrehung
		/// </summary>
		/// <param name="dir"></param>
		/// <returns></returns>
		private static Direction TurnLeft(Direction dir)
		{
			switch (dir)
			{
				case Direction.North:
					return Direction.Northwest;
				case Direction.Northwest:
					return Direction.West;
				case Direction.West:
					return Direction.Southwest;
				case Direction.Southwest:
					return Direction.South;
				case Direction.South:
					return Direction.Southeast;
				case Direction.Southeast:
					return Direction.East;
				case Direction.East:
					return Direction.Northeast;
				case Direction.Northeast:
					return Direction.North;
			}
			return dir;
		}

		/// <summary>
		/// Rechtsdrehung
		/// </summary>
		/// <param name="dir"></param>
		/// <returns></returns>
		private static Direction TurnRight(Direction dir)
		{
			switch (dir)
			{
				case Direction.North:
					return Direction.Northeast;
				case Direction.Northeast:
					return Direction.East;
				case Direction.East:
					return Direction.Southeast;
				case Direction.Southeast:
					return Direction.South;
				case Direction.South:
					return Direction.Southwest;
				case Direction.Southwest:
					return Direction.West;
				case Direction.West:
					return Direction.Northwest;
				case Direction.Northwest:
					return Direction.North;
			}
			return dir;
		}

		/// <summary>
		/// Spiegelung in X-Richtung
		/// </summary>
		/// <param name="dir"></param>
		/// <returns></returns>
		private static Direction MirrorX(Direction dir)
		{
			switch (dir)
			{
                case Direction.Northwest: return Direction.Northeast;
                case Direction.West: return Direction.East;
                case Direction.Southwest: return Direction.Southeast;
                    
				case Direction.Northeast: return Direction.Southeast;
				case Direction.East: return Direction.West;
				case Direction.Southeast: return Direction.Southwest;
			}
			return dir;
		}

		/// <summary>
		/// Spiegelung in Y-Richtung
		/// </summary>
		/// <param name="dir"></param>
		/// <returns></returns>
		private static Direction MirrorY(Direction dir)
		{
			switch (dir)
			{
                case Direction.North: return Direction.South;
                case Direction.South: return Direction.North;
                    
				case Direction.Northeast: return Direction.Southeast;
				case Direction.Northwest: return Direction.Southwest;
				case Direction.Southeast: return Direction.Northeast;
				case Direction.Southwest: return Direction.Northwest;
			}
			return dir;
		}

		/// <summary>
		/// Prüft, ob der betreffende Bild-Pixel dunkel ist (Standard: Rot + Grün + Blau < 256)
		/// </summary>
		/// <param name="xWorld"></param>
		/// <param name="yWorld"></param>
		/// <returns></returns>
		private bool IsBlockedPixel(int xWorld, int yWorld)
		{
			// Positions off the image count as walls, so the dot can never leave the picture.
			if (!IsValidImagePos(xWorld, yWorld))
			{
				return true;
			}
			Color clr = m_IrrImage.GetPixel(xWorld, yWorld);
			// Dark means R + G + B below 256. Example: (85, 85, 85) gives 255 and is a wall, while
			// (86, 85, 85) gives 256 and is free.
			int sum = clr.R + clr.G + clr.B;
			return sum < 256;
		}

		/// <summary>
		/// Malt potentiell sichtbare Punkte (auf Labyrinthbild-Koordinaten) auf das Small-Canvas
		/// </summary>
		/// <param name="xWorld"></param>
		/// <param name="yWorld"></param>
		private void MarkPixel(int xWorld, int yWorld)
        {
            if (m_MarkerImage == null)
            {
                return;
            }
            // Setting MarkerColor to Transparent turns marking off without touching existing
            // marks.
            if (m_MarkerColor == Color.Transparent)
            {
                return;
            }

			// Marks are never painted onto wall pixels, so the trail never covers the maze lines.
			if (IsBlockedPixel(xWorld, yWorld))
			{
				return;
			}
            m_MarkerImage.SetPixel(xWorld, yWorld, m_MarkerColor);
		}

		/// <summary>
		/// Malt potentiell sichtbare Umgebungspunkte (auf Labyrinthbild-Koordinaten) auf das Small-Canvas
		/// </summary>
		/// <param name="worldPos"></param>
		private void MarkPosition(Point worldPos)
		{
			MarkPosition(worldPos.X, worldPos.Y);
		}

		/// <summary>
		/// Malt potentiell sichtbare Umgebungspunkte (auf Labyrinthbild-Koordinaten) auf das Small-Canvas
		/// </summary>
		/// <param name="xWorld"></param>
		/// <param name="yWorld"></param>
		private void MarkPosition(int xWorld, int yWorld)
		{
			for (int dx = -2; dx <= 2; dx++)
			{
				for (int dy = -2; dy <= 2; dy++)
				{
					if ((dx == 2 || dx == -2) && (dy == 2 || dy == -2))
					{
						// Eckpunkte, erspart Flanken ;-)
						continue;
					}
					MarkPixel(xWorld + dx, yWorld + dy);
				}
			}
		}

		/// <summary>
		/// Prüft, ob an der angegebenen Position nicht bereits ein Wall ist. 
		/// Bricht ab, sobald mehr als 2 Wände im 5-er-Fadenkreuz vom Mittelpunkt aus liegen
		/// </summary>
		/// <param name="worldPos"></param>
		/// <returns></returns>
		private bool CheckCanMoveTo(Point worldPos)
		{
			return CheckCanMoveTo(worldPos.X, worldPos.Y);
		}

		/// <summary>
		/// Prüft, ob an der angegebenen Position nicht bereits ein Wall ist. 
		/// Bricht ab, sobald mehr als 2 Wände im 5-er-Fadenkreuz vom Mittelpunkt aus liegen
		/// </summary>
		/// <param name="worldX"></param>
		/// <param name="worldY"></param>
		/// <returns></returns>
		private bool CheckCanMoveTo(int worldX, int worldY)
		{
			// The centre must lie on the image, and pixels next to it that fall off the image
			// count as walls. Near the border this makes moving harder.
			if (!IsValidImagePos(worldX, worldY))
			{
				return false;
			}

			int count = 0;
			// Up to two dark pixels around the target are tolerated, so thin noise or anti-aliased
			// wall edges do not stop the dot. A third one refuses the move.
			int limit = 2;
			for (int dx = -2; dx <= 2; dx++)
			{
				for (int dy = -2; dy <= 2; dy++)
				{
					if ((dx == 2 || dx == -2) && (dy == 2 || dy == -2))
					{
						// Eckpunkte, erspart Flanken ;-)
						continue;
					}
					if (IsBlockedPixel(worldX + dx, worldY + dy))
					{
						count++;
						if (count > limit)
						{
							return false;
						}
					}
				}
			}
			return count <= limit;
		}

		/// <summary>
		/// Liefert die geordneten Richtung ab, nach denen man ziehen sollte, absteigend nach Zweckmäßigkeit.
		/// </summary>
		/// <param name="dx"></param>
		/// <param name="dy"></param>
		/// <returns></returns>
		private List<Direction> ComputeDirections(int dx, int dy)
		{
			List<Direction> dirs = new List<Direction>();
			if (dx == 0 && dy == 0)
			{
				return dirs;
			}
			int absX = Math.Abs(dx);
			int absY = Math.Abs(dy);
			Direction dir1;
			Direction dir2 = Direction.None;
			if (absX > absY)
			{
				// The ratio of the smaller to the larger offset, in percent, picks one or two
				// preferred directions. Example: dx = 10, dy = 3 gives 30, so East first and
				// Southeast second; dx = 10, dy = 9 gives 90, so Southeast alone.
				int diff = 100 * absY / absX;
				if (diff < 10)
				{
					dir1 = Direction.East;
				}
				else if (diff < 50)
				{
					dir1 = Direction.East;
					dir2 = Direction.Southeast;
				}
				else if (diff < 90)
				{
					dir1 = Direction.Southeast;
					dir2 = Direction.East;
				}
				else
				{
					dir1 = Direction.Southeast;
				}
			}
			else
			{
				int diff = 100 * absX / absY;
				if (diff < 10)
				{
					dir1 = Direction.South;
				}
				else if (diff < 50)
				{
					dir1 = Direction.South;
					dir2 = Direction.Southeast;
				}
				else if (diff < 90)
				{
					dir1 = Direction.Southeast;
					dir2 = Direction.South;
				}
				else
				{
					dir1 = Direction.Southeast;
				}
			}

			// Only East, South and Southeast reach the mirroring. Mirroring in X first and then in
			// Y turns them into the matching west or north variants.
			if (dx < 0)
			{
				dir1 = MirrorX(dir1);
				if (dir2 != Direction.None)
				{
					dir2 = MirrorX(dir2);
				}
			}
			if (dy < 0)
			{
				dir1 = MirrorY(dir1);
				if (dir2 != Direction.None)
				{
					dir2 = MirrorY(dir2);
				}
			}

			// The list always holds five directions, and none is more than 90 degrees off the
			// preferred one, so a blocked dot slides along a wall and never steps backwards. For a
			// single preferred direction the order is straight, left 45, right 45, left 90, right
			// 90.
			if (dir2 == Direction.None)
			{
				// Front füllt sich von hinten über die Seiten nach vorn
				dirs.Add(dir1);
				Direction left45 = dir1;
				Direction right45 = dir1;
				for (int i = 0; i < 2; i++)
				{
					left45 = TurnLeft(left45);
					right45 = TurnRight(right45);
					dirs.Add(left45);
					dirs.Add(right45);
				}
			}
			else if (dir2 == TurnLeft(dir1))
			{
				// Front füllt sich von vorn nach hinten
				dirs.Add(dir1);
				dirs.Add(dir2);
				Direction left45 = dir2;
				Direction right45 = dir1;
				for (int i = 0; i < 2; i++)
				{
					left45 = TurnLeft(left45);
					right45 = TurnRight(right45);
					dirs.Add(right45);
					dirs.Add(left45);
				}
			}
			else
			{
				// Front füllt sich von vorn nach hinten
				dirs.Add(dir1);
				dirs.Add(dir2);
				Direction left45 = dir1;
				Direction right45 = dir2;
				for (int i = 0; i < 2; i++)
				{
					left45 = TurnLeft(left45);
					right45 = TurnRight(right45);
					dirs.Add(left45);
					dirs.Add(right45);
				}
			}
			return dirs;
		}

		/// <summary>
		/// Liefert die geordneten Richtung ab, nach denen man ziehen sollte, absteigend nach Zweckmäßigkeit.
		/// </summary>
		/// <param name="direction"></param>
		/// <returns></returns>
		private List<Direction> ComputeDirections(Direction direction)
		{
			List<Direction> dirs = new List<Direction>();
			if (direction == Direction.None)
			{
				return dirs;
			}
			dirs.Add(direction);
			Direction left45 = direction;
			Direction right45 = direction;
			for (int i = 0; i < 2; i++)
			{
				left45 = TurnLeft(left45);
				right45 = TurnRight(right45);
				dirs.Add(left45);
				dirs.Add(right45);
			}
			return dirs;
		}

		/// <summary>
		/// Ermittelt die (8-stellige) Richtung anhand der Differenz in x und y
		/// </summary>
		/// <param name="dx"></param>
		/// <param name="dy"></param>
		/// <returns></returns>
		private Direction ComputeDirection(int dx, int dy)
		{
			if (dx == 0 && dy == 0)
			{
				return Direction.None;
			}
			int absX = Math.Abs(dx);
			int absY = Math.Abs(dy);
			// An axis direction is used only when one offset is more than twice the other, and
			// otherwise a diagonal. Example: dx = 5, dy = 2 gives East, and dx = 4, dy = 2 gives
			// Southeast. Positive dy points down the screen, which is South.
			if (absX > absY * 2)
			{
				if (dx >= 0)
				{
					return Direction.East;
				}
				return Direction.West;
			}
			if (absY > absX * 2)
			{
				if (dy >= 0)
				{
					return Direction.South;
				}
				return Direction.North;
			}
			if (dx < 0)
			{
				if (dy >= 0)
				{
					return Direction.Southwest;
				}
				return Direction.Northwest;
			}
			if (dy >= 0)
			{
				return Direction.Southeast;
			}
			return Direction.Northeast;
		}

        /// <summary>
        /// Führt einen Schritt in die angegebene Richtung aus und markiert die neue Position
        /// </summary>
        /// <param name="dir">Schritt-Richtung</param>
        /// <returns>true, wenn ein Schritt ausgeführt wurde, false anderenfalls (Wand gefunden)</returns>
        private bool TryMoveOneStepTo(Direction dir)
        {
            int x = m_Position.X;
            int y = m_Position.Y;
            // Straight steps move 3 pixels and diagonal steps move 2 on each axis, about 2.8
            // pixels, so all eight directions advance by roughly the same distance.
            switch (dir)
            {
                case Direction.North:           y -= 3; break;
                case Direction.Northwest: x -= 2; y -= 2; break;
                case Direction.West: x -= 3; break;
                case Direction.Southwest: x -= 2; y += 2; break;
                case Direction.South: y += 3; break;
                case Direction.Southeast: x += 2; y += 2; break;
                case Direction.East: x += 3; break;
                case Direction.Northeast: x += 2; y -= 2; break;

                default: return false;
            }

            // The dot only moves if the target fits, so m_Position always lies on the image after
            // the first step.
            if (!CheckCanMoveTo(x, y))
            {
                return false;
            }
            m_Position = new Point(x, y);
            MarkPosition(m_Position);
            return true;
        }

        /// <summary>
        /// Ermittelt die Bewegung zum angegebenen Punkt, stoppt, sobald eine Wand im Weg ist
        /// </summary>
        private bool TryMoveCursorTo(Point newPos)
        {
            Point oldPos = m_Position;

            const int MaxLoopCount = 7;
            // There are at most 7 steps per call, so about 21 image pixels. Each mouse event or
            // timer tick moves the dot only part of the way, and the walls are tested step by step
            // instead of being jumped over.
            for (int loop = 0; loop < MaxLoopCount; loop++)
            {
                int deltaX = newPos.X - m_Position.X;
                int deltaY = newPos.Y - m_Position.Y;
                // One step changes X plus Y by 3 or 4, so a gap below 4 cannot be closed any
                // further and stepping would only jitter around the target.
                if (Math.Abs(deltaX) + Math.Abs(deltaY) < 4)
                {
                    break;
                }
                List<Direction> dirs = ComputeDirections(deltaX, deltaY);

                if (dirs.Count < 1)
                {
                    break;
                }
                bool done = false;
                foreach (var dir in dirs)
                {
                    if (TryMoveOneStepTo(dir))
                    {
                        done = true;
                        break;
                    }
                }
                if (!done)
                {
                    break;
                }
            }
            if (m_Position.Equals(oldPos))
            {
                // nix geschehen 
                return false;
            }
            InvalidateCursorRectangleRange(oldPos, m_Position);
            return true;
        }

        /// <summary>
        /// Ermittelt die Bewegung zum angegebenen Punkt, stoppt, sobald eine Wand im Weg ist
        /// </summary>
        private bool TryMoveCursorTo(Direction direction)
        {
            Point oldPos = m_Position;

            const int MaxLoopCount = 7;
            // Without a target point the dot keeps going for all 7 steps unless it is blocked.
            // With the 50 ms timer that is up to about 21 image pixels per tick while an arrow key
            // is held.
            for (int loop = 0; loop < MaxLoopCount; loop++)
            {
                List<Direction> dirs = ComputeDirections(direction);

                if (dirs.Count < 1)
                {
                    break;
                }
                bool done = false;
                foreach (var dir in dirs)
                {
                    if (TryMoveOneStepTo(dir))
                    {
                        done = true;
                        break;
                    }
                }
                if (!done)
                {
                    break;
                }
            }
            if (m_Position.Equals(oldPos))
            {
                // nix geschehen 
                return false;
            }
            InvalidateCursorRectangleRange(oldPos, m_Position);
            return true;
        }

		#region Positions- bzw. Rechteck-Invalidierung (Icon Flackern verhindern)

        /// <summary>
		/// Screen -> World
		/// </summary>
		/// <param name="x"></param>
		/// <returns></returns>
		private int ScreenToWorldX(int x)
		{
			double t = (x - m_DrawOffset.X) * m_DrawFactor;
			return (int) Math.Round(t);
		}

		/// <summary>
		/// Screen -> World
		/// </summary>
		/// <param name="y"></param>
		/// <returns></returns>
		private int ScreenToWorldY(int y)
		{
			double t = (y - m_DrawOffset.Y) * m_DrawFactor;
			return (int) Math.Round(t);
		}

		/// <summary>
		/// Screen -> World
		/// </summary>
		/// <param name="pt"></param>
		/// <returns></returns>
		private Point ScreenToWorld(Point pt)
		{
			// Point.Empty, that is (0, 0), stands for no position throughout the control. It
			// passes through unchanged, and pixel (0, 0) can never serve as a position.
			if (pt.IsEmpty)
			{
				return pt;
			}
			return new Point(ScreenToWorldX(pt.X), ScreenToWorldY(pt.Y));
		}

		/// <summary>
		/// World -> Screen
		/// </summary>
		/// <param name="x"></param>
		/// <returns></returns>
		private int WorldToScreenX(int x)
		{
			double t = x / m_DrawFactor + m_DrawOffset.X;
			return (int) Math.Round(t);
		}

		/// <summary>
		/// World -> Screen
		/// </summary>
		/// <param name="y"></param>
		/// <returns></returns>
		private int WorldToScreenY(int y)
		{
			double t = y / m_DrawFactor + m_DrawOffset.Y;
			return (int) Math.Round(t);
		}

		/// <summary>
		/// World -> Screen
		/// </summary>
		/// <param name="pt"></param>
		/// <returns></returns>
		private Point WorldToScreen(Point pt)
		{
			if (pt.IsEmpty)
			{
				return pt;
			}
			return new Point(WorldToScreenX(pt.X), WorldToScreenY(pt.Y));
		}

		/// <summary>
		/// Berechnet das betreffende Handle-Rechteck um den Cursor (in Screen-Darstellungskoordinaten)
		/// </summary>
		/// <returns></returns>
		private Rectangle ComputeCursorRectangle()
		{
			if (m_Position.IsEmpty || m_State == GameState.NotStarted)
			{
				return Rectangle.Empty;
			}
			return ComputeCursorRectangle(m_Position);
		}

		/// <summary>
		/// Berechnet das betreffende Handle-Rechteck um den Cursor (in Screen-Darstellungskoordinaten)
		/// </summary>
		/// <returns></returns>
		private Rectangle ComputeCursorRectangle(Point worldPos)
		{
			if (worldPos.IsEmpty)
			{
				return Rectangle.Empty;
			}
			Point pt = WorldToScreen(worldPos);
			return new Rectangle(pt.X - 5, pt.Y - 5, 11, 11);
		}

		/// <summary>
		/// Invalidiert das betreffende Handle-Rechteck um den angegebenen Irr-Kerben-Punkt
		/// </summary>
		/// <param name="worldPos"></param>
		private void InvalidateCursorRectangle(Point worldPos)
		{
			if (worldPos.IsEmpty)
			{
				return;
			}
			// oder sogar noch etwas größer
			Point centerScreen = WorldToScreen(worldPos);
			// The cursor is drawn 11 x 11 around its centre. Invalidating 13 x 13 adds one pixel
			// on every side to cover rounding.
			Rectangle r = new Rectangle(centerScreen.X - 6, centerScreen.Y - 6, 13, 13);
			Invalidate(r);
		}

		/// <summary>
		/// Invalidiert einen Bereich, um von Altpos auf Neupos weiter zu schieben
		/// </summary>
		/// <param name="worldPosFrom"></param>
		/// <param name="worldPosTo"></param>
		private void InvalidateCursorRectangleRange(Point worldPosFrom, Point worldPosTo)
		{
			if (worldPosFrom.IsEmpty && worldPosTo.IsEmpty)
			{
				return;
			}
			if (worldPosFrom.IsEmpty)
			{
				InvalidateCursorRectangle(worldPosTo);
				return;
			}
			if (worldPosTo.IsEmpty)
			{
				InvalidateCursorRectangle(worldPosFrom);
				return;
			}

			Point fromScreen = WorldToScreen(worldPosFrom);
			Point toScreen = WorldToScreen(worldPosTo);

			// oder sogar noch etwas größer
			int left = Math.Min(fromScreen.X, toScreen.X) - 6;
			int right = Math.Max(fromScreen.X, toScreen.X) + 6;
			int top = Math.Min(fromScreen.Y, toScreen.Y) - 6;
			int bottom = Math.Max(fromScreen.Y, toScreen.Y) + 6;

			Rectangle r = new Rectangle(left, top, right - left + 1, bottom - top + 1);
			Invalidate(r);
		}

		/// <summary>
		/// Invalidiert das betreffende Handle-Rechteck
		/// </summary>
		private void InvalidateCursorRectangle()
		{
			if (m_Position.IsEmpty || m_State == GameState.NotStarted)
			{
				return;
			}
			InvalidateCursorRectangle(m_Position);
		}
		#endregion
        
        /// <summary>
        /// Prüft, ob die eingegebene World-Position mit dem geladenen Irrgarten-Bild zu tun hat
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
		private bool IsValidImagePos(int x, int y)
		{
			if (m_IrrImage == null)
			{
				return false;
			}
			if (x < 0 || y < 0)
			{
				return false;
			}
			if (x >= m_IrrImage.Width)
			{
				return false;
			}
			if (y >= m_IrrImage.Height)
			{
				return false;
			}
			return true;
		}
        
        /// <summary>
        /// Prüft, ob die eingegebene World-Position mit dem geladenen Irrgarten-Bild zu tun hat
        /// </summary>
        /// <param name="pt"></param>
        /// <returns></returns>
		private bool IsValidImagePos(Point pt)
		{
			if (pt.IsEmpty)
			{
				return false;
			}
			return IsValidImagePos(pt.X, pt.Y);
        }

        private Point TurnPointLeft(Point pt)
        {
            if (pt.IsEmpty || m_IrrImage == null)
            {
                return pt;
            }
            // This runs after RotateFlip and reads the already rotated image size. Calling it
            // before the rotation would use the swapped dimensions.
            return new Point(pt.Y, m_IrrImage.Height - pt.X);
        }
        private Point TurnPointRight(Point pt)
        {
            if (pt.IsEmpty || m_IrrImage == null)
            {
                return pt;
            }
            return new Point(m_IrrImage.Width - pt.Y, pt.X);
        }

        #endregion
        #region public functions
        
        public void Restart()
        {
            // The dot goes back to the preset start and all marks are cleared. The state is only
            // recomputed when there is no preset start, in which case the player has to pick a
            // start again.
            m_Position = m_InitialPosition;
            if (m_InitialPosition.IsEmpty)
            {
                m_State = m_Position.IsEmpty ? GameState.NotStarted : GameState.Running;
            }

            BuildMarkerImage();
            Invalidate();
        }

        public void ClearMarkers()
        {
            BuildMarkerImage();
            Invalidate();
        }

        public void LoadIrrgarten(Irrgarten irr)
        {
            if (irr == null)
            {
                // A null maze clears the control and shows nothing.
                LoadImage(null, null);
                return;
            }

            // LoadImage copies the bitmap, so it is disposed afterwards.
            using (Bitmap bitmap = irr.CreateBitmap())
            {
                LoadImage(bitmap, null);
            }
        }

        public void LoadImage(Image image)
        {
            LoadImage(image, null);
        }

		/// <summary>
		/// Lädt ein beliebiges Bitmap-Handle
		/// </summary>
		/// <param name="image"></param>
		/// <param name="info"></param>
		public void LoadImage(Image image, LabyrinthLoadInfo info)
		{
			Invalidate();
			m_State = GameState.NotStarted;
			// Rebuilding while m_IrrImage is null leaves m_MarkerImage null as well, so no marks
			// from the old maze survive.
			if (m_IrrImage != null)
			{
				m_IrrImage.Dispose();
				m_IrrImage = null;
				BuildMarkerImage();
			}

			if (image == null)
			{
				return;
			}

			Size sz = image.Size;
			int m = Math.Max(sz.Width, sz.Height);
            m_ImageScaleFactor = 1.0;
			// Images whose longer side is below 1000 or above 3000 pixels are rescaled to a longer
			// side of 2000. Example: 500 x 400 gives factor 4.0 and becomes 2000 x 1600, while
			// 1500 x 1200 is kept at factor 1.0. The wall test works in fixed pixel distances, so
			// the maze needs a similar size in every case.
			if (m < 1000 || m > 3000)
			{
                m_ImageScaleFactor = 2000.0 / m;
			}

			int w1 = (int) Math.Round(sz.Width * m_ImageScaleFactor);
			int h1 = (int) Math.Round(sz.Height * m_ImageScaleFactor);

			m_IrrImage = new Bitmap(w1, h1, PixelFormat.Format32bppArgb);

			using (Graphics g = Graphics.FromImage(m_IrrImage))
			{
				// Filling white first makes transparent parts of the source image count as free,
				// because white sums to 765.
				g.FillRectangle(Brushes.White, new Rectangle(0, 0, w1, h1));
				g.DrawImage(image, new Rectangle(0, 0, w1, h1));
			}

			BuildMarkerImage();

			{
                if (info == null || info.StartPosition.IsEmpty)
				{
					m_InitialPosition = Point.Empty;
					m_Position = m_InitialPosition;
					m_State = GameState.NotStarted;
				}
				else
				{
                    int x = info.StartPosition.X;
                    int y = info.StartPosition.Y;
                    // The start position from the load info is in source-image pixels, so it gets
                    // the same scale factor as the image.
                    if (m_ImageScaleFactor != 1.0)
                    {
                        x = (int)Math.Round(x * m_ImageScaleFactor);
                        y = (int)Math.Round(y * m_ImageScaleFactor);
                    }
					m_InitialPosition = new Point(x, y);
                    m_Position = m_InitialPosition;
                    m_State = GameState.Running;
				}
			}
            // The image is turned once if its orientation differs from the control's. This runs
            // after the start position is set, so TurnLeft rotates that position along with the
            // image.
            bool isVerticalImage = m_IrrImage.Width < m_IrrImage.Height;
            {
                bool isVerticalControl = this.Width < this.Height;
                if (isVerticalImage != isVerticalControl)
                {
                    TurnLeft();
                }
            }
		}

        public void LoadImage(LabyrinthLoadInfo info)
        {
            object obj = Properties.Resources.ResourceManager.GetObject(info.ResourceName);
            Image img = obj as Image;
            if (img == null)
            {
                byte[] arr = obj as byte[];
                if (arr != null)
                {
                    // A byte resource starting with the characters "rrib" is read as an Irrgarten.
                    // Anything else is decoded as an ordinary image file. If the resource is
                    // neither kind, img stays null and the control is cleared.
                    if (arr[0] == 'r' && arr[1] == 'r' && arr[2] == 'i' && arr[3] == 'b')
                    {
                        Irrgarten irr = new Irrgarten(new MemoryStream(arr));
                        img = irr.CreateBitmap();
                    }
                    else
                    {
                        img = Image.FromStream(new MemoryStream(arr));
                    }
                }
            }
            // Each GetObject call gives a new object, and LoadImage copies it, so it is disposed
            // afterwards.
            using (img)
            {
                LoadImage(img, info);
            }
        }

		#endregion
        #region private event handlers

        private void StopTimerIfNotRequired()
        {
            // In NotStarted the timer is left running. Ticks do nothing in that state.
            if (m_State == GameState.NotStarted)
            {
                return;
            }
            // Held arrow keys still need the timer even after the mouse button is released.
            if (m_KeyXPressed != 0 || m_KeyYPressed != 0)
            {
                return;
            }
            timerMove.Stop();
        }

		/// <summary>
		/// Handler für den Bewegungs-Timer
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void timerMove_Tick(object sender, EventArgs e)
		{
			if (m_State == GameState.Drawing)
			{
				MoveToLastMouseLocation();
				return;
			}

			if (m_State == GameState.Running)
			{
				MoveAccordingPressedKeys();
			}
		}

        #endregion
        #region rendering - needed procedures
        
        /// <summary>
        /// Erzeugt das (leere) Markierungsbild passend zum Labyrinth-Bild
        /// </summary>
        private void BuildMarkerImage()
        {
            if (m_MarkerImage != null)
            {
                m_MarkerImage.Dispose();
                m_MarkerImage = null;
            }
            if (m_IrrImage != null)
            {
                // A new 32-bit ARGB bitmap starts transparent, so only the painted marks show over
                // the maze.
                m_MarkerImage = new Bitmap(m_IrrImage.Width, m_IrrImage.Height, PixelFormat.Format32bppArgb);
            }
        }

		/// <summary>
		/// Malt die Kontrollfläche, soweit möglich - sollte nahezu IMMER möglich sein, auch wenn nichts im Irrgarten-Canvas steht
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPaint(PaintEventArgs e)
		{
            // The whole client area is filled first, so the bars beside the centred image get
            // painted.
            e.Graphics.FillRectangle(Brushes.DarkGreen, ClientRectangle);
			if (Width < 3 || Height < 3)
			{
				return;
			}
			if (m_IrrImage == null)
			{
				return;
			}

			double w = m_IrrImage.Width;
			double h = m_IrrImage.Height;
			double gw = Width;
			double gh = Height;

			double fx = w / gw;
			double fy = h / gh;

			// The larger of the two ratios makes the whole image fit, and the other axis gets
			// centred bars. Example: a 2000 x 1000 image in a 500 x 400 control gives factors 4
			// and 2.5. The factor 4 draws the image at 500 x 250 with offset (0, 75).
			m_DrawFactor = Math.Max(fx, fy);

			int w1 = (int) Math.Round(w / m_DrawFactor);
			int h1 = (int) Math.Round(h / m_DrawFactor);
			int offsetX = (Width - w1) / 2;
			int offsetY = (Height - h1) / 2;
			// All screen and world conversions use m_DrawFactor and m_DrawOffset from the most
			// recent paint. A resize therefore has to repaint before mouse positions map correctly
			// again.
			m_DrawOffset = new Point(offsetX, offsetY);

			Rectangle r = new Rectangle(offsetX, offsetY, w1, h1);
			e.Graphics.DrawImage(m_IrrImage, r);

			// Markierungen malen
            if (m_ShowMarker && m_MarkerImage != null)
            {
                e.Graphics.DrawImage(m_MarkerImage, r);
            }

            if (m_State == GameState.Running || m_State == GameState.Drawing)
            {
                r = ComputeCursorRectangle();
                e.Graphics.FillEllipse(Brushes.Red, r);
                e.Graphics.DrawEllipse(Pens.Black, r);
            }
            else if (m_State == GameState.NotStarted)
            {
                const string PleaseSelectStartMessage = "Bitte eine Startposition auswählen.";
                // Four black copies shifted by one pixel around the white text give it an outline
                // that stays readable on any maze background.
                e.Graphics.DrawString(PleaseSelectStartMessage, Font, Brushes.Black, 2, 2);
                e.Graphics.DrawString(PleaseSelectStartMessage, Font, Brushes.Black, 2, 4);
                e.Graphics.DrawString(PleaseSelectStartMessage, Font, Brushes.Black, 4, 2);
                e.Graphics.DrawString(PleaseSelectStartMessage, Font, Brushes.Black, 4, 4);
                e.Graphics.DrawString(PleaseSelectStartMessage, Font, Brushes.White, 3, 3);
            }
		}

		/// <summary>
		/// handle Maus-Down-Ereignis
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (m_IrrImage == null)
			{
				return;
			}
			if (e.Button == MouseButtons.Left)
			{
				// Capturing the mouse makes the button-up reach this control even when it happens
				// outside, so Drawing always ends.
				Capture = true;
				Point pt = ScreenToWorld(e.Location);
                if (m_State == GameState.NotStarted)
                {
                    // The first click only sets a start on a spot that passes the same wall test
                    // as a move, so the dot never starts inside a wall.
                    if (IsValidImagePos(pt) && CheckCanMoveTo(pt))
                    {
                        m_Position = pt;
                        m_State = GameState.Drawing;
                        Invalidate();
                    }
                }
                else
                {
                    m_State = GameState.Drawing;
                }
                // The timer keeps the dot moving toward a stationary mouse, because each call
                // covers only part of the distance.
                timerMove.Start();
			}
		}

		/// <summary>
		/// handle Maus-Up-Ereignis
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (m_IrrImage == null)
			{
				return;
			}
            if (e.Button == MouseButtons.Left && m_State == GameState.Drawing)
			{
				m_State = GameState.Running;
                Capture = false;
              StopTimerIfNotRequired();
			}
		}

		/// <summary>
		/// handle Maus-Move-Ereignis
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (m_IrrImage == null)
			{
				return;
			}

			// The location is stored even when not drawing, so the timer and the next mouse-down
			// start from the current pointer.
			m_LastMouseLocation = e.Location;
			if (m_State != GameState.Drawing)
			{
				return;
			}

			MoveToLastMouseLocation();
		}

		/// <summary>
		/// Bewegung mittels Maus
		/// </summary>
		private void MoveToLastMouseLocation()
		{
			if (m_State != GameState.Drawing)
			{
				StopTimerIfNotRequired();
				return;
			}
			Point pt = ScreenToWorld(m_LastMouseLocation);

			if (!IsValidImagePos(pt))
			{
				StopTimerIfNotRequired();
				return;
			}
			if (!TryMoveCursorTo(pt))
			{
				// nix geschehen, Cursor liegt zu dicht an der Mauer
				StopTimerIfNotRequired();
				return;
			}
			timerMove.Start();
		}

		/// <summary>
		/// handle Repaint
		/// </summary>
		/// <param name="e"></param>
		protected override void OnSizeChanged(EventArgs e)
		{
			// Scale and offset depend on the control size, so the whole area has to be redrawn.
			Invalidate();
			base.OnSizeChanged(e);
		}

        #endregion
        #region keyboard event handlers

		protected override bool IsInputKey(Keys keyData)
		{
			// Windows Forms would otherwise use the arrow keys for focus navigation, and OnKeyDown
			// would never see them.
			if (keyData == Keys.Left ||
				keyData == Keys.Right ||
				keyData == Keys.Up ||
				keyData == Keys.Down)
			{
				return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Left:
					m_KeyXPressed = -1;
					timerMove.Start();
					break;
				case Keys.Right:
					m_KeyXPressed = 1;
					timerMove.Start();
					break;
				case Keys.Up:
					m_KeyYPressed = -1;
					timerMove.Start();
					break;
				case Keys.Down:
					m_KeyYPressed = 1;
					timerMove.Start();
					break;
			}
			base.OnKeyDown(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Left:
					// The axis is only cleared if this key set it. With Left and then Right held,
					// releasing Left keeps moving right.
					if (m_KeyXPressed == -1)
					{
						m_KeyXPressed = 0;
                      StopTimerIfNotRequired();
                    }
					break;
				case Keys.Right:
					if (m_KeyXPressed == 1)
					{
						m_KeyXPressed = 0;
                      StopTimerIfNotRequired();
                    }
					break;
				case Keys.Up:
					if (m_KeyYPressed == -1)
					{
						m_KeyYPressed = 0;
                      StopTimerIfNotRequired();
                    }
					break;
				case Keys.Down:
					if (m_KeyYPressed == 1)
					{
						m_KeyYPressed = 0;
                      StopTimerIfNotRequired();
                    }
					break;
			}

			base.OnKeyUp(e);
		}

        #endregion

        public void TurnRight()
        {
            if (m_IrrImage == null)
            {
                return;
            }
            m_IrrImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
            if (m_MarkerImage != null)
            {
                m_MarkerImage.RotateFlip(RotateFlipType.Rotate90FlipNone);
            }
            // Before a start is chosen the positions are Empty, and there is nothing to rotate.
            if (m_State != GameState.NotStarted)
            {
                m_Position = TurnPointRight(m_Position);
                m_InitialPosition = TurnPointRight(m_InitialPosition);
            }

            Invalidate();
        }

        public void TurnLeft()
        {
            if (m_IrrImage == null)
            {
                return;
            }
            m_IrrImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
            if (m_MarkerImage != null)
            {
                m_MarkerImage.RotateFlip(RotateFlipType.Rotate270FlipNone);
            }
            if (m_State != GameState.NotStarted)
            {
                m_Position = TurnPointLeft(m_Position);
                m_InitialPosition = TurnPointLeft(m_InitialPosition);
            }

            Invalidate();
        }
    }
}
