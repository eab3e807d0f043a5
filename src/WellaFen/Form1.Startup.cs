using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MidiIn;
using WellaFen.Components;

namespace WellaFen
{
    public partial class Form1 : Form
    {
        #region fields
        private Song mySong;
        private int currentPattern;
        /// <summary>1-based: the list box shows instrument n at row n - 1, and 0 is the silent instrument.</summary>
        private int currentInstrument = 1;
        private int currentSpeed = Song.Song_DefaultSpeed;
        private int instrumentNoFirstItemVisible;
        /// <summary>The note the instrument test plays again: C-4.</summary>
        private int instrumentNoteToPlay = 48;
        /// <summary>Instrument lines scrolled by one wheel notch.</summary>
        private const int instrumentWheelSpeed = 4;
        private FocusedElement focusedElement = FocusedElement.PatternViewer;
        private instrumentComponentEnum instrumentUsedComponent = instrumentComponentEnum.soundState;
        private bool showSongInformationDialogWhenSongLoaded;

        private DataTable dt;
        private ContextMenu dgvContextMenu;

        private DelegateNewLineAndPatternFromPlayer myDelegateNewLineAndPatternFromPlayer;
        private DelegateNewSpeedFromPlayer myDelegateNewSpeedFromPlayer;
        private DelegateNewPatternForLinker myDelegateNewPatternForLinker;

        // The linker shows the transpositions, or else the height and the special track.
        private bool LinkerDGV_AreTranspositionsVisible = true;
        private const int LinkerDGV_RankColumn_Width = 24;
        private const int LinkerDGV_TracksColumn_Width = 34;
        private const int LinkerDGV_TranspsColumn_Width = 20;
        private const int LinkerDGV_HeightColumn_Width = 24;
        private const int LinkerDGV_SpecialColumn_Width = 24;
        private int LinkerDGV_BottomSpace;

        private static readonly Color Color_Rank_Loop_Background = Color.FromArgb(170, 220, 170);
        private static readonly Color Color_Rank_Loop_Foreground = Color.Black;
        private static readonly Color Color_Rank_NotLoop_Background = Color.FromArgb(200, 200, 200);
        private static readonly Color Color_Height_Foreground = Color.DarkBlue;
        private static readonly Color Color_Special_Foreground = Color.DarkRed;
        private static readonly Color Color_Transp_Foreground = Color.DarkGreen;

        // What the form's size leaves to the tab control and its parts, kept as the form resizes.
        private int widthDifferenceBetweenFormAndTab;
        private int heigthDifferenceBetweenFormAndTab;
        private int heightNotUsedByPatternViewer;
        private int instrumentComponentsUnusedWidth;

        private ExportAsYmSetupForm myExportAsYmSetupForm = new ExportAsYmSetupForm();
        private ExportAsWAVSetupForm myExportAsWavSetupForm = new ExportAsWAVSetupForm();
        private SetupForm mySetupForm = new SetupForm();
        private GenerateSongForm myGenerateSongForm = new GenerateSongForm();
        private AboutForm myAboutForm = new AboutForm();
        #endregion

