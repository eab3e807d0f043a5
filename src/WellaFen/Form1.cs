/*
 * Event handlers for the main window, which connect toolbar, menu and control events to the shared
 * Player, the current Song in mySong, and the instrument editor controls. The play actions pass
 * four flags to StartMusic, which seeds Player with a start pattern, start line and speed, then
 * starts it. Position, speed and linker updates raised during playback are run on the UI thread
 * through Control.Invoke. The open, save, export and information actions stop playback first; new
 * and open ask before discarding a modified song and call ResetSongModified last. Every instrument
 * edit goes to the current instrument, then InstrumentValueChanged extends the loop end if needed,
 * redraws the editor and marks the song modified. The editor's rows, state buttons and diagrams
 * share one scroll position (instrumentNoFirstItemVisible) and static first-index and cursor
 * fields.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using MidiIn;
using DiagramComponentNamespace;
using StatesButton;
using WellaFen.Components;

namespace WellaFen
{
    public partial class Form1 : Form
    {
        #region events

        #region speed
        /// <summary>
        /// SetSpeed writes the checked value back into this control. NumericUpDown raises
        /// ValueChanged only when the value really changes, so if the check altered the number,
        /// this handler runs once more with the checked value, which then passes through unchanged.
        /// </summary>
        private void speedNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            SetSpeed((int)speedNumericUpDown.Value);
            GiveFocusToPatternViewerOrInstrumentComponent();
        }

        /// <summary>
        /// Keeps currentSpeed, Player.CurrentSpeed and the speed control in agreement, all set from
        /// one value passed through SpecialCell.CheckValue. Assigning NumericUpDown.Value outside
        /// the control's Minimum..Maximum throws, so that range must cover what CheckValue can
        /// return.
        /// </summary>
        private void SetSpeed(int newSpeed)
        {
            currentSpeed = SpecialCell.CheckValue(newSpeed);
            Player.CurrentSpeed = currentSpeed;
            speedNumericUpDown.Value = currentSpeed;
        }

        /// <summary>
        /// Takes only the speed, the same shape as the argument passed to
        /// myDelegateNewSpeedFromPlayer in EventPlayerLineSpeedChanged, and applies it like a user
        /// change.
        /// </summary>
        private void SetSpeedFromPlayer(int speed)
        {
            SetSpeed(speed);
        }
        #endregion

        #region editStep
        /// <summary>
        /// The pattern viewer reports a new edit step; SetEditStep clamps it and writes it back to
        /// both the control and the viewer.
        /// </summary>
        private void EventNewEditStep_From_PatternViewer(int newEditStep)
        {
            SetEditStep(newEditStep);
        }

        private void editStepNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            SetEditStep((int)editStepNumericUpDown.Value);
            GiveFocusToPatternViewerOrInstrumentComponent();
        }

        /// <summary>
        /// Clamps the step, shows it in editStepNumericUpDown, then pushes it to the pattern viewer
        /// if one exists. Setting the control can raise editStepNumericUpDown_ValueChanged, which
        /// calls back here with the already clamped value, so the second pass changes nothing.
        /// </summary>
        private void SetEditStep(int newEditStep)
        {
            newEditStep = CheckEditStep(newEditStep);

            editStepNumericUpDown.Value = newEditStep;

            if (myPatternViewerComponent != null)
            {
                myPatternViewerComponent.EditStep = newEditStep;
            }
        }

        /// <summary>
        /// Clamps to the range 0..8: -3 gives 0, 12 gives 8, 5 stays 5.
        /// </summary>
        private int CheckEditStep(int editStep)
        {
            if (editStep < 0)
            {
                editStep = 0;
            }
            else if (editStep > 8)
            {
                editStep = 8;
            }

            return editStep;
        }

        #endregion

        #region play
        private void stopButtonMainToolStrip_Click(object sender, EventArgs e)
        {
            StopPlay_Action();
        }

        private void playSongButtonMainToolStrip_Click(object sender, EventArgs e)
        {
            StartPlaySong_Action();
        }

        private void playSongFromStartButtonMainToolStrip_Click(object sender, EventArgs e)
        {
            StartPlaySongFromStart_Action();
        }

        private void playPatternButtonMainToolStrip_Click(object sender, EventArgs e)
        {
            StartPlayPattern_Action();
        }

        private void playPatternFromStartButtonMainToolStrip_Click(object sender, EventArgs e)
        {
            StartPlayPatternFromStart_Action();
        }

        #endregion

        /// <summary>
        /// Both arguments are ignored. StartMusic takes the pattern from currentPattern and the
        /// line from the viewer's CurrentLine. All four flags are false, so playback neither loops
        /// nor advances past the current pattern.
        /// </summary>
        private void PatternViewerEventPlayLine(int noPattern, int noLine)
        {
            //Only line in pattern, no song.
            StartMusic(false, false, false, false);
        }

        private void StopPlay_Action()
        {
            StopMusic();
        }

        private void StartPlaySong_Action()
        {
            StartMusic(true, false, true, true);
        }

        private void StartPlaySongFromStart_Action()
        {
            StartMusic(true, true, true, true);
        }

        private void StartPlayPattern_Action()
        {
            StartMusic(false, false, false, true);
        }

        private void StartPlayPatternFromStart_Action()
        {
            StartMusic(false, false, true, true);
        }

        private void StartMusic(bool loopSong, bool startFromFirstPattern, bool startFromFirstLine, bool canMoveForward)
        {
            Player.InitializePlayingSequence(mySong, startFromFirstPattern ? 0 : currentPattern, startFromFirstLine ? 0 : myPatternViewerComponent.CurrentLine, currentSpeed, loopSong, canMoveForward, false);

            StartMusicThread();
        }

        private void StartMusicThread()
        {
            Player.StartPlaying();
        }

        private void StopMusic()
        {
            Player.StopPlaying();
        }

        /// <summary>
        /// Moves the linker grid's current cell to row number pattern, keeping the current column.
        /// This needs a current cell and a row at that index; DataGridView throws otherwise.
        /// </summary>
        private void GotoPatternForLinker(int pattern)
        {
            int col = linkerDGV.CurrentCell.ColumnIndex;

            linkerDGV.CurrentCell = linkerDGV.Rows[pattern].Cells[col];
        }

        /// <summary>
        /// Passes the player's position to the pattern viewer so the display follows playback.
        /// </summary>
        private void SetNewLineAndPatternFromPlayer(int pattern, int noLine)
        {
            myPatternViewerComponent.NewLineAndPatternFromPlayer(pattern, noLine);
        }

        /// <summary>
        /// Does nothing unless the player is playing. Control.Invoke runs each delegate on the
        /// form's UI thread and waits for it to finish, in this order: viewer position, then speed,
        /// then linker row. Delegates that are still null are skipped.
        /// </summary>
        private void EventPlayerLineSpeedChanged(int noPattern, int noLine, int speed)
        {
            if (Player.IsPlaying)
            {
                if (myDelegateNewLineAndPatternFromPlayer != null)
                {
                    this.Invoke(myDelegateNewLineAndPatternFromPlayer, noPattern, noLine);
                }
                if (myDelegateNewSpeedFromPlayer != null)
                {
                    this.Invoke(myDelegateNewSpeedFromPlayer, speed);
                }
                if (myDelegateNewPatternForLinker != null)
                {
                    this.Invoke(myDelegateNewPatternForLinker, noPattern);
                }
            }
        }

        /// <summary>
        /// Moves the player to the pattern and line chosen in the viewer and updates the linker
        /// row. The old pattern is read before Player.CurrentPattern is overwritten, so that the
        /// colour combo boxes are refreshed only when the pattern actually changed.
        /// </summary>
        private void PatternViewerEventChangePatternAndLine(int noPattern, int noLine)
        {
            int oldPattern = Player.CurrentPattern;
            Player.CurrentPattern = noPattern;
            Player.CurrentLine = noLine;
            this.Invoke(myDelegateNewPatternForLinker, noPattern);

            if (oldPattern != noPattern)
            {
                delegateRefreshColorComboBoxes d = new delegateRefreshColorComboBoxes(RefreshColorComboBoxes);
                this.Invoke(d);
            }
        }
        #region replayFrequency
        /// <summary>
        /// Stops playback before changing the frequency, then updates the combo box, the song and
        /// the sound card player. The combo index is the enum's integer value, so the enum order
        /// must match the switch in replayFrequencyComboBox_SelectedIndexChanged. Setting
        /// SelectedIndex to a different value raises that handler, which re-enters this method with
        /// the same frequency before the outer call continues.
        /// </summary>
        private void SetReplayFrequency(Song.replayFrequencies frequency)
        {
            StopMusic();
            replayFrequencyComboBox.SelectedIndex = (int)frequency;
            mySong.Frequency = frequency;
            Player.SetNewPlayerFrequencySoundCardPlayer(Song.ReplayFrequencyToHz(frequency));
            mySong.SetSongModified();
        }

        private void replayFrequencyComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            Song.replayFrequencies f;
            // Maps combo entries 0..5 to frequencies in order, so index 2 gives freq50hz. Any
            // other index, including -1 when nothing is selected, throws.
            switch (replayFrequencyComboBox.SelectedIndex)
            {
                case 0: f = Song.replayFrequencies.freq13hz; break;
                case 1: f = Song.replayFrequencies.freq25hz; break;
                case 2: f = Song.replayFrequencies.freq50hz; break;
                case 3: f = Song.replayFrequencies.freq100hz; break;
                case 4: f = Song.replayFrequencies.freq150hz; break;
                case 5: f = Song.replayFrequencies.freq300hz; break;
                default: throw new ArgumentOutOfRangeException("Frequency out of range.");
            }
            SetReplayFrequency(f);
            GiveFocusToPatternViewerOrInstrumentComponent();
        }
        #endregion

        #region volumeAndNoise
        /// <summary>
        /// Passes each channel's volume and noise to its own equalizer, channel 1 to
        /// volumeEqualizer1 and so on.
        /// </summary>
        private void EventPlayerVolumesAndNoisesChanged(int volume1, int volume2, int volume3, int noise1,
            int noise2, int noise3)
        {
            volumeEqualizer1.setVolumeAndNoise(volume1, noise1);
            volumeEqualizer2.setVolumeAndNoise(volume2, noise2);
            volumeEqualizer3.setVolumeAndNoise(volume3, noise3);
        }
        #endregion
        #region export

        private void exportAsYMToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExportAsYM_Action();
        }
        /// <summary>
        /// Two dialogs in sequence: first the target file, then the export setup, and cancelling
        /// either one exports nothing. The interleaved radio button chooses the export mode. A
        /// result of 0 or more is shown as the number of iterations; a negative result is reported
        /// as a failure.
        /// </summary>
        private void ExportAsYM_Action()
        {
            Player.StopPlaying();

            if (exportAsYMFileDialog.ShowDialog() == DialogResult.OK)
            {
                DialogResult answer = myExportAsYmSetupForm.ShowDialog();
                if (answer == DialogResult.OK)
                {
                    int result = ExportAsYM.ExportAsYMFile(mySong, exportAsYMFileDialog.FileName, myExportAsYmSetupForm.interleavedRadioButton.Checked);

                    if (result >= 0)
                    {
                        MessageBox.Show("YM export successful. Nb iterations : " + result + ".", "Export as YM", MessageBoxButtons.OK);
                    }
                    else
                    {
                        MessageBox.Show("Unable to Export as YM.", "Export as YM", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        private void exportAsWAVToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ExportAsWAV_Action();
        }

        /// <summary>
        /// Hands the song and chosen path to the setup form before showing it. This method does not
        /// read the result of that dialog.
        /// </summary>
        private void ExportAsWAV_Action()
        {
            Player.StopPlaying();

            if (exportAsWAVFileDialog.ShowDialog() == DialogResult.OK)
            {
                myExportAsWavSetupForm.Song = mySong;
                myExportAsWavSetupForm.Filename = exportAsWAVFileDialog.FileName;

                myExportAsWavSetupForm.ShowDialog();
            }
        }

        #endregion
        #region save
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveSong_Action();
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveSongAs_Action();
        }

        /// <summary>
        /// An empty FileName means the song has never been saved, so the save dialog is shown only
        /// then. Once the name is set, later saves write straight to it. The caption is updated
        /// after writing.
        /// </summary>
        private void SaveSong_Action()
        {
            Player.StopPlaying();

            if (mySong.FileName == "")
            {
                DialogResult result = saveSongDialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    mySong.FileName = saveSongDialog.FileName;
                }
                else
                {
                    // A cancelled dialog saves nothing.
                    return;
                }
            }
            SaveSong.SaveSongFile(mySong);
            UpdateFormCaption();
        }

        private void SaveSongAs_Action()
        {
            // Unlike SaveSong_Action, this always asks for a name and replaces the song's FileName
            // before writing.
            Player.StopPlaying();

            DialogResult result = saveSongAsDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                mySong.FileName = saveSongAsDialog.FileName;
                SaveSong.SaveSongFile(mySong);
                UpdateFormCaption();
            }
        }

        #endregion
        #region openSong

        private void openToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadSong_Action(null);
        }

        private void LoadSong_Action(string pathAndFileName)
        {
            // With a null path the open dialog supplies the file; with a path, no dialog is shown
            // and the file is loaded directly. Playback is stopped before anything else.
            Player.StopPlaying();
            // A linker cell being edited is written to the current song first, as leaving it would.
            linkerDGV.EndEdit();

            // If the user declines to discard a modified song, nothing further happens.
            bool continueAction = true;
            if (mySong.Modified)
            {
                continueAction = (MessageBox.Show("Load a song without saving the current song first ?", "Load song", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK);
            }

            if (continueAction)
            {
                DialogResult result = (pathAndFileName == null) ? openSongDialog.ShowDialog() : DialogResult.OK;

                if (result == DialogResult.OK)
                {
                    if (pathAndFileName == null)
                    {
                        pathAndFileName = openSongDialog.FileName;
                    }

                    // The extension is the text after the last dot, upper-cased: "tune.Aks" gives
                    // "AKS". A trailing dot, as in "tune.", leaves it empty.
                    string fileExtension = "";
                    int index = pathAndFileName.LastIndexOf('.');
                    if (index >= 0 && index < pathAndFileName.Length - 1)
                    {
                        fileExtension = pathAndFileName.Substring(index + 1).ToUpper();
                    }

                    Song newSong = null;
                    if (fileExtension == "AKS")
                    {
                        newSong = LoadSong.LoadSongFile(pathAndFileName);
                    }
                    else if (fileExtension == "SKS")
                    {
                        newSong = ImportSKS.ImportSKSSong(pathAndFileName);
                    }
                    else
                    {
                        // An unknown extension is tried as SKS first and then as AKS if the import
                        // returns null.
                        newSong = ImportSKS.ImportSKSSong(pathAndFileName);
                        if (newSong == null)
                        {
                            newSong = LoadSong.LoadSongFile(pathAndFileName);
                        }
                    }

                    // On failure mySong is left as it was and only an error box is shown.
                    if (newSong != null)
                    {
                        mySong = newSong;

                        string noPathFileName = Path.GetFileName(pathAndFileName);
                        // A file imported as SKS is renamed with the .aks extension, so "tune.sks"
                        // becomes "tune.aks". The directory is kept in both branches.
                        index = noPathFileName.ToUpper().LastIndexOf(".SKS");

                        // The match ignores case, so "Tune.SkS" also becomes "Tune.aks".
                        if (index >= 0)
                        {
                            mySong.FileName = noPathFileName.Substring(0, index) + ".aks";
                        }
                        else
                        {
                            mySong.FileName = noPathFileName;
                        }
                        // Path.GetDirectoryName returns an empty string for a bare file name, and
                        // Path.Combine then returns the name alone.
                        mySong.FileName = Path.Combine(Path.GetDirectoryName(pathAndFileName), mySong.FileName);

                        // Keeps at least two instruments in the song. A file with one instrument
                        // gets one new instrument added.
                        while (mySong.CountInstruments() < 2)
                        {
                            mySong.CreateNewInstrument();
                        }

                        // The player's frequencies are set from the new song before the controls
                        // are rebuilt for it.
                        Player.SetNewMasterFrequency(mySong.MasterFrequency);
                        Player.SetNewPlayerFrequencySoundCardPlayer(Song.ReplayFrequencyToHz(mySong.Frequency));

                        InitializeControlsForSong();

                        if (showSongInformationDialogWhenSongLoaded)
                        {
                            songInformation_Action();
                        }

                        // Runs after InitializeControlsForSong and the information dialog, so
                        // changes made while setting up the song or by that dialog do not leave
                        // the loaded song marked as modified.
                        mySong.ResetSongModified();
                    }
                    else
                    {
                        MessageBox.Show("Unable to load the song.", "Load song", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }
        #endregion
        #region instruments
        private void openInstrumentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadInstrument_Action(null, currentInstrument);
        }

        private bool LoadInstrument_Action(string pathAndFileName, int instrumentNumber)
        {
            // Returns false only when the file could not be read. A cancelled dialog still returns
            // true.
            bool result = true;

            Player.StopPlaying();

            DialogResult dialogResult = (pathAndFileName == null) ? openInstrumentDialog.ShowDialog() : DialogResult.OK;

            if (dialogResult == DialogResult.OK)
            {
                if (pathAndFileName == null)
                {
                    pathAndFileName = openInstrumentDialog.FileName;
                }

                Instrument instr = LoadSong.LoadInstrument(pathAndFileName);
                if (instr != null)
                {
                    // The instrument is stored at instrumentNumber, but
                    // InstrumentViewRefresh(true) redraws the editor for currentInstrument.
                    mySong.SetInstrument(instrumentNumber, instr);
                    InstrumentViewRefresh(true);
                    mySong.SetSongModified();
                    InstrumentsListBox_Initialize();   // on ne verrait pas le nom changer sinon...
                }
                else
                {
                    MessageBox.Show("Unable to load the instrument.", "Load instrument", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    result = false;
                }
            }
            return result;
        }

        private void saveInstrumentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveInstrument_Action();
        }

        private void SaveInstrument_Action()
        {
            Player.StopPlaying();

            // Suggests the instrument's name with the .aki extension as the file name.
            saveInstrumentDialog.FileName = mySong.GetInstrument(currentInstrument).Name + ".aki";
            DialogResult result = saveInstrumentDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                // SaveSong.SaveInstrument reports failure through its return value, which is shown
                // as an error box.
                bool saveResult = SaveSong.SaveInstrument(saveInstrumentDialog.FileName, mySong.GetInstrument(currentInstrument));
                if (saveResult == false)
                {
                    MessageBox.Show("Unable to save the instrument.", "Save instrument", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        #endregion

        #region others
        private void stopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StopPlay_Action();
        }

        private void playSongFromStartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StartPlaySongFromStart_Action();
        }

        private void playSongToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StartPlaySong_Action();
        }

        private void playPatternFromStartToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StartPlayPatternFromStart_Action();
        }

        private void playPatternToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StartPlayPattern_Action();
        }

        /// <summary>
        /// Lets the pattern viewer stop playback through the same action as the stop button.
        /// </summary>
        private void myPatternViewerComponent_EventStopMusic()
        {
            StopPlay_Action();
        }
        #endregion

        #region about
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            myAboutForm.ShowDialog();
        }
        #endregion

        #region songInformation
        private void songInformationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            songInformation_Action();
        }

        /// <summary>
        /// Playback is stopped because the dialog is modal. Song fields are copied back only when
        /// the dialog is closed with OK and reports changes.
        /// </summary>
        private void songInformation_Action()
        {
            // The dialog gets the whole song and returns edited copies of its fields.
            Player.StopPlaying();

            SongInformation infos = new SongInformation(mySong);
            if ((infos.ShowDialog() == DialogResult.OK) && infos.AreChanges)
            {
                mySong.Author = infos.Author;
                mySong.Name = infos.SongName;
                mySong.Comments = infos.Comments;
                mySong.BeginningSpeed = infos.BeginningSpeed;
                mySong.Highlight = infos.Highlight;
                mySong.SamplesChannel = infos.SamplesChannel;
                mySong.DOSName = infos.DOSName;

                // The player's master frequency is updated only when the value really changed.
                if (mySong.MasterFrequency != infos.MasterFrequency)
                {
                    mySong.MasterFrequency = infos.MasterFrequency;
                    Player.SetNewMasterFrequency(mySong.MasterFrequency);
                }

                UpdateFormCaption();

                mySong.SetSongModified();
            }
            // A form shown with ShowDialog is not disposed when it closes, so the dialog created
            // for this call is disposed here.
            infos.Dispose();
        }
        #endregion

        #region fileNew
        private void newToolStripMenuItem_Click(object sender, EventArgs e)
        {
            NewSong_Action();
        }

        private void NewSong_Action()
        {
            // As in LoadSong_Action, a linker cell being edited is written first.
            linkerDGV.EndEdit();
            // If a modified song is not to be discarded, nothing changes.
            bool continueAction = true;
            if (mySong.Modified)
            {
                continueAction = (MessageBox.Show("Create a new song without saving the current song first ?", "New song", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK);
            }

            if (continueAction)
            {
                // The new song replaces mySong before the controls are rebuilt. ResetSongModified
                // comes last so that setting up the controls does not leave the new song marked as
                // modified.
                mySong = new Song(true, true);
                InitializeControlsForSong();

                mySong.ResetSongModified();
            }
        }
        #endregion

        #region quit
        private void quitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Quit_Action();
        }

        private void Form1_Closing(object sender, CancelEventArgs e)
        {
            // Closing is refused while the player is playing, with no message shown. Otherwise a
            // modified song needs the user's confirmation.
            if (Player.IsPlaying)
            {
                e.Cancel = true;
            }
            else
            {
                if (mySong.Modified)
                {
                    if (MessageBox.Show("The current song has been modified ! Exit anyway ?", "WellaFen", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }

            // Devices are closed and the configuration is saved only when closing goes ahead. On
            // the menu path Quit_Action has already run Quit_Prepare, so it runs a second time
            // here.
            if (!e.Cancel)
            {
                Quit_Prepare();
                saveConfigurationFile();
            }
        }

        private void Quit_Action()
        {
            Quit_Prepare();
            this.Close();
        }

        private void Quit_Prepare()
        {
            // Stops playback, then closes the serial link and the MIDI input device.
            StopMusic();
            SerialCommunication.Close();
            MidiIn.MidiInDevice.CloseMidiInDevice();
        }
        #endregion


        #region instrument
        /// <summary>
        /// Shifts the editor's window of visible columns to start at newIndex, keeping the upper
        /// controls (speed, retrig, name) as they are.
        /// </summary>
        private void InstrumentChangeFirstVisibleItem(int newIndex)
        {
            instrumentNoFirstItemVisible = newIndex;

            instrumentLineIndexComponent.FirstIndex = newIndex;

            InstrumentViewRefresh(false);
        }

        private void instrumentScrollBar_ValueChanged(object sender, EventArgs e)
        {
            // Every row's open text box is validated and closed before the first visible index
            // changes.
            soundFrequencyRowComponent.ValidateAndCloseTextBox();
            soundArpeggioRowComponent.ValidateAndCloseTextBox();
            soundPitchRowComponent.ValidateAndCloseTextBox();
            hardwareFrequencyRowComponent.ValidateAndCloseTextBox();
            hardwareArpeggioRowComponent.ValidateAndCloseTextBox();
            hardwarePitchRowComponent.ValidateAndCloseTextBox();
            shiftRowComponent.ValidateAndCloseTextBox();

            InstrumentChangeFirstVisibleItem(instrumentScrollBar.Value);
        }

        private void SetInstrument(int instrument)
        {
            // The list box is zero-based and starts at instrument 1, so instrument 3 selects entry
            // 2. Instrument 0 gives index -1, which clears the selection.
            currentInstrument = instrument;
            myPatternViewerComponent.CurrentInstrument = currentInstrument;

            instrumentsListBox.SelectedIndex = currentInstrument - 1;

            InstrumentViewRefresh(true);
        }

        private void InstrumentViewRefresh(bool isNewInstrument)
        {
            InstrumentViewRefresh(currentInstrument, isNewInstrument);
        }

        private void InstrumentViewRefresh(int instrument, bool refreshUpperComponents)
        {
            // Only the null check and the upper controls use the instrument argument; the
            // population calls below read currentInstrument.
            Instrument currentInstr = mySong.GetInstrument(instrument);
            if (currentInstr != null)
            {
                // For a newly shown instrument the speed, retrig and name controls are reloaded
                // and the view scrolls back to column 0. Changing those controls raises their
                // handlers, which write the values back to currentInstrument and call
                // SetSongModified; the retrig handler also redraws the view.
                if (refreshUpperComponents)
                {
                    instrumentSpeedNumericUpDown.Value = currentInstr.Speed;
                    instrumentRetrigCheckBox.Checked = currentInstr.Retrig;
                    instrumentNameTextBox.Text = currentInstr.Name;
                    instrumentNoFirstItemVisible = 0;
                }

                // The scroll bar value is set before its Maximum, so the current Maximum must
                // already allow that value or the assignment throws. A changed value raises
                // instrumentScrollBar_ValueChanged, which leads to one nested refresh with the
                // same first index.
                instrumentScrollBar.Value = instrumentNoFirstItemVisible;
                instrumentScrollBar.Maximum = Instrument.DefaultLength;

                // The line index, state buttons, rows and diagrams all start drawing at the same
                // first visible column, so they stay aligned.
                instrumentLineIndexComponent.FirstIndex = instrumentNoFirstItemVisible;
                instrumentLineIndexComponent.LoopStart = currentInstr.LoopStart;
                instrumentLineIndexComponent.LoopEnd = currentInstr.LoopEnd;
                instrumentLineIndexComponent.IsLoop = currentInstr.Loop;
                instrumentLineIndexComponent.Invalidate();

                InstrumentStatesPopulate(instrumentNoFirstItemVisible);
                soundStatesButton.Invalidate();
                linkStatesButton.Invalidate();

                InstrumentsRowsPopulate(instrumentNoFirstItemVisible);
                SetStatesOnRows(currentInstrument, instrumentNoFirstItemVisible);

                InstrumentDiagramsPopulate(instrumentNoFirstItemVisible);
                enveloppeDiagramComponent.Invalidate();
                noiseDiagramComponent.Invalidate();
            }
        }

        private void InstrumentValueChanged(int index)
        {
            // An edit past the loop end extends it: with LoopEnd 10, an edit at index 15 sets
            // LoopEnd to 15, while an edit at 4 leaves it at 10. The view is then redrawn and the
            // song marked as modified.
            if (index > mySong.GetInstrument(currentInstrument).LoopEnd)
            {
                mySong.GetInstrument(currentInstrument).LoopEnd = index;
            }

            InstrumentViewRefresh(false); // due au scroll...

            mySong.SetSongModified();
        }

        private void instrumentNameTextBox_Validated(object sender, EventArgs e)
        {
            instrumentNameTextBox_Validate();
        }

        private void instrumentNameTextBox_Validate()
        {
            // Stores the name in the instrument and in its list entry, then returns focus to the
            // editor.
            mySong.GetInstrument(currentInstrument).Name = instrumentNameTextBox.Text;
            InstrumentsListBox_SetOneName(currentInstrument, instrumentNameTextBox.Text);
            GiveFocusToPatternViewerOrInstrumentComponent();
            mySong.SetSongModified();
        }

        private void instrumentNameTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The Enter key commits the name at once, and Handled stops the key from reaching the
            // text box.
            if (e.KeyChar == '\r')
            {
                instrumentNameTextBox_Validate();
                e.Handled = true;
            }
        }

        private void instrumentSpeedNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            // Writes the speed to the current instrument and marks the song modified without
            // redrawing the view.
            InstrumentSpeedChange((int)instrumentSpeedNumericUpDown.Value, currentInstrument);
            GiveFocusToPatternViewerOrInstrumentComponent();
            mySong.SetSongModified();
        }

        private void InstrumentSpeedChange(int speed, int instrumentNumber)
        {
            mySong.GetInstrument(instrumentNumber).Speed = speed;
        }

        private void instrumentRetrigCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Unlike the speed change, a retrig change also redraws the instrument view.
            InstrumentRetrigChange(instrumentRetrigCheckBox.Checked, currentInstrument);
            mySong.SetSongModified();
            InstrumentViewRefresh(false);
        }

        private void InstrumentRetrigChange(bool retrig, int instrumentNumber)
        {
            mySong.GetInstrument(instrumentNumber).Retrig = retrig;
        }
        #endregion

        #region loopBehaviour
        private void InstrumentLoopChange(int loopStart, int loopEnd, bool loop)
        {
            // Writes the loop start, end and flag together on the current instrument; this method
            // does not redraw anything.
            mySong.GetInstrument(currentInstrument).LoopStart = loopStart;
            mySong.GetInstrument(currentInstrument).LoopEnd = loopEnd;
            mySong.GetInstrument(currentInstrument).Loop = loop;
            mySong.SetSongModified();
        }
        #endregion

        #region soundsAndLinks

        private void InstrumentSoundStatesChange(int index, int value)
        {
            // Both state setters hand the edited index to InstrumentValueChanged, which extends
            // the loop and redraws.
            mySong.GetInstrument(currentInstrument).SetIsSound(index, value);
            InstrumentValueChanged(index);
        }

        private void InstrumentLinkStatesChange(int index, int value)
        {
            mySong.GetInstrument(currentInstrument).SetLink(index, value);
            InstrumentValueChanged(index);
        }

        private void InstrumentStatesPopulate(int firstItemIndex)
        {
            // on change la premiere valeur affichee des stateselements
            StatesButton.StatesButton.FirstIndexDisplayed = firstItemIndex;

            // Fills one window of columns starting at firstItemIndex; its width is the NbColumns
            // of soundFrequencyRowComponent. Columns at or beyond Instrument.DefaultLength are
            // shown as 0. FirstIndexDisplayed is static, so it applies to every StatesButton at
            // once.
            Instrument instr = mySong.GetInstrument(currentInstrument);
            for (int i = firstItemIndex; i < firstItemIndex + soundFrequencyRowComponent.NbColumns; i++)
            {
                if (i < Instrument.DefaultLength)
                {
                    linkStatesButton.Populate(i, instr.GetLink(i));
                    soundStatesButton.Populate(i, instr.GetIsSoundAsInt(i));
                }
                else
                {
                    linkStatesButton.Populate(i, 0);
                    soundStatesButton.Populate(i, 0);
                }
            }
        }

        #endregion

        #region diagrams

        #region enveloppement
        /// <summary>
        /// Values 0..15 are software volumes. Values 16..23 select hardware envelopes and are
        /// mapped to 8, 10, 12, 14, 13, 9, 15 and 11 in that order, the reverse of
        /// R13ToSpecialValue. For example, 17 becomes envelope 10 with the software volume set to 0
        /// and the hard flag set. Any value above 23 throws. Values up to 15, including negative
        /// ones, take the software branch.
        /// </summary>
        private void EnvelopeDiagramValueChange(int index, int value)
        {
            if (value > 15)
            {
                switch (value)
                {
                    case 16: value = 8; break;
                    case 17: value = 10; break;
                    case 18: value = 12; break;
                    case 19: value = 14; break;
                    case 20: value = 13; break;
                    case 21: value = 9; break;
                    case 22: value = 15; break;
                    case 23: value = 11; break;
                    default: throw new ArgumentOutOfRangeException("Unknown enveloppe number.");
                }

                //Software volume set to 0
                mySong.GetInstrument(currentInstrument).SetVolume(index, 0);
                mySong.GetInstrument(currentInstrument).SetIsHard(index, true);
                mySong.GetInstrument(currentInstrument).SetHardwareEnvelope(index, value);
            }
            else
            {
                // A software volume clears the hard flag, so the column is drawn as a volume
                // again.
                mySong.GetInstrument(currentInstrument).SetVolume(index, value);
                mySong.GetInstrument(currentInstrument).SetIsHard(index, false);
            }

            InstrumentValueChanged(index);
        }
        #endregion

        #region retrig
        private void EnvelopeDiagramRetrigChange(int index, bool value)
        {
            mySong.GetInstrument(currentInstrument).SetIsRetrig(index, value);
            InstrumentValueChanged(index);
        }
        #endregion

        #region populate
        private void InstrumentDiagramsPopulate(int firstItemIndex)
        {
            // on change la premiere valeur affichee des champs
            DiagramComponent.FirstIndexDisplayed = firstItemIndex;

            // lastHardEnv is seeded from the column just before the window when that column is
            // hard, so the update flag at the first visible column comes out as it would if the
            // view were not scrolled; otherwise it starts at 0.
            Instrument instr = mySong.GetInstrument(currentInstrument);

            int lastHardEnv = 0;
            if (firstItemIndex > 0)
            {
                if (instr.GetIsHard(firstItemIndex - 1) == true)
                {
                    lastHardEnv = R13ToSpecialValue(instr.GetHardwareEnvelope(firstItemIndex - 1));
                }
            }

            // Fills the same window of columns as the rows, with 0 past DefaultLength.
            for (int i = firstItemIndex; i < firstItemIndex + soundFrequencyRowComponent.NbColumns; i++)
            {
                if (i < Instrument.DefaultLength)
                {
                    if (mySong.GetInstrument(currentInstrument).GetIsHard(i) == false)
                    {
                        enveloppeDiagramComponent.Populate(i, instr.GetVolume(i));
                    }
                    else
                    {
                        int hardEnv = R13ToSpecialValue(instr.GetHardwareEnvelope(i));
                        // A hard column is marked as an update at index 0 or when its envelope
                        // differs from the last hard column's. Soft columns in between do not
                        // reset lastHardEnv, so hard columns 5 and 7 with envelope 10 around a
                        // soft column 6 give no update at 7.
                        bool hardEnvUpdate = (i == 0) ? true : (hardEnv != lastHardEnv);
                        bool hardEnvRetrig = mySong.GetInstrument(currentInstrument).GetIsRetrig(i);
                        enveloppeDiagramComponent.Populate(i, hardEnv, hardEnvRetrig, hardEnvUpdate);
                        lastHardEnv = hardEnv;
                    }
                    noiseDiagramComponent.Populate(i, instr.GetNoise(i));
                }
                else
                {
                    enveloppeDiagramComponent.Populate(i, 0);
                    noiseDiagramComponent.Populate(i, 0);
                }
            }
        }

        private static int R13ToSpecialValue(int hardEnv)
        {
            // Inverse of the mapping in EnvelopeDiagramValueChange: 12 gives 18, 8 gives 16. Any
            // other value, such as 0..7, gives 0.
            int value = 0;
            switch (hardEnv)
            {
                case 8: value = 16; break;
                case 10: value = 17; break;
                case 12: value = 18; break;
                case 14: value = 19; break;
                case 13: value = 20; break;
                case 9: value = 21; break;
                case 15: value = 22; break;
                case 11: value = 23; break;
                default: value = 0; break;
            }
            return value;
        }

        #region noise
        private void NoiseDiagramValueChange(int index, int value)
        {
            // Like the other diagram edits, the new noise value is stored and then passed through
            // InstrumentValueChanged.
            mySong.GetInstrument(currentInstrument).SetNoise(index, value);
            InstrumentValueChanged(index);
        }
        #endregion

        #endregion
        #endregion

        #region value
        private void InstrumentSoundFrequencyEventValueChange(int index, int value)
        {
            // Each row edit, here and in the six handlers below, stores the value for its column
            // in the current instrument, then calls InstrumentValueChanged to extend the loop,
            // redraw the view and mark the song modified.
            mySong.GetInstrument(currentInstrument).SetSoundFrequency(index, value);
            InstrumentValueChanged(index);
        }

        private void InstrumentSoundArpeggioEventValueChange(int index, int value)
        {
            mySong.GetInstrument(currentInstrument).SetSoundArpeggio(index, value);
            InstrumentValueChanged(index);
        }

        private void InstrumentSoundPitchEventValueChange(int index, int value)
        {
            mySong.GetInstrument(currentInstrument).SetSoundPitch(index, value);
            InstrumentValueChanged(index);
        }

        private void InstrumentHardwareFrequencyEventValueChange(int index, int value)
        {
            mySong.GetInstrument(currentInstrument).SetHardwareFrequency(index, value);
            InstrumentValueChanged(index);
        }

        private void InstrumentHardwareArpeggioEventValueChange(int index, int value)
        {
            mySong.GetInstrument(currentInstrument).SetHardwareArpeggio(index, value);
            InstrumentValueChanged(index);
        }

        private void InstrumentHardwarePitchEventValueChange(int index, int value)
        {
            mySong.GetInstrument(currentInstrument).SetHardwarePitch(index, value);
            InstrumentValueChanged(index);
        }

        private void InstrumentShiftEventValueChange(int index, int value)
        {
            mySong.GetInstrument(currentInstrument).SetShift(index, value);
            InstrumentValueChanged(index);
        }
        #endregion

        #region rowsPopulate

        private void InstrumentsRowsPopulate(int firstItemIndex)
        {
            // on change la premiere valeur affichee des champs
            RowComponent.FirstIndexDisplayed = firstItemIndex;

            // Fills all seven rows for the visible window, using 0 for columns at or beyond
            // DefaultLength. RowComponent.FirstIndexDisplayed is static and shared by every row.
            Instrument instr = mySong.GetInstrument(currentInstrument);
            for (int i = firstItemIndex; i < firstItemIndex + soundFrequencyRowComponent.NbColumns; i++)
            {
                if (i < Instrument.DefaultLength)
                {
                    soundFrequencyRowComponent.Populate(i, instr.GetSoundFrequency(i));
                    soundArpeggioRowComponent.Populate(i, instr.GetSoundArpeggio(i));
                    soundPitchRowComponent.Populate(i, instr.GetSoundPitch(i));

                    hardwareFrequencyRowComponent.Populate(i, instr.GetHardwareFrequency(i));
                    hardwareArpeggioRowComponent.Populate(i, instr.GetHardwareArpeggio(i));
                    hardwarePitchRowComponent.Populate(i, instr.GetHardwarePitch(i));

                    shiftRowComponent.Populate(i, instr.GetShift(i));
                }
                else
                {
                    soundFrequencyRowComponent.Populate(i, 0);
                    soundArpeggioRowComponent.Populate(i, 0);
                    soundPitchRowComponent.Populate(i, 0);

                    hardwareFrequencyRowComponent.Populate(i, 0);
                    hardwareArpeggioRowComponent.Populate(i, 0);
                    hardwarePitchRowComponent.Populate(i, 0);

                    shiftRowComponent.Populate(i, 0);
                }
            }
        }
        #endregion

        #region scrolling
        private void instrumentLineIndexComponent_EventScrolling(int firstIndex)
        {
            // Scrolling from the line index keeps the upper controls and redraws only from the new
            // first column.
            instrumentNoFirstItemVisible = firstIndex;

            InstrumentViewRefresh(false);
        }
        #endregion

        #region cursorIndex
        // Interception des cursorIndexChanged.
        private void NoiseDiagramCursorIndexChange(int index)
        {
            // Every editor component reports its cursor moves to SetInstrumentCursorsAndScroll, so
            // all components follow one shared cursor.
            SetInstrumentCursorsAndScroll(index);
        }

        private void EnveloppeDiagramCursorIndexChange(int index)
        {
            SetInstrumentCursorsAndScroll(index);
        }

        private void LinkStatesButtonCursorIndexChange(int index)
        {
            SetInstrumentCursorsAndScroll(index);
        }

        private void SoundStatesButtonCursorIndexChange(int index)
        {
            SetInstrumentCursorsAndScroll(index);
        }

        private void InstrumentSoundFrequencyCursorIndexChange(int index)
        {
            SetInstrumentCursorsAndScroll(index);
        }

        private void InstrumentSoundArpeggioCursorIndexChange(int index)
        {
            SetInstrumentCursorsAndScroll(index);
        }

        private void InstrumentSoundPitchCursorIndexChange(int index)
        {
            SetInstrumentCursorsAndScroll(index);
        }

        private void InstrumentHardwareFrequencyCursorIndexChange(int index)
        {
            SetInstrumentCursorsAndScroll(index);
        }

        private void InstrumentHardwareArpeggioCursorIndexChange(int index)
        {
            SetInstrumentCursorsAndScroll(index);
        }

        private void InstrumentHardwarePitchCursorIndexChange(int index)
        {
            SetInstrumentCursorsAndScroll(index);
        }

        private void InstrumentShiftCursorIndexChange(int index)
        {
            SetInstrumentCursorsAndScroll(index);
        }

        // Methodes centralisees.
        private void SetInstrumentCursorsAndScroll(int index)
        {
            // The cursor is set first, then the view scrolls just enough to show it.
            SetInstrumentCursors(index);
            InstrumentScrolling(index);
        }

        // set the cursor for all graphical elements to the correct position.
        private void SetInstrumentCursors(int index)
        {
            // The index passes through Instrument.CheckIndex before it is written to the static
            // CursorIndex of all three component types.
            index = Instrument.CheckIndex(index);

            StatesButton.StatesButton.CursorIndex = index;
            DiagramComponent.CursorIndex = index;
            RowComponent.CursorIndex = index;
        }

        // get the cursor position from a statesButton (common for all elements)
        private int GetInstrumentCursor()
        {
            // All three component types hold the same cursor value, so reading it from
            // StatesButton is enough.
            return StatesButton.StatesButton.CursorIndex;
        }

        // Scroll so that the current cursor is perfectly displayed (but never modified the cursor.
        private void InstrumentScrolling(int index)
        {
            // first, checks that no oversized.
            if (index < 0)
            {
                // This clamp to 0..255 is separate from the one in SetInstrumentCursors.
                index = 0;
            }
            else if (index > 255)
            {
                index = 255;
            }

            // scrolling.
            if (index < instrumentNoFirstItemVisible) //active cusor above displayed values
            {
                instrumentNoFirstItemVisible = index;
                InstrumentViewRefresh(false);
            }
            else if (index >= instrumentNoFirstItemVisible + soundStatesButton.NbButtons) // below
            {
                // Puts the cursor on the last visible column. With the first visible column at 10
                // and 16 buttons, index 30 makes 15 the first visible column, index 5 makes 5 the
                // first, and index 20 leaves the view as it is.
                instrumentNoFirstItemVisible = index - soundStatesButton.NbButtons + 1;
                InstrumentViewRefresh(false);
            }
        }
        #endregion

        #endregion
    }
}
