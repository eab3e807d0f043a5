/*
 * Displays and edits one pattern of a song as a grid: a row-number column, three channels of four
 * columns each (note, instrument, volume, pitch) and a two-column special track. A background
 * thread polls a flag set by refreshPatternViewer and invalidates the control, and Paint then
 * calls DisplayPattern, which draws the rows around the cursor line into an off-screen buffer.
 * Keyboard, mouse, wheel, scrollbar, context menu and MIDI input move the cursor, grow a
 * rectangular selection, and write into the Song through its setters, auditioning notes through
 * the Player. Initialize must hand over the Song before the first paint, because drawing, clamping
 * and editing all read it. The parent learns of octave, edit-step, instrument, pattern and mode
 * changes only through the events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using WellaFen.Components;

namespace WellaFen
{
	public class PatternViewerComponent : UserControl
	{
		/// <summary>
		/// Sleep in milliseconds between two polls of the display thread while the player moves
		/// forward through the song; the value can be replaced through DisplayRefreshRate.
		/// </summary>
		const int DEFAULT_DISPLAY_REFRESH_RATE = 30;
		/// <summary>
		/// Sleep in milliseconds between polls whenever the player is stopped, in free play or
		/// cannot move forward.
		/// </summary>
		const int EDIT_MODE_DISPLAY_REFRESH_RATE = 20;
		/// <summary>
		/// Sentinel returned by GetLineUnderMouse and GetColumnUnderMouse when the point is outside
		/// every cell; Home and End also scroll by this distance, which CorrectHeight clamps into
		/// the pattern.
		/// </summary>
		const int CST_PatternViewer_Mouse_OutOfBoundary = 255;
		/// <summary>
		/// Number of note channels; the special track is addressed everywhere as channel
		/// PatternViewer_NbChannels + 1, that is 4.
		/// </summary>
		const int PatternViewer_NbChannels = 3;
		const int PatternViewer_OriginPosition_X = 2;
		const int PatternViewer_OriginPosition_Y = 2;
		/// <summary>
		/// Thickness of the edit-mode frame drawn around the grid; PatternViewer_Width and
		/// PatternViewer_Height include it.
		/// </summary>
		const int EditBorder_Width = 2;
		const int EditBorder_Height = 2;
		const int vScrollBar_Spacing = 6;
		const int vScrollBar_Width = 16;
		/// <summary>
		/// Pen width of the cursor outline; the Inflate values grow the cursor rectangle by one
		/// pixel above and below its cell.
		/// </summary>
		const int cursor_Border_Width = 3;
		const int cursor_Border_Inflate_X = 0;
		const int cursor_Border_Inflate_Y = 1;
		/// <summary>
		/// Lines moved by Page Up and Page Down, also added to the scrollbar Maximum beyond the
		/// pattern height.
		/// </summary>
		const int PatternViewer_FastScrollStepsValue = 8;
		/// <summary>
		/// Lines moved per wheel event, however large the wheel delta is.
		/// </summary>
		const int MouseWheelSteps = 4;
		/// <summary>
		/// While a drag is held above or below the grid, one line is scrolled only on every second
		/// MouseMove, which slows auto-scrolling.
		/// </summary>
		const int MouseBoundaryScrollBrake = 2;
		/// <summary>
		/// Wheel delta of one notch; smaller deltas are ignored by the wheel handler.
		/// </summary>
		const int MouseWheelDelta = 120;
		/// <summary>
		/// Column distance between the same field of two neighbouring channels, used to shift a
		/// copied column range onto channel 1.
		/// </summary>
		const int PatternViewer_NbColumnsInATrack = 4;

		private enum ClipboardTypeEnum
		{
			undefined,
			tracks,
			specialTrack
		}
		/// <summary>
		/// Kind of data held by the last copy; a paste only happens when this kind matches the
		/// channel under the cursor.
		/// </summary>
		private ClipboardTypeEnum clipboardType = ClipboardTypeEnum.undefined;


		public event DelegateNewOctave EventNewOctave;
		public event DelegateNewEditStep EventNewEditStep;
		public event DelegateNewInstrument EventNewInstrument;
		public event DelegatePlayLine EventPlayLine;
		public event DelegateChangePatternAndLine EventChangePatternAndLine;
		public event DelegateChangeFollowMode EventChangeFollowMode;
		public event DelegateChangeEditMode EventChangeEditMode;
		public event DelegateSoloChannel EventSoloChannel;
		public event DelegateMuteUnmuteChannel EventMuteUnmuteChannel;
		public event DelegateStopMusic EventStopMusic;
		public event DelegateSelectInstrumentTab EventSelectInstrumentTab;
		public event DelegateOnFocus EventFocused;

		public int CurrentLine { get { return _currentLine; } set { _currentLine = value; } }
		public int CurrentPattern { get { return _currentPattern; } set { _currentPattern = value; } }
		/// <summary>
		/// CurrentOctave and Octave read and write the same field, so either name can be used.
		/// </summary>
		public int CurrentOctave { get { return this._currentOctave; } set { this._currentOctave = value; } }
		public int CurrentInstrument { get { return this._currentInstrument; } set { this._currentInstrument = value; } }
		public int EditStep { get { return this._currentEditStep; } set { this._currentEditStep = value; } }
		public int Octave { get { return _currentOctave; } set { _currentOctave = value; } }
		/// <summary>
		/// The number format changes at the next paint, but the row-number column width only
		/// changes at the next CreateItemsRectanglesTable.
		/// </summary>
		public bool DisplayRowsInHex { get { return this._displayRowsInHex; } set { this._displayRowsInHex = value; } }
		/// <summary>
		/// Only read by CreateItemsRectanglesTable, so a new height takes effect after
		/// ResizeComponent, not at the next paint.
		/// </summary>
		public int LineHeight { get { return _lineHeight; } set { _lineHeight = value; } }
		public bool Follow { get { return this._follow; } set { this._follow = value; } }
		public bool EditMode { get { return this._editMode; } set { this._editMode = value; } }
		/// <summary>
		/// Milliseconds the display thread sleeps between polls during forward song playback.
		/// </summary>
		public int DisplayRefreshRate { get { return displayRefreshRate; } set { displayRefreshRate = value; } }

		/// <summary>
		/// Pattern line under the cursor; it may briefly exceed the pattern after a pattern change,
		/// and DisplayPattern clamps it with CorrectHeight before drawing.
		/// </summary>
		int _currentLine = 0;
		/// <summary>
		/// Index into PatternViewer_Columns; every writer keeps it between NoteChannel1 and
		/// SpecialTrackValue, so the row-number column never holds the cursor.
		/// </summary>
		int _currentColumn = (int)PatternViewer_Columns.NoteChannel1;
		int _currentPattern = 0;
		int _currentOctave = 2;
		int _currentInstrument = 1;
		int _currentEditStep = 1;
		/// <summary>
		/// Value written into the special track when the S key is typed in the effect column.
		/// </summary>
		int _currentSpeed = 6;   // last added or selected speed
		/// <summary>
		/// Line last reported by the player; with follow off it is painted with followOffBrush so
		/// playback stays visible while the cursor stays put.
		/// </summary>
		int _playerLine = 0;

		bool _editMode = false;
		bool _follow = true;
		bool _displayRowsInHex = true;
		int _lineHeight = 16;
		/// <summary>
		/// True while DisplayPattern runs, so that the ValueChanged raised by refreshScrollBar does
		/// not scroll the pattern back through ScrollGoTo.
		/// </summary>
		bool _beingPainted = false;

		/// <summary>
		/// Sign applied when digits are typed into a pitch that is currently zero; set by the
		/// numeric keypad plus and minus keys.
		/// </summary>
		pitchSign _pitchSign = pitchSign.positive;

		/// <summary>
		/// Set on a left press and cleared on release; MouseMove only changes the selection while
		/// it is set.
		/// </summary>
		bool _isSelectionInProcess = false;
		/// <summary>
		/// Inclusive selection bounds in column indices and pattern lines; every writer keeps
		/// origin less than or equal to end, and a one-cell selection follows the cursor.
		/// </summary>
		int _selectionOriginColumn = 1;
		int _selectionEndColumn = 1;
		int _selectionOriginLine = 0;
		int _selectionEndLine = 0;

		string nothing3charsString = "---";
		string nothing2charsString = "--";
		string nothing1charString = "-";
		/// <summary>
		/// Four characters wide to line up with the sign plus three hex digits of a displayed
		/// pitch.
		/// </summary>
		string noPitchString = " ---";

		/// <summary>
		/// Rows drawn above and below the middle row; recomputed from the control height by
		/// CreateItemsRectanglesTable.
		/// </summary>
		int PatternViewer_NbRowsOnOneSide = 12;

		/// <summary>
		/// These starting widths are overwritten from the line height by CreateItemsRectanglesTable
		/// before anything is drawn.
		/// </summary>
		int PatternViewer_NoLineColumn_Width = 36;   // using the font
		int PatternViewer_NoteColumn_Width = 40;   // using the font
		int PatternViewer_InstrColumn_Width = 30;
		int PatternViewer_VolumeColumn_Width = 16;
		int PatternViewer_PitchColumn_Width = 40;
		int PatternViewer_SpecialTrackEffect_Width = 20;
		int PatternViewer_SpecialTrackValue_Width = 26;
		int PatternViewer_InterChannelSpace_Width = 10;


		/// <summary>
		/// Layout values derived by CreateItemsRectanglesTable; the channel X positions are also
		/// read by the public getTrack* methods.
		/// </summary>
		int PatternViewer_NbRowsDisplayed;
		int PatternViewer_NoMiddleLine;
		int PatternViewer_NbColumnsDisplayed;
		int PatternViewer_Channel1Position_X;
		int PatternViewer_Channel1_Width;
		int PatternViewer_Channel1Position_XEnd;
		int PatternViewer_Channel2Position_X;
		int PatternViewer_Channel2_Width;
		int PatternViewer_Channel2Position_XEnd;
		int PatternViewer_Channel3Position_X;
		int PatternViewer_Channel3_Width;
		int PatternViewer_Channel3Position_XEnd;
		int PatternViewer_SpecialTrackPosition_X;
		int PatternViewer_SpecialTrack_Width;
		int PatternViewer_SpecialTrackPosition_XEnd;
		int PatternViewer_Width;
		int PatternViewer_Height;

		/// <summary>
		/// Counts MouseMove events outside the grid during a drag; taken modulo
		/// MouseBoundaryScrollBrake to decide when to scroll.
		/// </summary>
		int MouseBoundaryScrollCount = 0;

		SolidBrush patternViewer_NoLine_SolidBrush;
		SolidBrush patternViewer_Note_SolidBrush;
		SolidBrush patternViewer_Instrument_SolidBrush;
		SolidBrush patternViewer_Volume_SolidBrush;
		SolidBrush patternViewer_Pitch_SolidBrush;
		SolidBrush patternViewer_SpecialTrackEffect_SolidBrush;
		SolidBrush patternViewer_SpecialTrackValue_SolidBrush;
		SolidBrush patternViewer_Highlight_SolidBrush;
		SolidBrush patternViewer_SelectionHighlight_SolidBrush;
		SolidBrush patternViewer_CurrentLineHighlight_SolidBrush;
		SolidBrush patternViewer_Cursor_SolidBrush;
		SolidBrush patternViewer_CursorNonFocus_SolidBrush;
		Pen cursorPen;
		Pen cursorPenNonFocus;

		SolidBrush backBrush;
		SolidBrush InterChannelBrush;
		SolidBrush usedBrush;

		SolidBrush noLineHighlightedBackBrush;
		SolidBrush noLineBackBrush;
		SolidBrush followOffBrush;
		SolidBrush currentLineBrush;
		/// <summary>
		/// Indexed by channel minus one, with the fourth slot for the special track; rebuilt on
		/// every paint from the colours stored in the song for the current pattern.
		/// </summary>
		SolidBrush[] tracksBackBrushes;
		SolidBrush[] tracksHighlightedBackBrushes;

		SolidBrush editModeOnRectangleBrush;
		SolidBrush editModeOffRectangleBrush;

		/// <summary>
		/// Cell rectangles indexed [column, displayed row], column following PatternViewer_Columns
		/// and row 0 at the top; drawing and mouse hit tests both read it.
		/// </summary>
		Rectangle[,] patternViewer_ItemsRectanglesTable;

		int displayRefreshRate = DEFAULT_DISPLAY_REFRESH_RATE;
		/// <summary>
		/// Starts true so the display thread invalidates once as soon as it runs.
		/// </summary>
		bool invalidateWanted = true;

		Song thisSong;
		/// <summary>
		/// Line where the current drag started; the selection spans from it to the line under the
		/// mouse in either direction.
		/// </summary>
		int _selectionLine_FirstPoint;
		// Starts on a channel, so a drag whose press was outside the grid has an anchor to widen.
		int _selectionColumn_FirstPoint = (int)PatternViewer_Columns.NoteChannel1;
		/// <summary>
		/// Scratch strings shared by the cell-drawing methods; they are overwritten for each field.
		/// </summary>
		string myString;
		string myString2;
		/// <summary>
		/// Buffer and its graphics for one paint; allocated and disposed inside DisplayPattern.
		/// </summary>
		BufferedGraphics bg;
		Graphics g;

		/// <summary>
		/// Source track numbers of the copied channels, packed from slot 0 in channel order; -1
		/// marks an unused slot and stops a paste.
		/// </summary>
		int[] clipboardTracksNumber;
		int clipboardSpecialTrackNumber;
		/// <summary>
		/// Copied line range and column range; for track copies the column range is shifted onto
		/// channel 1's columns.
		/// </summary>
		int clipboardFirstLine;
		int clipboardLastLine;
		int clipboardFirstColumn;
		int clipboardLastColumn;
		/// <summary>
		/// Preallocated at the maximum track height in the Load handler, so a copy only fills them.
		/// </summary>
		Track[] clipboardTracks;
		SpecialTrack clipboardSpecialTrack;

		ContextMenu myContextMenu;

		enum pitchSign { positive, negative }

		// Components

		CustomVerticalScrollBar vScrollBar;


		/// <summary>
		/// Builds the scrollbar, brushes and pens, lays out the grid and starts the display thread.
		/// </summary>
		public PatternViewerComponent()
		{
			InitializeComponent();

			// Create and initialize the TabBar (and multiple instruments)
			vScrollBar = new CustomVerticalScrollBar();
			vScrollBar.Location = new Point(0, 0);
			// Temporary size; CreateItemsRectanglesTable gives the scrollbar its real location and
			// size.
			vScrollBar.Size = new System.Drawing.Size(EDIT_MODE_DISPLAY_REFRESH_RATE, 100);
			vScrollBar.Minimum = 0;
			this.Controls.Add(vScrollBar);
			vScrollBar.Show();
			vScrollBar.ValueChanged += new System.EventHandler(this.vScrollBar_ValueChanged);

			// The wheel event is not wired by the designer code, so it is attached here.
			this.MouseWheel += new MouseEventHandler(PatternViewerComponent_MouseWheel);   // MouseWheel is not included in the list of events

			// One slot per note channel plus one for the special track.
			tracksBackBrushes = new SolidBrush[PatternViewer_NbChannels + 1];
			tracksHighlightedBackBrushes = new SolidBrush[PatternViewer_NbChannels + 1];

			patternViewer_NoLine_SolidBrush = new SolidBrush(Color.Black);
			patternViewer_Note_SolidBrush = new SolidBrush(Color.Red);
			patternViewer_Instrument_SolidBrush = new SolidBrush(Color.Purple);
			patternViewer_Volume_SolidBrush = new SolidBrush(Color.Blue);
			patternViewer_Pitch_SolidBrush = new SolidBrush(Color.Green);
			patternViewer_SpecialTrackEffect_SolidBrush = new SolidBrush(Color.BlueViolet);
			patternViewer_SpecialTrackValue_SolidBrush = new SolidBrush(Color.Brown);
			patternViewer_Highlight_SolidBrush = new SolidBrush(Color.FromArgb(240, 240, 220));
			patternViewer_SelectionHighlight_SolidBrush = new SolidBrush(Color.FromArgb(150, 150, 150));
			followOffBrush = new SolidBrush(Color.AliceBlue);
			currentLineBrush = new SolidBrush(Color.DarkGoldenrod);
			patternViewer_CurrentLineHighlight_SolidBrush = new SolidBrush(Color.FromArgb(210, 210, 210));
			patternViewer_Cursor_SolidBrush = new SolidBrush(Color.FromArgb(0, 0, 150));
			// The unfocused cursor uses the current-line colour brightened by 1.2.
			patternViewer_CursorNonFocus_SolidBrush = new SolidBrush(BrightenColor(currentLineBrush.Color, 1.2));
			backBrush = new SolidBrush(this.BackColor);
			InterChannelBrush = new SolidBrush(this.BackColor);
			// The row-number column uses the second entry of trackColors as its background.
			noLineBackBrush = new SolidBrush(trackColors[1]);
			noLineHighlightedBackBrush = new SolidBrush(BrightenColor(noLineBackBrush.Color, 1.2));

			editModeOnRectangleBrush = new SolidBrush(Color.Red);
			editModeOffRectangleBrush = new SolidBrush(Color.Blue);

			cursorPen = new Pen(patternViewer_Cursor_SolidBrush, cursor_Border_Width);
			cursorPen.Alignment = System.Drawing.Drawing2D.PenAlignment.Outset;
			cursorPenNonFocus = new Pen(patternViewer_CursorNonFocus_SolidBrush, cursor_Border_Width);
			cursorPenNonFocus.Alignment = System.Drawing.Drawing2D.PenAlignment.Outset;



			// Must run after the scrollbar exists, because it moves and sizes the scrollbar next
			// to the grid.
			CreateItemsRectanglesTable();

			// The thread only raises Invalidate; the drawing itself happens in the Paint handler.
			displayThread = new System.Threading.Thread(displayThreadCallback);
			displayThread.Start();

		}
		System.Threading.Thread displayThread;
		private void displayThreadCallback()
		{
			// IsAlive is true for the running thread, so the loop runs until the thread is stopped
			// from Dispose.
			while (System.Threading.Thread.CurrentThread.IsAlive)
			{
				if (invalidateWanted)
				{
					// Cleared before Invalidate so that a refresh requested while invalidating
					// sets the flag again and is served on the next pass.
					invalidateWanted = false;
					this.Invalidate();   // We don't need to capture invalidation order, Invalidate() is really fast  <- this may not be true...
				}

				// Uses the configurable rate only during forward song playback; otherwise 20 ms
				// between polls.
				if ((Player.IsPlaying) && (Player.CanMoveForward) && (!Player.IsFreePlay))
					System.Threading.Thread.Sleep(displayRefreshRate);
				else
					System.Threading.Thread.Sleep(EDIT_MODE_DISPLAY_REFRESH_RATE);

			}
		}

		protected override void Dispose(bool disposing)
		{
			// Stops the polling thread first so it no longer invalidates a control that is being
			// disposed.
			displayThread.Abort();
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void PatternViewerComponent_Paint(object sender, PaintEventArgs e)
		{
			DisplayPattern();
		}

		// With OnPaintBackground and ugly flickers
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// Do nothing
		}

 
		private IContainer components = null;

		/// <summary>
		/// The cursor outline depends on Focused, so both focus changes ask for a redraw.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			refreshPatternViewer();
			if (EventFocused != null)
				EventFocused();
			base.OnGotFocus(e);
		}

		protected override void OnLostFocus(EventArgs e)
		{
			refreshPatternViewer();
			base.OnLostFocus(e);
		}


		/// <summary>
		/// Must be called before the control is first painted or receives input, since every
		/// drawing and edit path reads the song.
		/// </summary>
		public void Initialize(Song mySong)
		{
			thisSong = mySong;
		}

 		/// <summary>
 		/// Arrow keys and Tab, with or without Shift, are reported as input keys so they reach
 		/// KeyDown instead of moving focus to another control.
 		/// </summary>
 		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData)
			{
				case Keys.Tab:
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
				case Keys.Shift | Keys.Tab:
					return true;
			}
			return base.IsInputKey(keyData);
		}

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PatternViewerComponent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Font = new System.Drawing.Font("Lucida Console", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "PatternViewerComponent";
            this.Size = new System.Drawing.Size(429, 344);
            this.Load += new System.EventHandler(this.PatternViewerComponent_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.PatternViewerComponent_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.PatternViewerComponent_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.PatternViewerComponent_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.PatternViewerComponent_MouseUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PatternViewerComponent_KeyDown);
            this.ResumeLayout(false);

        }

		/// <summary>
		/// AllPaintingInWmPaint and UserPaint, together with the empty OnPaintBackground, leave all
		/// painting to DisplayPattern. The context menu is empty here and filled on each Popup.
		/// </summary>
		private void PatternViewerComponent_Load(object sender, EventArgs e)
		{
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			myContextMenu = new ContextMenu();
			this.ContextMenu = myContextMenu;
			myContextMenu.Popup += new EventHandler(myContextMenu_Popup);

			clipboardType = ClipboardTypeEnum.undefined;
			clipboardTracksNumber = new int[PatternViewer_NbChannels];
			clipboardTracks = new Track[PatternViewer_NbChannels];
			for (int i = 0; i < PatternViewer_NbChannels; i++)
				clipboardTracks[i] = new Track(Song.Song_MaximumTrackHeight);   // No need to resize: will do it when copy action
			clipboardSpecialTrack = new SpecialTrack(Song.Song_MaximumSpecialTrackHeight);   // No need to resize: will do it when copy action
		}


		/// <summary>
		/// Scales each of R, G and B by the factor and caps at 255; for example (200, 100, 250)
		/// times 1.2 gives (240, 120, 255). The result is opaque.
		/// </summary>
		private Color BrightenColor(Color color, double factor)
		{
			int R = (int)(color.R * factor);
			if (R > byte.MaxValue)
				R = byte.MaxValue;
			int G = (int)(color.G * factor);
			if (G > byte.MaxValue)
				G = byte.MaxValue;
			int B = (int)(color.B * factor);
			if (B > byte.MaxValue)
				B = byte.MaxValue;
			return Color.FromArgb(R, G, B);
		}


		/// <summary>
		/// Height is set before the rebuild because the number of displayed rows is derived from
		/// it.
		/// </summary>
		public void ResizeComponent(int height)
		{
			this.Height = height;
			CreateItemsRectanglesTable();

			// Assigned again after the rebuild, which replaces the Font and Location, so the
			// control ends at the requested height.
			this.Height = height;
		}

		private void CreateItemsRectanglesTable()
		{
			// Create the Pattern viewer coordinates
			// Calculate the number of rows
			PatternViewer_NbRowsDisplayed = (this.Height - 10) / _lineHeight;
			// With Height 344 and line height 16, (344 - 10) / 16 gives 20, lowered to 19 rows, so
			// 9 rows on each side and middle row index 9.
			if ((PatternViewer_NbRowsDisplayed & 1) == 0)
				PatternViewer_NbRowsDisplayed--;		// We want an odd number for the rows since there is a block in the middle
			PatternViewer_NbRowsOnOneSide = (PatternViewer_NbRowsDisplayed - 1) / 2;
			PatternViewer_NoMiddleLine = PatternViewer_NbRowsOnOneSide;

			// Set the Font according to the Line Height
			String FontName = this.Font.Name;
			// The Y position is saved here and restored after the Font assignment so the control
			// keeps its place.
			int OldYPosition = this.Location.Y;

			// Font size in pixels equals the line height, so text fills one row.
			this.Font = new System.Drawing.Font(FontName, _lineHeight, GraphicsUnit.Pixel);
			this.Location = new Point(this.Location.X, OldYPosition);

			// Calculate the strings width according to the font size
			double factorForPitchColumnWidth = (_lineHeight * 1.2);
			double factorForNoteColumnWidth = (_lineHeight * 1.9);
			double factorForInstrColumnWidth = (_lineHeight * 2.34);

			double factorForNoLineColumnWidth = (_lineHeight * 2.9);

			// With line height 16 the row-number column is 30 pixels wide for hex rows and 37 for
			// decimal rows.
			if (_displayRowsInHex)
				PatternViewer_NoLineColumn_Width = (int)factorForNoteColumnWidth;
			else
				PatternViewer_NoLineColumn_Width = (int)factorForInstrColumnWidth;

			// With line height 16 the widths are note 37, instrument 30, volume 19, pitch 46,
			// effect 19, value 30 and spacing 10, so one channel is 132 pixels wide.
			PatternViewer_NoteColumn_Width = (int)factorForInstrColumnWidth;
			PatternViewer_InstrColumn_Width = (int)factorForNoteColumnWidth;
			PatternViewer_VolumeColumn_Width = (int)factorForPitchColumnWidth;
			PatternViewer_PitchColumn_Width = (int)factorForNoLineColumnWidth;
			PatternViewer_SpecialTrackEffect_Width = (int)factorForPitchColumnWidth;
			PatternViewer_SpecialTrackValue_Width = (int)factorForNoteColumnWidth;
			PatternViewer_InterChannelSpace_Width = (int)(_lineHeight / 1.5);

			// Set all values
			PatternViewer_NbColumnsDisplayed = (3 * 4) + 2 + 1;
			// With the line-height-16 hex widths, channel 1 starts at 2 + 30 + 10 = 42, channel 2
			// at 184, channel 3 at 326 and the special track at 468, ending at 517; the grid is
			// 519 wide and 306 high for 19 rows.
			PatternViewer_Channel1Position_X = PatternViewer_OriginPosition_X + PatternViewer_NoLineColumn_Width + PatternViewer_InterChannelSpace_Width;
			PatternViewer_Channel1_Width = PatternViewer_NoteColumn_Width + PatternViewer_InstrColumn_Width + PatternViewer_VolumeColumn_Width + PatternViewer_PitchColumn_Width;
			PatternViewer_Channel1Position_XEnd = PatternViewer_Channel1Position_X + PatternViewer_Channel1_Width;
			PatternViewer_Channel2Position_X = PatternViewer_Channel1Position_X + PatternViewer_Channel1_Width + PatternViewer_InterChannelSpace_Width;
			PatternViewer_Channel2_Width = PatternViewer_Channel1_Width;
			PatternViewer_Channel2Position_XEnd = PatternViewer_Channel2Position_X + PatternViewer_Channel2_Width;
			PatternViewer_Channel3Position_X = PatternViewer_Channel2Position_X + PatternViewer_Channel2_Width + PatternViewer_InterChannelSpace_Width;
			PatternViewer_Channel3_Width = PatternViewer_Channel1_Width;
			PatternViewer_Channel3Position_XEnd = PatternViewer_Channel3Position_X + PatternViewer_Channel3_Width;
			PatternViewer_SpecialTrackPosition_X = PatternViewer_Channel3Position_X + PatternViewer_Channel3_Width + PatternViewer_InterChannelSpace_Width;
			PatternViewer_SpecialTrack_Width = PatternViewer_SpecialTrackEffect_Width + PatternViewer_SpecialTrackValue_Width;
			PatternViewer_SpecialTrackPosition_XEnd = PatternViewer_SpecialTrackPosition_X + PatternViewer_SpecialTrack_Width;
			PatternViewer_Width = PatternViewer_SpecialTrackPosition_XEnd + EditBorder_Width;
			PatternViewer_Height = (PatternViewer_NbRowsDisplayed * _lineHeight) + EditBorder_Height;

			// The scrollbar
			vScrollBar.Location = new Point(PatternViewer_Width + vScrollBar_Spacing, 0);
			vScrollBar.Size = new System.Drawing.Size(vScrollBar_Width, PatternViewer_Height);
			this.Width = vScrollBar.Location.X + vScrollBar_Width;

			// A new table is created each time, since the row count may have changed.
			patternViewer_ItemsRectanglesTable = new Rectangle[PatternViewer_NbColumnsDisplayed, PatternViewer_NbRowsDisplayed];

			// Create the Table
			int position_X;
			int position_Y = PatternViewer_OriginPosition_Y;
			int noColumn;
			// Each row is laid out left to right with the same widths and spacing as the Channel
			// position fields above, so the table and those fields agree.
			for (int row = 0; row < PatternViewer_NbRowsDisplayed; row++)
			{
				position_X = PatternViewer_OriginPosition_X;
				noColumn = 0;
				patternViewer_ItemsRectanglesTable[noColumn++, row] = new Rectangle(position_X, position_Y, PatternViewer_NoLineColumn_Width, _lineHeight);
				position_X += PatternViewer_NoLineColumn_Width + PatternViewer_InterChannelSpace_Width;
				for (int noChannel = 0; noChannel < PatternViewer_NbChannels; noChannel++)
				{
					patternViewer_ItemsRectanglesTable[noColumn++, row] = new Rectangle(position_X, position_Y, PatternViewer_NoteColumn_Width, _lineHeight);
					position_X += PatternViewer_NoteColumn_Width;
					patternViewer_ItemsRectanglesTable[noColumn++, row] = new Rectangle(position_X, position_Y, PatternViewer_InstrColumn_Width, _lineHeight);
					position_X += PatternViewer_InstrColumn_Width;
					patternViewer_ItemsRectanglesTable[noColumn++, row] = new Rectangle(position_X, position_Y, PatternViewer_VolumeColumn_Width, _lineHeight);
					position_X += PatternViewer_VolumeColumn_Width;
					patternViewer_ItemsRectanglesTable[noColumn++, row] = new Rectangle(position_X, position_Y, PatternViewer_PitchColumn_Width, _lineHeight);
					position_X += PatternViewer_PitchColumn_Width;
					// For non final column : add some space
					position_X += PatternViewer_InterChannelSpace_Width;
				}
				// Last column is special track
				patternViewer_ItemsRectanglesTable[noColumn++, row] = new Rectangle(position_X, position_Y, PatternViewer_SpecialTrackEffect_Width, _lineHeight);
				position_X += PatternViewer_SpecialTrackEffect_Width;
				patternViewer_ItemsRectanglesTable[noColumn++, row] = new Rectangle(position_X, position_Y, PatternViewer_SpecialTrackValue_Width, _lineHeight);

				// No need for space here, the border will take care of that (there is some space set)

				position_Y += _lineHeight;
			}
		}

 
		/// <summary>
		/// Paints every pixel of the control: all visible rows, the area below them, the gap before
		/// the scrollbar, the edit-mode frame and the cursor. Called from Paint on the UI thread.
		/// </summary>
		public void DisplayPattern()
		{
			_beingPainted = true;
			
			int noPattern = _currentPattern;
			int height = thisSong.GetHeight(noPattern);
			// The line is clamped first because the pattern may have changed or shrunk since the
			// cursor was set.
			_currentLine = CorrectHeight(_currentLine);
			// Runs under _beingPainted, so the scrollbar's ValueChanged does not call ScrollGoTo.
			refreshScrollBar(_currentLine);

			int noCentralLine = _currentLine;
			// Channels 1 to 4 fill slots 0 to 3; each highlighted brush is its track colour
			// brightened by 1.2.
			for (int noChannel = 1; noChannel <= PatternViewer_NbChannels + 1; noChannel++)
			{
				tracksBackBrushes[noChannel - 1] = new SolidBrush(thisSong.GetColor(noPattern, noChannel));
				tracksHighlightedBackBrushes[noChannel - 1] = new SolidBrush(BrightenColor(tracksBackBrushes[noChannel - 1].Color, 1.2));
			}
			
			// Apply double buffering
			BufferedGraphicsContext context = BufferedGraphicsManager.Current;
			// Everything is drawn into an off-screen buffer and shown only at Render. Because of
			// this, and because OnPaintBackground does nothing, every pixel must be painted here.
			// The window's graphics is released with the buffer drawn to it.
			Graphics windowGraphics = this.CreateGraphics();
			bg = context.Allocate(windowGraphics, this.ClientRectangle);
			g = bg.Graphics;

			// Display each row
			for (int displayedLine = 0; displayedLine < PatternViewer_NbRowsDisplayed; displayedLine++)
				DisplayLine(g, noPattern, noCentralLine, displayedLine);

			// Maybe last rows are not displayed, we still have to display them in black...
			int beginNoDisplayedTable = PatternViewer_NbRowsDisplayed * _lineHeight;
			if (beginNoDisplayedTable < this.Height)
				g.FillRectangle(backBrush, 0, beginNoDisplayedTable, this.Width, this.Height - beginNoDisplayedTable);

			// Black border between panel and its scrollbar
			g.FillRectangle(backBrush, vScrollBar.Location.X-vScrollBar_Spacing, 0, vScrollBar_Spacing, vScrollBar.Height);

			// Red/blue line for editMode
			SolidBrush rectangleBrush = (this.EditMode) ? editModeOnRectangleBrush : editModeOffRectangleBrush;
			// Four 2-pixel strips: top, left, bottom and right edges of the grid, inside
			// PatternViewer_Width by PatternViewer_Height.
			g.FillRectangle(rectangleBrush, 0, 0, PatternViewer_Width, 2);
			g.FillRectangle(rectangleBrush, 0, 2, 2, PatternViewer_Height - 2);
			g.FillRectangle(rectangleBrush, 0, PatternViewer_Height - 2, PatternViewer_Width, 2);
			g.FillRectangle(rectangleBrush, PatternViewer_Width - 2, 2, 2, PatternViewer_Height - 4);

			// Display the cursor for the current pattern
			Pen pen = (this.Focused) ? cursorPen : cursorPenNonFocus;
			// The cursor is always drawn on the middle row; moving through the pattern scrolls the
			// rows beneath it. The rectangle is one pixel taller above and below and shifted one
			// pixel left.
			Rectangle rect2 = Rectangle.Inflate(patternViewer_ItemsRectanglesTable[_currentColumn, PatternViewer_NoMiddleLine], cursor_Border_Inflate_X, cursor_Border_Inflate_Y);
			rect2.X -= 1;
			g.DrawRectangle(pen, rect2);

			// Render
			bg.Render();

			// The graphics are released only after Render has copied the buffer to the window.
			g.Dispose();
			bg.Dispose();
			windowGraphics.Dispose();

			_beingPainted = false;

		}

		private void DisplayLine(Graphics g, int noPattern, int noCentralLine, int row)
		{
			int noLineToDisplay = noCentralLine - PatternViewer_NbRowsOnOneSide + row;
			string str;

			int yPosition = patternViewer_ItemsRectanglesTable[(int)PatternViewer_Columns.NoLine, row].Y;

			// Display an empty line? (out of boundaries, because song is shorter)
			if ((noLineToDisplay < 0) || (noLineToDisplay >= thisSong.GetHeight(noPattern)))
				g.FillRectangle(backBrush, 0, yPosition, this.Width, _lineHeight);
			else
			{

				// Display the row number
				displayColumnHighlight(g, row, noLineToDisplay, 0, (int)(PatternViewer_Columns.NoLine));
				if (DisplayRowsInHex)
					str = String.Format("{0:X2} ", noLineToDisplay);
				else
					str = String.Format("{0:D}", noLineToDisplay);
				g.DrawString(str, this.Font, patternViewer_NoLine_SolidBrush, patternViewer_ItemsRectanglesTable[(int)(PatternViewer_Columns.NoLine), row]);

				// Interchannel space
				g.FillRectangle(InterChannelBrush, PatternViewer_Channel1Position_X - PatternViewer_InterChannelSpace_Width, yPosition, PatternViewer_InterChannelSpace_Width, _lineHeight);

				// Display the 3 tracks
				for (int noChannel = 1; noChannel <= PatternViewer_NbChannels; noChannel++)
					DisplayCell(g, thisSong.GetCell(noPattern, noChannel, noLineToDisplay), row, noChannel, noLineToDisplay);

				// Interchannel spaces
				g.FillRectangle(InterChannelBrush, PatternViewer_Channel2Position_X - PatternViewer_InterChannelSpace_Width, yPosition, PatternViewer_InterChannelSpace_Width, _lineHeight);
				g.FillRectangle(InterChannelBrush, PatternViewer_Channel3Position_X - PatternViewer_InterChannelSpace_Width, yPosition, PatternViewer_InterChannelSpace_Width, _lineHeight);
				g.FillRectangle(InterChannelBrush, PatternViewer_SpecialTrackPosition_X - PatternViewer_InterChannelSpace_Width, yPosition, PatternViewer_InterChannelSpace_Width, _lineHeight);

				// ... and the special track
				DisplaySpecialCell(g, thisSong.GetSpecialCellFromPattern(noPattern, noLineToDisplay), row, noLineToDisplay);
			}
		}

		/// <summary>
		/// An effect of 0 means an empty special cell, shown as "-" and "--"; otherwise the effect
		/// name and the value in two hex digits are shown.
		/// </summary>
		private void DisplaySpecialCell(Graphics g, SpecialCell mySpecialCell, int row, int displayedLine)
		{
			if (mySpecialCell.Effect == 0)
			{
				myString = nothing1charString;
				myString2 = nothing2charsString;
			}
			else
			{
 				myString = Song.EffectToString(mySpecialCell.Effect);
  				myString2 = mySpecialCell.Value.ToString("X2");
			}
			// Channel index PatternViewer_NbChannels + 1 selects the fourth background brush, the
			// special track's colour.
			displayColumnHighlight(g, row, displayedLine, PatternViewer_NbChannels + 1, (int)(PatternViewer_Columns.SpecialTrackEffect));
			g.DrawString(myString, this.Font, patternViewer_SpecialTrackEffect_SolidBrush, patternViewer_ItemsRectanglesTable[(int)(PatternViewer_Columns.SpecialTrackEffect), row]);
			displayColumnHighlight(g, row, displayedLine, PatternViewer_NbChannels + 1, (int)(PatternViewer_Columns.SpecialTrackValue));
			g.DrawString(myString2, this.Font, patternViewer_SpecialTrackValue_SolidBrush, patternViewer_ItemsRectanglesTable[(int)(PatternViewer_Columns.SpecialTrackValue), row]);

		}


		/// <summary>
		/// numField starts at the channel's note column and is incremented after each draw, so the
		/// note, instrument, volume and pitch land in the four consecutive columns of that channel.
		/// </summary>
		private void DisplayCell(Graphics g, Cell myCell, int row, int noChannel, int displayedLine)
		{
			int num = myCell.Note;
			bool display_instr = true;
			bool display_volume = true;
			bool display_pitch = true;
			bool display_note = true;
			int numField = -1;	
			switch (noChannel)
			{
				case 1:
					numField = (int)PatternViewer_Columns.Channel1;
					break;
				case 2:
					numField = (int)PatternViewer_Columns.Channel2;
					break;
				case 3:
					numField = (int)PatternViewer_Columns.Channel3;
					break;
				case PatternViewer_NbChannels + 1:
					numField = (int)PatternViewer_Columns.ChannelSpecial;
					break;
				default:
					throw new ArgumentOutOfRangeException("Channel number to display out of boundaries");
			}

			// Release envelope
			if (num == (int)Cell.NoteTypes.RST)
			{
				display_instr = false;
				display_volume = false;
				display_pitch = false;
			}
			else
			{
				// Volume is shown whenever it is set, even on a line without a note; a line
				// without a note also hides its instrument but still shows its pitch.
				display_volume = (myCell.Volume != Cell.NoVolumeTag);
				// No note case
				if (num == Cell.NoNoteTag)
				{
					display_instr = false;
					display_note = false;
				}
			}

			// Note
			if (display_note)
				myString = Song.NoteToString(myCell.Note);
			else
				myString = nothing3charsString;
			displayColumnHighlight(g, row, displayedLine, noChannel, numField);
			g.DrawString(myString, this.Font, patternViewer_Note_SolidBrush, patternViewer_ItemsRectanglesTable[numField++, row]);

			// Instrument
			if (display_instr)
				myString = myCell.Instrument.ToString("X2");
			else
				myString = nothing2charsString;
			displayColumnHighlight(g, row, displayedLine, noChannel, numField);
			g.DrawString(myString, this.Font, patternViewer_Instrument_SolidBrush, patternViewer_ItemsRectanglesTable[numField++, row]);

			// Volume
			if (display_volume)
				myString = myCell.Volume.ToString("X1");
			else
				myString = nothing1charString;
			displayColumnHighlight(g, row, displayedLine, noChannel, numField);
			g.DrawString(myString, this.Font, patternViewer_Volume_SolidBrush, patternViewer_ItemsRectanglesTable[numField++, row]);

			if (display_pitch)
			{
				// Pitch ------------
				num = myCell.Pitch;
				// Pitch is a sign and three hex digits: -26 becomes "-01A", 0 becomes " 000", 300
				// becomes "+12C".
				char sign = '+';
				if (num == 0)
					sign = ' ';
				else
					if (num < 0)
					{
						num = -num;
						sign = '-';
					}
				myString = sign + num.ToString("X3");
			}
			else
				myString = noPitchString;
			displayColumnHighlight(g, row, displayedLine, noChannel, numField);
			g.DrawString(myString, this.Font, patternViewer_Pitch_SolidBrush, patternViewer_ItemsRectanglesTable[numField++, row]);

		}

		public void displayColumnHighlight(Graphics g, int row, int displayedLine, int noChannel, int noColumn)
		{
			if (displayedLine == _currentLine)
				usedBrush = currentLineBrush;
			else
				if ((displayedLine == _playerLine) & !_follow)
					usedBrush = followOffBrush;
				else
				{
					if ((thisSong.Highlight > 0) && ((displayedLine % thisSong.Highlight) == 0))
					{
						if (noChannel == 0)
							usedBrush = noLineHighlightedBackBrush;
						else
							usedBrush = tracksHighlightedBackBrushes[noChannel - 1];
					}
					else
					{
						if (noChannel == 0)
							usedBrush = noLineBackBrush;
						else
							usedBrush = tracksBackBrushes[noChannel - 1];
					}
				}

			// The selection test uses pattern line numbers, not displayed rows, so a selection
			// stays on its lines while the view scrolls.
			if ((displayedLine >= _selectionOriginLine) && (displayedLine <= _selectionEndLine))
				if ((noColumn >= _selectionOriginColumn) && (noColumn <= _selectionEndColumn))
					usedBrush = patternViewer_SelectionHighlight_SolidBrush;

			g.FillRectangle(usedBrush, patternViewer_ItemsRectanglesTable[noColumn, row]);
		}
 

		/// <summary>
		/// The display thread sees the flag within one sleep period and invalidates the control;
		/// several calls in between produce one repaint.
		/// </summary>
		public void refreshPatternViewer()
		{
			// We don't draw immediatly, we just say that a refresh is needed...
			invalidateWanted = true;
		}

		private void ScrollUp(int step)
		{
			ScrollGoTo(_currentLine - step);
		}

		private void ScrollUp()
		{
			ScrollUp(_currentEditStep);
		}

		private void ScrollDown(int step)
		{
			ScrollGoTo(_currentLine + step);
		}

		private void ScrollDown()
		{
			ScrollDown(_currentEditStep);
		}

		/// <summary>
		/// Clamps the target line, lets a one-cell selection follow the cursor and asks for a
		/// redraw. The parent is told of the new line only when follow mode is on and the player
		/// can move forward.
		/// </summary>
		private void ScrollGoTo(int noLine)
		{
			noLine = CorrectHeight(noLine);
			_currentLine = noLine;
			moveSelectionWithCursor();
			refreshPatternViewer();

			// Only move forward (if player is playing) if we follow the rythm
			if ((_follow) && (EventChangePatternAndLine != null) && (Player.CanMoveForward))
				EventChangePatternAndLine(_currentPattern, _currentLine);
		}
		#region Mouse Reactions


		/// <summary>
		/// A press on the row-number column selects channel 1's note column, because Math.Max
		/// raises column 0 to 1 while leaving the 255 sentinel unchanged.
		/// </summary>
		private void PatternViewerComponent_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				_isSelectionInProcess = true;

				int newOriginLine = GetLineUnderMouse(e.Y);
				int newOriginColumn = Math.Max((int)PatternViewer_Columns.NoteChannel1, GetColumnUnderMouse(e.X));
				// A press outside the grid keeps the previous selection and anchors, though the
				// drag flag stays set.
				if ((newOriginLine == CST_PatternViewer_Mouse_OutOfBoundary) || (newOriginColumn == CST_PatternViewer_Mouse_OutOfBoundary))
					return;

				_selectionOriginLine = newOriginLine;
				_selectionEndLine = newOriginLine;
				_selectionOriginColumn = newOriginColumn;
				_selectionEndColumn = newOriginColumn;
				_selectionColumn_FirstPoint = _selectionOriginColumn;
				_selectionLine_FirstPoint = _selectionOriginLine;
				refreshPatternViewer();
			}

		}

		/// <summary>
		/// Extends the selection from the anchor to the mouse. Outside the grid vertically it
		/// scrolls one line on every second event. Once the mouse reaches another channel, the
		/// selection widens to whole channels.
		/// </summary>
		private void PatternViewerComponent_MouseMove(object sender, MouseEventArgs e)
		{
			if ((e.Button == System.Windows.Forms.MouseButtons.Left) && (_isSelectionInProcess == true))
			{
				int newEndLine;
				int newEndColumn;
				bool mouseIsStillOutsideBoudaries = false;
				int oldOriginColumn = _selectionOriginColumn;
				int oldEndColumn = _selectionEndColumn;
				int oldOriginLine = _selectionOriginLine;
				int oldEndLine = _selectionEndLine;

				// Check mouse position (corresponding to frames)
				if (IsMouseAboveBoundary(e.Y))
				{
					MouseBoundaryScrollCount++;
					// The counter is reduced modulo 2, so it reads 1 on the first outside event
					// (no scroll) and 0 on the second (scroll).
					if ((MouseBoundaryScrollCount %= MouseBoundaryScrollBrake) == 0)
					{
						ScrollUp(1);
						mouseIsStillOutsideBoudaries = true;
					}
				}
				else
					if (IsMouseBelowBoundary(e.Y))
					{
						MouseBoundaryScrollCount++;
						if ((MouseBoundaryScrollCount %= MouseBoundaryScrollBrake) == 0)
						{
							ScrollDown(1);
							mouseIsStillOutsideBoudaries = true;
						}
					}

				// We won't move line if we're outside boundaries	
				newEndLine = GetLineUnderMouse(e.Y);
				newEndColumn = Math.Max((int)PatternViewer_Columns.NoteChannel1, GetColumnUnderMouse(e.X));
				// Only when the mouse is in a different channel than the anchor; inside one
				// channel the selection stays column-precise.
				if ((newEndColumn != CST_PatternViewer_Mouse_OutOfBoundary) && (GetChannelNumber(newEndColumn) != GetChannelNumber(_selectionColumn_FirstPoint)) )
				{
					// An anchor in the special track widens to both special columns, and the
					// selection never spreads into the note channels from there.
					if (GetChannelNumber(_selectionColumn_FirstPoint) == PatternViewer_NbChannels + 1)
					{
						_selectionColumn_FirstPoint = GetOriginColumn(PatternViewer_NbChannels + 1);
						newEndColumn = GetEndColumn(PatternViewer_NbChannels + 1);
					}
					else
						if (GetChannelNumber(newEndColumn) == PatternViewer_NbChannels + 1)
							newEndColumn = (int)(PatternViewer_Columns.Channel3End);
						else
						{
							// Leftward example: anchor column 6 (channel 2) and mouse column 2
							// give end 1 and anchor 8, so the selection covers columns 1 to 8. The
							// anchor stays changed for the rest of the drag.
							if (newEndColumn < _selectionColumn_FirstPoint)
							{
								newEndColumn = GetOriginColumn((GetChannelNumber(newEndColumn)));
								_selectionColumn_FirstPoint = GetEndColumn(GetChannelNumber(_selectionColumn_FirstPoint));
							}
							else
							{
								// Rightward example: anchor column 6 and mouse column 11 give
								// anchor 5 and end 12, covering channels 2 and 3.
								_selectionColumn_FirstPoint = GetOriginColumn(GetChannelNumber(_selectionColumn_FirstPoint));
								newEndColumn = GetEndColumn(GetChannelNumber(newEndColumn));
							}
						}
				}
				// Over a gap between channels the column is the sentinel and the selection is left
				// as it was.
				if (newEndColumn != CST_PatternViewer_Mouse_OutOfBoundary)
				{
					// Horizontal boundaries, keep the selection if the mouse is out of the button
					if ((newEndLine == CST_PatternViewer_Mouse_OutOfBoundary) && IsMouseAboveBoundary(e.Y))
						newEndLine = GetFirstDisplayedLine();
					else
						if ((newEndLine == CST_PatternViewer_Mouse_OutOfBoundary) && IsMouseBelowBoundary(e.Y))
							newEndLine = GetLastDisplayedLine();

					// Change selection on vertical axe
					if (newEndLine < _selectionLine_FirstPoint)
					{
						_selectionOriginLine = newEndLine;
						_selectionEndLine = _selectionLine_FirstPoint;
					}
					else
					{
						_selectionOriginLine = _selectionLine_FirstPoint;
						_selectionEndLine = newEndLine;
					}

					// Change selection on horizontal axe
					if (newEndColumn < _selectionColumn_FirstPoint)
					{
						_selectionOriginColumn = newEndColumn;
						_selectionEndColumn = _selectionColumn_FirstPoint;
					}
					else
					{
						_selectionOriginColumn = _selectionColumn_FirstPoint;
						_selectionEndColumn = newEndColumn;
					}
				}

				// Refreh the view is needed
				if (!mouseIsStillOutsideBoudaries && ((_selectionOriginColumn != oldOriginColumn) || (_selectionEndColumn != oldEndColumn) || (_selectionOriginLine != oldOriginLine) || (_selectionEndLine != oldEndLine)))
					refreshPatternViewer();
			}
		}

		/// <summary>
		/// A click that selected a single cell moves the cursor to it; a wider selection leaves the
		/// cursor where it was.
		/// </summary>
		private void PatternViewerComponent_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				_isSelectionInProcess = false;
				if ((_selectionEndColumn == _selectionOriginColumn) && (_selectionEndLine == _selectionOriginLine))
					if ((_currentLine != _selectionOriginLine) || (_currentColumn != _selectionOriginColumn))
					{
						_currentColumn = _selectionOriginColumn;
						ScrollGoTo(_selectionOriginLine);
					}
			}
		}

		private int GetLineUnderMouse(int yMouse)
		{
			int retValue = CST_PatternViewer_Mouse_OutOfBoundary;
			int row = 0;
			while ((retValue == CST_PatternViewer_Mouse_OutOfBoundary) && (row < patternViewer_ItemsRectanglesTable.GetLength(1)))
			{
				int yMax = patternViewer_ItemsRectanglesTable[(int)PatternViewer_Columns.NoLine, row].Bottom;
				int yMin = patternViewer_ItemsRectanglesTable[(int)PatternViewer_Columns.NoLine, row].Top;
				if ((yMouse <= yMax) && (yMouse >= yMin))
					retValue = CorrectHeight(row + _currentLine - PatternViewer_NbRowsOnOneSide);
				else
					row++;
			}
			return retValue;
		}

		/// <summary>
		/// Uses the X bounds of row 0, which all rows share; the spaces between channels match no
		/// column and return the sentinel.
		/// </summary>
		private int GetColumnUnderMouse(int xMouse)
		{
			int retValue = CST_PatternViewer_Mouse_OutOfBoundary;
			int noColumn = 0;
			while ((retValue == CST_PatternViewer_Mouse_OutOfBoundary) && (noColumn < patternViewer_ItemsRectanglesTable.GetLength(0)))
			{
				int xMax = patternViewer_ItemsRectanglesTable[noColumn, 0].Right;
				int xMin = patternViewer_ItemsRectanglesTable[noColumn, 0].Left;
				if ((xMouse <= xMax) && (xMouse >= xMin))
					retValue = noColumn;
				else
					noColumn++;
			}
			return retValue;
		}

		/// <summary>
		/// True above the top of the first row, which sits 2 pixels below the control's top.
		/// </summary>
		private bool IsMouseAboveBoundary(int yMouse)
		{
			return (yMouse < patternViewer_ItemsRectanglesTable[0, 0].Top);
		}

		private bool IsMouseBelowBoundary(int yMouse)
		{
			return (yMouse > patternViewer_ItemsRectanglesTable[0, patternViewer_ItemsRectanglesTable.GetLength(1) - 1].Bottom);
		}

		/// <summary>
		/// Maps a column index to channel 1, 2, 3 or 4 for the special track. Column 0 or the 255
		/// sentinel throws, so callers test for the sentinel first.
		/// </summary>
		private int GetChannelNumber(int column)
		{
			int number;
			if ((column >= (int)PatternViewer_Columns.Channel1) && (column <= (int)PatternViewer_Columns.Channel1End))
				number = 1;
			else
				if ((column >= (int)PatternViewer_Columns.Channel2) && (column <= (int)PatternViewer_Columns.Channel2End))
					number = 2;
				else
					if ((column >= (int)PatternViewer_Columns.Channel3) && (column <= (int)PatternViewer_Columns.Channel3End))
						number = 3;
					else
						if ((column >= (int)PatternViewer_Columns.ChannelSpecial) && (column <= (int)PatternViewer_Columns.ChannelSpecialEnd))
							number = PatternViewer_NbChannels + 1;
						else
							throw new ArgumentOutOfRangeException("Channel number to Column Numner is out of boundaries");
			return number;
		}

		/// <summary>
		/// First column of a channel, where GotoNextChannel and GotoPreviousChannel place the
		/// cursor.
		/// </summary>
		private int GetOriginColumn(int noChannel)
		{
			int origine;
			switch (noChannel)
			{
				case 1:
					origine = (int)(PatternViewer_Columns.Channel1);
					break;
				case 2:
					origine = (int)(PatternViewer_Columns.Channel2);
					break;
				case 3:
					origine = (int)(PatternViewer_Columns.Channel3);
					break;
				case PatternViewer_NbChannels + 1:
					origine = (int)(PatternViewer_Columns.ChannelSpecial);
					break;
				default:
					throw new ArgumentOutOfRangeException("Column Number to Channel number is out of boundaries");
			}
			return origine;
		}

		private int GetEndColumn(int noChannel)
		{
			int end;
			switch (noChannel)
			{
				case 1:
					end = (int)(PatternViewer_Columns.Channel1End);
					break;
				case 2:
					end = (int)(PatternViewer_Columns.Channel2End);
					break;
				case 3:
					end = (int)(PatternViewer_Columns.Channel3End);
					break;
				case PatternViewer_NbChannels + 1:
					end = (int)(PatternViewer_Columns.ChannelSpecialEnd);
					break;
				default:
					throw new ArgumentOutOfRangeException("Column Number to Channel number is out of boundaries");
			}
			return end;
		}

		/// <summary>
		/// True when the column interval overlaps the channel's columns: channel 2 (columns 5 to 8)
		/// overlaps interval 7 to 10 because 7 &lt;= 8 and 10 &gt;= 5.
		/// </summary>
		private bool IsChannelInColumnsInterval(int noChannel, int intervalMin, int intervalMax)
		{
			int channelMin = GetChannelMinimumColumn(noChannel);
			int channelMax = GetChannelMaximumColumn(noChannel);

			return ((intervalMin <= channelMax) && (intervalMax >= channelMin));
		}

		/// <summary>
		/// Same mapping as GetOriginColumn and GetEndColumn, used for interval checks and trimming.
		/// </summary>
		private int GetChannelMinimumColumn(int noChannel)
		{
			int retValue;
			switch (noChannel)
			{
				case 1:
					retValue = (int)PatternViewer_Columns.Channel1;
					break;
				case 2:
					retValue = (int)PatternViewer_Columns.Channel2;
					break;
				case 3:
					retValue = (int)PatternViewer_Columns.Channel3;
					break;
				case PatternViewer_NbChannels + 1:
					retValue = (int)PatternViewer_Columns.ChannelSpecial;
					break;
				default:
					throw new ArgumentOutOfRangeException("Channel Number is out of boundaries");
			}
			return retValue;
		}

		private int GetChannelMaximumColumn(int noChannel)
		{
			int retValue;
			switch (noChannel)
			{
				case 1:
					retValue = (int)PatternViewer_Columns.Channel1End;
					break;
				case 2:
					retValue = (int)PatternViewer_Columns.Channel2End;
					break;
				case 3:
					retValue = (int)PatternViewer_Columns.Channel3End;
					break;
				case PatternViewer_NbChannels + 1:
					retValue = (int)PatternViewer_Columns.ChannelSpecialEnd;
					break;
				default:
					throw new ArgumentOutOfRangeException("Channel Number is out of boundaries");
			}
			return retValue;
		}

		/// <summary>
		/// Lines shown on the first and last displayed rows, clamped into the pattern.
		/// </summary>
		private int GetFirstDisplayedLine()
		{
			return CorrectHeight(_currentLine - PatternViewer_NbRowsOnOneSide);
		}

		private int GetLastDisplayedLine()
		{
			return CorrectHeight(_currentLine + PatternViewer_NbRowsOnOneSide);
		}

		#endregion

		/// <summary>
		/// Clamps a line into 0 to pattern height minus one of the current pattern: with height 64,
		/// 70 becomes 63 and -3 becomes 0.
		/// </summary>
		private int CorrectHeight(int height)
		{
			if (height < 0)
				height = 0;
			else
			{
				int patternHeight = thisSong.GetHeight(_currentPattern);
				if (height >= patternHeight)
					height = patternHeight - 1;
			}
			return height;
		}

		/// <summary>
		/// Moves one column at a time across channel boundaries, stopping at channel 1's note
		/// column and at the special value column.
		/// </summary>
		private void CursorLeft()
		{
			if (_currentColumn != (int)PatternViewer_Columns.NoteChannel1)
			{
				_currentColumn--;
				moveSelectionWithCursor();
				refreshPatternViewer();
			}
		}

		private void CursorRight()
		{
			if (_currentColumn != (int)PatternViewer_Columns.SpecialTrackValue)
			{
				_currentColumn++;
				moveSelectionWithCursor();
				refreshPatternViewer();
			}
		}

		/// <summary>
		/// Any delta of at least one notch scrolls exactly 4 lines, so a delta of 240 also scrolls
		/// 4.
		/// </summary>
		private void PatternViewerComponent_MouseWheel(object sender, MouseEventArgs e)
		{
			if (e.Delta >= MouseWheelDelta)
				ScrollUp(MouseWheelSteps);
			if (e.Delta <= -MouseWheelDelta)
				ScrollDown(MouseWheelSteps);
		}

		/// <summary>
		/// The modifier combination must match exactly: plain, Shift, Ctrl or Shift+Ctrl; other
		/// combinations are ignored.
		/// </summary>
		private void PatternViewerComponent_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Modifiers == Keys.None)
				switch (e.KeyCode)
				{
					case Keys.Tab:
						GotoNextChannel();
						break;

					case Keys.Space:
						SwitchEditMode();
						break;

					case Keys.Down:
						ScrollDown(1);
						break;

					case Keys.Up:
						ScrollUp(1);
						break;

					case Keys.Right:
						CursorRight();
						break;

					case Keys.Left:
						CursorLeft();
						break;

					case Keys.Next:
						ScrollDown(PatternViewer_FastScrollStepsValue);
						break;


					case Keys.Prior:
						ScrollUp(PatternViewer_FastScrollStepsValue);
						break;

					case Keys.End:
						// Scrolls by 255 lines, which CorrectHeight clamps to the pattern range.
						ScrollDown(CST_PatternViewer_Mouse_OutOfBoundary);
						break;

					case Keys.Home:
						ScrollUp(CST_PatternViewer_Mouse_OutOfBoundary);
						break;


					case Keys.Insert:
						InsertCell();
						break;

					case Keys.Delete:
						DeleteCell();
						break;

					// Divisions
					case Keys.Back:
						ClearRow();
						break;

					case Keys.Return:
						CaptureInstrument_Action();
						break;

					case Keys.Escape:
						if (EventStopMusic != null)
							EventStopMusic();
						break;

					case Keys.Divide:
						OctaveDecrease();
						break;

					case Keys.Multiply:
						OctaveIncrease();
						break;

					case Keys.Oemplus:
						EditStepIncrease();
						break;

					case Keys.Subtract:
						SetPitchSignToMinus();
						break;

					case Keys.Add:
						SetPitchSignToPlus();
						break;

					case Keys.Scroll:
						SwitchFollowMode();
						break;
	        
					case Keys.F3:
						if (EventSelectInstrumentTab != null)
							EventSelectInstrumentTab();
						break;


					// Coding keys
					default:
						// Any other plain key is offered to EditCell or PlayNote, which ignore
						// keys that map to no note or digit.
						if (_editMode)
							EditCell(e.KeyCode, null, null);
						else
							PlayNote(e.KeyCode);
						break;

				}
			else
				if (e.Modifiers == Keys.Shift)
				{
					switch (e.KeyCode)
					{

						case Keys.Tab:
							GotoPreviousChannel();
							break;

						case Keys.Oemplus:
							EditStepDecrease();
							break;

						case Keys.Back:
							ClearCell();
							break;
					}
				}
				else
					if (e.Modifiers == Keys.Control)
					{
						switch (e.KeyCode)
						{


							case Keys.Return:
								// Plays the current line and then moves down by the edit step,
								// whatever the edit mode.
								PlayLine();
								ScrollDown(_currentEditStep);
								break;

							case Keys.Down:
								GotoNextPattern();
								break;

							case Keys.Up:
								GotoPreviousPattern();
								break;

							case Keys.Left:
								GotoPreviousChannel();
								break;

							case Keys.Right:
								GotoNextChannel();
								break;

							case Keys.C:
								ClipboardCopy_Action();
								break;

							case Keys.X:
								ClipboardCut_Action();
								break;

							case Keys.V:
								ClipboardPaste_Action();
								break;

							case Keys.P:
								ClipboardPasteContinuously_Action();
								break;

							case Keys.Q:
								TransposeOneDown_Action();
								break;

							case Keys.A:
								TransposeOneUp_Action();
								break;

							case Keys.E:
								IncreaseVolume_Action();
								break;

							case Keys.D:
								DecreaseVolume_Action();
								break;

							case Keys.T:
								SelectTrack_Action();
								break;

							case Keys.Add:
								IncreaseInstrument_Action();
								break;

							case Keys.Subtract:
								DecreaseInstrument_Action();
								break;

							case Keys.NumPad0:
								soloChannel();
								break;

							case Keys.NumPad1:
								switchMuteChannel();
								break;

						}
					}
					else  // Shift + Ctrl pressed
						if (e.Modifiers == (Keys.Shift | Keys.Control))
						{
							switch (e.KeyCode)
							{
								case Keys.Q:
									TransposeOneOctaveDown_Action();
									break;

								case Keys.A:
									TransposeOneOctaveUp_Action();
									break;

							}
						}
		}




		#region Let the Form send MIDI IN notes to the viewer

		/// <summary>
		/// A MIDI note is written at the cursor in edit mode, with its volume when one is given;
		/// otherwise it is only played. The special track channel is mapped to channel 3 for
		/// playing.
		/// </summary>
		public void ReceiveNoteFromMidiIn(int note, int? volume)
		{
			int noChannel = GetCursorChannel();    // Rather than checking the note channel, we take the cursor channel: more useful in fact (and it was my old way to operate)
			if (noChannel == PatternViewer_NbChannels+1)
				noChannel = PatternViewer_NbChannels;

			if (_editMode)
				EditCell(Keys.None, note, volume);
			else
				PlayNote(note, thisSong.GetInstrument(_currentInstrument), noChannel, volume);
		}

		#endregion

		/// <summary>
		/// Keys that map to a standard note are played in the current octave: each octave adds 12,
		/// so base note 0 in octave 2 becomes note 24, then checked by CheckStandardNote.
		/// </summary>
		private void PlayNote(Keys myKey)
		{
			int temp = Song.KeyToBaseNote((int)myKey);
			if (Cell.IsNoteStandard(temp))
			{
				temp = Cell.CheckStandardNote(temp + (12 * _currentOctave));

				int noChannel = GetCursorChannel();    // Rather than checking the note channel, we take the cursor channel: more useful in fact (and it was my old way to operate)
				if (noChannel == PatternViewer_NbChannels+1)
					noChannel = PatternViewer_NbChannels;

				PlayNote(temp, thisSong.GetInstrument(_currentInstrument), noChannel, null);
			}
		}

		/// <summary>
		/// Auditions a note. In polyphony outside edit mode the Player picks the channel; in
		/// monophony the pattern's transposition for the channel is added. Pitch is reset to 0, and
		/// free play starts if nothing is playing.
		/// </summary>
		private void PlayNote(int note, Instrument instrument, int noChannel, int? volume)
		{
			if (Cell.IsNoteStandard(note))
			{
				// In Polyphony, the note is played on the next active channel..
				if (Player.Polyphony && (!EditMode))
					noChannel = Player.FindNextActiveChannel();

				// ...in Monophony the pattern transposition is applied
				if (!Player.Polyphony)
					note = Cell.CheckStandardNote(note + thisSong.GetTransposition(CurrentPattern, noChannel));

				// Feed the note
				Player.FeedNote(instrument, note, noChannel);
				Player.FeedPitch(0, noChannel);
				if (volume != null)
					Player.FeedVolume((int)volume, noChannel);

				// Start
				if (!Player.IsPlaying)
				{
					Player.InitializeFreePlay();
					Player.StartPlaying();
				}

			}
		}

		/// <summary>
		/// Writes one keystroke or MIDI note into the field under the cursor. A non-null note means
		/// MIDI input and is only accepted in a note column. After a change the song is marked
		/// modified, a written note is auditioned, and the cursor moves down unless the player is
		/// running forward through the song.
		/// </summary>
		private void EditCell(Keys myKey, int? note, int? volume)
		{
			bool change = false;
			int playNote = -1;
			// Instrument, pitch and special-value entry set this to 0, so the cursor stays and
			// further digits keep editing the same value.
			int noScrollDownStep = _currentEditStep;

			if (IsCursorOnNoteColumn())
			{
				int temp;
				if (note != null)
				{
					temp = (int)note;
					// The MIDI volume is written before the note value is checked.
					if (volume != null)
						thisSong.SetVolume(thisSong.GetTrackNumber(_currentPattern, GetCursorChannel()), _currentLine, (int)volume);
				}
				else
					temp = Song.KeyToBaseNote((int)myKey);
	
				// Release envelope
				if (temp == (int)Cell.NoteTypes.RST)
				{
					playNote = temp;
					thisSong.SetNote(thisSong.GetTrackNumber(_currentPattern, GetCursorChannel()), _currentLine, temp);
					change = true;
				}

				else
				{
					// Traditional note
					if (temp >= 0)
					{
						if (note == null)
							temp = Cell.CheckStandardNote(temp + (12 * _currentOctave));
						else
							temp = Cell.CheckStandardNote(temp);
						playNote = temp;
						thisSong.SetNote(thisSong.GetTrackNumber(_currentPattern, GetCursorChannel()), _currentLine, temp);
						// Each time a note is inserted, we add also the instrument number
						thisSong.SetInstrument(thisSong.GetTrackNumber(_currentPattern, GetCursorChannel()), _currentLine, _currentInstrument);
						change = true;
					}
				}
			}
			else
			{ 
				// Instrument column
				if (IsCursorOnInstrumentColumn() && (note == null))
				{
					// No editing if the line is empty (one can just insert an instrument)
					if (thisSong.GetNote(thisSong.GetTrackNumber(_currentPattern, GetCursorChannel()), _currentLine) != Cell.NoNoteTag)
					{
						int hexCode = Song.KeyToDigit(myKey);
						if (hexCode >= 0)
						{
							int noTrack = thisSong.GetTrackNumber(_currentPattern, GetCursorChannel());
							int instrumentValue = thisSong.GetInstrument(noTrack, _currentLine);

							// The typed hex digit is combined with the existing instrument by
							// Song.InsertOneHexaDigitTrimmed and the result passed through
							// Cell.CheckInstrument.
							instrumentValue = Cell.CheckInstrument(Song.InsertOneHexaDigitTrimmed(instrumentValue, hexCode));

							thisSong.SetInstrument(noTrack, _currentLine, instrumentValue);
							change = true;
							noScrollDownStep = 0;
						}
					}
				}
				else
				{
					// Volume column
					if (IsCursorOnVolumeColumn() && (thisSong.GetNote(thisSong.GetTrackNumber(_currentPattern, GetCursorChannel()), _currentLine) != (int)Cell.NoteTypes.RST)
													&& (note == null))
					{
						int hexCode = Song.KeyToDigit(myKey);
						if (hexCode >= 0)   // This is actually a caracter...
						{
							thisSong.SetVolume(thisSong.GetTrackNumber(_currentPattern, GetCursorChannel()), _currentLine, hexCode);
							change = true;
						}
					}
					else
					{
						// Pitch Column
						if (IsCursorOnPitchColumn() && (thisSong.GetNote(thisSong.GetTrackNumber(_currentPattern, GetCursorChannel()), _currentLine) != (int)Cell.NoteTypes.RST)
														&& (note == null))
						{
							bool resetPitch = false;
							int hexCode = Song.KeyToDigit(myKey);
							if (hexCode >= 0)   // This is actually a caracter...
							{
								int pitchValue = thisSong.GetPitch(thisSong.GetTrackNumber(_currentPattern, GetCursorChannel()), _currentLine);
								// A zero pitch takes the sign chosen with the keypad plus or minus
								// keys once the digit is inserted.
								if (pitchValue == 0)
									resetPitch = true;
								int tempPitch = Song.InsertOneHexaDigit(pitchValue, hexCode);
								// Not valid? Then the pitch is composed only by the inserted digit
								if (!Cell.IsPitchValid(tempPitch))
								{
									if (tempPitch < 0)
										hexCode = -hexCode;
									pitchValue = hexCode;
								}
								else
								{
									pitchValue = tempPitch;
									if (resetPitch && _pitchSign == pitchSign.negative)
										pitchValue = -pitchValue;
								}
								thisSong.SetPitch(thisSong.GetTrackNumber(_currentPattern, GetCursorChannel()), _currentLine, pitchValue);
								change = true;
								noScrollDownStep = 0;
							}
						}
						else
							// Special track
							if (IsCursorOnSpecialTrackValueColumn() && (note == null))
							{

								if (thisSong.GetSpecialTrackEffect(thisSong.GetSpecialTrackNumber(_currentPattern), _currentLine) != 0)   // Only edit if there is an effect initialized
								{
									int hexCode = Song.KeyToDigit(myKey);
									if (hexCode >= 0)
									{
										int noTrack = thisSong.GetSpecialTrackNumber(_currentPattern);
										int specialTrackValue = thisSong.GetSpecialTrackValue(noTrack, _currentLine);

										specialTrackValue = SpecialCell.CheckValue(Song.InsertOneHexaDigitTrimmed(specialTrackValue, hexCode));

										thisSong.SetSpecialTrackValue(noTrack, _currentLine, specialTrackValue);
										change = true;
										noScrollDownStep = 0;
									}
								}
							}
							else
								// Special Track Effect
								if (IsCursorOnSpecialTrackEffectColumn() && (note == null))
								{
									// S writes effect 1 with the current speed, D writes effect 2
									// with the current instrument; other keys do nothing here.
									if (myKey == Keys.S)   // Speed
									{
										int noTrack = thisSong.GetSpecialTrackNumber(_currentPattern);
										thisSong.SetSpecialTrackEffect(noTrack, _currentLine, 1);
										thisSong.SetSpecialTrackValue(noTrack, _currentLine, _currentSpeed);
										change = true;
									}
									else
										if (myKey == Keys.D)   // Instrument easy editing
										{
											int noTrack = thisSong.GetSpecialTrackNumber(_currentPattern);
											thisSong.SetSpecialTrackEffect(noTrack, _currentLine, 2);
											thisSong.SetSpecialTrackValue(noTrack, _currentLine, _currentInstrument);
											change = true;
										}
								}
					}
				}
			}

			if (change)
			{
				thisSong.SetSongModified();

				// playNote is only set in the note column; the instrument is read back from the
				// cell just written, so the audition uses what was stored.
				if (playNote >= 0)
				{
					int noInstrument = thisSong.GetInstrument(thisSong.GetTrackNumber(_currentPattern, GetCursorChannel()), _currentLine);
					PlayNote(playNote, thisSong.GetInstrument(noInstrument), GetCursorChannel(), volume);
				}

				// While the song plays forward the player moves the view, so the cursor is not
				// advanced.
				if ((!Player.CanMoveForward) || (!Player.IsPlaying) || (Player.IsFreePlay))
					ScrollDown(noScrollDownStep);
			}
		}

		/// <summary>
		/// Flips a positive pitch under the cursor to negative and remembers the minus sign for the
		/// next digits typed into a zero pitch; only acts on a pitch column.
		/// </summary>
		private void SetPitchSignToMinus()
		{
			if (IsCursorOnPitchColumn())
			{
				int pitchValue = thisSong.GetPitch(thisSong.GetTrackNumber(_currentPattern, GetCursorChannel()), _currentLine);
				if (pitchValue > 0)
				{
					pitchValue = -pitchValue;
					thisSong.SetPitch(thisSong.GetTrackNumber(_currentPattern, GetCursorChannel()), _currentLine, pitchValue);
				}
				_pitchSign = pitchSign.negative;
				refreshPatternViewer();
			}
		}

		private void SetPitchSignToPlus()
		{
			if (IsCursorOnPitchColumn())
			{
				int pitchValue = thisSong.GetPitch(thisSong.GetTrackNumber(_currentPattern, GetCursorChannel()), _currentLine);
				if (pitchValue < 0)
				{
					pitchValue = -pitchValue;
					thisSong.SetPitch(thisSong.GetTrackNumber(_currentPattern, GetCursorChannel()), _currentLine, pitchValue);
				}
				_pitchSign = pitchSign.positive;
				refreshPatternViewer();
			}
		}


		/// <summary>
		/// 1 to 3 for note channels, 4 when the cursor is on the special track.
		/// </summary>
		private int GetCursorChannel()
		{
			return GetChannelNumber(_currentColumn);
		}

		private bool IsCursorOnNoteColumn()
		{
			return IsANoteColumn(_currentColumn);
		}

		private bool IsANoteColumn(int noColumn)
		{
			return ((noColumn == (int)PatternViewer_Columns.NoteChannel1) || (noColumn == (int)PatternViewer_Columns.NoteChannel2) || (noColumn == (int)PatternViewer_Columns.NoteChannel3));
		}

		private bool IsCursorOnInstrumentColumn()
		{
			return IsAnInstrumentColumn(_currentColumn);
		}

		private bool IsAnInstrumentColumn(int noColumn)
		{
			return ((noColumn == (int)PatternViewer_Columns.InstrChannel1) || (noColumn == (int)PatternViewer_Columns.InstrChannel2) || (noColumn == (int)PatternViewer_Columns.InstrChannel3));
		}

		private bool IsCursorOnVolumeColumn()
		{
			return IsAVolumeColumn(_currentColumn);
		}

		private bool IsAVolumeColumn(int noColumn)
		{
			return ((noColumn == (int)PatternViewer_Columns.VolumeChannel1) || (noColumn == (int)PatternViewer_Columns.VolumeChannel2) || (noColumn == (int)PatternViewer_Columns.VolumeChannel3));
		}

		private bool IsCursorOnPitchColumn()
		{
			return IsAPitchColumn(_currentColumn);
		}

		private bool IsAPitchColumn(int noColumn)
		{
			return ((noColumn == (int)PatternViewer_Columns.PitchChannel1) || (noColumn == (int)PatternViewer_Columns.PitchChannel2) || (noColumn == (int)PatternViewer_Columns.PitchChannel3));
		}

		private bool IsCursorOnSpecialTrackEffectColumn()
		{
			return IsASpecialTrackEffectColumn(_currentColumn);
		}

		private bool IsASpecialTrackEffectColumn(int noColumn)
		{
			return (noColumn == (int)PatternViewer_Columns.SpecialTrackEffect);
		}

		private bool IsCursorOnSpecialTrackValueColumn()
		{
			return IsASpecialTrackValueColumn(_currentColumn);
		}

		private bool IsASpecialTrackValueColumn(int noColumn)
		{
			return (noColumn == (int)PatternViewer_Columns.SpecialTrackValue);
		}

		/// <summary>
		/// The first column is always tested, even when the interval is empty; stops at the first
		/// match. Columns 6 to 8 give false, 6 to 9 give true at column 9.
		/// </summary>
		private bool IsANoteColumnInInterval(int firstColumn, int lastColumn)
		{
			bool retValue;
			int noColumn = firstColumn;
			do
			{
				retValue = IsANoteColumn(noColumn++);
			} while ((retValue == false) && (noColumn <= lastColumn));

			return retValue;
		}

		private bool IsAVolumeColumnInInterval(int firstColumn, int lastColumn)
		{
			bool retValue;
			int noColumn = firstColumn;
			do
			{
				retValue = IsAVolumeColumn(noColumn++);
			} while ((retValue == false) && (noColumn <= lastColumn));

			return retValue;
		}

		/// <summary>
		/// The octave field is not changed here; it changes only when the parent writes it back
		/// through the property.
		/// </summary>
		private void OctaveDecrease()
		{
			if (EventNewOctave != null)
				EventNewOctave(_currentOctave - 1);
		}

		private void OctaveIncrease()
		{
			if (EventNewOctave != null)
				EventNewOctave(_currentOctave + 1);
		}

		private void EditStepDecrease()
		{
			if (EventNewEditStep != null)
				EventNewEditStep(_currentEditStep - 1);
		}

		private void EditStepIncrease()
		{
			if (EventNewEditStep != null)
				EventNewEditStep(_currentEditStep + 1);
		}

		/// <summary>
		/// Inserts an empty cell at the cursor line of the track or special track under the cursor;
		/// edit mode only.
		/// </summary>
		private void InsertCell()
		{
			if (_editMode)
			{
				int noChannel = GetCursorChannel();
				if (noChannel == PatternViewer_NbChannels + 1)
					thisSong.InsertEmptySpecialCellInSpecialTrack(thisSong.GetSpecialTrackNumber(_currentPattern), _currentLine);
				else
					thisSong.InsertEmptyCellInTrack(thisSong.GetTrackNumber(_currentPattern, GetCursorChannel()), _currentLine);
				refreshPatternViewer();
			}
		}



		private void DeleteCell()
		{
			if (_editMode)
			{
				int noChannel = GetCursorChannel();
				if (noChannel == PatternViewer_NbChannels + 1)
					thisSong.DeleteSpecialCellInSpecialTrack(thisSong.GetSpecialTrackNumber(_currentPattern), _currentLine);
				else
					thisSong.DeleteCellInTrack(thisSong.GetTrackNumber(_currentPattern, GetCursorChannel()), _currentLine);
				refreshPatternViewer();
			}
		}

		/// <summary>
		/// Clears only the field under the cursor and then moves down by the edit step; edit mode
		/// only.
		/// </summary>
		private void ClearRow()
		{
			if (_editMode)
			{
				if (IsASpecialTrackEffectColumn(_currentColumn) || IsASpecialTrackValueColumn(_currentColumn))
					ClearRow(thisSong.GetSpecialTrackNumber(_currentPattern), _currentLine, _currentColumn);
				else
					ClearRow(thisSong.GetTrackNumber(_currentPattern, GetCursorChannel()), _currentLine, _currentColumn);
				ScrollDown();
			}
		}

		/// <summary>
		/// noRow is a column index. Clearing the instrument column also clears the note, and
		/// clearing either special column resets the effect to 0 and the value to 1.
		/// </summary>
		private void ClearRow(int noTrack, int noLine, int noRow)
		{
			if (_editMode)
			{
				if (IsANoteColumn(noRow))
					thisSong.SetNote(noTrack, noLine, Cell.NoNoteTag);

				else if (IsAnInstrumentColumn(noRow))
				{
					thisSong.SetNote(noTrack, noLine, Cell.NoNoteTag);
					thisSong.SetInstrument(noTrack, noLine, Cell.NoInstrumentTag);
				}
				else if (IsAVolumeColumn(noRow))
					thisSong.SetVolume(noTrack, noLine, Cell.NoVolumeTag);
				else if (IsAPitchColumn(noRow))
					thisSong.SetPitch(noTrack, noLine, Cell.NoPitchTag);

				else if (IsASpecialTrackEffectColumn(noRow) || IsASpecialTrackValueColumn(noRow))
				{
					thisSong.SetSpecialTrackEffect(noTrack, noLine, 0);
					thisSong.SetSpecialTrackValue(noTrack, noLine, 1);
				}
			}
		}

		/// <summary>
		/// Clears every field of the cell under the cursor and moves down by the edit step.
		/// </summary>
		private void ClearCell()
		{
			if (_editMode)
			{
				int value = GetCursorChannel();
				if (value == PatternViewer_NbChannels + 1)
				{
					int noTrack = thisSong.GetSpecialTrackNumber(_currentPattern);
					thisSong.SetSpecialTrackEffect(noTrack, _currentLine, 0);
					thisSong.SetSpecialTrackValue(noTrack, _currentLine, 1);
				}
				else
				{
					int noTrack = thisSong.GetTrackNumber(_currentPattern, GetCursorChannel());
					thisSong.SetNote(noTrack, _currentLine, Cell.NoNoteTag);
					thisSong.SetInstrument(noTrack, _currentLine, Cell.NoInstrumentTag);
					thisSong.SetVolume(noTrack, _currentLine, Cell.NoVolumeTag);
					thisSong.SetPitch(noTrack, _currentLine, Cell.NoPitchTag);
				}
				ScrollDown();
			}
		}

		/// <summary>
		/// Each cell goes through ClearRow, which acts only in edit mode, so outside edit mode a
		/// cut copies the selection but leaves it in place.
		/// </summary>
		private void ClearArea(int startRow, int endRow, int startLine, int endLine, int noPattern)
		{
			// The startRow and endRow parameters are columns, and startLine and endLine are
			// pattern lines. The special track's columns clear the special track.
			for (int row = startLine; row <= endLine; row++)
				for (int col = startRow; col <= endRow; col++)
					ClearRow((GetChannelNumber(col) == PatternViewer_NbChannels + 1) ? thisSong.GetSpecialTrackNumber(_currentPattern) : thisSong.GetTrackNumber(_currentPattern, GetChannelNumber(col)), row, col);
		}

		#region Context Menu (right click on the viewer) management

		/// <summary>
		/// The menu is rebuilt on each opening, so its transpose and volume items match the
		/// selection at that moment: transpose items only when the selection contains a note
		/// column, volume items only when it contains a volume column.
		/// </summary>
		private void myContextMenu_Popup(object sender, EventArgs e)
		{
			myContextMenu.MenuItems.Clear();

			// The shortcut texts only label the menu items; the same keys are also handled
			// directly in KeyDown.
			MenuItem MIClipboardCut = new MenuItem("Cu&t", ClipboardCut_ContextMenu, Shortcut.CtrlX);
			MenuItem MIClipboardCopy = new MenuItem("&Copy", ClipboardCopy_ContextMenu, Shortcut.CtrlC);
			MenuItem MIClipboardPaste = new MenuItem("&Paste", ClipboardPaste_ContextMenu, Shortcut.CtrlV);
			MenuItem MIClipboardPasteCont = new MenuItem("P&aste Continuously", ClipboardPasteContinuously_ContextMenu, Shortcut.CtrlP);

			myContextMenu.MenuItems.AddRange(new MenuItem[] { MIClipboardCut, MIClipboardCopy, MIClipboardPaste, MIClipboardPasteCont });

			if (IsANoteColumnInInterval(_selectionOriginColumn, _selectionEndColumn))
			{
				MenuItem MISeparator1 = new MenuItem("-");
				MenuItem MITransposeOneUp = new MenuItem("Transpose +1", TransposeOneUp_ContextMenu, Shortcut.CtrlA);
				MenuItem MITransposeOneDown = new MenuItem("Transpose -1", TransposeOneDown_ContextMenu, Shortcut.CtrlQ);
				MenuItem MITransposeOneOctaveUp = new MenuItem("Transpose +12", TransposeOneOctaveUp_ContextMenu, Shortcut.CtrlShiftA);
				MenuItem MITransposeOneOctaveDown = new MenuItem("Transpose -12", TransposeOneOctaveDown_ContextMenu, Shortcut.CtrlShiftQ);
				myContextMenu.MenuItems.AddRange(new MenuItem[] { MISeparator1, MITransposeOneUp, MITransposeOneDown, MITransposeOneOctaveUp, MITransposeOneOctaveDown });
			}
			if (IsAVolumeColumnInInterval(_selectionOriginColumn, _selectionEndColumn))
			{
				MenuItem MISeparator2 = new MenuItem("-");
				MenuItem MIIncreaseVolume = new MenuItem("Increase Volume", IncreaseVolume_ContextMenu, Shortcut.CtrlE);
				MenuItem MIDecreaseVolume = new MenuItem("Decrease Volume", DecreaseVolume_ContextMenu, Shortcut.CtrlD);
				myContextMenu.MenuItems.AddRange(new MenuItem[] { MISeparator2, MIIncreaseVolume, MIDecreaseVolume });
			}
		}

		private void ClipboardCut_ContextMenu(Object sender, EventArgs e)
		{
			ClipboardCut_Action();
		}

		private void ClipboardCopy_ContextMenu(Object sender, EventArgs e)
		{
			ClipboardCopy_Action();
		}

		private void ClipboardPaste_ContextMenu(Object sender, EventArgs e)
		{
			ClipboardPaste_Action();
		}

		private void ClipboardPasteContinuously_ContextMenu(Object sender, EventArgs e)
		{
			ClipboardPasteContinuously_Action();
		}

		private void TransposeOneUp_ContextMenu(Object sender, EventArgs e)
		{
			TransposeOneUp_Action();
		}

		private void TransposeOneDown_ContextMenu(Object sender, EventArgs e)
		{
			TransposeOneDown_Action();
		}

		private void TransposeOneOctaveUp_ContextMenu(Object sender, EventArgs e)
		{
			TransposeOneOctaveUp_Action();
		}

		private void TransposeOneOctaveDown_ContextMenu(Object sender, EventArgs e)
		{
			TransposeOneOctaveDown_Action();
		}

		private void IncreaseVolume_ContextMenu(Object sender, EventArgs e)
		{
			IncreaseVolume_Action();
		}

		private void DecreaseVolume_ContextMenu(Object sender, EventArgs e)
		{
			DecreaseVolume_Action();
		}
		#endregion


		// The important part here is the "ContextMenu"... So I will call Xxxx_Action() respecting the xxx_ContextMenu() calls

		private void ClipboardCopy_Action()
		{
			// A copy stores the selection's ranges and whole tracks; the line and column ranges
			// pick the data at paste time.
			ClipboardCopySelectedTracks();
		}

		private void ClipboardCut_Action()
		{
			ClipboardCopySelectedTracks();
			// Clears exactly the copied area in the current pattern.
			ClearArea(_selectionOriginColumn, _selectionEndColumn, _selectionOriginLine, _selectionEndLine, _currentPattern);
			refreshPatternViewer();
		}

		private void ClipboardPaste_Action()
		{
			ClipboardPasteCopiedTracks();
			refreshPatternViewer();
		}

		private void ClipboardPasteContinuously_Action()
		{
			ClipboardPasteContinuouslyCopiedTracks();
			refreshPatternViewer();
		}

		private void TransposeOneUp_Action()
		{
			TransposeSelectedNotes(1);
			refreshPatternViewer();
		}

		private void TransposeOneDown_Action()
		{
			TransposeSelectedNotes(-1);
			refreshPatternViewer();
		}

		private void TransposeOneOctaveUp_Action()
		{
			TransposeSelectedNotes(12);
			refreshPatternViewer();
		}

		private void TransposeOneOctaveDown_Action()
		{
			TransposeSelectedNotes(-12);
			refreshPatternViewer();
		}

		private void IncreaseVolume_Action()
		{
			AmplifyVolume(1);
			refreshPatternViewer();
		}

		private void DecreaseVolume_Action()
		{
			AmplifyVolume(-1);
			refreshPatternViewer();
		}

		private void SelectTrack_Action()
		{
			SelectTrack();
			refreshPatternViewer();
		}

		private void IncreaseInstrument_Action()
		{
			IncreaseInstrument();
		}

		private void DecreaseInstrument_Action()
		{
			DecreaseInstrument();
		}

		private void CaptureInstrument_Action()
		{
			CaptureInstrument(_currentLine, GetCursorChannel());
		}



		#region "Low level functions"

		/// <summary>
		/// Reads the instrument of a standard note at the given line and channel and offers it to
		/// the parent when the song has at least that many instruments; the special track is
		/// ignored.
		/// </summary>
		private void CaptureInstrument(int noLine, int noChannel)
		{   
			// Capture the instrument of a note
			if (noChannel != PatternViewer_NbChannels+1)
				if (Cell.IsNoteStandard(thisSong.GetNote(thisSong.GetTrackNumber(_currentPattern, noChannel), noLine)))
				{
					int instrument = Cell.CheckInstrument(thisSong.GetInstrument(thisSong.GetTrackNumber(_currentPattern, noChannel), noLine));
					if (IsInstrumentRangeInCreatedInstruments(instrument))
						EventNewInstrument(instrument);
				}
		}

		/// <summary>
		/// Only an upper bound against the song's instrument count is checked here.
		/// </summary>
		private bool IsInstrumentRangeInCreatedInstruments(int instrument)
		{
			return (instrument <= thisSong.GetNbInstruments());
		}

		/// <summary>
		/// The neighbour instrument is passed through Cell.CheckInstrument and reported to the
		/// parent; _currentInstrument changes only when the parent writes it back.
		/// </summary>
		private void DecreaseInstrument()
		{
			// Change the current instrument
			int instrument = Cell.CheckInstrument(_currentInstrument - 1);
			if (IsInstrumentRangeInCreatedInstruments(instrument))
				EventNewInstrument(instrument);
		}

		private void IncreaseInstrument()
		{
			int instrument = Cell.CheckInstrument(_currentInstrument + 1);
			if (IsInstrumentRangeInCreatedInstruments(instrument))
				EventNewInstrument(instrument);
		}

		/// <summary>
		/// Selects the cursor's whole channel over the full pattern height.
		/// </summary>
		private void SelectTrack()
		{
			int noChannel = GetCursorChannel();
			_selectionOriginLine = 0;
			_selectionEndLine = thisSong.GetHeight(_currentPattern) - 1;
			_selectionOriginColumn = GetOriginColumn(noChannel);
			_selectionEndColumn = GetEndColumn(noChannel);
		}

		private void AmplifyVolume(int amplificationQuantity)
		{
			AmplifyArea(_selectionOriginColumn, _selectionEndColumn, _selectionOriginLine, _selectionEndLine, amplificationQuantity);
		}

		/// <summary>
		/// Adds the amount to every set volume in the selected lines of each selected channel. A
		/// selection ending in the special track is ignored entirely.
		/// </summary>
		private void AmplifyArea(int firstColumn, int lastColumn, int firstLine, int lastLine, int amplificationQuantity)
		{
			int[] alreadyDoneTrack = new int[PatternViewer_NbChannels];
			for (int i = 0; i < PatternViewer_NbChannels; i++)
				alreadyDoneTrack[i] = -1;

			// If special track is part of the selection, we'll act as if it's not
			if (GetChannelNumber(lastColumn) != PatternViewer_NbChannels + 1)
			{
				// Scan all columns
				for (int noColumn = firstColumn; noColumn <= lastColumn; noColumn++)
					// We only traite volume columns
					if (IsAVolumeColumn(noColumn))
					{
						int noChannel = GetChannelNumber(noColumn);
						int noTrack = thisSong.GetTrackNumber(_currentPattern, noChannel);

						// Does this channel have already be done? In the selection there could be two columns of this channel
						bool alreadyWorked = false;
						int nochannel = 0;
						while ((alreadyWorked == false) && (nochannel < PatternViewer_NbChannels))
						{
							if (alreadyDoneTrack[nochannel] == noTrack)
								alreadyWorked = true;
							else
								nochannel++;
						}
						// A track number is processed once, even when two channels of the pattern
						// use the same track, so its volumes change only once.
						if (alreadyWorked == false)
						{
							alreadyDoneTrack[noChannel - 1] = noTrack;

							// All the track part which is selected
							for (int noLine = firstLine; noLine <= lastLine; noLine++)
							{
								int volume = thisSong.GetVolume(noTrack, noLine);
								// Lines without a volume are left without one.
								if (volume != Cell.NoVolumeTag)
									thisSong.SetVolume(noTrack, noLine, Cell.AmplifyVolume(volume, amplificationQuantity));
							}
						}
					}
			}
		}



		private void TransposeSelectedNotes(int transposeQuantity)
		{
			TransposeArea(_selectionOriginColumn, _selectionEndColumn, _selectionOriginLine, _selectionEndLine, transposeQuantity);
		}

		/// <summary>
		/// Transposes the notes of the selected lines of each channel whose note column is
		/// selected; a selection ending in the special track is ignored, and a track shared by two
		/// channels is transposed once.
		/// </summary>
		private void TransposeArea(int firstColumn, int lastColumn, int firstLine, int lastLine, int transposeQuantity)
		{
			int[] alreadyDoneTrack = new int[PatternViewer_NbChannels];
			for (int i = 0; i < PatternViewer_NbChannels; i++)
				alreadyDoneTrack[i] = -1;

			// If special track is part of the selection, we'll act as if it's not
			if (GetChannelNumber(lastColumn) != PatternViewer_NbChannels + 1)
			{
				// Scan all columns
				for (int noColumn = firstColumn; noColumn <= lastColumn; noColumn++)
					// We only traite note columns
					if (IsANoteColumn(noColumn))
					{
						int noChannel = GetChannelNumber(noColumn);
						int noTrack = thisSong.GetTrackNumber(_currentPattern, noChannel);

						// Does this channel have already be done? In the selection there could be two columns of this channel
						bool alreadyWorked = false;
						int nochannel = 0;
						while ((alreadyWorked == false) && (nochannel < PatternViewer_NbChannels))
						{
							if (alreadyDoneTrack[nochannel] == noTrack)
								alreadyWorked = true;
							else
								nochannel++;
						}
						if (alreadyWorked == false)
						{
							alreadyDoneTrack[noChannel - 1] = noTrack;

							// All the track part which is selected
							for (int noLine = firstLine; noLine <= lastLine; noLine++)
							{
								int note = thisSong.GetNote(_currentPattern, noChannel, noLine);
								if (note <= 143)
									thisSong.SetNote(noTrack, noLine, Cell.TransposeStandardNote(note, transposeQuantity));
							}
						}
					}
			}
		}

		/// <summary>
		/// Copies whole tracks; the line and column ranges stored here choose what a paste takes
		/// from them.
		/// </summary>
		private void ClipboardCopySelectedTracks()
		{
			clipboardFirstLine = _selectionOriginLine;
			clipboardLastLine = _selectionEndLine;
			clipboardFirstColumn = _selectionOriginColumn;
			clipboardLastColumn = _selectionEndColumn;

			for (int i = 0; i < PatternViewer_NbChannels; i++)
				clipboardTracksNumber[i] = -1;
			clipboardSpecialTrackNumber = -1;

			// Is special track selected
			if (IsChannelInColumnsInterval(PatternViewer_NbChannels + 1, clipboardFirstColumn, clipboardLastColumn))
			{
				clipboardType = ClipboardTypeEnum.specialTrack;
				int noTrack = thisSong.GetSpecialTrackNumber(_currentPattern);
				thisSong.CopySpecialTrack(noTrack, clipboardSpecialTrack);
				clipboardSpecialTrackNumber = noTrack;
			}
			else
			{
				clipboardType = ClipboardTypeEnum.tracks;
				int nbchannelssaved = 0;
				// Touched channels are packed into slots from 0 in channel order; columns 6 to 11
				// (channels 2 and 3) fill slots 0 and 1 and shift to columns 2 to 7.
				for (int noChannel = 1; noChannel <= PatternViewer_NbChannels; noChannel++)
					if (IsChannelInColumnsInterval(noChannel, clipboardFirstColumn, clipboardLastColumn))
					{
						int noTrack = thisSong.GetTrackNumber(_currentPattern, noChannel);
						thisSong.CopyTrack(noTrack, clipboardTracks[nbchannelssaved]);
						clipboardTracksNumber[nbchannelssaved++] = noTrack;
					}
				ShiftIntervalToFirstTrack(ref clipboardFirstColumn, ref clipboardLastColumn);
			}
		}

		private void ClipboardPasteCopiedTracks()
		{
			// Pastes at the cursor's channel and line.
			ClipboardPasteCopiedTracks(GetCursorChannel(), _currentLine);   // Must equivalate selection "origin line"
		}

		/// <summary>
		/// A special-track copy pastes only with the cursor on the special track, and a track copy
		/// only with the cursor on a note channel; otherwise nothing happens.
		/// </summary>
		private void ClipboardPasteCopiedTracks(int noChannel, int noLine)
		{
			// Special track
			if ((clipboardType == ClipboardTypeEnum.specialTrack) && (noChannel == PatternViewer_NbChannels + 1))
				PasteArea(PatternViewer_NbChannels + 1, noLine, 0, clipboardFirstColumn, clipboardLastColumn, clipboardFirstLine, clipboardLastLine);

			// Track
			else
				if ((clipboardType == ClipboardTypeEnum.tracks) && (noChannel != PatternViewer_NbChannels+1))
				{
					bool someTracksCanBePasted = true;
					int noSavedTrack = 0;
					// Slot k goes to cursor channel plus k until the channels or the filled slots
					// run out: two copied channels pasted at channel 3 paste only the first.
					while ((noChannel <= PatternViewer_NbChannels) && (someTracksCanBePasted != false) && (noSavedTrack < PatternViewer_NbChannels))
					{
						if (clipboardTracksNumber[noSavedTrack] < 0)
							someTracksCanBePasted = false;
						else
						{
							// Clipboard selected columns must be trimmed
							int noColumn1 = clipboardFirstColumn;
							int noColumn2 = clipboardLastColumn;
							// The shifted range 2 to 7 trims to columns 2 to 4 for slot 0 and 5 to
							// 7 for slot 1; column type, not channel, decides the field written,
							// so both paste instrument, volume and pitch.
							TrimInterval(noSavedTrack + 1, ref noColumn1, ref noColumn2);

							PasteArea(noChannel, noLine, noSavedTrack, noColumn1, noColumn2, clipboardFirstLine, clipboardLastLine);

							noSavedTrack++;
							noChannel++;
						}
					}
				}
		}

		/// <summary>
		/// Copies clipboard lines firstLine to lastLine onto the destination track from
		/// destinationLine downward, stopping at the end of the pattern. Each column's type decides
		/// which field is written; special columns read the special clipboard, others the given
		/// clipboard track. Edit mode is not checked.
		/// </summary>
		private void PasteArea(int destinationChannel, int destinationLine, int noClipboardTrack, int firstColumn, int lastColumn, int firstLine, int lastLine)
		{
			int noTrack;
			if (destinationChannel == PatternViewer_NbChannels + 1)
				noTrack = thisSong.GetSpecialTrackNumber(_currentPattern);
			else
				noTrack = thisSong.GetTrackNumber(_currentPattern, destinationChannel);

			int noLine = firstLine;
			while ((noLine <= lastLine) && (destinationLine < thisSong.GetHeight(_currentPattern)))
			{
				for (int noColumn = firstColumn; noColumn <= lastColumn; noColumn++)
					if (IsANoteColumn(noColumn))
						thisSong.SetNote(noTrack, destinationLine, clipboardTracks[noClipboardTrack].GetCell(noLine).Note);
					else
						if (IsAnInstrumentColumn(noColumn))
							thisSong.SetInstrument(noTrack, destinationLine, clipboardTracks[noClipboardTrack].GetCell(noLine).Instrument);
						else
							if (IsAVolumeColumn(noColumn))
								thisSong.SetVolume(noTrack, destinationLine, clipboardTracks[noClipboardTrack].GetCell(noLine).Volume);
							else
								if (IsAPitchColumn(noColumn))
									thisSong.SetPitch(noTrack, destinationLine, clipboardTracks[noClipboardTrack].GetCell(noLine).Pitch);
								else
									if (IsASpecialTrackEffectColumn(noColumn))
										thisSong.SetSpecialTrackEffect(noTrack, destinationLine, clipboardSpecialTrack.GetSpecialCell(noLine).Effect);
									else
										if (IsASpecialTrackValueColumn(noColumn))
											thisSong.SetSpecialTrackValue(noTrack, destinationLine, clipboardSpecialTrack.GetSpecialCell(noLine).Value);
				noLine++;
				destinationLine++;
			}
		}

		private void ClipboardPasteContinuouslyCopiedTracks()
		{
			// Paste continuously means: paste until the end of the pattern
			int noChannel = GetCursorChannel();
			int noLine = _currentLine;     // Must equivalate selection "origin line"
			int maxLine = thisSong.GetHeight(_currentPattern);
			while (noLine < maxLine)
			{
				ClipboardPasteCopiedTracks(noChannel, noLine);
				noLine += clipboardLastLine - clipboardFirstLine + 1;
			}
		}

		/// <summary>
		/// Moves a track column range by four columns at a time until it starts in channel 1: 9 to
		/// 12 becomes 1 to 4. Ranges reaching the special track are left alone.
		/// </summary>
		private void ShiftIntervalToFirstTrack(ref int firstColumn, ref int lastColumn)
		{
			// Shift the interval only if it's not special track
			bool shiftValueFound = false;
			if ((firstColumn < (int)(PatternViewer_Columns.ChannelSpecial)) && (lastColumn < (int)(PatternViewer_Columns.ChannelSpecial)))
				while (!shiftValueFound)
					if (GetChannelNumber(firstColumn) != 1)
					{
						firstColumn -= PatternViewer_NbColumnsInATrack;
						lastColumn -= PatternViewer_NbColumnsInATrack;
					}
					else
						shiftValueFound = true;
		}

		/// <summary>
		/// Clamps a column range to one channel. A range that misses the channel ends with first
		/// greater than last, for example 1 to 2 for channel 2 becomes 5 to 2, so PasteArea writes
		/// nothing.
		/// </summary>
		private void TrimInterval(int noChannel, ref int firstColumn, ref int lastColumn)
		{
			int trackFirstColumn = GetChannelMinimumColumn(noChannel);
			int trackLastColumn = GetChannelMaximumColumn(noChannel);
			if (firstColumn < trackFirstColumn)
				firstColumn = trackFirstColumn;
			if (lastColumn > trackLastColumn)
				lastColumn = trackLastColumn;
		}

		private void PlayLine()
		{
			if (EventPlayLine != null)
				EventPlayLine(_currentPattern, _currentLine);
		}

		private void GotoNextPattern()
		{
			// Stops at the song's last pattern; the line is kept and clamped at the next paint.
			if (_currentPattern < (thisSong.Length - 1))
				GotoPattern(_currentPattern + 1);
		}

		private void GotoPreviousPattern()
		{
			if (_currentPattern > 0)
				GotoPattern(_currentPattern - 1);
		}

		/// <summary>
		/// Unlike ScrollGoTo, the parent is told of the change whatever the follow mode.
		/// </summary>
		private void GotoPattern(int noPattern)
		{
			_currentPattern = noPattern;
			refreshPatternViewer();
			if (EventChangePatternAndLine != null)
				EventChangePatternAndLine(noPattern, _currentLine);
		}

		/// <summary>
		/// Cycles through channels 1, 2, 3, the special track and back to 1, putting the cursor on
		/// the channel's first column.
		/// </summary>
		private void GotoNextChannel()
		{
			int noChannel = GetCursorChannel();
			if (++noChannel > PatternViewer_NbChannels+1)
				noChannel = 1;
			_currentColumn = GetOriginColumn(noChannel);
			moveSelectionWithCursor();
			refreshPatternViewer();
		}

		private void GotoPreviousChannel()
		{
			int noChannel = GetCursorChannel();
			if (--noChannel < 1)
				noChannel = PatternViewer_NbChannels+1;
			_currentColumn = GetOriginColumn(noChannel);
			moveSelectionWithCursor();
			refreshPatternViewer();
		}

		/// <summary>
		/// Toggles follow and reports it; with follow off the player only moves the highlighted
		/// player line, not the cursor.
		/// </summary>
		private void SwitchFollowMode()
		{
			_follow = !_follow;
			if (EventChangeFollowMode != null)
				EventChangeFollowMode(_follow);
		}

		private void SwitchEditMode()
		{
			_editMode = !_editMode;
			if (EventChangeEditMode != null)
				EventChangeEditMode(_editMode);
			refreshPatternViewer();
		}


		#endregion

		#region Interactions with the external player


		/// <summary>
		/// Either called by this UC or by the song player, so there may be no notification...
		/// The most important value is the NEW PATTERN ! :(
		/// We also need the new Line which indicates to highlight the right line if automatic following mode is on.
		/// </summary>
		/// <param name="newPattern"></param>
		/// <param name="newLine"></param>
		public void NewLineAndPatternFromPlayer(int newPattern, int newLine)
		{
			_currentPattern = newPattern;
			// With follow on the cursor jumps to the player's line; either way the player line is
			// stored for the follow-off highlight.
			if (_follow)
			{
				_currentLine = newLine;
				moveSelectionWithCursor();
			}
			_playerLine = newLine;
			refreshPatternViewer();
		}


		#endregion

		#region Interactions with the ScrollBar

		/// <summary>
		/// Maximum is the pattern height plus the page step; called from DisplayPattern, so the
		/// ValueChanged it may raise is ignored.
		/// </summary>
		private void refreshScrollBar(int noLine)
		{
			vScrollBar.Maximum = thisSong.GetHeight(_currentPattern) + PatternViewer_FastScrollStepsValue;
			vScrollBar.Value = noLine;
		}

		private void vScrollBar_ValueChanged(object sender, EventArgs e)
		{
			// Only user scrolling moves the cursor; changes made during painting are skipped.
			if (!_beingPainted)
				ScrollGoTo(vScrollBar.Value);
		}


		#endregion

		#region Solo and Mute Channel

		private void switchMuteChannel()
		{
			int cursorChannel = GetCursorChannel();
			// Mute and solo apply only to note channels; with the cursor on the special track
			// nothing is sent.
			if ((cursorChannel <= PatternViewer_NbChannels) && (EventMuteUnmuteChannel != null))
				EventMuteUnmuteChannel(cursorChannel);
		}

		private void soloChannel()
		{
			int cursorChannel = GetCursorChannel();
			if ((cursorChannel <= PatternViewer_NbChannels) && (EventSoloChannel != null))
				EventSoloChannel(cursorChannel);
		}

		#endregion


		/// <summary>
		/// Aliases mark each channel's first and last column: four columns per channel, starting at
		/// 1, 5 and 9, then the special track at 13 and 14.
		/// </summary>
		private enum PatternViewer_Columns
		{
			NoLine = 0,
			Channel1 = 1, NoteChannel1 = 1, InstrChannel1 = 2, VolumeChannel1 = 3, PitchChannel1 = 4, Channel1End = 4,
			Channel2 = 5, NoteChannel2 = 5, InstrChannel2 = 6, VolumeChannel2 = 7, PitchChannel2 = 8, Channel2End = 8,
			Channel3 = 9, NoteChannel3 = 9, InstrChannel3 = 10, VolumeChannel3 = 11, PitchChannel3 = 12, Channel3End = 12,
			ChannelSpecial = 13, SpecialTrackEffect = 13, SpecialTrackValue = 14, ChannelSpecialEnd = 14
		}

		#region Colors
		// A struct that binds a label to a colored brush

		public  struct SolidBrushAndColorAssociated
		{
			/// <summary>
			/// Display name, tag string and the brush itself, as returned by getElementsColorList.
			/// </summary>
			public string name;
			public string tag;
			public SolidBrush solidBrush;

			public SolidBrushAndColorAssociated(string str, string tag, SolidBrush sb)
			{
				name = str;
				solidBrush = sb;
				this.tag = tag;
			}
		};


		/// <summary>
		/// Returns the index of the first entry equal to the colour, or -1. Color equality also
		/// compares whether a colour is a named one, so a named colour with the same ARGB as an
		/// entry does not match.
		/// </summary>
		public static int findColor(Color color)
		{
			int retValue = -1;
			int i = 0;
			while ((retValue < 0) && (i < trackColors.Length))
			{
				if (trackColors[i] == color)
					retValue = i;
				else
					i++;
			}
			return retValue;
		}

		#endregion

		/// <summary>
		/// Includes the space after a channel: with the sample layout 184 - 42 = 142 pixels.
		/// </summary>
		public int getTrackWidth()
		{
			return (PatternViewer_Channel2Position_X - PatternViewer_Channel1Position_X);
		}

		public int getTrack1PositionX()
		{
			return PatternViewer_Channel1Position_X;
		}

		public int getTrack2PositionX()
		{
			return PatternViewer_Channel2Position_X;
		}

		public int getTrack3PositionX()
		{
			return PatternViewer_Channel3Position_X;
		}

		public int getSpecialTrackPositionX()
		{
			return PatternViewer_SpecialTrackPosition_X;
		}

		/// <summary>
		/// Effect plus value width: 49 pixels in the sample layout.
		/// </summary>
		public int getSpecialTrackWidth()
		{
			return (PatternViewer_SpecialTrackPosition_XEnd - PatternViewer_SpecialTrackPosition_X);
		}

		private bool isSelectionSmallest()
		{
			return ((_selectionOriginColumn == _selectionEndColumn) && (_selectionOriginLine == _selectionEndLine));
		}

		/// <summary>
		/// Only a one-cell selection moves with the cursor; a wider selection stays where it is
		/// while the cursor moves.
		/// </summary>
		private void moveSelectionWithCursor()
		{
			if (isSelectionSmallest())
			{
				_selectionOriginLine = _currentLine;
				_selectionEndLine = _currentLine;
				_selectionOriginColumn = _currentColumn;
				_selectionEndColumn = _currentColumn;
			}
		}


		/// <summary>
		/// The list holds the brush objects the control draws with, so a caller that changes a
		/// brush's colour changes the display at the next paint.
		/// </summary>
		public List<SolidBrushAndColorAssociated> getElementsColorList()
		{
			List<SolidBrushAndColorAssociated> list = new List<SolidBrushAndColorAssociated>();
			list.Add(new SolidBrushAndColorAssociated("Line Number", "LineNumberColor", patternViewer_NoLine_SolidBrush));
			list.Add(new SolidBrushAndColorAssociated("Note", "NoteColor", patternViewer_Note_SolidBrush));
			list.Add(new SolidBrushAndColorAssociated("Instrument", "InstrumentColor", patternViewer_Instrument_SolidBrush));
			list.Add(new SolidBrushAndColorAssociated("Volume", "VolumeColor", patternViewer_Volume_SolidBrush));
			list.Add(new SolidBrushAndColorAssociated("Pitch", "PitchColor", patternViewer_Pitch_SolidBrush));
			list.Add(new SolidBrushAndColorAssociated("Special Track Effect", "SpecialTrackEffectColor", patternViewer_SpecialTrackEffect_SolidBrush));
			list.Add(new SolidBrushAndColorAssociated("Special Track Value", "SpecialTrackValueColor", patternViewer_SpecialTrackValue_SolidBrush));
			return list;
		}

		// Colors
		public static Color[] trackColors = new Color[]
		{
			Color.FromArgb(245,245,224), Color.FromArgb(220,220,220), Color.FromArgb(193,193,193),
			Color.FromArgb(252,159,255), Color.FromArgb(191,159,255), Color.FromArgb(158,175,255),
			Color.FromArgb(159,212,255), Color.FromArgb(159,247,255), Color.FromArgb(162,255,160),
			Color.FromArgb(216,255,159), Color.FromArgb(252,255,159), Color.FromArgb(255,232,159),
			Color.FromArgb(255,194,159), Color.FromArgb(255,165,159), Color.FromArgb(255,255,255),
			Color.FromArgb(239,239,239), Color.FromArgb(254,213,255), Color.FromArgb(228,213,255),
			Color.FromArgb(213,221,255), Color.FromArgb(213,237,255), Color.FromArgb(213,252,255),
			Color.FromArgb(215,255,214), Color.FromArgb(238,255,213), Color.FromArgb(254,255,213),
			Color.FromArgb(255,246,213), Color.FromArgb(255,230,213), Color.FromArgb(255,216,213)
		};


		#region Delegates to the parent


		public delegate void DelegateNewOctave(int newOctave);
		public delegate void DelegateNewEditStep(int newEditStep);
		public delegate void DelegateNewInstrument(int newInstrument);
		public delegate void DelegatePlayLine(int noPattern, int noLine);
		/// <summary>
		/// Raised by ScrollGoTo when following and by GotoPattern whenever the pattern changes.
		/// </summary>
		public delegate void DelegateChangePatternAndLine(int noPattern, int noLine);
		public delegate void DelegateChangeFollowMode(bool follow);
		public delegate void DelegateChangeEditMode(bool editMode);
		public delegate void DelegateSoloChannel(int noChannel);
		public delegate void DelegateMuteUnmuteChannel(int noChannel);
		public delegate void DelegateStopMusic();
		public delegate void DelegateSelectInstrumentTab();
		public delegate void DelegateOnFocus();

		#endregion

	}
}