        public Form1()
        {
            InitializeComponent();

            widthDifferenceBetweenFormAndTab = Width - tabControlMain.Width;
            heigthDifferenceBetweenFormAndTab = Height - tabControlMain.Height;
            heightNotUsedByPatternViewer = tabControlMain.Height - myPatternViewerComponent.Height;
            instrumentComponentsUnusedWidth = tabControlMain.Width - instrumentScrollBar.Width;
            LinkerDGV_BottomSpace = Height - linkerDGV.Bottom;

            InitializeComponentsImagesAndColors();

            // The configuration only sets the player's values: they take effect with Initialize.
            loadConfigurationFile();
            Player.Initialize(Song.Song_NbChannels);
            SetupForm.CreateMidiInDevicesList();
            if (Player.output == Player.outputEnum.CPCBooster)
            {
                SerialCommunication.Create(Player.CPCBoosterComPort);
            }

            myDelegateNewLineAndPatternFromPlayer = new DelegateNewLineAndPatternFromPlayer(SetNewLineAndPatternFromPlayer);
            myDelegateNewSpeedFromPlayer = new DelegateNewSpeedFromPlayer(SetSpeedFromPlayer);
            myDelegateNewPatternForLinker = new DelegateNewPatternForLinker(GotoPatternForLinker);
            Player.EventPlayerLineSpeedChanged += new Player.DelegatePlayerLineSpeedChanged(EventPlayerLineSpeedChanged);
            Player.EventPlayerVolumesAndNoisesChanged += new Player.DelegatePlayerVolumesAndNoisesChanged(EventPlayerVolumesAndNoisesChanged);
            MidiInDevice.EventMidiInNoteReceived += new MidiInDevice.MidiInNoteReceived(MidiInDevice_EventMidiInNoteReceived);

            LinkerDGV_Initialize();

            mySong = new Song(true, true);
            InitializeControlsForSong();
            mySong.ResetSongModified();

            polyphonyUpdateIcon();
            followScrollingButtonToolStripPatternViewer_RefreshImage();
            editButtonToolStripPatternViewer_RefreshImage();
            instrumentPlayButtonUpdateText(instrumentNoteToPlay);
            SetOctave(Song.Song_DefaultOctave);
            tabControlMain_Resize(tabControlMain, EventArgs.Empty);
            patternViewerOptionsComponentReposition();
        }

        /// <summary>
        /// The MIDI device saved in the configuration opens once the window exists, since its
        /// notes are handed to the window.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            if (ConfigurationFile.MidiInDeviceNumber != null)
            {
                MidiInDevice.OpenMidiInDevice(ConfigurationFile.MidiInDeviceNumber.Value);
            }
        }

        /// <summary>
        /// A note from the MIDI device (on its driver's thread) is written or played by the pattern
        /// viewer when it has the focus, else played by the instrument test, on the window's thread.
        /// </summary>
        private void MidiInDevice_EventMidiInNoteReceived(int noNote, int? volume)
        {
            BeginInvoke(new MidiInDevice.MidiInNoteReceived(ReceiveNoteFromMidiIn), noNote, volume);
        }

        private void ReceiveNoteFromMidiIn(int noNote, int? volume)
        {
            if (focusedElement == FocusedElement.PatternViewer)
            {
                myPatternViewerComponent.ReceiveNoteFromMidiIn(noNote, volume);
            }
            else
            {
                InstrumentPlayNote(noNote, volume);
            }
        }

