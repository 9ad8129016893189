/*
 * The program's main window. It builds a menu and a toolbar, places an IrrSolverControl in the
 * fill panel, and passes the maze commands to that view. At startup it registers the built-in
 * mazes, lists them in the "Irrgarten auswählen" submenu, matches the toggle states to the view
 * and shows a random maze. A maze can come from that submenu, from the random command, which draws
 * without repeats until its pool is empty, or from the file dialog as a block maze or an image.
 * Menu items and toolbar buttons call the same helpers, so their check marks stay in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

namespace Galdanor.Irrgarten.Solver
{
	public class MainForm : Form
	{
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}
		#region Designer Generated Code

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.ToolStripMenuItem menuFile;
		private System.Windows.Forms.ToolStripMenuItem menuLoadFile;
		private System.Windows.Forms.ToolStripMenuItem menuLabyrinth;
		private System.Windows.Forms.ToolStripMenuItem menuRestart;
		private System.Windows.Forms.ToolStripMenuItem menuMarkWay;
		private System.Windows.Forms.ToolStripMenuItem menuRemoveMarkers;
		private System.Windows.Forms.OpenFileDialog openFileDialogLoadImage;
		private System.Windows.Forms.ToolStripMenuItem menuShowMarkers;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem menuExit;
		private System.Windows.Forms.ToolStripMenuItem menuChooseLabyrinth;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem menuTurnRight;
		private System.Windows.Forms.ToolStripMenuItem menuTurnLeft;
		private System.Windows.Forms.ToolStripMenuItem menuInfo;
		private System.Windows.Forms.ToolStripMenuItem menuGaldanor;
		private System.Windows.Forms.ToolStripMenuItem menuAbout;
		private System.Windows.Forms.ToolStripMenuItem menuStartRandom;
		private System.Windows.Forms.ToolStripButton buttonRandom;
		private System.Windows.Forms.ToolStripButton buttonOpenFile;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripButton buttonTurnLeft;
		private System.Windows.Forms.ToolStripButton buttonTurnRight;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripButton buttonGaldanor;
		private System.Windows.Forms.ToolStripButton buttonAbout;
		private System.Windows.Forms.ToolStripButton buttonMarkWay;
		private System.Windows.Forms.ToolStripButton buttonShowWay;
		private System.Windows.Forms.ToolStripButton buttonRemoveWay;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;

		/// <summary>
		/// Wires each menu item and toolbar button to its handler. The panel is added first and the
		/// menu strip last, so docking places the menu at the top edge, the toolbar under it, and
		/// lets the panel fill the rest.
		/// </summary>
		private void InitializeComponent()
		{
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.menuFile = new System.Windows.Forms.ToolStripMenuItem();
			this.menuStartRandom = new System.Windows.Forms.ToolStripMenuItem();
			this.menuChooseLabyrinth = new System.Windows.Forms.ToolStripMenuItem();
			this.menuLoadFile = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.menuExit = new System.Windows.Forms.ToolStripMenuItem();
			this.menuLabyrinth = new System.Windows.Forms.ToolStripMenuItem();
			this.menuRestart = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.menuMarkWay = new System.Windows.Forms.ToolStripMenuItem();
			this.menuRemoveMarkers = new System.Windows.Forms.ToolStripMenuItem();
			this.menuShowMarkers = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.menuTurnLeft = new System.Windows.Forms.ToolStripMenuItem();
			this.menuTurnRight = new System.Windows.Forms.ToolStripMenuItem();
			this.menuInfo = new System.Windows.Forms.ToolStripMenuItem();
			this.menuGaldanor = new System.Windows.Forms.ToolStripMenuItem();
			this.menuAbout = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.buttonRandom = new System.Windows.Forms.ToolStripButton();
			this.buttonOpenFile = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.buttonTurnLeft = new System.Windows.Forms.ToolStripButton();
			this.buttonTurnRight = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.buttonMarkWay = new System.Windows.Forms.ToolStripButton();
			this.buttonShowWay = new System.Windows.Forms.ToolStripButton();
			this.buttonRemoveWay = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.buttonGaldanor = new System.Windows.Forms.ToolStripButton();
			this.buttonAbout = new System.Windows.Forms.ToolStripButton();
			this.panel1 = new System.Windows.Forms.Panel();
			this.openFileDialogLoadImage = new System.Windows.Forms.OpenFileDialog();
			this.menuStrip1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.menuFile,
									this.menuLabyrinth,
									this.menuInfo});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(922, 24);
			this.menuStrip1.TabIndex = 0;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// menuFile
			// 
			this.menuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.menuStartRandom,
									this.menuChooseLabyrinth,
									this.menuLoadFile,
									this.toolStripSeparator1,
									this.menuExit});
			this.menuFile.Name = "menuFile";
			this.menuFile.Size = new System.Drawing.Size(46, 20);
			this.menuFile.Text = "&Datei";
			this.menuFile.DropDownOpening += new System.EventHandler(this.menuFile_DropDownOpening);
			// 
			// menuStartRandom
			// 
			this.menuStartRandom.Image = Galdanor.Irrgarten.Solver.Properties.Resources.Button_IrrRandom_Small;
			this.menuStartRandom.Name = "menuStartRandom";
			this.menuStartRandom.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
			this.menuStartRandom.Size = new System.Drawing.Size(257, 22);
			this.menuStartRandom.Text = "&Zufälligen Irrgarten starten";
			this.menuStartRandom.Click += new System.EventHandler(this.menuStartRandom_Click);
			// 
			// menuChooseLabyrinth
			// 
			this.menuChooseLabyrinth.Name = "menuChooseLabyrinth";
			this.menuChooseLabyrinth.Size = new System.Drawing.Size(257, 22);
			this.menuChooseLabyrinth.Text = "&Irrgarten auswählen";
			// 
			// menuLoadFile
			// 
			this.menuLoadFile.Image = Galdanor.Irrgarten.Solver.Properties.Resources.Button_IrrOpen_Small;
			this.menuLoadFile.Name = "menuLoadFile";
			this.menuLoadFile.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
			this.menuLoadFile.Size = new System.Drawing.Size(257, 22);
			this.menuLoadFile.Text = "Irrgarten aus &Datei laden...";
			this.menuLoadFile.Click += new System.EventHandler(this.menuLoadFile_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(254, 6);
			// 
			// menuExit
			// 
			this.menuExit.Name = "menuExit";
			this.menuExit.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F4)));
			this.menuExit.Size = new System.Drawing.Size(257, 22);
			this.menuExit.Text = "Beenden";
			this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
			// 
			// menuLabyrinth
			// 
			this.menuLabyrinth.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.menuRestart,
									this.toolStripSeparator2,
									this.menuMarkWay,
									this.menuShowMarkers,
									this.menuRemoveMarkers,
									this.toolStripSeparator3,
									this.menuTurnLeft,
									this.menuTurnRight});
			this.menuLabyrinth.Name = "menuLabyrinth";
			this.menuLabyrinth.Size = new System.Drawing.Size(64, 20);
			this.menuLabyrinth.Text = "&Irrgarten";
			this.menuLabyrinth.DropDownOpening += new System.EventHandler(this.menuLabyrinth_DropDownOpening);
			// 
			// menuRestart
			// 
			this.menuRestart.Name = "menuRestart";
			this.menuRestart.Size = new System.Drawing.Size(267, 22);
			this.menuRestart.Text = "&Neu starten";
			this.menuRestart.Click += new System.EventHandler(this.menuRestart_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(264, 6);
			// 
			// menuMarkWay
			// 
			this.menuMarkWay.Image = Galdanor.Irrgarten.Solver.Properties.Resources.Button_MarkWay;
			this.menuMarkWay.Name = "menuMarkWay";
			this.menuMarkWay.ShortcutKeys = System.Windows.Forms.Keys.F2;
			this.menuMarkWay.Size = new System.Drawing.Size(267, 22);
			this.menuMarkWay.Text = "&Wege markieren";
			this.menuMarkWay.Click += new System.EventHandler(this.menuMarkWay_Click);
			// 
			// menuRemoveMarkers
			// 
			this.menuRemoveMarkers.Image = Galdanor.Irrgarten.Solver.Properties.Resources.Button_RemoveWay;
			this.menuRemoveMarkers.Name = "menuRemoveMarkers";
			this.menuRemoveMarkers.ShortcutKeys = System.Windows.Forms.Keys.F4;
			this.menuRemoveMarkers.Size = new System.Drawing.Size(267, 22);
			this.menuRemoveMarkers.Text = "Wegmarkierung &entfernen";
			this.menuRemoveMarkers.Click += new System.EventHandler(this.menuRemoveMarkers_Click);
			// 
			// menuShowMarkers
			// 
			this.menuShowMarkers.Image = Galdanor.Irrgarten.Solver.Properties.Resources.Button_ShowWay;
			this.menuShowMarkers.Name = "menuShowMarkers";
			this.menuShowMarkers.ShortcutKeys = System.Windows.Forms.Keys.F3;
			this.menuShowMarkers.Size = new System.Drawing.Size(267, 22);
			this.menuShowMarkers.Text = "Wegmarkierungen &anzeigen";
			this.menuShowMarkers.Click += new System.EventHandler(this.menuShowMarkers_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(264, 6);
			// 
			// menuTurnLeft
			// 
			this.menuTurnLeft.Image = Galdanor.Irrgarten.Solver.Properties.Resources.Button_TurnLeft_32x32;
			this.menuTurnLeft.Name = "menuTurnLeft";
			this.menuTurnLeft.ShortcutKeys = System.Windows.Forms.Keys.F5;
			this.menuTurnLeft.Size = new System.Drawing.Size(267, 22);
			this.menuTurnLeft.Text = "&Drehen (entgegen Uhrzeigersinn)";
			this.menuTurnLeft.Click += new System.EventHandler(this.menuTurnLeft_Click);
			// 
			// menuTurnRight
			// 
			this.menuTurnRight.Image = Galdanor.Irrgarten.Solver.Properties.Resources.Button_TurnRight_32x32;
			this.menuTurnRight.Name = "menuTurnRight";
			this.menuTurnRight.ShortcutKeys = System.Windows.Forms.Keys.F6;
			this.menuTurnRight.Size = new System.Drawing.Size(267, 22);
			this.menuTurnRight.Text = "D&rehen (im Uhrzeigersinn)";
			this.menuTurnRight.Click += new System.EventHandler(this.menuTurnRight_Click);
			// 
			// menuInfo
			// 
			this.menuInfo.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.menuGaldanor,
									this.menuAbout});
			this.menuInfo.Name = "menuInfo";
			this.menuInfo.Size = new System.Drawing.Size(40, 20);
			this.menuInfo.Text = "&Info";
			// 
			// menuGaldanor
			// 
			this.menuGaldanor.Image = Galdanor.Irrgarten.Solver.Properties.Resources.Button_Galdanor_32x32;
			this.menuGaldanor.Name = "menuGaldanor";
			this.menuGaldanor.Size = new System.Drawing.Size(173, 22);
			this.menuGaldanor.Text = "GaldaNor Website";
			this.menuGaldanor.Click += new System.EventHandler(this.menuGaldanor_Click);
			// 
			// menuAbout
			// 
			this.menuAbout.Image = Galdanor.Irrgarten.Solver.Properties.Resources.Button_InfoSmall_32x32;
			this.menuAbout.Name = "menuAbout";
			this.menuAbout.Size = new System.Drawing.Size(173, 22);
			this.menuAbout.Text = "Über...";
			this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
			// 
			// toolStrip1
			// 
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.buttonRandom,
									this.buttonOpenFile,
									this.toolStripSeparator4,
									this.buttonTurnLeft,
									this.buttonTurnRight,
									this.toolStripSeparator5,
									this.buttonMarkWay,
									this.buttonShowWay,
									this.buttonRemoveWay,
									this.toolStripSeparator6,
									this.buttonGaldanor,
									this.buttonAbout});
			this.toolStrip1.Location = new System.Drawing.Point(0, 24);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(922, 39);
			this.toolStrip1.TabIndex = 1;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// buttonRandom
			// 
			this.buttonRandom.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonRandom.Image = Galdanor.Irrgarten.Solver.Properties.Resources.Button_IrrRandom;
			this.buttonRandom.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.buttonRandom.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.buttonRandom.Name = "buttonRandom";
			this.buttonRandom.Size = new System.Drawing.Size(36, 36);
			this.buttonRandom.Text = "Zufälligen Irrgarten starten";
			this.buttonRandom.Click += new System.EventHandler(this.buttonRandom_Click);
			// 
			// buttonOpenFile
			// 
			this.buttonOpenFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonOpenFile.Image = Galdanor.Irrgarten.Solver.Properties.Resources.Button_IrrOpen;
			this.buttonOpenFile.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.buttonOpenFile.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.buttonOpenFile.Name = "buttonOpenFile";
			this.buttonOpenFile.Size = new System.Drawing.Size(36, 36);
			this.buttonOpenFile.Text = "Irrgarten aus Datei laden";
			this.buttonOpenFile.Click += new System.EventHandler(this.buttonOpenFile_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(6, 39);
			// 
			// buttonTurnLeft
			// 
			this.buttonTurnLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonTurnLeft.Image = Galdanor.Irrgarten.Solver.Properties.Resources.Button_TurnLeft_32x32;
			this.buttonTurnLeft.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.buttonTurnLeft.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.buttonTurnLeft.Name = "buttonTurnLeft";
			this.buttonTurnLeft.Size = new System.Drawing.Size(36, 36);
			this.buttonTurnLeft.Text = "Drehen (entgegen Uhrzeigersinn)";
			this.buttonTurnLeft.Click += new System.EventHandler(this.buttonTurnLeft_Click);
			// 
			// buttonTurnRight
			// 
			this.buttonTurnRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonTurnRight.Image = Galdanor.Irrgarten.Solver.Properties.Resources.Button_TurnRight_32x32;
			this.buttonTurnRight.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.buttonTurnRight.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.buttonTurnRight.Name = "buttonTurnRight";
			this.buttonTurnRight.Size = new System.Drawing.Size(36, 36);
			this.buttonTurnRight.Text = "Drehen (im Uhrzeigersinn)";
			this.buttonTurnRight.Click += new System.EventHandler(this.buttonTurnRight_Click);
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(6, 39);
			// 
			// buttonMarkWay
			// 
			this.buttonMarkWay.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonMarkWay.Image = Galdanor.Irrgarten.Solver.Properties.Resources.Button_MarkWay;
			this.buttonMarkWay.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.buttonMarkWay.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.buttonMarkWay.Name = "buttonMarkWay";
			this.buttonMarkWay.Size = new System.Drawing.Size(36, 36);
			this.buttonMarkWay.Text = "Wege markieren";
			this.buttonMarkWay.Click += new System.EventHandler(this.buttonMarkWay_Click);
			// 
			// buttonShowWay
			// 
			this.buttonShowWay.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonShowWay.Image = Galdanor.Irrgarten.Solver.Properties.Resources.Button_ShowWay;
			this.buttonShowWay.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.buttonShowWay.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.buttonShowWay.Name = "buttonShowWay";
			this.buttonShowWay.Size = new System.Drawing.Size(36, 36);
			this.buttonShowWay.Text = "Wegmarkierungen anzeigen";
			this.buttonShowWay.Click += new System.EventHandler(this.buttonShowWay_Click);
			// 
			// buttonRemoveWay
			// 
			this.buttonRemoveWay.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonRemoveWay.Image = Galdanor.Irrgarten.Solver.Properties.Resources.Button_RemoveWay;
			this.buttonRemoveWay.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.buttonRemoveWay.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.buttonRemoveWay.Name = "buttonRemoveWay";
			this.buttonRemoveWay.Size = new System.Drawing.Size(36, 36);
			this.buttonRemoveWay.Text = "Wegmarkierung entfernen";
			this.buttonRemoveWay.Click += new System.EventHandler(this.buttonRemoveWay_Click);
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			this.toolStripSeparator6.Size = new System.Drawing.Size(6, 39);
			// 
			// buttonGaldanor
			// 
			this.buttonGaldanor.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonGaldanor.Image = Galdanor.Irrgarten.Solver.Properties.Resources.Button_Galdanor_32x32;
			this.buttonGaldanor.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.buttonGaldanor.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.buttonGaldanor.Name = "buttonGaldanor";
			this.buttonGaldanor.Size = new System.Drawing.Size(36, 36);
			this.buttonGaldanor.Text = "GaldaNor Website";
			this.buttonGaldanor.Click += new System.EventHandler(this.buttonGaldanor_Click);
			// 
			// buttonAbout
			// 
			this.buttonAbout.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.buttonAbout.Image = Galdanor.Irrgarten.Solver.Properties.Resources.Button_InfoSmall_32x32;
			this.buttonAbout.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.buttonAbout.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.buttonAbout.Name = "buttonAbout";
			this.buttonAbout.Size = new System.Drawing.Size(36, 36);
			this.buttonAbout.Text = "Über...";
			this.buttonAbout.Click += new System.EventHandler(this.buttonAbout_Click);
			// 
			// panel1
			// 
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 63);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(922, 533);
			this.panel1.TabIndex = 2;
			// 
			// openFileDialogLoadImage
			// 
			this.openFileDialogLoadImage.DefaultExt = "jpg";
			this.openFileDialogLoadImage.FileName = "openFileDialog1";
			this.openFileDialogLoadImage.Filter = "Alle unterstützen Formate|*.blockirr;*.bmp;*.png;*.jpg;*.wmf|Bilddateien|*.bmp;" +
"*.png;*.jpg;*.wmf|Block-Irrgärten|*.blockirr|Alle Dateien|*.*";
			this.openFileDialogLoadImage.Title = "Irrgarten-Bilddatei laden";
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(922, 596);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.toolStrip1);
			this.Controls.Add(this.menuStrip1);
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "MainForm";
			this.Text = "Irrgarten-Lösungsassistent - www.GaldaNor.example";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		/// <summary>
		/// Built-in mazes, filled once by InitIncludedLabyrinths. Their order here is their order
		/// in the submenu, and they are the source for refilling the random pool.
		/// </summary>
		private List<LabyrinthLoadInfo> m_IncludedLabs = new List<LabyrinthLoadInfo>();
		/// <summary>
		/// Mazes not yet drawn in the current random round. It stays null until the first
		/// StartRandom call.
		/// </summary>
		private List<LabyrinthLoadInfo> m_RandomChooses;
		private Random m_Random = new Random();
		
		/// <summary>
		/// Order matters here. The view must exist before the Update*Controls calls read its state,
		/// and the built-in list must be filled before StartRandom, which returns without loading
		/// anything while the list is empty.
		/// </summary>
		public MainForm()
		{
			InitializeComponent();
			Icon = Properties.Resources.Main;
			m_View = new IrrSolverControl();
			m_View.Dock = DockStyle.Fill;
			panel1.Controls.Add(m_View);
			this.ActiveControl = m_View;
			
			InitIncludedLabyrinths();
			UpdateShowMarkersControls();
			UpdateMarkWayControls();
			
			StartRandom();
		}
		
		IrrSolverControl m_View;
		
		/// <summary>
		/// Shows the open dialog and loads the chosen file into the view. Cancelling returns
		/// without change, and any exception during loading becomes a "Fehler" message box.
		/// </summary>
		private void LoadFromFile()
		{
			try
			{
				if (openFileDialogLoadImage.ShowDialog() != DialogResult.OK)
					return;
				
				// The extension is compared without regard to case, and under the third filter,
				// "Block-Irrgärten", every file loads as a block maze. Everything else is read as an
				// image.
				if (string.Equals(Path.GetExtension(openFileDialogLoadImage.FileName), ".blockirr", StringComparison.OrdinalIgnoreCase) || openFileDialogLoadImage.FilterIndex == 3)
				{
					Irrgarten irr = new Irrgarten(openFileDialogLoadImage.FileName);
					m_View.LoadIrrgarten(irr);
				}
				else
				{
					// Image.FromFile keeps the file open as long as the image exists, so the image
					// is disposed once the view has copied it.
					using (Image image = Image.FromFile(openFileDialogLoadImage.FileName))
					{
						m_View.LoadImage(image);
					}
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show(this, exc.Message, "Fehler");
			}
		}
		
		/// <summary>
		/// Draws one maze from the pool and removes it, so no maze repeats within a round. With
		/// three mazes A, B and C, the pool goes from [A,B,C] to [A,C] to [C] and then to empty.
		/// When it empties it is refilled with all mazes except the one just drawn, so the next
		/// round never opens with the same maze. With a single maze the refill is empty, and the
		/// check at the top refills it again on the next call.
		/// </summary>
		private void StartRandom()
		{
			if (m_IncludedLabs == null || m_IncludedLabs.Count < 1)
				return;
			
			if (m_RandomChooses == null || m_RandomChooses.Count < 1)
				m_RandomChooses = new List<LabyrinthLoadInfo>(m_IncludedLabs);
			
			// Next(n) returns an index from 0 to n-1, which is always valid for the current pool.
			int i = m_Random.Next(m_RandomChooses.Count);
			LabyrinthLoadInfo info = m_RandomChooses[i];
			m_RandomChooses.RemoveAt(i);
			
			if (m_RandomChooses == null || m_RandomChooses.Count < 1)
			{
				m_RandomChooses = new List<LabyrinthLoadInfo>(m_IncludedLabs);
				m_RandomChooses.Remove(info);
			}
			
			m_View.LoadImage(info);
		}
		
		/// <summary>
		/// The LabyrinthLoadInfo travels in the item's Tag, and menuIncludedLabyrinths_Click reads
		/// it back from there on click.
		/// </summary>
		private ToolStripMenuItem MakeLabInfoItem(LabyrinthLoadInfo info)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(info.DisplayName, null, this.menuIncludedLabyrinths_Click);
			item.Tag = info;
			return item;
		}
		
		private void InitIncludedLabyrinths()
		{
			m_IncludedLabs.Add(new LabyrinthLoadInfo("Block 01", "Block_01", 115, 15));
			m_IncludedLabs.Add(new LabyrinthLoadInfo("Block 02", "Block_02", 498, 15));
			m_IncludedLabs.Add(new LabyrinthLoadInfo("Block 03", "Block_03", 562, 15));
			m_IncludedLabs.Add(new LabyrinthLoadInfo("Block 04", "Block_04", 15, 49));
			m_IncludedLabs.Add(new LabyrinthLoadInfo("Block 05", "Block_05", 626, 15));
			m_IncludedLabs.Add(new LabyrinthLoadInfo("Windungen 1", "irr_d_01", 564, 28));
			m_IncludedLabs.Add(new LabyrinthLoadInfo("Windungen 2", "irr_d_02", 566, 21));
			m_IncludedLabs.Add(new LabyrinthLoadInfo("Windungen 3", "irr_d_03", 1447, 347));
			m_IncludedLabs.Add(new LabyrinthLoadInfo("Schlauch 1", "irr_l_01", 23, 836));
			m_IncludedLabs.Add(new LabyrinthLoadInfo("Schlauch 2", "irr_l_02", 21, 596));
			m_IncludedLabs.Add(new LabyrinthLoadInfo("Straße 1", "irr_s_01", 10291, 1094));
			m_IncludedLabs.Add(new LabyrinthLoadInfo("Zick-Zack 1", "irr_u_01", 624, 27));
			m_IncludedLabs.Add(new LabyrinthLoadInfo("Zick-Zack 2", "irr_u_02", 23, 1204));
			m_IncludedLabs.Add(new LabyrinthLoadInfo("Zick-Zack 3", "irr_u_03", 18, 1246));
			m_IncludedLabs.Add(new LabyrinthLoadInfo("Quadrat 1", "irr_b_01", 2480, 2422));
			m_IncludedLabs.Add(new LabyrinthLoadInfo("Quadrat 2", "irr_b_02", 9472, 1226));
			
			foreach (LabyrinthLoadInfo info in m_IncludedLabs)
				menuChooseLabyrinth.DropDownItems.Add(this.MakeLabInfoItem(info));
		}
		
		/// <summary>
		/// Copies the view's marker visibility into both the toolbar button and the menu item, so
		/// both show the same state.
		/// </summary>
		private void UpdateShowMarkersControls()
		{
			bool show = m_View.ShowMarker;
			buttonShowWay.Checked = show;
			menuShowMarkers.Checked = show;
		}
		
		private void ToggleShowMarkers()
		{
			m_View.ShowMarker = !m_View.ShowMarker;
			UpdateShowMarkersControls();
		}
		
		/// <summary>
		/// A MarkerColor of Transparent means marking is off, and any other color counts as on.
		/// </summary>
		private void UpdateMarkWayControls()
		{
			bool mark = m_View.MarkerColor != Color.Transparent;
			buttonMarkWay.Checked = mark;
			menuMarkWay.Checked = mark;
		}
		
		/// <summary>
		/// Switches between Lime and Transparent. If some other color was set, it counts as on, and
		/// this call turns it off.
		/// </summary>
		private void ToggleMarkWay()
		{
			if (m_View.MarkerColor == Color.Transparent)	
				m_View.MarkerColor = Color.Lime;
			else
				m_View.MarkerColor = Color.Transparent;
			
			UpdateMarkWayControls();
		}
		
		private void menuFile_DropDownOpening(object sender, EventArgs e)
		{
		}
		
		/// <summary>
		/// Loads the maze stored in the clicked item's Tag. Senders that are not menu items, or
		/// items without a LabyrinthLoadInfo tag, are ignored, and load errors are shown in a
		/// message box.
		/// </summary>
		private void menuIncludedLabyrinths_Click(object sender, EventArgs e)
		{
			try
			{
				ToolStripMenuItem item = sender as ToolStripMenuItem;
				if (item == null)
					return;
				LabyrinthLoadInfo info = item.Tag as LabyrinthLoadInfo;
				if (info == null)
					return;
				m_View.LoadImage(info);
			}
			catch (Exception exc)
			{
				MessageBox.Show(this, exc.Message, "Fehler");
			}
		}
		
		private void menuStartRandom_Click(object sender, EventArgs e)
		{
			StartRandom();
		}
		
		private void menuLoadFile_Click(object sender, EventArgs e)
		{
			LoadFromFile();
		}
		
		private void menuExit_Click(object sender, EventArgs e)
		{
			Close();
		}
		
		/// <summary>
		/// Refreshes the item states each time the menu opens, reading them from the view. Restart
		/// is enabled only while the view is running, and both turn items only once a maze is
		/// loaded.
		/// </summary>
		private void menuLabyrinth_DropDownOpening(object sender, EventArgs e)
		{
			menuRestart.Enabled = m_View.IsRunning;
			menuMarkWay.Checked = m_View.MarkerColor != Color.Transparent;
			menuShowMarkers.Checked = m_View.ShowMarker;
			menuTurnLeft.Enabled = m_View.IsLoaded;
			menuTurnRight.Enabled = m_View.IsLoaded;
		}
		
		private void menuRestart_Click(object sender, EventArgs e)
		{
			m_View.Restart();
		}
		
		private void menuMarkWay_Click(object sender, EventArgs e)
		{
			ToggleMarkWay();
		}
		
		private void menuRemoveMarkers_Click(object sender, EventArgs e)
		{
			m_View.ClearMarkers();
		}
		
		private void menuShowMarkers_Click(object sender, EventArgs e)
		{
			ToggleShowMarkers();
		}
		
		private void menuTurnRight_Click(object sender, EventArgs e)
		{
			m_View.TurnRight();
		}
		
		private void menuTurnLeft_Click(object sender, EventArgs e)
		{
			m_View.TurnLeft();
		}
		
		/// <summary>
		/// The dialog is modal and is disposed by the using block once it closes. Its text is built
		/// from the view's current state each time it opens.
		/// </summary>
		private void menuAbout_Click(object sender, EventArgs e)
		{
			using (AboutDialog dlg = new AboutDialog())
			{
				dlg.Owner = this;
				dlg.SetInfoText(this.m_View.BuildInfoText());
				dlg.ShowDialog();
			}
		}
		
		/// <summary>
		/// Hands the address to Process.Start, which lets the system open it in its default
		/// handler.
		/// </summary>
		private void menuGaldanor_Click(object sender, EventArgs e)
		{
			Process.Start("http://www.galdanor.example");
		}
		
		private void buttonRandom_Click(object sender, EventArgs e)
		{
			StartRandom();
		}
		
		private void buttonOpenFile_Click(object sender, EventArgs e)
		{
			LoadFromFile();
		}
		
		private void buttonTurnLeft_Click(object sender, EventArgs e)
		{
			m_View.TurnLeft();
		}
		
		private void buttonTurnRight_Click(object sender, EventArgs e)
		{
			m_View.TurnRight();
		}
		
		private void buttonGaldanor_Click(object sender, EventArgs e)
		{
			Process.Start("http://www.galdanor.example");
		}
		
		/// <summary>
		/// Same as menuAbout_Click: a modal About dialog with info text built fresh from the view.
		/// </summary>
		private void buttonAbout_Click(object sender, EventArgs e)
		{
			using (AboutDialog dlg = new AboutDialog())
			{
				dlg.Owner = this;
				dlg.SetInfoText(this.m_View.BuildInfoText());
				dlg.ShowDialog();
			}
		}
		
		/// <summary>
		/// Shares ToggleMarkWay with the menu item, so both controls change their check mark
		/// together.
		/// </summary>
		private void buttonMarkWay_Click(object sender, EventArgs e)
		{
			ToggleMarkWay();
		}
		
		private void buttonShowWay_Click(object sender, EventArgs e)
		{
			ToggleShowMarkers();
		}
		
		private void buttonRemoveWay_Click(object sender, EventArgs e)
		{
			m_View.ClearMarkers();
		}
	}
}
