/*
 * Runs the instrument tab of the main window and several shared window features. On this tab it
 * scrolls and greys out the per-column rows of the current instrument, resizes the row components
 * with the window, manages the instrument list, plays test notes, and edits columns, single fields
 * and loop markers. Outside the tab it places the pattern viewer's track editors, applies the
 * setup dialog and keeps the track colour combo boxes in step with the song. Every row component
 * sends its unhandled keys and mouse wheel moves to the same handler methods, so all of them
 * behave alike. Shared state is the song (mySong), the selected instrument number
 * (currentInstrument), the first visible column (instrumentNoFirstItemVisible) and the static
 * StatesButton cursor. Most edits follow the same order: change mySong, call SetSongModified, then
 * call InstrumentViewRefresh(false) to redraw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using StatesButton;

namespace WellaFen
{
    public partial class Form1 : Form
    {
        #region Instrument M E T H O D S

        /// <summary>
        /// Clamps the requested first visible column and redraws. Negative requests become 0. The
        /// upper bound depends on the current button count of soundStatesButton, so a resize
        /// changes how far the view can scroll.
        /// </summary>
        private void InstrumentSetFirstItemVisible(int index)
        {
            if (index < 0)
            {
                index = 0;
            }
            else
            {
                // Worked example: with 40 buttons, max = 255 - 40 + 4 = 219, so a request for 300
                // is stored as 219.
                int max = 255 - soundStatesButton.NbButtons + 4;
                if (index > max)
                {
                    index = max;
                }
            }

            // The clamped offset is stored first. The redraw that follows then uses the new scroll
            // position.
            instrumentNoFirstItemVisible = index;
            InstrumentViewRefresh(false);
        }

        /// <summary>
        /// Affiche les etats par caractéristique pour les lignes actuellement en vue, en fonction de l'instrument et du premier index visible.
        /// </summary>
        /// <param name="instrumentNumber">le numéro d'instrument à afficher</param>
        /// <param name="firstColumnDisplayed">1re colonne affichée</param>
        private void SetStatesOnRows(int instrumentNumber, int firstColumnDisplayed)
        {
            // Each flag below decides whether one row's cell at the current column is enabled. The
            // flags start fully enabled or fully disabled and are then narrowed by the link and
            // frequency rules.
            bool soundFrequencyVolume;            // Les cases des boutons sont en niveaux de gris si false.
            bool soundArpeggio;
            bool soundPitch;
            bool hardwareFrequency;
            bool hardwareArpeggio;
            bool hardwarePitch;
            bool shift;
            bool linkTarget;
            int link = 0;
            int indexInside;

            // Walks the columns visible on screen. indexInside turns a screen column into an
            // instrument column by adding the scroll offset, for example screen column 3 with
            // offset 20 gives instrument column 23.
            for (int indexScreen = 0; indexScreen < soundFrequencyRowComponent.NbColumns; indexScreen++)
            {
                indexInside = indexScreen + instrumentNoFirstItemVisible;

                // Columns past Instrument.DefaultLength have nothing behind them, so every row is
                // disabled and no link is shown there.
                if (indexInside >= Instrument.DefaultLength)
                {
                    soundFrequencyVolume = false;
                    soundArpeggio = false;
                    soundPitch = false;
                    hardwareFrequency = false;
                    hardwareArpeggio = false;
                    hardwarePitch = false;
                    shift = false;
                    linkTarget = false;
                    link = 0;
                }
                else
                {
                    soundFrequencyVolume = true;
                    soundArpeggio = true;
                    soundPitch = true;
                    hardwareFrequency = true;
                    hardwareArpeggio = true;
                    hardwarePitch = true;
                    shift = true;

                    // A stored link only counts when the column has both the sound and the
                    // hardware part switched on. Otherwise it is forced to 0, and the column is
                    // handled as two independent parts in the final branch.
                    link = mySong.GetInstrument(instrumentNumber).GetLink(indexInside);
                    if (!mySong.GetInstrument(instrumentNumber).GetIsSound(indexInside) || !mySong.GetInstrument(instrumentNumber).GetIsHard(indexInside))
                    {
                        link = 0;
                    }
                    // Sound-driven link. A non-zero sound frequency replaces arpeggio and pitch,
                    // so those cells are greyed. The hardware frequency and arpeggio are always
                    // greyed here, while hardware pitch and shift stay enabled.
                    if (link == 1)       // lien sonore
                    {
                        if (mySong.GetInstrument(instrumentNumber).GetSoundFrequency(indexInside) != 0)
                        {
                            soundArpeggio = false;
                            soundPitch = false;
                        }
                        hardwareFrequency = false;
                        hardwareArpeggio = false;
                    }
                    else if (link == 2)        // lien materiel
                    {
                        // Hardware-driven link. A non-zero hardware frequency greys hardware
                        // arpeggio and pitch. Sound frequency/volume and sound arpeggio are
                        // greyed, while sound pitch and shift stay enabled.
                        if (mySong.GetInstrument(instrumentNumber).GetHardwareFrequency(indexInside) != 0)
                        {
                            hardwareArpeggio = false;
                            hardwarePitch = false;
                        }
                        soundFrequencyVolume = false;
                        soundArpeggio = false;
                    }
                    else
                    {
                        // No effective link. Shift is disabled, and each side is enabled only when
                        // its own on flag is set. On an enabled side, a non-zero frequency again
                        // greys that side's arpeggio and pitch.
                        shift = false;
                        if (!mySong.GetInstrument(instrumentNumber).GetIsSound(indexInside))
                        {
                            soundFrequencyVolume = false;
                            soundArpeggio = false;
                            soundPitch = false;
                        }
                        else
                        {
                            if (mySong.GetInstrument(instrumentNumber).GetSoundFrequency(indexInside) != 0)
                            {
                                soundArpeggio = false;
                                soundPitch = false;
                            }
                        }
                        if (!mySong.GetInstrument(instrumentNumber).GetIsHard(indexInside))
                        {
                            hardwareFrequency = false;
                            hardwareArpeggio = false;
                            hardwarePitch = false;
                        }
                        else
                        {
                            if (mySong.GetInstrument(instrumentNumber).GetHardwareFrequency(indexInside) != 0)
                            {
                                hardwareArpeggio = false;
                                hardwarePitch = false;
                            }
                        }
                    }

                    // True when the effective link equals the stored one. Example: a stored link
                    // of 2 with the hardware part off gives an effective link of 0, so linkTarget
                    // is false and the link cell is shown disabled. A stored 0 always gives true.
                    linkTarget = link == mySong.GetInstrument(instrumentNumber).GetLink(indexInside);
                }

                // The components are addressed by instrument column (indexInside), not by screen
                // column, so they must be able to handle indices shifted by the scroll offset.
                soundFrequencyRowComponent.SetIndexState(indexInside, soundFrequencyVolume);
                soundArpeggioRowComponent.SetIndexState(indexInside, soundArpeggio);
                soundPitchRowComponent.SetIndexState(indexInside, soundPitch);
                hardwareFrequencyRowComponent.SetIndexState(indexInside, hardwareFrequency);
                hardwareArpeggioRowComponent.SetIndexState(indexInside, hardwareArpeggio);
                hardwarePitchRowComponent.SetIndexState(indexInside, hardwarePitch);
                shiftRowComponent.SetIndexState(indexInside, shift);
                linkStatesButton.SetIndexEnabledState(indexInside, linkTarget);
            }

            // Repaints are requested only after every state has been set, so each component
            // redraws once with its final states.
            soundFrequencyRowComponent.Invalidate();
            soundArpeggioRowComponent.Invalidate();
            soundPitchRowComponent.Invalidate();
            hardwareFrequencyRowComponent.Invalidate();
            hardwareArpeggioRowComponent.Invalidate();
            hardwarePitchRowComponent.Invalidate();
            shiftRowComponent.Invalidate();
            linkStatesButton.Invalidate();
        }

        /// <summary>
        /// Gere le redimensionnement de la Form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Form1_Resize(object sender, EventArgs e)
        {
            // Sizes are recomputed only when the window is not minimized, so the tab keeps its
            // last size while the form is iconised.
            if (this.WindowState != FormWindowState.Minimized)
            {
                // Keeps a constant margin between the form and the tab control, taken from the
                // stored difference fields.
                tabControlMain.Width = this.Width - widthDifferenceBetweenFormAndTab;
                tabControlMain.Height = this.Height - heigthDifferenceBetweenFormAndTab;
            }
        }

        private void tabControlMain_Resize(object sender, EventArgs e)
        {
            // The scroll bar spans the tab width minus a fixed unused margin. Its width divided by
            // the width of one button gives the number of whole columns that fit. Example: 823 /
            // 20 = 41, and the remainder is dropped.
            instrumentScrollBar.Width = tabControlMain.Width - instrumentComponentsUnusedWidth;
            int scrollBarWidth = instrumentScrollBar.Width;
            int buttonWidth = soundStatesButton.ButtonWidth;
            int nbColumns = scrollBarWidth / buttonWidth;
            int oldButtonWidth = soundStatesButton.ButtonWidth;

            // enveloppeDiagramComponent is the reference for the current column count. All twelve
            // instrument components are resized together only when the count really changes, then
            // the view is refreshed so the new columns get their states.
            if (nbColumns != enveloppeDiagramComponent.NbColumns)
            {
                instrumentLineIndexComponent.Resize_Component(nbColumns);
                soundStatesButton.Resize_Component(nbColumns);
                linkStatesButton.Resize_Component(nbColumns);
                enveloppeDiagramComponent.Resize_Component(nbColumns);
                noiseDiagramComponent.Resize_Component(nbColumns);
                soundFrequencyRowComponent.Resize_Component(nbColumns);
                soundArpeggioRowComponent.Resize_Component(nbColumns);
                soundPitchRowComponent.Resize_Component(nbColumns);
                hardwareFrequencyRowComponent.Resize_Component(nbColumns);
                hardwareArpeggioRowComponent.Resize_Component(nbColumns);
                hardwarePitchRowComponent.Resize_Component(nbColumns);
                shiftRowComponent.Resize_Component(nbColumns);

                InstrumentViewRefresh(false);
            }

            // The pattern viewer and the linker grid are resized on every tab resize, whether or
            // not the column count changed.
            myPatternViewerComponent.ResizeComponent(tabControlMain.Height - heightNotUsedByPatternViewer);
            linkerDGV_Resize();
        }

        /// <summary>
        /// Places each track's name box and colour combo above its pattern-viewer track. Each
        /// editor panel is centred on its track when there is room, and it never starts before the
        /// end of the previous panel. Positions are computed in pattern-viewer coordinates and
        /// shifted by the viewer's X when applied.
        /// </summary>
        private void patternViewerOptionsComponentReposition()
        {
            int lineWidth = myPatternViewerComponent.getTrackWidth();

            // Track 1's panel never starts to the left of the pattern toolbar's right edge minus 9
            // pixels.
            int trackPositionX = Math.Max(myPatternViewerComponent.getTrack1PositionX(),
                toolStripPatternViewer.Right - 9);

            // panelWidth runs from the left of the name box to the right of the colour combo. It
            // is measured on track 1 and used for tracks 2 and 3 as well.
            int panelWidth = colorComboBoxTrack1.Location.X + colorComboBoxTrack1.Width - channel1TrackNameTextBox.Location.X;
            int tempInitialTrackEditorPositionX = channel1TrackNameTextBox.Location.X;
            // Centring example: a track at 100 that is 120 wide with an 80-wide panel gives 100 +
            // (120 - 80) / 2 = 120. When the panel is wider than the track, Max keeps the panel at
            // the track start.
            int trackEditorPositionX = Math.Max(trackPositionX + (lineWidth - panelWidth) / 2, trackPositionX);
            channel1TrackNameTextBox.Location = new Point(trackEditorPositionX + myPatternViewerComponent.Location.X, channel1TrackNameTextBox.Location.Y);
            // The colour combo moves by the same amount as the name box, so the gap between the
            // two stays the same.
            colorComboBoxTrack1.Location = new Point(colorComboBoxTrack1.Location.X + (channel1TrackNameTextBox.Location.X - tempInitialTrackEditorPositionX), colorComboBoxTrack1.Location.Y);

            int trackPosition2X = myPatternViewerComponent.getTrack2PositionX() - 4;
            tempInitialTrackEditorPositionX = channel2TrackNameTextBox.Location.X;
            // The second Max argument is the end of track 1's panel, so a narrow track cannot pull
            // panel 2 back over panel 1.
            trackEditorPositionX = Math.Max(trackPosition2X + (lineWidth - panelWidth) / 2, trackEditorPositionX + panelWidth);
            channel2TrackNameTextBox.Location = new Point(trackEditorPositionX + myPatternViewerComponent.Location.X, channel2TrackNameTextBox.Location.Y);
            colorComboBoxTrack2.Location = new Point(colorComboBoxTrack2.Location.X + (channel2TrackNameTextBox.Location.X - tempInitialTrackEditorPositionX), colorComboBoxTrack2.Location.Y);

            int trackPosition3X = myPatternViewerComponent.getTrack3PositionX() - 4;
            tempInitialTrackEditorPositionX = channel3TrackNameTextBox.Location.X;
            trackEditorPositionX = Math.Max(trackPosition3X + (lineWidth - panelWidth) / 2, trackEditorPositionX + panelWidth);
            channel3TrackNameTextBox.Location = new Point(trackEditorPositionX + myPatternViewerComponent.Location.X, channel3TrackNameTextBox.Location.Y);
            colorComboBoxTrack3.Location = new Point(colorComboBoxTrack3.Location.X + (channel3TrackNameTextBox.Location.X - tempInitialTrackEditorPositionX), colorComboBoxTrack3.Location.Y);

            // The special track only has a colour combo, so it is centred using that combo's own
            // width instead of panelWidth.
            int specialTrackPosition = myPatternViewerComponent.getSpecialTrackPositionX();
            int specialTrackWidth = myPatternViewerComponent.getSpecialTrackWidth();
            int specialTrackEditorWidth = colorComboBoxTrack4.Width;

            // The special track's combo is also kept to the right of track 3's panel.
            trackEditorPositionX = Math.Max(specialTrackPosition + (specialTrackWidth - specialTrackEditorWidth) / 2, trackEditorPositionX + panelWidth);
            colorComboBoxTrack4.Location = new Point(trackEditorPositionX + myPatternViewerComponent.Location.X, colorComboBoxTrack4.Location.Y);

            // The panel is at least as wide as the tab, and widens to reach the right edge of the
            // last combo when it sticks out.
            patternViewerOptionsComponentsPanel.Width = Math.Max(tabPattern.Width, colorComboBoxTrack4.Location.X + colorComboBoxTrack4.Width);
        }

        #endregion

        #region List

        #region Instrument list event methods
        private void InstrumentListToolStripCreate_Click(object sender, EventArgs e)
        {
            AddNewInstrument();
        }

        private void InstrumentListToolStripClear_Click(object sender, EventArgs e)
        {
            ClearInstrument();
        }

        private void InstrumentListToolStripDuplicate_Click(object sender, EventArgs e)
        {
            duplicateInstrument();
        }

        #endregion

        #region Instrument list implementation methods
        /// <summary>
        /// Creates a new instrument only if the song has room. The list is then rebuilt and the
        /// last row is selected, which relies on the new instrument being added at the end.
        /// </summary>
        private void AddNewInstrument()
        {
            if (mySong.CanCreateInstrument())
            {
                int index;

                mySong.CreateNewInstrument();
                InstrumentsListBox_Populate();
                index = instrumentsListBox.Items.Count - 1;
                instrumentsListBox.SelectedIndex = index;
            }
            else
            {
                // When the song is full, only a warning is shown and nothing changes.
                MessageBox.Show("No more room for new instrument !", "Create new instrument", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void ClearInstrument()
        {
            // The list is zero-based while instruments are numbered from 1, so list row 0 is
            // instrument 1.
            int instrumentNo = instrumentsListBox.SelectedIndex + 1;
            string instrumentName = mySong.GetInstrument(instrumentNo).Name;
            DialogResult result = MessageBox.Show("Are you you want to clear the \"" + instrumentName + "\" instrument ?", "Clear instrument", MessageBoxButtons.OKCancel);

            if (result == DialogResult.OK)
            {
                // Clearing replaces the instrument in its slot with a fresh Instrument(true). The
                // list is rebuilt so the name updates, and then the same row is selected again.
                Instrument newInstrument = new Instrument(true);
                mySong.SetInstrument(instrumentNo, newInstrument);
                InstrumentsListBox_Populate();
                instrumentsListBox.SelectedIndex = instrumentNo - 1;
            }
        }

        /// <summary>
        /// Same capacity check as AddNewInstrument. A copy of the selected instrument is added, and
        /// the last list row is selected so the copy becomes current.
        /// </summary>
        private void duplicateInstrument()
        {
            if (mySong.CanCreateInstrument())
            {
                int index;
                int instrumentNo = instrumentsListBox.SelectedIndex + 1;
                Instrument duplicatedInstrument = mySong.DuplicateInstrument(mySong.GetInstrument(instrumentNo));
                mySong.CreateInstrument(duplicatedInstrument);
                InstrumentsListBox_Populate();
                index = instrumentsListBox.Items.Count - 1;
                instrumentsListBox.SelectedIndex = index;
            }
            else
            {
                MessageBox.Show("No more room for new instrument !", "Duplicate instrument", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #endregion

        #endregion List

        #region Test area

        #region Instrument Test Area event methods

        private void instrumentPlayButton_Click(object sender, EventArgs e)
        {
            // Marks the test area as the focused element, then replays the last note at the
            // default volume.
            focusedElement = FocusedElement.TestArea;
            InstrumentPlayNote(instrumentNoteToPlay, null);
        }
        #endregion

        #region Test Area methods

        /// <summary>
        /// Plays a note on the next channel returned by Player.FindNextActiveChannel. A result of 0
        /// or below means no channel is available, and the note is dropped silently.
        /// </summary>
        private void InstrumentPlayNote(int note, int? volume)
        {
            int nextChannel = Player.FindNextActiveChannel();
            if (nextChannel > 0)
            {
                instrumentNoteToPlay = note;
                // The note, a zero pitch and a volume are sent to the channel before playback
                // starts. A null volume means 15.
                Player.FeedNote(mySong.GetInstrument(currentInstrument), note, nextChannel);
                Player.FeedPitch(0, nextChannel);
                Player.FeedVolume(volume ?? 15, nextChannel);
                // Free play is started only when the player is idle, so a note played during
                // playback is only added to the channel.
                if (!Player.IsPlaying)
                {
                    Player.InitializeFreePlay();
                    Player.StartPlaying();
                }
            }
        }

        /// <summary>
        /// Escape stops playback, the keypad * and / change the octave, and F2/F3 switch tabs.
        /// Every other key is tried as a note, and whether it produced one is not used.
        /// </summary>
        private void instrumentPlayButton_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    StopMusic();
                    break;

                case Keys.Multiply:
                    IncreaseOctave();
                    break;

                case Keys.Divide:
                    DecreaseOctave();
                    break;

                case Keys.F2:
                    tabControlMain.SelectTab(0);
                    break;

                case Keys.F3:
                    tabControlMain.SelectTab(1);
                    break;

                default:
                    InstrumentPlayKey(e);
                    break;
            }
        }

        /// <summary>
        /// Turns a key into a note and plays it. Returns whether the key was a note key, so callers
        /// can tell whether the key was consumed.
        /// </summary>
        private bool InstrumentPlayKey(KeyEventArgs e)
        {
            bool keyProcessed = false;
            int note = Song.KeyToBaseNote((int)e.KeyCode);

            // Only base notes in 0..143 are accepted. Any other result from KeyToBaseNote leaves
            // the key unprocessed.
            if ((note >= 0) && (note <= 143))
            {
                // Adds the octave from the numeric box. Example: base note 3 with octave 4 gives 3
                // + 48 = 51. The sum is not checked against 143 again.
                int note2 = (int)(note + 12 * octaveNumericUpDown.Value);
                instrumentNoteToPlay = note2;
                InstrumentPlayNote(note2, null);
                instrumentPlayButtonUpdateText(note2);
                keyProcessed = true;
            }

            return keyProcessed;
        }

        private void instrumentPlayButtonUpdateText(int note)
        {
            instrumentPlayButton.Text = Song.NoteToString(note);
        }

        #endregion Test Area methods

        #region Instrument Stop button event methods

        private void instrumentStopButton_Click(object sender, EventArgs e)
        {
            StopMusic();
        }

        #endregion Instrument Stop button event methods

        #endregion Test area

        #region Statesbuttons

        #region Delegate methods

        /// <summary>
        /// Components call this to play a key as a note. The return value tells them whether the
        /// key was used.
        /// </summary>
        private bool InstrumentComponentPlayNote(KeyEventArgs key)
        {
            return InstrumentPlayKey(key);
        }

        /// <summary>
        /// Each per-component delegate below only forwards to
        /// InstrumentComponentsHandleUnhandledKey, so every row handles leftover keys the same way.
        /// </summary>
        private bool instrumentLineIndexEventUnhandledKey(KeyEventArgs e)
        {
            return InstrumentComponentsHandleUnhandledKey(e);
        }

        private bool enveloppeDiagramEventUnhandledKey(KeyEventArgs e)
        {
            return InstrumentComponentsHandleUnhandledKey(e);
        }

        private bool noiseDiagramEventUnhandledKey(KeyEventArgs e)
        {
            return InstrumentComponentsHandleUnhandledKey(e);
        }

        private bool linkStatesButtonEventUnhandledKey(KeyEventArgs e)
        {
            return InstrumentComponentsHandleUnhandledKey(e);
        }

        private bool soundStatesButtonEventUnhandledKey(KeyEventArgs e)
        {
            return InstrumentComponentsHandleUnhandledKey(e);
        }

        private bool soundFrequencyRowEventUnhandledKey(KeyEventArgs e)
        {
            return InstrumentComponentsHandleUnhandledKey(e);
        }

        private bool soundArpeggioRowEventUnhandledKey(KeyEventArgs e)
        {
            return InstrumentComponentsHandleUnhandledKey(e);
        }

        private bool soundPitchRowEventUnhandledKey(KeyEventArgs e)
        {
            return InstrumentComponentsHandleUnhandledKey(e);
        }

        private bool hardwareFrequencyEventUnhandledKey(KeyEventArgs e)
        {
            return InstrumentComponentsHandleUnhandledKey(e);
        }

        private bool hardwareArpeggioRowEventUnhandledKey(KeyEventArgs e)
        {
            return InstrumentComponentsHandleUnhandledKey(e);
        }

        private bool hardwarePitchRowEventUnhandledKey(KeyEventArgs e)
        {
            return InstrumentComponentsHandleUnhandledKey(e);
        }

        private bool shiftRowEventUnhandledKey(KeyEventArgs e)
        {
            return InstrumentComponentsHandleUnhandledKey(e);
        }

        /// <summary>
        /// Chooses a branch by the exact modifier set. None, Shift alone and Control alone are
        /// handled, and any other combination returns false. The result tells the calling component
        /// whether the key was consumed.
        /// </summary>
        private bool InstrumentComponentsHandleUnhandledKey(KeyEventArgs e)
        {
            bool keyProcessed = false;

            if (e.Modifiers == Keys.None)
            {
                switch (e.KeyCode)
                {
                    case Keys.Escape:
                        StopMusic();
                        keyProcessed = true;
                        break;

                    case Keys.Home:
                        InstrumentKeyHome();
                        keyProcessed = true;
                        break;

                    case Keys.End:
                        InstrumentKeyEnd();
                        keyProcessed = true;
                        break;

                    case Keys.Up:
                        InstrumentPreviousComponent();
                        keyProcessed = true;
                        break;

                    case Keys.Down:
                    case Keys.Tab:
                        InstrumentNextComponent();
                        keyProcessed = true;
                        break;

                    case Keys.F2:
                        tabControlMain.SelectTab(0);
                        keyProcessed = true;
                        break;

                    case Keys.Divide:
                        DecreaseOctave();
                        keyProcessed = true;
                        break;

                    case Keys.Multiply:
                        IncreaseOctave();
                        keyProcessed = true;
                        break;
                        
                    case Keys.Insert:
                        InstrumentInsertDuplicatedColumn();
                        keyProcessed = true;
                        break;

                    case Keys.Delete:
                        InstrumentDeleteColumn();
                        keyProcessed = true;
                        break;

                    // F1 and any other plain key are left unprocessed, so this method returns
                    // false for them.
                    case Keys.F1:
                        break;

                    default:
                        break;
                }
            }
            else if (e.Modifiers == Keys.Shift)
            {
                switch (e.KeyCode)
                {
                    case Keys.Tab:
                        InstrumentPreviousComponent();
                        keyProcessed = true;
                        break;

                    case Keys.Space:
                        InstrumentSpreadItem();
                        keyProcessed = true;
                        break;

                    case Keys.Insert:
                        InstrumentInsertDuplicatedItem();
                        keyProcessed = true;
                        break;

                    case Keys.Delete:
                        InstrumentDeleteItem();
                        keyProcessed = true;
                        break;

                    // With Shift held, a key not listed above is tried as a note, and its result
                    // is returned.
                    default:
                        keyProcessed = InstrumentPlayKey(e);
                        break;
                }
            }
            else if (e.Modifiers == Keys.Control)
            {
                switch (e.KeyCode)
                {
                    case Keys.Add:
                        // Ctrl+Add moves to the next instrument, up to GetNbInstruments. The key
                        // counts as consumed even at the last instrument.
                        if (currentInstrument < mySong.GetNbInstruments())
                        {
                            currentInstrument++;
                            SetInstrument(currentInstrument);
                        }
                        keyProcessed = true;
                        break;

                    case Keys.Subtract:
                        // Ctrl+Subtract moves back but never below instrument 1.
                        if (currentInstrument > 1)
                        {
                            currentInstrument--;
                            SetInstrument(currentInstrument);
                        }
                        keyProcessed = true;
                        break;

                    case Keys.E:
                        // Ctrl+E puts the loop start at the shared cursor column. CheckLoop then
                        // reconciles it with the loop end.
                        mySong.GetInstrument(currentInstrument).LoopStart = StatesButton.StatesButton.CursorIndex;
                        mySong.GetInstrument(currentInstrument).CheckLoop();
                        mySong.SetSongModified();
                        InstrumentViewRefresh(false);
                        keyProcessed = true;
                        break;

                    case Keys.R:
                        {
                            // Ctrl+R puts the loop end at the cursor. If the cursor is before the
                            // start, the start is pulled back too. Example: start 10, cursor 4
                            // gives start 4, end 4.
                            int loopStart = mySong.GetInstrument(currentInstrument).LoopStart;
                            int newPosition = StatesButton.StatesButton.CursorIndex;
                            if (newPosition < loopStart)
                            {
                                loopStart = newPosition;
                                mySong.GetInstrument(currentInstrument).LoopStart = loopStart;
                            }
                            mySong.GetInstrument(currentInstrument).LoopEnd = newPosition;
                            mySong.SetSongModified();
                            InstrumentViewRefresh(false);
                            keyProcessed = true;
                        }
                        break;

                    case Keys.T:
                        // Ctrl+T switches looping on or off without moving the markers.
                        mySong.GetInstrument(currentInstrument).Loop = !mySong.GetInstrument(currentInstrument).Loop;
                        mySong.SetSongModified();
                        InstrumentViewRefresh(false);
                        keyProcessed = true;
                        break;

                    // Ctrl+S and Ctrl+Separator are left unprocessed, so the method returns false
                    // for them.
                    case Keys.S:
                        break;

                    case Keys.Separator:
                        break;

                    default:
                        break;
                }
            }

            return keyProcessed;
        }

        /// <summary>
        /// The first Home press moves the cursor to the first visible column. A second press from
        /// there moves one page back, stopping at 0. Example: first index 40 and 30 lines
        /// displayed, a cursor at 55 goes to 40, and then from 40 to 10.
        /// </summary>
        private void InstrumentKeyHome()
        {
            int newPosition = StatesButton.StatesButton.CursorIndex;

            if (newPosition == instrumentLineIndexComponent.FirstIndex)
            {
                newPosition -= instrumentLineIndexComponent.NbLinesDisplayed;
                if (newPosition < 0)
                {
                    newPosition = 0;
                }
            }
            else
            {
                newPosition = instrumentLineIndexComponent.FirstIndex;
            }

            SetInstrumentCursorsAndScroll(newPosition);

            InstrumentViewRefresh(false);
        }

        /// <summary>
        /// Mirror of Home. The last visible column is FirstIndex + NbLinesDisplayed - 1, for
        /// example 40 + 30 - 1 = 69. From that column a press moves one page on (69 to 99), with
        /// the cursor capped at 255.
        /// </summary>
        private void InstrumentKeyEnd()
        {
            int newPosition = StatesButton.StatesButton.CursorIndex;

            if (newPosition == instrumentLineIndexComponent.FirstIndex + instrumentLineIndexComponent.NbLinesDisplayed - 1)
            {
                newPosition += instrumentLineIndexComponent.NbLinesDisplayed;
                if (newPosition >= 255)
                {
                    newPosition = 255;
                }
            }
            else
            {
                newPosition = instrumentLineIndexComponent.FirstIndex + instrumentLineIndexComponent.NbLinesDisplayed - 1;
            }

            SetInstrumentCursorsAndScroll(newPosition);

            InstrumentViewRefresh(false);
        }

        /// <summary>
        /// Cycles focus backwards through the instrument components, wrapping from soundState to
        /// noise. This relies on soundState being the first and noise the last of a run of
        /// consecutive enum values.
        /// </summary>
        private void InstrumentPreviousComponent()
        {
            if (instrumentUsedComponent == instrumentComponentEnum.soundState)
            {
                instrumentUsedComponent = instrumentComponentEnum.noise;
            }
            else
            {
                instrumentUsedComponent = instrumentUsedComponent - 1;
            }
            GiveFocusToPatternViewerOrInstrumentComponent();
        }

        /// <summary>
        /// Forward version of the cycle, wrapping from noise back to soundState, with the same
        /// reliance on consecutive enum values.
        /// </summary>
        private void InstrumentNextComponent()
        {
            if (instrumentUsedComponent == instrumentComponentEnum.noise)
            {
                instrumentUsedComponent = instrumentComponentEnum.soundState;
            }
            else
            {
                instrumentUsedComponent = instrumentUsedComponent + 1;
            }
            GiveFocusToPatternViewerOrInstrumentComponent();
        }

        /// <summary>
        /// Every component's wheel event forwards to InstrumentComponentsMouseWheel, so all rows
        /// scroll together.
        /// </summary>
        private void instrumentLineIndex_EventMouseWheel(int direction)
        {
            InstrumentComponentsMouseWheel(direction);
        }

        private void soundStatesButton_EventMouseWheel(int direction)
        {
            InstrumentComponentsMouseWheel(direction);
        }

        private void linkStatesButton_EventMouseWheel(int direction)
        {
            InstrumentComponentsMouseWheel(direction);
        }

        private void noiseDiagramComponent_EventMouseWheel(int direction)
        {
            InstrumentComponentsMouseWheel(direction);
        }

        private void enveloppeDiagramComponent_EventMouseWheel(int direction)
        {
            InstrumentComponentsMouseWheel(direction);
        }

        private void shiftRowComponent_EventMouseWheel(int direction)
        {
            InstrumentComponentsMouseWheel(direction);
        }

        private void hardwarePitchRowComponent_EventMouseWheel(int direction)
        {
            InstrumentComponentsMouseWheel(direction);
        }

        private void hardwareArpeggioRowComponent_EventMouseWheel(int direction)
        {
            InstrumentComponentsMouseWheel(direction);
        }

        private void hardwareFrequencyRowComponent_EventMouseWheel(int direction)
        {
            InstrumentComponentsMouseWheel(direction);
        }

        private void soundPitchRowComponent_EventMouseWheel(int direction)
        {
            InstrumentComponentsMouseWheel(direction);
        }

        private void soundArpeggioRowComponent_EventMouseWheel(int direction)
        {
            InstrumentComponentsMouseWheel(direction);
        }

        private void soundFrequencyRowComponent_EventMouseWheel(int direction)
        {
            InstrumentComponentsMouseWheel(direction);
        }

        /// <summary>
        /// Scrolls by direction × instrumentWheelSpeed, moving backwards for positive directions.
        /// Example: offset 20, direction 1, speed 4 gives a request of 16.
        /// InstrumentSetFirstItemVisible does the clamping.
        /// </summary>
        private void InstrumentComponentsMouseWheel(int direction)
        {
            int previousIndex = instrumentNoFirstItemVisible;
            InstrumentSetFirstItemVisible(previousIndex - direction * instrumentWheelSpeed);
        }

        #endregion

        #region Toolbar event methods

        private void deleteColumnToolStripButton_Click(object sender, EventArgs e)
        {
            InstrumentDeleteColumn();
        }

        private void duplicateColumnToolStripButton_Click(object sender, EventArgs e)
        {
            InstrumentInsertDuplicatedColumn();
        }

        private void InsertItemToolStripButton_Click(object sender, EventArgs e)
        {
            InstrumentInsertDuplicatedItem();
        }

        private void DeleteItemToolStripButton_Click(object sender, EventArgs e)
        {
            InstrumentDeleteItem();
        }

        private void spreadItemsToolStripButton_Click(object sender, EventArgs e)
        {
            InstrumentSpreadItem();
        }

        #endregion

        #region Toolbar method implementation

        /// <summary>
        /// Removes the column under the cursor, then moves the loop markers so they stay on the
        /// same content. Example with loop 5..10: deleting column 3 gives 4..9, deleting 7 gives
        /// 5..9, and deleting 12 leaves it unchanged.
        /// </summary>
        private void InstrumentDeleteColumn()
        {
            int cursor = GetInstrumentCursor();
            mySong.GetInstrument(currentInstrument).DeleteInstrumentItem(cursor);

            int loopStart = mySong.GetInstrument(currentInstrument).LoopStart;
            int loopEnd = mySong.GetInstrument(currentInstrument).LoopEnd;

            // Only deletions strictly before the start move the start. Deleting the start column
            // itself keeps the index, so the start falls on the column that followed it.
            if (cursor < loopStart)
            {
                mySong.GetInstrument(currentInstrument).LoopStart = --loopStart;
                mySong.GetInstrument(currentInstrument).CheckLoop();
            }

            // Deleting the end column itself moves the end to the column before it, unless the loop
            // is that single column (CheckLoop then keeps the end on the start).
            if (cursor <= loopEnd)
            {
                mySong.GetInstrument(currentInstrument).LoopEnd = --loopEnd;
                mySong.GetInstrument(currentInstrument).CheckLoop();
            }

            mySong.SetSongModified();
            InstrumentViewRefresh(false);
        }

        /// <summary>
        /// Duplicates the column under the cursor. The copy is taken before InsertInstrumentItem,
        /// so it holds the column currently at the cursor. Inserting then writing the copy at the
        /// cursor leaves two identical columns there.
        /// </summary>
        private void InstrumentInsertDuplicatedColumn()
        {
            int cursor = GetInstrumentCursor();
            InstrumentItem nextItem = mySong.GetInstrument(currentInstrument).DuplicateInstrumentItem(cursor);
            mySong.GetInstrument(currentInstrument).InsertInstrumentItem(cursor);
            mySong.GetInstrument(currentInstrument).SetInstrumentItem(cursor, nextItem);

            int loopStart = mySong.GetInstrument(currentInstrument).LoopStart;
            int loopEnd = mySong.GetInstrument(currentInstrument).LoopEnd;

            // Loop markers shift up with the inserted column. Example with loop 5..10: inserting
            // at 3 gives 6..11, and inserting at 10 gives 5..11, so the loop grows to include the
            // copy.
            if (cursor < loopStart)
            {
                mySong.GetInstrument(currentInstrument).LoopStart = ++loopStart;
                mySong.GetInstrument(currentInstrument).CheckLoop();
            }

            if (cursor <= loopEnd)
            {
                mySong.GetInstrument(currentInstrument).LoopEnd = ++loopEnd;
                mySong.GetInstrument(currentInstrument).CheckLoop();
            }

            mySong.SetSongModified();
            InstrumentViewRefresh(false);
        }

        /// <summary>
        /// Works on one field only, not a whole column. The field is chosen by which row has focus,
        /// and noField is passed on unchanged when none does.
        /// </summary>
        private void InstrumentInsertDuplicatedItem()
        {
            InstrumentItem.fieldsName field = InstrumentGetFieldNameOfFocusedComponent();
            mySong.GetInstrument(currentInstrument).InsertValue(GetInstrumentCursor(), field);
            mySong.SetSongModified();
            InstrumentViewRefresh(false);
        }

        private void InstrumentDeleteItem()
        {
            InstrumentItem.fieldsName field = InstrumentGetFieldNameOfFocusedComponent();

            mySong.GetInstrument(currentInstrument).DeleteValue(GetInstrumentCursor(), field);
            mySong.SetSongModified();
            InstrumentViewRefresh(false);
        }

        /// <summary>
        /// Runs the instrument's SpreadValues on the focused row's field at the cursor, then marks
        /// the song modified and redraws.
        /// </summary>
        private void InstrumentSpreadItem()
        {
            InstrumentItem.fieldsName field = InstrumentGetFieldNameOfFocusedComponent();

            mySong.GetInstrument(currentInstrument).SpreadValues(GetInstrumentCursor(), field);
            mySong.SetSongModified();
            InstrumentViewRefresh(false);
        }

        /// <summary>
        /// Finds the field edited by the focused component, checked in a fixed order. The envelope
        /// diagram gives Volume and the sound states button gives IsSound. noField means no
        /// instrument component has focus.
        /// </summary>
        private InstrumentItem.fieldsName InstrumentGetFieldNameOfFocusedComponent()
        {
            InstrumentItem.fieldsName field;

            if (soundFrequencyRowComponent.Focused)
            {
                field = InstrumentItem.fieldsName.SoundFrequency;
            }
            else if (soundArpeggioRowComponent.Focused)
            {
                field = InstrumentItem.fieldsName.SoundArpeggio;
            }
            else if (soundPitchRowComponent.Focused)
            {
                field = InstrumentItem.fieldsName.SoundPitch;
            }
            else if (shiftRowComponent.Focused)
            {
                field = InstrumentItem.fieldsName.Shift;
            }
            else if (linkStatesButton.Focused)
            {
                field = InstrumentItem.fieldsName.LinkValue;
            }
            else if (hardwareFrequencyRowComponent.Focused)
            {
                field = InstrumentItem.fieldsName.HardwareFrequency;
            }
            else if (hardwareArpeggioRowComponent.Focused)
            {
                field = InstrumentItem.fieldsName.HardwareArpeggio;
            }
            else if (hardwarePitchRowComponent.Focused)
            {
                field = InstrumentItem.fieldsName.HardwarePitch;
            }
            else if (soundStatesButton.Focused)
            {
                field = InstrumentItem.fieldsName.IsSound;
            }
            else if (enveloppeDiagramComponent.Focused)
            {
                field = InstrumentItem.fieldsName.Volume;
            }
            else if (noiseDiagramComponent.Focused)
            {
                field = InstrumentItem.fieldsName.Noise;
            }
            else
            {
                field = InstrumentItem.fieldsName.noField;
            }

            return field;
        }

        #endregion

        #region Song information form

        #region Setup MenuItem

        private void setupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenSetupForm();
        }
        #endregion

        #region SetupForm methods
        /// <summary>
        /// Stops playback, copies the current player, viewer, display and MIDI settings into the
        /// setup form, and shows it modally. Values are written back only when the dialog reports
        /// AcceptChanges, so cancelling changes nothing.
        /// </summary>
        private void OpenSetupForm()
        {
            StopMusic();

            List<PatternViewerComponent.SolidBrushAndColorAssociated> oldPatternViewerColorList = myPatternViewerComponent.getElementsColorList();

            mySetupForm.PatternViewerColorList = oldPatternViewerColorList;
            mySetupForm.Frequency = Player.FrequencySoundCardOutput;
            mySetupForm.BitRate = Player.BitRateSoundCardOutput;
            mySetupForm.NbChannels = Player.NbChannelsSoundCardOutput;
            mySetupForm.DisplayRowsInHex = myPatternViewerComponent.DisplayRowsInHex;
            mySetupForm.FontSizePatternViewer = myPatternViewerComponent.LineHeight;
            mySetupForm.CPCBoosterPort = Player.CPCBoosterComPort;
            mySetupForm.NbBuffers = Player.NbBuffersSoundCardOutput;
            mySetupForm.ShowSongInformation = showSongInformationDialogWhenSongLoaded;
            mySetupForm.PatternViewerRefreshRate = myPatternViewerComponent.DisplayRefreshRate;
            mySetupForm.ReceiveVelocity = MidiIn.MidiInDevice.MidiInReceiveVelocity;
            mySetupForm.MidiInChannel = MidiIn.MidiInDevice.MidiInChannelsUsed;
            mySetupForm.MidiInDeviceNumber = MidiIn.MidiInDevice.MidiInDeviceNumber;

            mySetupForm.ShowDialog();

            if (mySetupForm.AcceptChanges)
            {
                // The sound card player is reconfigured only when its settings changed, so other
                // edits do not reset audio output.
                if (mySetupForm.SoundCardSettingChanged)
                {
                    Player.SetParametersSoundCardPlayer(
                        mySetupForm.Frequency,
                        mySetupForm.BitRate,
                        mySetupForm.NbChannels,
                        mySetupForm.NbBuffers);
                }
                myPatternViewerComponent.DisplayRowsInHex = mySetupForm.DisplayRowsInHex;
                myPatternViewerComponent.LineHeight = mySetupForm.FontSizePatternViewer;
                myPatternViewerComponent.DisplayRefreshRate = mySetupForm.PatternViewerRefreshRate;
                // After the line height or refresh rate changes, the viewer is resized and the
                // track editors are placed again so they line up with the new tracks.
                myPatternViewerComponent.ResizeComponent(tabControlMain.Height - heightNotUsedByPatternViewer);
                patternViewerOptionsComponentReposition();
                showSongInformationDialogWhenSongLoaded = mySetupForm.ShowSongInformation;

                MidiIn.MidiInDevice.MidiInReceiveVelocity = mySetupForm.ReceiveVelocity;
                MidiIn.MidiInDevice.MidiInChannelsUsed = mySetupForm.MidiInChannel;
                // The MIDI input is closed and reopened only when the device choice changed. A
                // null device number leaves MIDI input closed.
                if (mySetupForm.MidiInDeviceNumberChanged)
                {
                    MidiIn.MidiInDevice.CloseMidiInDevice();
                    if (mySetupForm.MidiInDeviceNumber != null)
                    {
                        MidiIn.MidiInDevice.OpenMidiInDevice(mySetupForm.MidiInDeviceNumber.Value);
                    }
                }
            }
        }

        #endregion
        #endregion Song information form

        #region Colors

        #region Color events methods
        /// <summary>
        /// Channels 1 to 3 are the pattern's tracks and channel 4 is the special track. Each
        /// combo's event passes its own channel number.
        /// </summary>
        private void colorComboBoxTrack1_EventColorChanged(Color color)
        {
            SetChannelColor(1, color);
        }

        private void colorComboBoxTrack2_EventColorChanged(Color color)
        {
            SetChannelColor(2, color);
        }

        private void colorComboBoxTrack3_EventColorChanged(Color color)
        {
            SetChannelColor(3, color);
        }

        private void colorComboBoxSpecialTrack_EventColorChanged(Color color)
        {
            SetChannelColor(4, color);
        }

        #endregion Color events methods

        #region Color implementation methods
        /// <summary>
        /// Stores the colour on the current pattern's track for that channel. Then it reloads all
        /// four combos from the song, updates the linker's track colours and gives focus back to
        /// the editor.
        /// </summary>
        private void SetChannelColor(int noChannel, Color color)
        {
            mySong.SetColor(currentPattern, noChannel, color);
            RefreshColorComboBoxes();
            linkerDGV_PopulateTracksColors();
            GiveFocusToPatternViewerOrInstrumentComponent();
        }

        /// <summary>
        /// Refreshes each of the four combos, since a colour change can affect what another
        /// channel's combo should show.
        /// </summary>
        private void RefreshColorComboBoxes()
        {
            for (int channel = 1; channel <= 4; channel++)
            {
                RefreshColorComboBox(channel);
            }
        }

        private void RefreshColorComboBox(int noChannel)
        {
            Color actualColor;
            bool found = false;

            // Channels up to 3 read the colour from the pattern's track. Any higher channel reads
            // it from the pattern's special track.
            if (noChannel <= 3)
            {
                actualColor = mySong.GetTrack(mySong.GetTrackNumber(currentPattern, noChannel)).TrackColor;
            }
            else
            {
                actualColor = mySong.GetSpecialTrack(mySong.GetSpecialTrackNumber(currentPattern)).SpecialTrackColor;
            }

            int i = 0;
            // Linear search of the shared track palette. The combo items are assumed to follow the
            // same order, so a palette index is also a combo index.
            while ((!found) && (i < PatternViewerComponent.trackColors.Count()))
            {
                if (actualColor == PatternViewerComponent.trackColors[i])
                {
                    found = true;
                }
                else
                {
                    i++;
                }
            }

            // A colour that is not in the palette leaves the combo unchanged. A match on a channel
            // outside 1..4 raises ArgumentOutOfRangeException.
            if (found)
            {
                switch (noChannel)
                {
                    case 1:
                        colorComboBoxTrack1.SelectedIndex = i;
                        break;

                    case 2:
                        colorComboBoxTrack2.SelectedIndex = i;
                        break;

                    case 3:
                        colorComboBoxTrack3.SelectedIndex = i;
                        break;


                    case 4:
                        colorComboBoxTrack4.SelectedIndex = i;
                        break;


                    default:
                        throw new ArgumentOutOfRangeException("No Channel out of range.");
                }
            }
        }
        #endregion Color methods (not event)
        #endregion Colors

        #endregion
    }
}