        /// <summary>
        /// The images of the instrument editor's components, which they need before they load, and
        /// the palette of the colour boxes, in palette order (a box's index is the palette index).
        /// </summary>
        private void InitializeComponentsImagesAndColors()
        {
            soundStatesButton.AddImages(Properties.Resources.InstrumentEditorSoundOff, Properties.Resources.InstrumentEditorSoundOff,
                Properties.Resources.InstrumentEditorSoundOn, Properties.Resources.InstrumentEditorSoundOn);
            linkStatesButton.AddImages(Properties.Resources.InstrumentEditorLinkNo, Properties.Resources.InstrumentEditorLinkNo,
                Properties.Resources.InstrumentEditorLinkDown, Properties.Resources.InstrumentEditorLinkDownDisabled,
                Properties.Resources.InstrumentEditorLinkUp, Properties.Resources.InstrumentEditorLinkUpDisabled);

            // Diagram values 16 to 23 are the hardware envelopes, in the order of R13ToSpecialValue.
            enveloppeDiagramComponent.InitializeSpecialImages(Properties.Resources.InstrumentEditorWave1NoRetrig, Properties.Resources.InstrumentEditorWave2NoRetrig,
                Properties.Resources.InstrumentEditorWave3NoRetrig, Properties.Resources.InstrumentEditorWave4NoRetrig, Properties.Resources.InstrumentEditorWave5NoRetrig,
                Properties.Resources.InstrumentEditorWave6NoRetrig, Properties.Resources.InstrumentEditorWave7NoRetrig, Properties.Resources.InstrumentEditorWave8NoRetrig);
            enveloppeDiagramComponent.InitializeRetrigImages(Properties.Resources.InstrumentEditorWave1Retrig, Properties.Resources.InstrumentEditorWave2Retrig,
                Properties.Resources.InstrumentEditorWave3Retrig, Properties.Resources.InstrumentEditorWave4Retrig, Properties.Resources.InstrumentEditorWave5Retrig,
                Properties.Resources.InstrumentEditorWave6Retrig, Properties.Resources.InstrumentEditorWave7Retrig, Properties.Resources.InstrumentEditorWave8Retrig);
            enveloppeDiagramComponent.InitializeNaturalRetrigImages(Properties.Resources.InstrumentEditorWave1, Properties.Resources.InstrumentEditorWave2,
                Properties.Resources.InstrumentEditorWave3, Properties.Resources.InstrumentEditorWave4, Properties.Resources.InstrumentEditorWave5,
                Properties.Resources.InstrumentEditorWave6, Properties.Resources.InstrumentEditorWave7, Properties.Resources.InstrumentEditorWave8);
            enveloppeDiagramComponent.AddContextMenuItem("Volume", Properties.Resources.IconInstrumentEditorVolume, 0);
            Bitmap[] waves = { Properties.Resources.IconInstrumentEditorWave1, Properties.Resources.IconInstrumentEditorWave2, Properties.Resources.IconInstrumentEditorWave3,
                Properties.Resources.IconInstrumentEditorWave4, Properties.Resources.IconInstrumentEditorWave5, Properties.Resources.IconInstrumentEditorWave6,
                Properties.Resources.IconInstrumentEditorWave7, Properties.Resources.IconInstrumentEditorWave8 };
            for (int wave = 0; wave < waves.Length; wave++)
            {
                enveloppeDiagramComponent.AddContextMenuItem("Wave " + (wave + 1), waves[wave], 16 + wave);
            }

            // The buttons' lists exist only once the control has loaded.
            channelsOnOffButtons.Load += new EventHandler(channelsOnOffButtons_Load);

            foreach (Color color in PatternViewerComponent.trackColors)
            {
                colorComboBoxTrack1.AddColorItem(color);
                colorComboBoxTrack2.AddColorItem(color);
                colorComboBoxTrack3.AddColorItem(color);
                colorComboBoxTrack4.AddColorItem(color);
            }
        }

        private void channelsOnOffButtons_Load(object sender, EventArgs e)
        {
            channelsOnOffButtons.AddImages(Properties.Resources.IconEqualiserChannelAOn, Properties.Resources.IconEqualiserChannelAOff,
                Properties.Resources.IconEqualiserChannelBOn, Properties.Resources.IconEqualiserChannelBOff,
                Properties.Resources.IconEqualiserChannelCOn, Properties.Resources.IconEqualiserChannelCOff);
        }

        /// <summary>
        /// Shows a song that has just replaced the current one: its patterns, linker, tracks,
        /// instruments and caption. The caller resets the modified flag afterwards, since the
        /// controls' handlers may set it.
        /// </summary>
        private void InitializeControlsForSong()
        {
            mySong.EventModifiedFlagChanged += new Song.DelegateModifiedFlagChanged(mySong_EventModifiedFlagChanged);
            // The player plays the song at its master clock.
            Player.SetNewMasterFrequency(mySong.MasterFrequency);

            currentPattern = 0;
            myPatternViewerComponent.Initialize(mySong);
            myPatternViewerComponent.CurrentPattern = 0;
            myPatternViewerComponent.CurrentLine = 0;
            SetSpeed(mySong.BeginningSpeed);
            replayFrequencyComboBox.SelectedIndex = (int)mySong.Frequency;

            LinkerDGV_Populate();
            linkerDGV.CurrentCell = linkerDGV.Rows[0].Cells[(int)LinkerDGVColumnsName.Track1];
            LinkerDGV_UpdateVisibility();
            RefreshTracksName();
            RefreshColorComboBoxes();

            currentInstrument = 1;
            InstrumentsListBox_Initialize();
            SetInstrument(currentInstrument);

            UpdateFormCaption();
            myPatternViewerComponent.refreshPatternViewer();
        }

