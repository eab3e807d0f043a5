/*
 * Handles the pattern-viewer side of the main form: the three track-name boxes, the follow, edit
 * and polyphony toolbar toggles, channel mute and solo, keyboard-focus routing, settings load and
 * save, file drag-and-drop, and the linker grid. The linker grid is bound to the DataTable dt,
 * which LinkerDGV_Initialize creates along with the columns and dgvContextMenu. Populate, AddRow,
 * RemoveRow and the visibility updates all use dt or dgvContextMenu, so Initialize must run before
 * any of them. focusedElement and instrumentUsedComponent are shared state: the focus events write
 * them, and GiveFocusToPatternViewerOrInstrumentComponent reads them to put the keyboard back
 * where the user last was. Most handlers read or write mySong at row currentPattern and then
 * redraw the affected controls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Security.Cryptography;

using System.Xml.Serialization;

namespace WellaFen
{
    public partial class Form1 : Form
    {
        private void channel1TrackNameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Return commits the name at once by calling the Validated handler directly, without
            // waiting for the box to lose focus.
            if (e.KeyCode == Keys.Return)
            {
                this.channel1TrackNameTextBox_Validated(sender, e);
            }
        }
        private void channel1TrackNameTextBox_Validated(object sender, EventArgs e)
        {
            // Channels are numbered 1 to 3 here, matching the track columns of the linker row.
            mySong.SetName(currentPattern, 1, channel1TrackNameTextBox.Text);
            // Rereads all three names from the song, so each box shows what the song stores rather
            // than what was typed.
            RefreshTracksName();
            // The linker grid's tooltips may show track names, so they are rebuilt after any
            // rename.
            linkerDGV_PopulateToolTips();
            // Hands the keyboard back to the pattern viewer or the instrument editor, whichever
            // focusedElement records, so typing goes back to editing.
            GiveFocusToPatternViewerOrInstrumentComponent();
        }
        private void channel2TrackNameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.channel2TrackNameTextBox_Validated(sender, e);
            }
        }
        private void channel2TrackNameTextBox_Validated(object sender, EventArgs e)
        {
            mySong.SetName(currentPattern, 2, channel2TrackNameTextBox.Text);
            RefreshTracksName();
            linkerDGV_PopulateToolTips();
            GiveFocusToPatternViewerOrInstrumentComponent();
        }
        private void channel3TrackNameTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                this.channel3TrackNameTextBox_Validated(sender, e);
            }
        }
        private void channel3TrackNameTextBox_Validated(object sender, EventArgs e)
        {
            mySong.SetName(currentPattern, 3, channel3TrackNameTextBox.Text);
            RefreshTracksName();
            linkerDGV_PopulateToolTips();
            GiveFocusToPatternViewerOrInstrumentComponent();
        }
        /// <summary>
        /// Called after a rename and whenever the displayed track names must be reloaded from
        /// currentPattern.
        /// </summary>
        private void RefreshTracksName()
        {
            channel1TrackNameTextBox.Text = mySong.GetName(currentPattern, 1);
            channel2TrackNameTextBox.Text = mySong.GetName(currentPattern, 2);
            channel3TrackNameTextBox.Text = mySong.GetName(currentPattern, 3);

        }
        /// <summary>
        /// Raised by the viewer when it changes follow mode itself. The flag is already set, so
        /// only the icon and the view need updating.
        /// </summary>
        private void myPatternViewerComponent_EventChangeFollowMode(bool follow)
        {
            followScrollingButtonToolStripPatternViewer_RefreshImage();
            myPatternViewerComponent.refreshPatternViewer();
        }
        private void followScrollingButtonToolStripPatternViewer_Click(object sender, EventArgs e)
        {
            // Toggles the flag first; the icon refresh below reads it, so the order matters.
            myPatternViewerComponent.Follow = !myPatternViewerComponent.Follow;
            followScrollingButtonToolStripPatternViewer_RefreshImage();
            myPatternViewerComponent.refreshPatternViewer();
        }
        /// <summary>
        /// Shows the on or off icon to match the viewer's current Follow flag. It has no state of
        /// its own.
        /// </summary>
        private void followScrollingButtonToolStripPatternViewer_RefreshImage()
        {
            if (myPatternViewerComponent.Follow)
            {
                followScrollingButtonToolStripPatternViewer.Image = WellaFen.Properties.Resources.IconPatternViewerFollowScrollingOn;
            }
            else
            {
                followScrollingButtonToolStripPatternViewer.Image = WellaFen.Properties.Resources.IconPatternViewerFollowScrollingOff;
            }
        }
        private void editButtonToolStripPatternViewer_Click(object sender, EventArgs e)
        {
            // Same pattern as the follow toggle: flip the flag, then redraw the icon from it, then
            // redraw the view.
            myPatternViewerComponent.EditMode = !myPatternViewerComponent.EditMode;
            editButtonToolStripPatternViewer_RefreshImage();
            myPatternViewerComponent.refreshPatternViewer();
        }
        private void editButtonToolStripPatternViewer_RefreshImage()
        {
            if (myPatternViewerComponent.EditMode)
            {
                editButtonToolStripPatternViewer.Image = WellaFen.Properties.Resources.IconPatternViewerRecordOn;
            }
            else
            {
                editButtonToolStripPatternViewer.Image = WellaFen.Properties.Resources.IconPatternViewerRecordOff;
            }
        }
        /// <summary>
        /// Raised when the viewer changes edit mode itself. Only the icon is synced here; this
        /// handler does not redraw the view.
        /// </summary>
        private void myPatternViewerComponent_EventChangeEditMode(bool editMode)
        {
            editButtonToolStripPatternViewer_RefreshImage();
        }
        /// <summary>
        /// Pushes every on/off button state to the player. The buttons are indexed 0 to 2 while
        /// player feeds are numbered 1 to 3, hence t + 1. For example, button 0 sets feed 1.
        /// </summary>
        private void channelsOnOffStateChange()
        {
            for (int t = 0; t < 3; t++)
            {
                Player.SetFeedEnableState(t + 1, channelsOnOffButtons.GetState(t));
            }
        }
        /// <summary>
        /// The viewer only forwards the request. The channelsOnOffButtons control decides what solo
        /// and mute mean.
        /// </summary>
        private void myPatternViewerComponent_EventSoloChannel(int noChannel)
        {
            this.channelsOnOffButtons.Solo(noChannel);
        }
        private void myPatternViewerComponent_EventMuteUnmuteChannel(int noChannel)
        {
            this.channelsOnOffButtons.MuteUnmuteChannel(noChannel);
        }
        private void generateAKSSongToolStripMenuItem_Click(object sender, EventArgs e)
        {
            GenerateSong_Action();
        }
        /// <summary>
        /// Picks the default file name in priority order: DOSName if it is not empty, else the song
        /// name if it is not blank after trimming, else an empty name. For example, an empty
        /// DOSName and Name "Tune" give "Tune." followed by the dialog's default extension. Only
        /// the blank test trims; the untrimmed name is what gets used. Cancelling the dialog does
        /// nothing.
        /// </summary>
        private void GenerateSong_Action()
        {
            if (this.mySong.DOSName != "")
            {
                this.generateSongSaveFileDialog.FileName = mySong.DOSName + "." + generateSongSaveFileDialog.DefaultExt;
            }
            else
            {
                if (this.mySong.Name.Trim() != "")
                {
                    this.generateSongSaveFileDialog.FileName = mySong.Name + "." + generateSongSaveFileDialog.DefaultExt;
                }
                else
                {
                    this.generateSongSaveFileDialog.FileName = "";
                }
            }
            if (generateSongSaveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The generator form gets the song and the chosen path before it is shown modally.
                // It reads these fields, so they must be set first.
                this.myGenerateSongForm.songToGenerate = this.mySong;
                this.myGenerateSongForm.songName = this.generateSongSaveFileDialog.FileName;
                this.myGenerateSongForm.ShowDialog();
            }
        }

        private void tabControlMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Tab 0 is the pattern viewer, and any other tab counts as the instrument editor.
            if (tabControlMain.SelectedIndex == 0)
            {
                focusedElement = FocusedElement.PatternViewer;
            }
            else
            {
                focusedElement = FocusedElement.InstrumentEditor;
            }
            GiveFocusToPatternViewerOrInstrumentComponent();
        }

        /// <summary>
        /// Restores keyboard focus from the recorded state. For the instrument editor, the focus
        /// goes to the sub-control named by instrumentUsedComponent, the last one that reported
        /// getting focus. Values with no case leave focus unchanged.
        /// </summary>
        private void GiveFocusToPatternViewerOrInstrumentComponent()
        {
            switch (focusedElement)
            {
                case FocusedElement.InstrumentBox: this.instrumentsListBox.Focus(); break;
                case FocusedElement.PatternViewer: this.myPatternViewerComponent.Focus(); break;
                case FocusedElement.TestArea: this.instrumentPlayButton.Focus(); break;
                case FocusedElement.InstrumentEditor:
                    {
                        switch (instrumentUsedComponent)
                        {
                            case instrumentComponentEnum.soundState: soundStatesButton.Focus(); break;
                            case instrumentComponentEnum.soundFrequency: soundFrequencyRowComponent.Focus(); break;
                            case instrumentComponentEnum.soundArpeggio: soundArpeggioRowComponent.Focus(); break;
                            case instrumentComponentEnum.soundPitch: soundPitchRowComponent.Focus(); break;
                            case instrumentComponentEnum.link: linkStatesButton.Focus(); break;
                            case instrumentComponentEnum.shift: shiftRowComponent.Focus(); break;
                            case instrumentComponentEnum.hardwareFrequency: hardwareFrequencyRowComponent.Focus(); break;
                            case instrumentComponentEnum.hardwareArpeggio: hardwareArpeggioRowComponent.Focus(); break;
                            case instrumentComponentEnum.hardwarePitch: hardwarePitchRowComponent.Focus(); break;
                            case instrumentComponentEnum.enveloppe: enveloppeDiagramComponent.Focus(); break;
                            case instrumentComponentEnum.noise: noiseDiagramComponent.Focus(); break;
                        }
                        break;
                    }
            }
        }
        private void myPatternViewerComponent_EventSelectInstrumentTab()
        {
            // Selecting tab 1 changes SelectedIndex, which raises
            // tabControlMain_SelectedIndexChanged. That handler then sets focusedElement and moves
            // focus.
            this.tabControlMain.SelectTab(1);
        }

        /// <summary>
        /// Each EventGetFocus handler below records both the editor and the exact sub-control, so a
        /// later GiveFocus call returns to the same spot.
        /// </summary>
        private void noiseDiagramComponent_EventGetFocus()
        {
            focusedElement = FocusedElement.InstrumentEditor;
            instrumentUsedComponent = instrumentComponentEnum.noise;
        }
        private void enveloppeDiagramComponent_EventGetFocus()
        {
            focusedElement = FocusedElement.InstrumentEditor;
            instrumentUsedComponent = instrumentComponentEnum.enveloppe;
        }
        private void soundStatesButton_EventGetFocus()
        {
            focusedElement = FocusedElement.InstrumentEditor;
            instrumentUsedComponent = instrumentComponentEnum.soundState;
        }
        private void linkStatesButton_EventGetFocus()
        {
            focusedElement = FocusedElement.InstrumentEditor;
            instrumentUsedComponent = instrumentComponentEnum.link;
        }
        private void shiftRowComponent_EventGetFocus()
        {
            focusedElement = FocusedElement.InstrumentEditor;
            instrumentUsedComponent = instrumentComponentEnum.shift;
        }
        private void soundPitchRowComponent_EventGetFocus()
        {
            focusedElement = FocusedElement.InstrumentEditor;
            instrumentUsedComponent = instrumentComponentEnum.soundPitch;
        }
        private void soundArpeggioRowComponent_EventGetFocus()
        {
            focusedElement = FocusedElement.InstrumentEditor;
            instrumentUsedComponent = instrumentComponentEnum.soundArpeggio;
        }
        private void soundFrequencyRowComponent_EventGetFocus()
        {
            focusedElement = FocusedElement.InstrumentEditor;
            instrumentUsedComponent = instrumentComponentEnum.soundFrequency;
        }
        private void hardwarePitchRowComponent_EventGetFocus()
        {
            focusedElement = FocusedElement.InstrumentEditor;
            instrumentUsedComponent = instrumentComponentEnum.hardwarePitch;
        }
        private void hardwareArpeggioRowComponent_EventGetFocus()
        {
            focusedElement = FocusedElement.InstrumentEditor;
            instrumentUsedComponent = instrumentComponentEnum.hardwareArpeggio;
        }
        private void hardwareFrequencyRowComponent_EventGetFocus()
        {
            focusedElement = FocusedElement.InstrumentEditor;
            instrumentUsedComponent = instrumentComponentEnum.hardwareFrequency;
        }
        /// <summary>
        /// Only focusedElement changes here. instrumentUsedComponent keeps its value, so returning
        /// to the editor still reaches the last-used sub-control.
        /// </summary>
        private void myPatternViewerComponent_EventFocused()
        {
            this.focusedElement = FocusedElement.PatternViewer;
        }

 
        /// <summary>
        /// Applies saved settings. Each nullable entry is applied only when present, so missing
        /// entries leave the current values untouched. Ranged entries are also ignored when out of
        /// range.
        /// </summary>
        private void loadConfigurationFile()
        {
// The viewer's color list is passed to ConfigurationFile before the file is read.
ConfigurationFile.PatternViewerColorList = myPatternViewerComponent.getElementsColorList();
            ConfigurationFile.readConfigurationFile();

            if (ConfigurationFile.DisplayRowsInHex != null)
            {
                myPatternViewerComponent.DisplayRowsInHex = ConfigurationFile.DisplayRowsInHex.Value;
            }

            if (ConfigurationFile.ShowSongInformation != null)
            {
                showSongInformationDialogWhenSongLoaded = ConfigurationFile.ShowSongInformation.Value;
            }

            // The font size must lie within the setup form's spin-box limits, so a saved value
            // outside the range the setup dialog allows is dropped.
            if ((ConfigurationFile.FontSizeInPatternViewer != null) &&
                !(ConfigurationFile.FontSizeInPatternViewer.Value > mySetupForm.fontSizeInPatternViewerNumericUpDown.Maximum) &&
                !(ConfigurationFile.FontSizeInPatternViewer.Value < mySetupForm.fontSizeInPatternViewerNumericUpDown.Minimum))
            {
                myPatternViewerComponent.LineHeight = ConfigurationFile.FontSizeInPatternViewer.Value;
            }

            if (ConfigurationFile.Output != null)
            {
                // 0 selects the sound card and 1 the CPCBooster. Any other number matches no case
                // and keeps the current output.
                switch (ConfigurationFile.Output)
                {
                    case 0: Player.output = Player.outputEnum.soundcard; break;
                    case 1: Player.output = Player.outputEnum.CPCBooster; break;
                }
            }

            // Only 1 to 9 are accepted, which always gives a single-digit port name. For example,
            // 3 becomes "COM3". saveConfigurationFile depends on this when it reads the number
            // back.
            if ((ConfigurationFile.CPCBoosterCom != null) &&
                (ConfigurationFile.CPCBoosterCom >= 1) &&
                (ConfigurationFile.CPCBoosterCom <= 9))
            {
                Player.CPCBoosterComPort = "COM" + ConfigurationFile.CPCBoosterCom.ToString();
            }

            int i;

            if (ConfigurationFile.SampleRate != null)
            {
                // Linear search with an empty body. i stops at the first matching rate, or at
                // Count when none matches.
                for (i = 0; (i < Player.FrequenciesAvailableSoundCardOutput.Count()) && (ConfigurationFile.SampleRate != Player.FrequenciesAvailableSoundCardOutput[i]);
                    i++) ;

                // Because of that, a saved rate missing from the player's list leaves the current
                // rate unchanged.
                if (i < Player.FrequenciesAvailableSoundCardOutput.Count())
                {
                    Player.FrequencySoundCardOutput = ConfigurationFile.SampleRate.Value;
                }
            }


            if (ConfigurationFile.BitRate != null)
            {
                // Same search as the sample rate, run against the list of available bit rates.
                for (i = 0; (i < Player.BitRateAvailableSoundCardOutput.Count()) && (ConfigurationFile.BitRate != Player.BitRateAvailableSoundCardOutput[i]); 
                    i++);

                if (i < Player.BitRateAvailableSoundCardOutput.Count())
                {
                    Player.BitRateSoundCardOutput = ConfigurationFile.BitRate.Value;
                }
            }

            // Accepts only 1 or 2 channels.
            if ((ConfigurationFile.NbChannels != null) &&
                (ConfigurationFile.NbChannels >= 1) &&
                (ConfigurationFile.NbChannels <= 2))
            {
                Player.NbChannelsSoundCardOutput = ConfigurationFile.NbChannels.Value;
            }

            // The buffer count is accepted only from 4 to 99.
            if ((ConfigurationFile.NbBuffers != null) &&
                (ConfigurationFile.NbBuffers >= 4) &&
                (ConfigurationFile.NbBuffers <= 99))
            {
                Player.NbBuffersSoundCardOutput = ConfigurationFile.NbBuffers.Value;
            }

            // The MIDI settings are applied as stored, with no range check.
            if (ConfigurationFile.ReceiveVelocity != null)
            {
                MidiIn.MidiInDevice.MidiInReceiveVelocity = ConfigurationFile.ReceiveVelocity.Value;
            }

            if (ConfigurationFile.MidiInChannel != null)
            {
                MidiIn.MidiInDevice.MidiInChannelsUsed = ConfigurationFile.MidiInChannel.Value;
            }

            // The refresh rate is accepted only from 20 to 100 inclusive.
            if (ConfigurationFile.PatternViewerRefreshRate != null &&
                ConfigurationFile.PatternViewerRefreshRate >= 20 &&
                ConfigurationFile.PatternViewerRefreshRate <= 100)
            {
                myPatternViewerComponent.DisplayRefreshRate = ConfigurationFile.PatternViewerRefreshRate.Value;
            }
        }
        /// <summary>
        /// Copies the current runtime settings back into ConfigurationFile, then writes it. It
        /// saves the same keys that loadConfigurationFile reads, plus the MIDI device number.
        /// </summary>
        private void saveConfigurationFile()
        {
            ConfigurationFile.DisplayRowsInHex = myPatternViewerComponent.DisplayRowsInHex;
            ConfigurationFile.FontSizeInPatternViewer = myPatternViewerComponent.LineHeight;

            // Mirrors the load mapping: sound card becomes 0 and CPCBooster becomes 1.
            switch (Player.output)
            {
                case Player.outputEnum.soundcard:
                    ConfigurationFile.Output = 0;
                    break;
                case Player.outputEnum.CPCBooster:
                    ConfigurationFile.Output = 1;
                    break;
            }

            // Takes only the last character of the port name as the number. For example, "COM7"
            // gives 7. This matches load, which only builds "COM1" to "COM9".
            ConfigurationFile.CPCBoosterCom = int.Parse(Player.CPCBoosterComPort.Substring(Player.CPCBoosterComPort.Length - 1, 1));

            ConfigurationFile.SampleRate = Player.FrequencySoundCardOutput;
            ConfigurationFile.BitRate = Player.BitRateSoundCardOutput;
            ConfigurationFile.NbChannels = Player.NbChannelsSoundCardOutput;
            ConfigurationFile.NbBuffers = Player.NbBuffersSoundCardOutput;
            ConfigurationFile.ShowSongInformation = showSongInformationDialogWhenSongLoaded;

            ConfigurationFile.PatternViewerRefreshRate = myPatternViewerComponent.DisplayRefreshRate;
            ConfigurationFile.PatternViewerColorList = myPatternViewerComponent.getElementsColorList();

            ConfigurationFile.ReceiveVelocity = MidiIn.MidiInDevice.MidiInReceiveVelocity;
            ConfigurationFile.MidiInChannel = MidiIn.MidiInDevice.MidiInChannelsUsed;
            ConfigurationFile.MidiInDeviceNumber = MidiIn.MidiInDevice.MidiInDeviceNumber;

            ConfigurationFile.saveConfigurationFile();
        }

        private void polyphonyToolStripButton_Click(object sender, EventArgs e)
        {
            // Toggles the player's flag, then redraws the icon from it.
            Player.Polyphony = !Player.Polyphony;
            polyphonyUpdateIcon();
        }
        private void polyphonyUpdateIcon()
        {
            if (Player.Polyphony)
            {
                polyphonyToolStripButton.Image = WellaFen.Properties.Resources.IconPolyphonyOn;
            }
            else
            {
                polyphonyToolStripButton.Image = WellaFen.Properties.Resources.IconPolyphonyOff;
            }
        }

        /// <summary>
        /// Entering the play button records the test area, so GiveFocus can return there.
        /// </summary>
        private void instrumentPlayButton_Enter(object sender, EventArgs e)
        {
            focusedElement = FocusedElement.TestArea;
        }

        private void Form1_DragDrop(object sender, DragEventArgs e)
        {
            // The effect is set to All only by Form1_DragEnter, and only when file names are
            // offered.
            if (e.Effect == DragDropEffects.All)
            {
                string[] FileList = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (FileList != null)
                {
                    // Only the first dropped file is loaded, and any others are ignored.
                    string fn = FileList[0];
                    // The extension is the text after the last dot. ToUpper makes the match
                    // case-insensitive, so "song.aks" and "SONG.AKS" both load as a song. A name
                    // with no dot is ignored without any message.
                    int extensionPoint = fn.LastIndexOf(".");
                    if (extensionPoint >= 0)
                    {
                        string extension = fn.Substring(extensionPoint + 1).ToUpper();
                        switch (extension)
                        {
                            // Song files with either extension go to the same LoadSong_Action.
                            case "AKS": DragAndDropAKSFile(fn); break;
                            case "SKS": DragAndDropSKSFile(fn); break;
                            case "AKI": DragAndDropAKIFile(fn); break;
                            default:
                                MessageBox.Show("Unknown file extension.", "WellaFen");
                                break;
                        }
                    }
                }
            }

        }
        private void Form1_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) e.Effect = DragDropEffects.All;
            else e.Effect = DragDropEffects.None;
        }

        private void DragAndDropAKSFile(string fileName)
        {
            LoadSong_Action(fileName);
        }
        private void DragAndDropSKSFile(string fileName)
        {
            LoadSong_Action(fileName);
        }
        private void DragAndDropAKIFile(string fileName)
        {
            // An instrument file is loaded into the slot of currentInstrument.
            LoadInstrument_Action(fileName, currentInstrument);
        }

        /// <summary>
        /// Creates the DataTable and binds it to the grid, then adds the nine columns. The order of
        /// the AddColumn calls must match the LinkerDGVColumnsName values, because later code
        /// indexes the grid columns by casting those names to int. Each call passes the minimum,
        /// maximum, default value, digits shown and width.
        /// </summary>
        private void LinkerDGV_Initialize()
        {
            dt = new DataTable();
            this.linkerDGV.DataSource = dt;
            linkerDGV.SetVerticalBar();
            linkerDGV.DefaultCellStyle.Font = new System.Drawing.Font("Lucida Console", 10);

            System.Drawing.Font smallFont = new System.Drawing.Font("Lucida Console", 7);

            linkerDGV.DefaultCellStyle.BackColor = System.Drawing.Color.White;

            // Rank shows the row number in two hex digits.
            LinkerDGV_AddColumn(LinkerDGVColumnsName.Rank.ToString(), 0, 0xFF, 0, 2, LinkerDGV_RankColumn_Width);
            // Track numbers take three hex digits, from 0 to 0x1FF.
            LinkerDGV_AddColumn(LinkerDGVColumnsName.Track1.ToString(), 0, 0x1FF, 0, 3, LinkerDGV_TracksColumn_Width);
            LinkerDGV_AddColumn(LinkerDGVColumnsName.Track2.ToString(), 0, 0x1FF, 1, 3, LinkerDGV_TracksColumn_Width);
            LinkerDGV_AddColumn(LinkerDGVColumnsName.Track3.ToString(), 0, 0x1FF, 2, 3, LinkerDGV_TracksColumn_Width);
            // Transpositions range from -15 to 15 and show one character each, in the small font
            // set below.
            LinkerDGV_AddColumn(LinkerDGVColumnsName.Transp1.ToString(), -15, 15, 0, 1, LinkerDGV_TranspsColumn_Width);
            LinkerDGV_AddColumn(LinkerDGVColumnsName.Transp2.ToString(), -15, 15, 0, 1, LinkerDGV_TranspsColumn_Width);
            LinkerDGV_AddColumn(LinkerDGVColumnsName.Transp3.ToString(), -15, 15, 0, 1, LinkerDGV_TranspsColumn_Width);
            // Height ranges from 1 to 0x80 and defaults to 0x40.
            LinkerDGV_AddColumn(LinkerDGVColumnsName.Height.ToString(), 1, 0x80, 0x40, 2, LinkerDGV_HeightColumn_Width);
            LinkerDGV_AddColumn(LinkerDGVColumnsName.Special.ToString(), 0, 0xFF, 0, 2, LinkerDGV_SpecialColumn_Width);

            // Rank is derived from the row position and cannot be edited. Its selected colors
            // equal its normal colors, so selecting a row does not highlight the rank cell.
            this.linkerDGV.Columns[0].ReadOnly = true;
            this.linkerDGV.Columns[0].DefaultCellStyle.BackColor = Color_Rank_Loop_Background;
            this.linkerDGV.Columns[0].DefaultCellStyle.SelectionBackColor = Color_Rank_Loop_Background;
            this.linkerDGV.Columns[0].DefaultCellStyle.SelectionForeColor = Color_Rank_Loop_Foreground;

            this.linkerDGV.Columns[(int)LinkerDGVColumnsName.Height].DefaultCellStyle.ForeColor = Color_Height_Foreground;
            this.linkerDGV.Columns[(int)LinkerDGVColumnsName.Special].DefaultCellStyle.ForeColor = Color_Special_Foreground;
            this.linkerDGV.Columns[(int)LinkerDGVColumnsName.Transp1].DefaultCellStyle.ForeColor = Color_Transp_Foreground;
            this.linkerDGV.Columns[(int)LinkerDGVColumnsName.Transp2].DefaultCellStyle.ForeColor = Color_Transp_Foreground;
            this.linkerDGV.Columns[(int)LinkerDGVColumnsName.Transp3].DefaultCellStyle.ForeColor = Color_Transp_Foreground;
            this.linkerDGV.Columns[(int)LinkerDGVColumnsName.Transp1].DefaultCellStyle.Font = smallFont;
            this.linkerDGV.Columns[(int)LinkerDGVColumnsName.Transp2].DefaultCellStyle.Font = smallFont;
            this.linkerDGV.Columns[(int)LinkerDGVColumnsName.Transp3].DefaultCellStyle.Font = smallFont;

            // Context menu
            dgvContextMenu = new ContextMenu();
            MenuItem fromStartMenuItem = new MenuItem("Set Loop &Start", SetLoopStart_ContextMenu);
            MenuItem toEndMenuItem = new MenuItem("Set Loop &End", SetLoopEnd_ContextMenu);
            // A "-" caption makes a separator. It still counts as an item, so Delete Pattern sits
            // at index 5, which LinkerDGV_UpdateButtonsVisibility depends on.
            MenuItem subMenuItem = new MenuItem("-");
            MenuItem duplicatePatternMenuItem = new MenuItem("&Duplicate Pattern", DuplicatePattern_ContextMenu);
            MenuItem newPatternMenuItem = new MenuItem("&New Pattern", NewPattern_ContextMenu);
            MenuItem deletePatternMenuItem = new MenuItem("De&lete Pattern", DeletePattern_ContextMenu);
            dgvContextMenu.MenuItems.AddRange(new MenuItem[] { fromStartMenuItem, toEndMenuItem, subMenuItem, duplicatePatternMenuItem, newPatternMenuItem, deletePatternMenuItem });
            this.linkerDGV.ContextMenu = dgvContextMenu;
        }
        /// <summary>
        /// The context-menu actions work on linkerDGV.PointedRow, the row under the pointer, rather
        /// than on currentPattern.
        /// </summary>
        private void SetLoopStart_ContextMenu(Object sender, EventArgs e)
        {
            SetLoopStart_Action(this.linkerDGV.PointedRow);
        }
        private void SetLoopEnd_ContextMenu(Object sender, EventArgs e)
        {
            SetLoopEnd_Action(this.linkerDGV.PointedRow);
        }
        private void DuplicatePattern_ContextMenu(Object sender, EventArgs e)
        {
            linkerDGV_AddTrack_Action();
        }
        private void NewPattern_ContextMenu(Object sender, EventArgs e)
        {
            linkerDGV_NewTrack_Action();
        }
        private void DeletePattern_ContextMenu(Object sender, EventArgs e)
        {
            linkerDGV_DeleteTrack_Action();
        }

        /// <summary>
        /// Each loop action updates the song and then redraws the grid, which recolors the rank
        /// cells.
        /// </summary>
        private void SetLoopStart_Action(int loopStart)
        {
            SetLoopStart(loopStart);
            LinkerDGV_UpdateVisibility();
        }
        private void SetLoopEnd_Action(int loopEnd)
        {
            SetLoopEnd(loopEnd);
            LinkerDGV_UpdateVisibility();
        }

        /// <summary>
        /// Only an in-range start is stored. If the end would fall before the new start, the end is
        /// pulled up to it, so LoopStart &lt;= LoopEnd always holds afterwards. For example,
        /// LoopEnd 3 with start 5 sets both to 5.
        /// </summary>
        private void SetLoopStart(int loopStart)
        {
            if (loopStart < 0)
            {
                loopStart = 0;
            }
            else if (loopStart >= mySong.Length)
            {
                loopStart = mySong.Length - 1;
            }
            else if ((loopStart >= 0) &&
                (loopStart < mySong.Length))
            {
                mySong.LoopStart = loopStart;
                if (mySong.LoopEnd < loopStart)
                {
                    mySong.LoopEnd = loopStart;
                }
            }
        }
        /// <summary>
        /// Mirror of SetLoopStart: an in-range end is stored, and if the start lies after it the
        /// start is pulled down to it. For example, LoopStart 6 with end 2 sets both to 2.
        /// </summary>
        private void SetLoopEnd(int loopEnd)
        {
            if (loopEnd < 0)
            {
                loopEnd = 0;
            }
            else if (loopEnd >= mySong.Length)
            {
                loopEnd = mySong.Length - 1;
            }
            else if ((loopEnd >= 0) &&
                (loopEnd < mySong.Length))
            {
                mySong.LoopEnd = loopEnd;
                if (mySong.LoopStart > loopEnd)
                {
                    mySong.LoopStart = loopEnd;
                }
            }
        }

        /// <summary>
        /// Adds a string column to dt. This takes the bound grid's last column to be the one just
        /// generated for it, and sets its width and disables sorting. Sorting would reorder rows,
        /// which are pattern positions.
        /// </summary>
        private void LinkerDGV_AddColumn(string name, int minValue, int maxValue, int defaultValue, int nbDigitToDisplay, int width)
        {
            int columnIndex;
            DataColumn tempDataColumn = new DataColumn(name, typeof(string));
            dt.Columns.Add(tempDataColumn);
            columnIndex = linkerDGV.ColumnCount - 1;
            // No column index is passed, so these parameters go with the new column only through
            // call order.
            linkerDGV.AddColumnParameters(minValue, maxValue, defaultValue, nbDigitToDisplay);

            linkerDGV.Columns[columnIndex].Width = width;
            linkerDGV.Columns[columnIndex].SortMode = DataGridViewColumnSortMode.NotSortable;
        }

        /// <summary>
        /// Switches the grid between two views: the transposition columns, or the height and
        /// special columns, with their header labels. This reads CurrentCell, so the grid must
        /// already have a current cell.
        /// </summary>
        public void LinkerDGV_UpdateColumnsVisibility()
        {
            int currentColumnIndex = linkerDGV.CurrentCell.ColumnIndex;
            if (LinkerDGV_AreTranspositionsVisible)
            {
                linkerDGV.Columns[(int)LinkerDGVColumnsName.Height].Visible = false;
                linkerDGV.Columns[(int)LinkerDGVColumnsName.Special].Visible = false;
                linkerDGV.Columns[(int)LinkerDGVColumnsName.Transp1].Visible = true;
                linkerDGV.Columns[(int)LinkerDGVColumnsName.Transp2].Visible = true;
                linkerDGV.Columns[(int)LinkerDGVColumnsName.Transp3].Visible = true;
                transpose1Label.Visible = true;
                transpose2Label.Visible = true;
                transpose3Label.Visible = true;
                heightLabel.Visible = false;
                specialTrackLabel.Visible = false;
                // If the current cell is about to be hidden, it moves to a visible column on the
                // current pattern's row. For example, a cell on Special moves to Transp1.
                switch (currentColumnIndex)
                {
                    case (int)LinkerDGVColumnsName.Height:
                    case (int)LinkerDGVColumnsName.Special:
                        linkerDGV.CurrentCell = linkerDGV.Rows[currentPattern].Cells[(int)LinkerDGVColumnsName.Transp1]; break;
                }
            }
            else
            {
                linkerDGV.Columns[(int)LinkerDGVColumnsName.Height].Visible = true;
                linkerDGV.Columns[(int)LinkerDGVColumnsName.Special].Visible = true;
                linkerDGV.Columns[(int)LinkerDGVColumnsName.Transp1].Visible = false;
                linkerDGV.Columns[(int)LinkerDGVColumnsName.Transp2].Visible = false;
                linkerDGV.Columns[(int)LinkerDGVColumnsName.Transp3].Visible = false;
                transpose1Label.Visible = false;
                transpose2Label.Visible = false;
                transpose3Label.Visible = false;
                heightLabel.Visible = true;
                specialTrackLabel.Visible = true;
                switch (currentColumnIndex)
                {
                    case (int)LinkerDGVColumnsName.Transp1:
                    case (int)LinkerDGVColumnsName.Transp2:
                    case (int)LinkerDGVColumnsName.Transp3:
                        linkerDGV.CurrentCell = linkerDGV.Rows[currentPattern].Cells[(int)LinkerDGVColumnsName.Height]; break;
                }
            }
        }

        /// <summary>
        /// Full grid redraw. Layout stays suspended while columns, vertical centering on
        /// currentPattern and rank colors change, so the grid lays out only once at ResumeLayout.
        /// </summary>
        public void LinkerDGV_UpdateVisibility()
        {
            LinkerDGV_UpdateButtonsVisibility();
            linkerDGV.SuspendLayout();
            LinkerDGV_UpdateColumnsVisibility();
            linkerDGV.SetVerticalCentering(currentPattern);
            LinkerDGV_UpdateRankNumbersAndColors();
            linkerDGV.Focus();
            linkerDGV.ResumeLayout();
        }

        /// <summary>
        /// Enables each action only where it is valid. Adding needs room below the song's pattern
        /// maximum, deleting needs at least two rows, and moving up or down needs a row on that
        /// side. For example, a one-row song disables delete, move up and move down.
        /// </summary>
        public void LinkerDGV_UpdateButtonsVisibility()
        {
            this.addLinkerToolStripButton.Enabled = (mySong.Length < Song.Song_MaximumNumberOfPatterns);
            this.deleteLinkerToolStripButton.Enabled = (mySong.Length > 1);
            this.moveUpLinkerToolStripButton.Enabled = (currentPattern != 0);
            this.moveDownLinkerToolStripButton.Enabled = (currentPattern < (mySong.Length - 1));
            // The context menu's Delete Pattern keeps the same rule.
            this.dgvContextMenu.MenuItems[5].Enabled = this.deleteLinkerToolStripButton.Enabled;
        }

        public void LinkerDGV_Populate()
        {
            // Rebuilds the table from the song. Row i is inserted at position i, which equals the
            // table's current count, so each insert appends.
            dt.Clear();
            for (int i = 0; i < mySong.Length; i++)
            {
                LinkerDGV_AddRow(i);
            }
        }
        /// <summary>
        /// The item order must match the column order from LinkerDGV_Initialize. The rank is the
        /// row number in two uppercase hex digits, so row 10 shows "0A".
        /// </summary>
        public void LinkerDGV_AddRow(int rowNumber)
        {
            DataRow tempDataRow = dt.NewRow();
            tempDataRow.ItemArray = new object[]
            { 
                rowNumber.ToString("X2"),
                IntToHexa3DigitsString(mySong.GetTrackNumber(rowNumber, 1)),
                IntToHexa3DigitsString(mySong.GetTrackNumber(rowNumber, 2)),
                IntToHexa3DigitsString(mySong.GetTrackNumber(rowNumber, 3)),
                IntToHexa1DigitString(mySong.GetTransposition(rowNumber, 1)),
                IntToHexa1DigitString(mySong.GetTransposition(rowNumber, 2)),
                IntToHexa1DigitString(mySong.GetTransposition(rowNumber, 3)),
                IntToHexa2DigitsString(mySong.GetHeight(rowNumber)),
                IntToHexa2DigitsString(mySong.GetSpecialTrackNumber(rowNumber))
            };
            // Inserting at rowNumber rather than appending lets a row go in the middle of the
            // table. Rank texts below it are not rewritten here.
            dt.Rows.InsertAt(tempDataRow, rowNumber);
        }
        public void LinkerDGV_RemoveRow(int rowNumber)
        {
            // Removes only the table row; the song itself is not changed here.
            dt.Rows.RemoveAt(rowNumber);
        }
    }
}