        /// <summary>
        /// The song can be modified from the player's thread: the caption is then updated on the
        /// window's.
        /// </summary>
        private void mySong_EventModifiedFlagChanged()
        {
            if (InvokeRequired)
            {
                Invoke(new DelegateUpdateFormCaption(UpdateFormCaption));
            }
            else
            {
                UpdateFormCaption();
            }
        }

        private void UpdateFormCaption()
        {
            string caption = "WellaFen - " + mySong.Name;
            if (mySong.FileName != "")
            {
                caption += " (" + Path.GetFileName(mySong.FileName) + ")";
            }
            Text = mySong.Modified ? caption + " *" : caption;
        }

        /// <summary>
        /// Mono's Form validates every control when it closes, which would write the track names
        /// back and mark the song modified; closing the window validates none of them.
        /// </summary>
        public override bool ValidateChildren()
        {
            return true;
        }

        #region linker
        /// <summary>
        /// The pattern of the linker's current row is the one shown and edited. While a row is
        /// being removed, the grid can report a row the song no longer has: that one is skipped.
        /// </summary>
        private void linkerDGV_CurrentCellChanged(object sender, EventArgs e)
        {
            if ((linkerDGV.CurrentCell != null) && (linkerDGV.CurrentCell.RowIndex < mySong.Length))
            {
                currentPattern = linkerDGV.CurrentCell.RowIndex;
                myPatternViewerComponent.CurrentPattern = currentPattern;
                RefreshTracksName();
                RefreshColorComboBoxes();
                LinkerDGV_UpdateButtonsVisibility();
                myPatternViewerComponent.refreshPatternViewer();
            }
        }

        /// <summary>
        /// Writes an edited cell (already brought into its column's range by the grid) to the
        /// song. A track or special track named for the first time is created first.
        /// </summary>
        private void linkerDGV_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            int pattern = e.RowIndex;
            int value = linkerDGV.GetCellNumber(pattern, e.ColumnIndex);
            switch ((LinkerDGVColumnsName)e.ColumnIndex)
            {
                case LinkerDGVColumnsName.Track1:
                case LinkerDGVColumnsName.Track2:
                case LinkerDGVColumnsName.Track3:
                    mySong.CreateNewTrack(value);
                    mySong.SetTrackNumber(pattern, e.ColumnIndex - (int)LinkerDGVColumnsName.Track1 + 1, value);
                    break;
                case LinkerDGVColumnsName.Transp1:
                case LinkerDGVColumnsName.Transp2:
                case LinkerDGVColumnsName.Transp3:
                    mySong.SetTransposition(pattern, e.ColumnIndex - (int)LinkerDGVColumnsName.Transp1 + 1, value);
                    break;
                case LinkerDGVColumnsName.Height:
                    mySong.SetHeight(pattern, value);
                    break;
                case LinkerDGVColumnsName.Special:
                    mySong.CreateNewSpecialTrack(value);
                    mySong.SetSpecialTrackNumber(pattern, value);
                    break;
            }
            LinkerDGV_UpdateRankNumbersAndColors();
            RefreshTracksName();
            RefreshColorComboBoxes();
            myPatternViewerComponent.refreshPatternViewer();
        }

        private void addLinkerToolStripButton_Click(object sender, EventArgs e)
        {
            linkerDGV_NewTrack_Action();
        }

        private void duplicateLinkerToolStripButton_Click(object sender, EventArgs e)
        {
            linkerDGV_AddTrack_Action();
        }

        private void deleteLinkerToolStripButton_Click(object sender, EventArgs e)
        {
            linkerDGV_DeleteTrack_Action();
        }

        private void moveUpLinkerToolStripButton_Click(object sender, EventArgs e)
        {
            linkerDGV_MoveUpTrack_Action();
        }

        private void moveDownLinkerToolStripButton_Click(object sender, EventArgs e)
        {
            linkerDGV_MoveDownTrack_Action();
        }

        private void viewLinkerToolStripButton_Click(object sender, EventArgs e)
        {
            LinkerDGV_SwitchVisibility_Action();
        }
        #endregion

        #region instruments list
        private void instrumentsListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (instrumentsListBox.SelectedIndex >= 0)
            {
                SetInstrument(instrumentsListBox.SelectedIndex + 1);
            }
        }

        private void instrumentsListBox_Enter(object sender, EventArgs e)
        {
            focusedElement = FocusedElement.InstrumentBox;
        }

        private string InstrumentsListBox_ItemText(int instrumentNumber, string name)
        {
            return IntToHexa2DigitsString(instrumentNumber) + " " + name;
        }

        private void InstrumentsListBox_Populate()
        {
            instrumentsListBox.Items.Clear();
            for (int i = 1; i <= mySong.GetNbInstruments(); i++)
            {
                instrumentsListBox.Items.Add(InstrumentsListBox_ItemText(i, mySong.GetInstrument(i).Name));
            }
        }

        private void InstrumentsListBox_Initialize()
        {
            InstrumentsListBox_Populate();
            instrumentsListBox.SelectedIndex = currentInstrument - 1;
        }

        private void InstrumentsListBox_SetOneName(int instrumentNumber, string name)
        {
            instrumentsListBox.Items[instrumentNumber - 1] = InstrumentsListBox_ItemText(instrumentNumber, name);
        }
        #endregion

        #region hexadecimal
        /// <summary>A transposition: one digit, with its sign when negative.</summary>
        private string IntToHexa1DigitString(int value)
        {
            return (value < 0) ? "-" + (-value).ToString("X1") : value.ToString("X1");
        }

        private string IntToHexa2DigitsString(int value)
        {
            return value.ToString("X2");
        }

        private string IntToHexa3DigitsString(int value)
        {
            return value.ToString("X3");
        }
        #endregion

        #region octave
        private void octaveNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            SetOctave((int)octaveNumericUpDown.Value);
            GiveFocusToPatternViewerOrInstrumentComponent();
        }

        /// <summary>
        /// The octave is kept within the song's range and shown in its box and in the pattern
        /// viewer.
        /// </summary>
        private void SetOctave(int octave)
        {
            octave = Math.Min(Math.Max(octave, Song.Song_MinimumOctave), Song.Song_MaximumOctave);
            octaveNumericUpDown.Value = octave;
            myPatternViewerComponent.Octave = octave;
        }

        private void IncreaseOctave()
        {
            SetOctave((int)octaveNumericUpDown.Value + 1);
        }

        private void DecreaseOctave()
        {
            SetOctave((int)octaveNumericUpDown.Value - 1);
        }
        #endregion

        #region number boxes
        /// <summary>
        /// Windows Forms' NumericUpDown stores a value typed in it when the box is left. Mono's
        /// misses the first key typed after the box wrote its own text, then keeps the text alone:
        /// the text shown is stored here when the box is left, and one that is no number gives way
        /// to the value again.
        /// </summary>
        private void numericUpDown_Leave(object sender, EventArgs e)
        {
            NumericUpDown box = (NumericUpDown)sender;
            int typedValue;
            if (int.TryParse(box.Text, box.Hexadecimal ? System.Globalization.NumberStyles.HexNumber : System.Globalization.NumberStyles.Integer, null, out typedValue))
            {
                box.Value = Math.Min(Math.Max(typedValue, box.Minimum), box.Maximum);
            }
            box.Text = box.Hexadecimal ? ((int)box.Value).ToString("X") : box.Value.ToString();
        }
        #endregion
    }
}
