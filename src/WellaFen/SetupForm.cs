/*
 * Edits the application settings in a modal dialog with four tabs: general display, audio output,
 * pattern viewer colours and MIDI input. The caller sets the properties, then Load copies them,
 * together with the Player's current sound card format and output, into the controls. The OK
 * handler reads the controls back and compares the audio format with the stored values to raise
 * SoundCardSettingChanged. It also writes the output choice and COM port straight into Player,
 * opening the serial port when needed, and closes the dialog only if the port step succeeded.
 * Colour edits are written into the caller's list as soon as they are made, with no wait for OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WellaFen
{
    /// <summary>
    /// Modal setup dialog. The caller fills the properties before showing it and reads them back
    /// only when AcceptChanges is true.
    /// </summary>
    public class SetupForm : Form
    {
        /// <summary>
        /// First entry of the channel list, at index 0, which MidiInChannel stores as 0.
        /// </summary>
        private const string MIDI_IN_ALL_CHANNELS = "All";
        /// <summary>
        /// First entry of the device list, at index 0, which maps to a null MidiInDeviceNumber.
        /// </summary>
        private const string MIDI_IN_NO_DEVICE_SELECTED = "<No device selected>";

        // Designer-generated components
        private System.Windows.Forms.TabControl setupTabs;
        private System.Windows.Forms.TabPage generalTabPage;
        private System.Windows.Forms.TabPage audioTabPage;
        private System.Windows.Forms.Button oKButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.CheckBox displayRowInHexCheckBox;
        private System.Windows.Forms.GroupBox bitRateGroupBox;
        private System.Windows.Forms.RadioButton bitRateRadioButton1;
        private System.Windows.Forms.RadioButton bitRateRadioButton2;
        private System.Windows.Forms.GroupBox nbChannelsGroupBox;
        private System.Windows.Forms.RadioButton nbChannelsRadioButton2;
        private System.Windows.Forms.RadioButton nbChannelsRadioButton1;
        private System.Windows.Forms.GroupBox sampleRategroupBox;
        private System.Windows.Forms.RadioButton sampleRateRadioButton1;
        private System.Windows.Forms.RadioButton sampleRateRadioButton2;
        private System.Windows.Forms.RadioButton sampleRateRadioButton3;
        private System.Windows.Forms.Label fontSizeInPatternViewerLabel;
        private System.Windows.Forms.GroupBox outputGroupBox;
        private System.Windows.Forms.RadioButton CPCBoosterRadioButton;
        private System.Windows.Forms.RadioButton soundCardRadioButton;
        private System.Windows.Forms.ComboBox CPCBoosterPortComboBox;
        public System.Windows.Forms.NumericUpDown fontSizeInPatternViewerNumericUpDown;
        private System.Windows.Forms.CheckBox showSongInformationCheckBox;
        private System.Windows.Forms.TabPage colorsTabPage;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox colorComboBox;
        private System.Windows.Forms.Button selectedElementButton;
        private System.Windows.Forms.ColorDialog colorDialog;
        private System.Windows.Forms.TabPage midiTabPage;
        private System.Windows.Forms.CheckBox receiveVelocitycheckBox;
        private System.Windows.Forms.Label midiInChannelsLabel;
        private System.Windows.Forms.Label chooseMidiInDevicelabel;
        private System.Windows.Forms.ComboBox midiInChannelsComboBox;
        private System.Windows.Forms.ComboBox midiInDevicesComboBox;

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown bufferQuantityNumericUpDown;
        /// <summary>
        /// Shared by every instance and filled only by CreateMidiInDevicesList. It stays null until
        /// then.
        /// </summary>
        private static List<string> midiInDevicesList;
        /// <summary>
        /// Load loops on this count rather than on the list, so while it is 0 the null list is
        /// never read.
        /// </summary>
        private static int midiInNbDevices;
        private System.Windows.Forms.Label patternViewerRefreshRateValueLabel;
        private System.Windows.Forms.Label patternViewerRefreshRateLabel;
        public System.Windows.Forms.TrackBar patternViewerRefreshRateTrackBar;
        /// <summary>
        /// Together with _bitRate and _nbChannels, this holds the format the caller passed in. Load
        /// picks the radio buttons from Player instead, and OK compares the buttons with these
        /// fields. If the two sources differ, the flag is raised even when the user changed
        /// nothing.
        /// </summary>
        private int _frequency;
        private int _bitRate;
        private int _nbChannels;
        /// <summary>
        /// False by default. Only the OK handler sets it, and a cancelled port retry or the Cancel
        /// button clears it.
        /// </summary>
        private bool _acceptChanges;
        private bool _soundCardSettingChanged;
        private bool _displayRowsInHex;
        private bool _showSongInformation;
        private int _fontSizePatternViewer;
        /// <summary>
        /// Read only by Load, to select the matching port entry. The OK handler writes the chosen
        /// port to Player.CPCBoosterComPort, not back to this field.
        /// </summary>
        private string _CPCBoosterPort;
        private List<PatternViewerComponent.SolidBrushAndColorAssociated> _patternViewerColorList;
        /// <summary>
        /// Kept within the 4 to 99 range of the buffer control, because Load assigns it there
        /// directly.
        /// </summary>
        private int nbBuffers;
        /// <summary>
        /// Null means no device. Otherwise it is the zero-based position in the shared device list.
        /// </summary>
        private int? midiInDeviceNumber;
        /// <summary>
        /// Combo index from 0 to 16, where 0 is all channels.
        /// </summary>
        private int midiInChannel;
        private bool receiveVelocity;
        private bool recordVelocity;
        /// <summary>
        /// Value in milliseconds, from 20 to 100, matching the TrackBar range.
        /// </summary>
        private int patternViewerRefreshRate;

        /// <summary>
        /// OK overwrites this only when one of the four audio values differs from before.
        /// </summary>
        public int NbBuffers
        {
            get { return nbBuffers; }
            set { nbBuffers = value; }
        }

        /// <summary>
        /// Load maps null to the no-device entry, and also falls back to it when the number is past
        /// the end of the current list.
        /// </summary>
        public int? MidiInDeviceNumber
        {
            get { return midiInDeviceNumber; }
            set { midiInDeviceNumber = value; }
        }

        public int MidiInChannel
        {
            get { return midiInChannel; }
            set { midiInChannel = value; }
        }

        public bool ReceiveVelocity
        {
            get { return receiveVelocity; }
            set { receiveVelocity = value; }
        }

        public bool RecordVelocity
        {
            get { return recordVelocity; }
            set { recordVelocity = value; }
        }

        /// <summary>
        /// Read by Load into the TrackBar and written back by OK in every case.
        /// </summary>
        public int PatternViewerRefreshRate
        {
            get { return patternViewerRefreshRate; }
            set { patternViewerRefreshRate = value; }
        }

        /// <summary>
        /// Updated by OK only together with SoundCardSettingChanged, so read both after the dialog
        /// closes.
        /// </summary>
        public int Frequency
        {
            get
            {
                return _frequency;
            }
            set
            {
                _frequency = value;
            }
        }

        public int BitRate
        {
            get
            {
                return _bitRate;
            }
            set
            {
                _bitRate = value;
            }
        }

        public int NbChannels
        {
            get
            {
                return _nbChannels;
            }
            set
            {
                _nbChannels = value;
            }
        }

        /// <summary>
        /// True only after OK, and only if the CPCBooster port opened or was not needed.
        /// </summary>
        public bool AcceptChanges
        {
            get
            {
                return _acceptChanges;
            }
        }

        public bool DisplayRowsInHex
        {
            get
            {
                return _displayRowsInHex;
            }
            set
            {
                _displayRowsInHex = value;
            }
        }

        public bool ShowSongInformation
        {
            get
            {
                return _showSongInformation;
            }
            set
            {
                _showSongInformation = value;
            }
        }

        /// <summary>
        /// Read-only from outside. Load clears it and only the audio comparison in OK sets it.
        /// </summary>
        public bool SoundCardSettingChanged
        {
            get
            {
                return _soundCardSettingChanged;
            }
        }

        private bool midiInDeviceNumberChanged;
        /// <summary>
        /// Set by any change of the selected MIDI-in device entry.
        /// </summary>
        public bool MidiInDeviceNumberChanged
        {
            get { return midiInDeviceNumberChanged; }
            set { midiInDeviceNumberChanged = value; }
        }

        /// <summary>
        /// Must stay within the 8 to 25 bounds of the control, because Load assigns it there
        /// directly.
        /// </summary>
        public int FontSizePatternViewer
        {
            get
            {
                return _fontSizePatternViewer;
            }
            set
            {
                _fontSizePatternViewer = value;
            }
        }

        /// <summary>
        /// Expected in the same "COM" plus number spelling that Load uses for the port entries.
        /// </summary>
        public string CPCBoosterPort
        {
            get
            {
                return _CPCBoosterPort;
            }
            set
            {
                _CPCBoosterPort = value;
            }
        }

        /// <summary>
        /// Write-only. The colour dialog replaces entries of this list in place, by index.
        /// </summary>
        public List<PatternViewerComponent.SolidBrushAndColorAssociated> PatternViewerColorList
        {
            set
            {
                _patternViewerColorList = value;
            }
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Only builds the controls. Values go into them in Load, so properties set after
        /// construction but before showing still take effect.
        /// </summary>
        public SetupForm()
        {
            InitializeComponent();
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
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.setupTabs = new System.Windows.Forms.TabControl();
            this.generalTabPage = new System.Windows.Forms.TabPage();
            this.patternViewerRefreshRateValueLabel = new System.Windows.Forms.Label();
            this.patternViewerRefreshRateLabel = new System.Windows.Forms.Label();
            this.patternViewerRefreshRateTrackBar = new System.Windows.Forms.TrackBar();
            this.fontSizeInPatternViewerNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.fontSizeInPatternViewerLabel = new System.Windows.Forms.Label();
            this.showSongInformationCheckBox = new System.Windows.Forms.CheckBox();
            this.displayRowInHexCheckBox = new System.Windows.Forms.CheckBox();
            this.audioTabPage = new System.Windows.Forms.TabPage();
            this.label2 = new System.Windows.Forms.Label();
            this.bufferQuantityNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.outputGroupBox = new System.Windows.Forms.GroupBox();
            this.CPCBoosterPortComboBox = new System.Windows.Forms.ComboBox();
            this.CPCBoosterRadioButton = new System.Windows.Forms.RadioButton();
            this.soundCardRadioButton = new System.Windows.Forms.RadioButton();
            this.bitRateGroupBox = new System.Windows.Forms.GroupBox();
            this.bitRateRadioButton1 = new System.Windows.Forms.RadioButton();
            this.bitRateRadioButton2 = new System.Windows.Forms.RadioButton();
            this.nbChannelsGroupBox = new System.Windows.Forms.GroupBox();
            this.nbChannelsRadioButton2 = new System.Windows.Forms.RadioButton();
            this.nbChannelsRadioButton1 = new System.Windows.Forms.RadioButton();
            this.sampleRategroupBox = new System.Windows.Forms.GroupBox();
            this.sampleRateRadioButton1 = new System.Windows.Forms.RadioButton();
            this.sampleRateRadioButton2 = new System.Windows.Forms.RadioButton();
            this.sampleRateRadioButton3 = new System.Windows.Forms.RadioButton();
            this.colorsTabPage = new System.Windows.Forms.TabPage();
            this.selectedElementButton = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.colorComboBox = new System.Windows.Forms.ComboBox();
            this.midiTabPage = new System.Windows.Forms.TabPage();
            this.receiveVelocitycheckBox = new System.Windows.Forms.CheckBox();
            this.midiInChannelsLabel = new System.Windows.Forms.Label();
            this.chooseMidiInDevicelabel = new System.Windows.Forms.Label();
            this.midiInChannelsComboBox = new System.Windows.Forms.ComboBox();
            this.midiInDevicesComboBox = new System.Windows.Forms.ComboBox();
            this.oKButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.setupTabs.SuspendLayout();
            this.generalTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.patternViewerRefreshRateTrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fontSizeInPatternViewerNumericUpDown)).BeginInit();
            this.audioTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bufferQuantityNumericUpDown)).BeginInit();
            this.outputGroupBox.SuspendLayout();
            this.bitRateGroupBox.SuspendLayout();
            this.nbChannelsGroupBox.SuspendLayout();
            this.sampleRategroupBox.SuspendLayout();
            this.colorsTabPage.SuspendLayout();
            this.midiTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // setupTabs
            // 
            this.setupTabs.Controls.Add(this.generalTabPage);
            this.setupTabs.Controls.Add(this.audioTabPage);
            this.setupTabs.Controls.Add(this.colorsTabPage);
            this.setupTabs.Controls.Add(this.midiTabPage);
            this.setupTabs.Location = new System.Drawing.Point(12, 12);
            this.setupTabs.Name = "setupTabs";
            this.setupTabs.SelectedIndex = 0;
            this.setupTabs.Size = new System.Drawing.Size(327, 193);
            this.setupTabs.TabIndex = 0;
            // 
            // generalTabPage
            // 
            this.generalTabPage.Controls.Add(this.patternViewerRefreshRateValueLabel);
            this.generalTabPage.Controls.Add(this.patternViewerRefreshRateLabel);
            this.generalTabPage.Controls.Add(this.patternViewerRefreshRateTrackBar);
            this.generalTabPage.Controls.Add(this.fontSizeInPatternViewerNumericUpDown);
            this.generalTabPage.Controls.Add(this.fontSizeInPatternViewerLabel);
            this.generalTabPage.Controls.Add(this.showSongInformationCheckBox);
            this.generalTabPage.Controls.Add(this.displayRowInHexCheckBox);
            this.generalTabPage.Location = new System.Drawing.Point(4, 22);
            this.generalTabPage.Name = "generalTabPage";
            this.generalTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.generalTabPage.Size = new System.Drawing.Size(319, 167);
            this.generalTabPage.TabIndex = 0;
            this.generalTabPage.Text = "General";
            this.generalTabPage.UseVisualStyleBackColor = true;
            // 
            // patternViewerRefreshRateValueLabel
            // 
            this.patternViewerRefreshRateValueLabel.AutoSize = true;
            this.patternViewerRefreshRateValueLabel.Location = new System.Drawing.Point(110, 110);
            this.patternViewerRefreshRateValueLabel.Name = "patternViewerRefreshRateValueLabel";
            this.patternViewerRefreshRateValueLabel.Size = new System.Drawing.Size(41, 13);
            this.patternViewerRefreshRateValueLabel.TabIndex = 4;
            this.patternViewerRefreshRateValueLabel.Text = "(20 ms)";
            // 
            // patternViewerRefreshRateLabel
            // 
            this.patternViewerRefreshRateLabel.AutoSize = true;
            this.patternViewerRefreshRateLabel.Location = new System.Drawing.Point(110, 96);
            this.patternViewerRefreshRateLabel.Name = "patternViewerRefreshRateLabel";
            this.patternViewerRefreshRateLabel.Size = new System.Drawing.Size(195, 13);
            this.patternViewerRefreshRateLabel.TabIndex = 4;
            this.patternViewerRefreshRateLabel.Text = "Pattern Viewer refresh rate in Play mode";
            // 
            // patternViewerRefreshRateTrackBar
            // 
            this.patternViewerRefreshRateTrackBar.LargeChange = 10;
            this.patternViewerRefreshRateTrackBar.Location = new System.Drawing.Point(6, 90);
            this.patternViewerRefreshRateTrackBar.Maximum = 100;
            this.patternViewerRefreshRateTrackBar.Minimum = 20;
            this.patternViewerRefreshRateTrackBar.Name = "patternViewerRefreshRateTrackBar";
            this.patternViewerRefreshRateTrackBar.Size = new System.Drawing.Size(104, 42);
            this.patternViewerRefreshRateTrackBar.TabIndex = 3;
            this.patternViewerRefreshRateTrackBar.TickFrequency = 10;
            this.patternViewerRefreshRateTrackBar.Value = 20;
            this.patternViewerRefreshRateTrackBar.Scroll += new System.EventHandler(this.patternViewerRefreshRateTrackBar_Scroll);
            // 
            // fontSizeInPatternViewerNumericUpDown
            // 
            this.fontSizeInPatternViewerNumericUpDown.Location = new System.Drawing.Point(13, 62);
            this.fontSizeInPatternViewerNumericUpDown.Maximum = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.fontSizeInPatternViewerNumericUpDown.Minimum = new decimal(new int[] {
            8,
            0,
            0,
            0});
            this.fontSizeInPatternViewerNumericUpDown.Name = "fontSizeInPatternViewerNumericUpDown";
            this.fontSizeInPatternViewerNumericUpDown.Size = new System.Drawing.Size(38, 20);
            this.fontSizeInPatternViewerNumericUpDown.TabIndex = 2;
            this.fontSizeInPatternViewerNumericUpDown.Value = new decimal(new int[] {
            8,
            0,
            0,
            0});
            // 
            // fontSizeInPatternViewerLabel
            // 
            this.fontSizeInPatternViewerLabel.AutoSize = true;
            this.fontSizeInPatternViewerLabel.Location = new System.Drawing.Point(58, 66);
            this.fontSizeInPatternViewerLabel.Name = "fontSizeInPatternViewerLabel";
            this.fontSizeInPatternViewerLabel.Size = new System.Drawing.Size(132, 13);
            this.fontSizeInPatternViewerLabel.TabIndex = 1;
            this.fontSizeInPatternViewerLabel.Text = "Font size in Pattern Viewer";
            // 
            // showSongInformationCheckBox
            // 
            this.showSongInformationCheckBox.AutoSize = true;
            this.showSongInformationCheckBox.Checked = true;
            this.showSongInformationCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.showSongInformationCheckBox.Location = new System.Drawing.Point(13, 39);
            this.showSongInformationCheckBox.Name = "showSongInformationCheckBox";
            this.showSongInformationCheckBox.Size = new System.Drawing.Size(199, 17);
            this.showSongInformationCheckBox.TabIndex = 0;
            this.showSongInformationCheckBox.Text = "Show Song information when loaded";
            this.showSongInformationCheckBox.UseVisualStyleBackColor = true;
            // 
            // displayRowInHexCheckBox
            // 
            this.displayRowInHexCheckBox.AutoSize = true;
            this.displayRowInHexCheckBox.Checked = true;
            this.displayRowInHexCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.displayRowInHexCheckBox.Location = new System.Drawing.Point(13, 16);
            this.displayRowInHexCheckBox.Name = "displayRowInHexCheckBox";
            this.displayRowInHexCheckBox.Size = new System.Drawing.Size(118, 17);
            this.displayRowInHexCheckBox.TabIndex = 0;
            this.displayRowInHexCheckBox.Text = "Display rows in Hex";
            this.displayRowInHexCheckBox.UseVisualStyleBackColor = true;
            // 
            // audioTabPage
            // 
            this.audioTabPage.Controls.Add(this.label2);
            this.audioTabPage.Controls.Add(this.bufferQuantityNumericUpDown);
            this.audioTabPage.Controls.Add(this.outputGroupBox);
            this.audioTabPage.Controls.Add(this.bitRateGroupBox);
            this.audioTabPage.Controls.Add(this.nbChannelsGroupBox);
            this.audioTabPage.Controls.Add(this.sampleRategroupBox);
            this.audioTabPage.Location = new System.Drawing.Point(4, 22);
            this.audioTabPage.Name = "audioTabPage";
            this.audioTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.audioTabPage.Size = new System.Drawing.Size(319, 167);
            this.audioTabPage.TabIndex = 1;
            this.audioTabPage.Text = "Audio";
            this.audioTabPage.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(143, 142);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(75, 13);
            this.label2.TabIndex = 8;
            this.label2.Text = "Buffer quantity";
            // 
            // bufferQuantityNumericUpDown
            // 
            this.bufferQuantityNumericUpDown.Location = new System.Drawing.Point(221, 138);
            this.bufferQuantityNumericUpDown.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.bufferQuantityNumericUpDown.Minimum = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this.bufferQuantityNumericUpDown.Name = "bufferQuantityNumericUpDown";
            this.bufferQuantityNumericUpDown.Size = new System.Drawing.Size(38, 20);
            this.bufferQuantityNumericUpDown.TabIndex = 7;
            this.bufferQuantityNumericUpDown.Value = new decimal(new int[] {
            99,
            0,
            0,
            0});
            // 
            // outputGroupBox
            // 
            this.outputGroupBox.Controls.Add(this.CPCBoosterPortComboBox);
            this.outputGroupBox.Controls.Add(this.CPCBoosterRadioButton);
            this.outputGroupBox.Controls.Add(this.soundCardRadioButton);
            this.outputGroupBox.Location = new System.Drawing.Point(12, 6);
            this.outputGroupBox.Name = "outputGroupBox";
            this.outputGroupBox.Size = new System.Drawing.Size(292, 47);
            this.outputGroupBox.TabIndex = 6;
            this.outputGroupBox.TabStop = false;
            this.outputGroupBox.Text = "Output";
            // 
            // CPCBoosterPortComboBox
            // 
            this.CPCBoosterPortComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CPCBoosterPortComboBox.FormattingEnabled = true;
            this.CPCBoosterPortComboBox.Location = new System.Drawing.Point(221, 16);
            this.CPCBoosterPortComboBox.Name = "CPCBoosterPortComboBox";
            this.CPCBoosterPortComboBox.Size = new System.Drawing.Size(57, 21);
            this.CPCBoosterPortComboBox.TabIndex = 1;
            this.CPCBoosterPortComboBox.SelectedIndexChanged += new System.EventHandler(this.CPCBoosterPortComboBox_SelectedIndexChanged);
            // 
            // CPCBoosterRadioButton
            // 
            this.CPCBoosterRadioButton.AutoSize = true;
            this.CPCBoosterRadioButton.Location = new System.Drawing.Point(103, 20);
            this.CPCBoosterRadioButton.Name = "CPCBoosterRadioButton";
            this.CPCBoosterRadioButton.Size = new System.Drawing.Size(118, 17);
            this.CPCBoosterRadioButton.TabIndex = 0;
            this.CPCBoosterRadioButton.Text = "CPCBooster on port";
            this.CPCBoosterRadioButton.UseVisualStyleBackColor = true;
            this.CPCBoosterRadioButton.CheckedChanged += new System.EventHandler(this.CPCBoosterRadioButton_CheckedChanged);
            // 
            // soundCardRadioButton
            // 
            this.soundCardRadioButton.AutoSize = true;
            this.soundCardRadioButton.Checked = true;
            this.soundCardRadioButton.Location = new System.Drawing.Point(12, 20);
            this.soundCardRadioButton.Name = "soundCardRadioButton";
            this.soundCardRadioButton.Size = new System.Drawing.Size(77, 17);
            this.soundCardRadioButton.TabIndex = 0;
            this.soundCardRadioButton.TabStop = true;
            this.soundCardRadioButton.Text = "Soundcard";
            this.soundCardRadioButton.UseVisualStyleBackColor = true;
            this.soundCardRadioButton.CheckedChanged += new System.EventHandler(this.soundCardRadioButton_CheckedChanged);
            // 
            // bitRateGroupBox
            // 
            this.bitRateGroupBox.Controls.Add(this.bitRateRadioButton1);
            this.bitRateGroupBox.Controls.Add(this.bitRateRadioButton2);
            this.bitRateGroupBox.Location = new System.Drawing.Point(129, 63);
            this.bitRateGroupBox.Name = "bitRateGroupBox";
            this.bitRateGroupBox.Size = new System.Drawing.Size(72, 70);
            this.bitRateGroupBox.TabIndex = 4;
            this.bitRateGroupBox.TabStop = false;
            this.bitRateGroupBox.Text = "Bit Rate";
            // 
            // bitRateRadioButton1
            // 
            this.bitRateRadioButton1.AutoSize = true;
            this.bitRateRadioButton1.Location = new System.Drawing.Point(6, 22);
            this.bitRateRadioButton1.Name = "bitRateRadioButton1";
            this.bitRateRadioButton1.Size = new System.Drawing.Size(50, 17);
            this.bitRateRadioButton1.TabIndex = 0;
            this.bitRateRadioButton1.Text = "8 bits";
            this.bitRateRadioButton1.UseVisualStyleBackColor = true;
            // 
            // bitRateRadioButton2
            // 
            this.bitRateRadioButton2.AutoSize = true;
            this.bitRateRadioButton2.Checked = true;
            this.bitRateRadioButton2.Location = new System.Drawing.Point(6, 43);
            this.bitRateRadioButton2.Name = "bitRateRadioButton2";
            this.bitRateRadioButton2.Size = new System.Drawing.Size(56, 17);
            this.bitRateRadioButton2.TabIndex = 1;
            this.bitRateRadioButton2.TabStop = true;
            this.bitRateRadioButton2.Text = "16 bits";
            this.bitRateRadioButton2.UseVisualStyleBackColor = true;
            // 
            // nbChannelsGroupBox
            // 
            this.nbChannelsGroupBox.Controls.Add(this.nbChannelsRadioButton2);
            this.nbChannelsGroupBox.Controls.Add(this.nbChannelsRadioButton1);
            this.nbChannelsGroupBox.Location = new System.Drawing.Point(207, 63);
            this.nbChannelsGroupBox.Name = "nbChannelsGroupBox";
            this.nbChannelsGroupBox.Size = new System.Drawing.Size(72, 70);
            this.nbChannelsGroupBox.TabIndex = 5;
            this.nbChannelsGroupBox.TabStop = false;
            this.nbChannelsGroupBox.Text = "Channels";
            // 
            // nbChannelsRadioButton2
            // 
            this.nbChannelsRadioButton2.AutoSize = true;
            this.nbChannelsRadioButton2.Checked = true;
            this.nbChannelsRadioButton2.Location = new System.Drawing.Point(7, 43);
            this.nbChannelsRadioButton2.Name = "nbChannelsRadioButton2";
            this.nbChannelsRadioButton2.Size = new System.Drawing.Size(56, 17);
            this.nbChannelsRadioButton2.TabIndex = 1;
            this.nbChannelsRadioButton2.TabStop = true;
            this.nbChannelsRadioButton2.Text = "Stereo";
            this.nbChannelsRadioButton2.UseVisualStyleBackColor = true;
            // 
            // nbChannelsRadioButton1
            // 
            this.nbChannelsRadioButton1.AutoSize = true;
            this.nbChannelsRadioButton1.Location = new System.Drawing.Point(7, 20);
            this.nbChannelsRadioButton1.Name = "nbChannelsRadioButton1";
            this.nbChannelsRadioButton1.Size = new System.Drawing.Size(52, 17);
            this.nbChannelsRadioButton1.TabIndex = 0;
            this.nbChannelsRadioButton1.TabStop = true;
            this.nbChannelsRadioButton1.Text = "Mono";
            this.nbChannelsRadioButton1.UseVisualStyleBackColor = true;
            // 
            // sampleRategroupBox
            // 
            this.sampleRategroupBox.Controls.Add(this.sampleRateRadioButton1);
            this.sampleRategroupBox.Controls.Add(this.sampleRateRadioButton2);
            this.sampleRategroupBox.Controls.Add(this.sampleRateRadioButton3);
            this.sampleRategroupBox.Location = new System.Drawing.Point(30, 63);
            this.sampleRategroupBox.Name = "sampleRategroupBox";
            this.sampleRategroupBox.Size = new System.Drawing.Size(93, 92);
            this.sampleRategroupBox.TabIndex = 3;
            this.sampleRategroupBox.TabStop = false;
            this.sampleRategroupBox.Text = "Sample Rate";
            // 
            // sampleRateRadioButton1
            // 
            this.sampleRateRadioButton1.AutoSize = true;
            this.sampleRateRadioButton1.Location = new System.Drawing.Point(12, 22);
            this.sampleRateRadioButton1.Name = "sampleRateRadioButton1";
            this.sampleRateRadioButton1.Size = new System.Drawing.Size(71, 17);
            this.sampleRateRadioButton1.TabIndex = 0;
            this.sampleRateRadioButton1.Text = "11025 Hz";
            this.sampleRateRadioButton1.UseVisualStyleBackColor = true;
            // 
            // sampleRateRadioButton2
            // 
            this.sampleRateRadioButton2.AutoSize = true;
            this.sampleRateRadioButton2.Location = new System.Drawing.Point(12, 43);
            this.sampleRateRadioButton2.Name = "sampleRateRadioButton2";
            this.sampleRateRadioButton2.Size = new System.Drawing.Size(71, 17);
            this.sampleRateRadioButton2.TabIndex = 1;
            this.sampleRateRadioButton2.Text = "22050 Hz";
            this.sampleRateRadioButton2.UseVisualStyleBackColor = true;
            // 
            // sampleRateRadioButton3
            // 
            this.sampleRateRadioButton3.AutoSize = true;
            this.sampleRateRadioButton3.Checked = true;
            this.sampleRateRadioButton3.Location = new System.Drawing.Point(12, 65);
            this.sampleRateRadioButton3.Name = "sampleRateRadioButton3";
            this.sampleRateRadioButton3.Size = new System.Drawing.Size(71, 17);
            this.sampleRateRadioButton3.TabIndex = 2;
            this.sampleRateRadioButton3.TabStop = true;
            this.sampleRateRadioButton3.Text = "44100 Hz";
            this.sampleRateRadioButton3.UseVisualStyleBackColor = true;
            // 
            // colorsTabPage
            // 
            this.colorsTabPage.Controls.Add(this.selectedElementButton);
            this.colorsTabPage.Controls.Add(this.label1);
            this.colorsTabPage.Controls.Add(this.colorComboBox);
            this.colorsTabPage.Location = new System.Drawing.Point(4, 22);
            this.colorsTabPage.Name = "colorsTabPage";
            this.colorsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.colorsTabPage.Size = new System.Drawing.Size(319, 167);
            this.colorsTabPage.TabIndex = 2;
            this.colorsTabPage.Text = "Colors";
            this.colorsTabPage.UseVisualStyleBackColor = true;
            // 
            // selectedElementButton
            // 
            this.selectedElementButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.selectedElementButton.Location = new System.Drawing.Point(147, 34);
            this.selectedElementButton.Name = "selectedElementButton";
            this.selectedElementButton.Size = new System.Drawing.Size(75, 20);
            this.selectedElementButton.TabIndex = 2;
            this.selectedElementButton.UseVisualStyleBackColor = true;
            this.selectedElementButton.Click += new System.EventHandler(this.selectedElementButton_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(16, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(101, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Select the element :";
            // 
            // colorComboBox
            // 
            this.colorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.colorComboBox.FormattingEnabled = true;
            this.colorComboBox.Location = new System.Drawing.Point(16, 34);
            this.colorComboBox.Name = "colorComboBox";
            this.colorComboBox.Size = new System.Drawing.Size(124, 21);
            this.colorComboBox.TabIndex = 0;
            this.colorComboBox.SelectedIndexChanged += new System.EventHandler(this.colorComboBox_SelectedIndexChanged);
            // 
            // midiTabPage
            // 
            this.midiTabPage.Controls.Add(this.receiveVelocitycheckBox);
            this.midiTabPage.Controls.Add(this.midiInChannelsLabel);
            this.midiTabPage.Controls.Add(this.chooseMidiInDevicelabel);
            this.midiTabPage.Controls.Add(this.midiInChannelsComboBox);
            this.midiTabPage.Controls.Add(this.midiInDevicesComboBox);
            this.midiTabPage.Location = new System.Drawing.Point(4, 22);
            this.midiTabPage.Name = "midiTabPage";
            this.midiTabPage.Padding = new System.Windows.Forms.Padding(3);
            this.midiTabPage.Size = new System.Drawing.Size(319, 167);
            this.midiTabPage.TabIndex = 3;
            this.midiTabPage.Text = "Midi";
            this.midiTabPage.UseVisualStyleBackColor = true;
            // 
            // receiveVelocitycheckBox
            // 
            this.receiveVelocitycheckBox.AutoSize = true;
            this.receiveVelocitycheckBox.Location = new System.Drawing.Point(12, 62);
            this.receiveVelocitycheckBox.Name = "receiveVelocitycheckBox";
            this.receiveVelocitycheckBox.Size = new System.Drawing.Size(105, 17);
            this.receiveVelocitycheckBox.TabIndex = 2;
            this.receiveVelocitycheckBox.Text = "Receive velocity";
            this.receiveVelocitycheckBox.UseVisualStyleBackColor = true;
            // 
            // midiInChannelsLabel
            // 
            this.midiInChannelsLabel.AutoSize = true;
            this.midiInChannelsLabel.Location = new System.Drawing.Point(260, 14);
            this.midiInChannelsLabel.Name = "midiInChannelsLabel";
            this.midiInChannelsLabel.Size = new System.Drawing.Size(51, 13);
            this.midiInChannelsLabel.TabIndex = 1;
            this.midiInChannelsLabel.Text = "Channels";
            // 
            // chooseMidiInDevicelabel
            // 
            this.chooseMidiInDevicelabel.AutoSize = true;
            this.chooseMidiInDevicelabel.Location = new System.Drawing.Point(9, 14);
            this.chooseMidiInDevicelabel.Name = "chooseMidiInDevicelabel";
            this.chooseMidiInDevicelabel.Size = new System.Drawing.Size(160, 13);
            this.chooseMidiInDevicelabel.TabIndex = 1;
            this.chooseMidiInDevicelabel.Text = "Please choose a Midi-in device :";
            // 
            // midiInChannelsComboBox
            // 
            this.midiInChannelsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.midiInChannelsComboBox.FormattingEnabled = true;
            this.midiInChannelsComboBox.Location = new System.Drawing.Point(269, 32);
            this.midiInChannelsComboBox.Name = "midiInChannelsComboBox";
            this.midiInChannelsComboBox.Size = new System.Drawing.Size(38, 21);
            this.midiInChannelsComboBox.TabIndex = 0;
            // 
            // midiInDevicesComboBox
            // 
            this.midiInDevicesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.midiInDevicesComboBox.FormattingEnabled = true;
            this.midiInDevicesComboBox.Location = new System.Drawing.Point(12, 32);
            this.midiInDevicesComboBox.Name = "midiInDevicesComboBox";
            this.midiInDevicesComboBox.Size = new System.Drawing.Size(224, 21);
            this.midiInDevicesComboBox.TabIndex = 0;
            this.midiInDevicesComboBox.SelectedIndexChanged += new System.EventHandler(this.midiInDevicesComboBox_SelectedIndexChanged);
            // 
            // oKButton
            // 
            this.oKButton.Location = new System.Drawing.Point(97, 216);
            this.oKButton.Name = "oKButton";
            this.oKButton.Size = new System.Drawing.Size(75, 23);
            this.oKButton.TabIndex = 1;
            this.oKButton.Text = "OK";
            this.oKButton.UseVisualStyleBackColor = true;
            this.oKButton.Click += new System.EventHandler(this.oKButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(193, 216);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // SetupForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(352, 249);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.oKButton);
            this.Controls.Add(this.setupTabs);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetupForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Setup";
            this.Load += new System.EventHandler(this.SetupForm_Load);
            this.setupTabs.ResumeLayout(false);
            this.generalTabPage.ResumeLayout(false);
            this.generalTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.patternViewerRefreshRateTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fontSizeInPatternViewerNumericUpDown)).EndInit();
            this.audioTabPage.ResumeLayout(false);
            this.audioTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bufferQuantityNumericUpDown)).EndInit();
            this.outputGroupBox.ResumeLayout(false);
            this.outputGroupBox.PerformLayout();
            this.bitRateGroupBox.ResumeLayout(false);
            this.bitRateGroupBox.PerformLayout();
            this.nbChannelsGroupBox.ResumeLayout(false);
            this.nbChannelsGroupBox.PerformLayout();
            this.sampleRategroupBox.ResumeLayout(false);
            this.sampleRategroupBox.PerformLayout();
            this.colorsTabPage.ResumeLayout(false);
            this.colorsTabPage.PerformLayout();
            this.midiTabPage.ResumeLayout(false);
            this.midiTabPage.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// The list is static and shared by every instance of the form. Until this is called, the
        /// device count stays 0 and only the no-device entry is shown.
        /// </summary>
        public static void CreateMidiInDevicesList()
        {
            // The count is cached next to the list, and Load reads only this pair, so a device
            // added later needs another call.
            midiInDevicesList = MidiIn.MidiIn.GetDevicesNames();
            midiInNbDevices = midiInDevicesList.Count;
        }

        /// <summary>
        /// Fills the controls in a fixed order. The port combo, the output radio buttons and the
        /// MIDI device combo all raise events that change other state, and the two change flags are
        /// cleared at the very end.
        /// </summary>
        private void SetupForm_Load(object sender, EventArgs e)
        {
            displayRowInHexCheckBox.Checked = _displayRowsInHex;
            showSongInformationCheckBox.Checked = _showSongInformation;
            // The value must lie between 20 and 100, or the TrackBar throws
            // ArgumentOutOfRangeException.
            patternViewerRefreshRateTrackBar.Value = PatternViewerRefreshRate;
            // Scroll fires only when the user moves the TrackBar, so the label is refreshed here
            // by hand after setting the value in code.
            RefreshPatternViewerRefreshRateValueLabel();
            // Must lie between 8 and 25, the bounds of the control.
            fontSizeInPatternViewerNumericUpDown.Value = _fontSizePatternViewer;

            // Load throws for any rate that has no radio button. A new rate needs both a case here
            // and a button.
            switch (Player.FrequencySoundCardOutput)
            {
                case 11025:
                    sampleRateRadioButton1.Checked = true;
                    break;
                case 22050:
                    sampleRateRadioButton2.Checked = true;
                    break;
                case 44100:
                    sampleRateRadioButton3.Checked = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Frequency unknown.");
            }

            switch (Player.BitRateSoundCardOutput)
            {
                case 8:
                    bitRateRadioButton1.Checked = true;
                    break;
                case 16:
                    bitRateRadioButton2.Checked = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Bit Rate unknown.");
            }

            switch (Player.NbChannelsSoundCardOutput)
            {
                case 1:
                    nbChannelsRadioButton1.Checked = true;
                    break;
                case 2:
                    nbChannelsRadioButton2.Checked = true;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Nb Channels incorrect.");
            }

            // Must lie between 4 and 99, the bounds of the control.
            bufferQuantityNumericUpDown.Value = NbBuffers;

            // COM ports
            CPCBoosterPortComboBox.Items.Clear();
            // Each entry is "COM" followed by the number. For example, a minimum of 1 gives "COM1"
            // as the first item.
            for (int i = Player.CPCBoosterComPort_Min; i <= Player.CPCBoosterComPort_Max; i++)
            {
                CPCBoosterPortComboBox.Items.Add("COM" + i.ToString());
            }
            // _CPCBoosterPort must match one of the COM1 to COM9 entries exactly.
            int j = 0;
            while ((string)CPCBoosterPortComboBox.Items[j] != _CPCBoosterPort) j++;
            // Setting SelectedIndex raises SelectedIndexChanged, which checks the CPCBooster radio
            // button. The real output is set just below, so this order must stay.
            CPCBoosterPortComboBox.SelectedIndex = j;
            // This comes after the port selection, so Player's real output overrides the
            // CPCBooster check made by the port combo event.
            if (Player.output == Player.outputEnum.soundcard)
            {
                soundCardRadioButton.Checked = true;
            }
            else
            {
                CPCBoosterRadioButton.Checked = true;
            }
            // Called explicitly because CheckedChanged does not fire when the radio state is
            // already the one being set.
            refreshSoundCardGroups();

            //colors
            colorComboBox.Items.Clear();
            // Items are added in list order, so a combo index is also an index into
            // _patternViewerColorList for the colour handlers.
            for (int i = 0; i < _patternViewerColorList.Count; i++)
            {
                colorComboBox.Items.Add(_patternViewerColorList[i].name);
            }
            // Needs at least one colour entry. With an empty list, setting index 0 throws.
            colorComboBox.SelectedIndex = 0;
            // Shows the first element's colour on the button.
            setComboBoxColor(colorComboBox.SelectedIndex);

            // Midi In
            // Receive velocity
            receiveVelocitycheckBox.Checked = ReceiveVelocity;
            // Channel in
            midiInChannelsComboBox.Items.Clear();
            // Together with the loop below, this gives 17 entries, so MidiInChannel must lie
            // between 0 and 16.
            midiInChannelsComboBox.Items.Add(MIDI_IN_ALL_CHANNELS);
            for (int channel = 1; channel <= 16; channel++)
            {
                midiInChannelsComboBox.Items.Add(channel.ToString());
            }
            // The channel is stored as the combo index: 0 means all channels and 1 to 16 are the
            // channel numbers.
            midiInChannelsComboBox.SelectedIndex = MidiInChannel;

            // Device in
            midiInDevicesComboBox.Items.Clear();
            // Device names follow this entry, so each device sits one index above its number.
            midiInDevicesComboBox.Items.Add(MIDI_IN_NO_DEVICE_SELECTED);
            for (int j2 = 0; j2 < midiInNbDevices; j2++)
            {
                midiInDevicesComboBox.Items.Add(midiInDevicesList[j2]);
            }
            // Remember that the first corresponds to "no device selected"! So the index is +1!
            int deviceInIndex = MidiInDeviceNumber.HasValue ? MidiInDeviceNumber.Value + 1 : 0;
            // A stored device number beyond the current list falls back to the no-device entry.
            // Example: device 4 gives index 5, and with 3 devices the limit is 4, so index 0 is
            // used.
            midiInDevicesComboBox.SelectedIndex = (deviceInIndex < midiInNbDevices + 1) ? deviceInIndex : 0;    // Can be outside!

            // Reset last, so only the comparison made in the OK handler, or a device the user
            // picks, can set these flags.
            _soundCardSettingChanged = false;
            MidiInDeviceNumberChanged = false;
        }

        /// <summary>
        /// The sample rate, bit rate, channel and buffer settings apply only to sound card output,
        /// so they are disabled otherwise.
        /// </summary>
        private void refreshSoundCardGroups()
        {
            if (soundCardRadioButton.Checked)
            {
                sampleRategroupBox.Enabled = true;
                bitRateGroupBox.Enabled = true;
                nbChannelsGroupBox.Enabled = true;
                bufferQuantityNumericUpDown.Enabled = true;
            }
            else
            {
                sampleRategroupBox.Enabled = false;
                bitRateGroupBox.Enabled = false;
                nbChannelsGroupBox.Enabled = false;
                bufferQuantityNumericUpDown.Enabled = false;
            }
        }

        /// <summary>
        /// Copies every tab back into the fields and into Player. _acceptChanges is set first, so
        /// only a cancelled port retry can clear it before the final Close check.
        /// </summary>
        private void oKButton_Click(object sender, EventArgs e)
        {
            _acceptChanges = true;

            _displayRowsInHex = displayRowInHexCheckBox.Checked;
            _showSongInformation = showSongInformationCheckBox.Checked;
            // The control has no decimal places set, so the value is whole and the cast loses
            // nothing.
            _fontSizePatternViewer = (int)fontSizeInPatternViewerNumericUpDown.Value;
            PatternViewerRefreshRate = patternViewerRefreshRateTrackBar.Value;
            
            // Computing frequency
            int index;
            if (sampleRateRadioButton1.Checked)
            {
                index = 0;
            }
            else if (sampleRateRadioButton2.Checked)
            {
                index = 1;
            }
            else
            {
                index = 2;
            }
            // The index 0 to 2 follows the radio button order from 11025 Hz up, so the array must
            // list the rates in that same order.
            int new_frequency = Player.FrequenciesAvailableSoundCardOutput[index];

            // Computing bit rate

            if (bitRateRadioButton1.Checked)
            {
                index = 0;
            }
            else
            {
                index = 1;
            }
            // Index 0 is the 8-bit button and 1 is the 16-bit button, so the array must follow
            // that order.
            int new_bitRate = Player.BitRateAvailableSoundCardOutput[index];

            // Computing nb channels

            int new_nbChannels;
            // Button 1 is Mono and button 2 is Stereo, so only 1 or 2 channels can come out of
            // this choice.
            if (nbChannelsRadioButton1.Checked)
            {
                new_nbChannels = 1;
            }
            else
            {
                new_nbChannels = 2;
            }

            // Any one of the four differences copies all four values and raises the flag. If
            // nothing differs, the flag keeps the false set at the end of Load.
            if (new_frequency != _frequency || new_bitRate != _bitRate || new_nbChannels != _nbChannels || NbBuffers != bufferQuantityNumericUpDown.Value)
            {
                _soundCardSettingChanged = true;
                _frequency = new_frequency;
                _bitRate = new_bitRate;
                _nbChannels = new_nbChannels;

                // The condition above compares NbBuffers with the decimal value directly, and the
                // value is stored here as an int.
                NbBuffers = (int)bufferQuantityNumericUpDown.Value;
            }

            // Port for the CPCBooster
            string previousCPCBoosterComPort = Player.CPCBoosterComPort;
            // Saved together with the previous port, so a Cancel at the retry prompt can put both
            // back.
            Player.outputEnum previousOutput = Player.output;
            // The new port is stored before the port is opened, so Create below uses the port
            // chosen in the combo box.
            Player.CPCBoosterComPort = (string)CPCBoosterPortComboBox.SelectedItem;
            if (soundCardRadioButton.Checked)
            {
                // Switching to the sound card only changes Player.output. This handler does not
                // close an open serial port.
                Player.output = Player.outputEnum.soundcard;
            }
            else
            {
                // The serial port is reopened only when switching to CPCBooster output, when no
                // port is open yet, or when a different port was picked. Otherwise the existing
                // connection is kept as it is.
                if (Player.output != Player.outputEnum.CPCBooster || !SerialCommunication.IsPortCreated || previousCPCBoosterComPort != (string)CPCBoosterPortComboBox.SelectedItem)
                {
                    Player.output = Player.outputEnum.CPCBooster;
                    // Any open port is closed before Create is called, including when the same
                    // port is opened again.
                    SerialCommunication.Close();
                    bool acceptPort = false;
                    // Keeps retrying until the port opens or the user chooses Cancel. Cancel
                    // clears _acceptChanges, so the dialog stays open at the end of this handler.
                    while (!acceptPort)
                    {
                        // Create reports failure through its return value, which drives the Retry
                        // and Cancel prompt.
                        if (!SerialCommunication.Create(Player.CPCBoosterComPort))
                        {
                            // Retry leaves acceptPort false, so the loop calls Create again with
                            // the same port.
                            DialogResult result = MessageBox.Show("Unable to open " + Player.CPCBoosterComPort + " for the CPCBooster.", "COM Port initialisation failure", MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand);
                            if (result == DialogResult.Cancel)
                            {
                                _acceptChanges = false;
                                acceptPort = true;
                                // The rejected choice gives the output and its port back as they were.
                                Player.output = previousOutput;
                                Player.CPCBoosterComPort = previousCPCBoosterComPort;
                                if (previousOutput == Player.outputEnum.CPCBooster)
                                {
                                    // Reopens the previous port, so the old CPCBooster connection
                                    // is in place again after the rejected switch.
                                    SerialCommunication.Create(previousCPCBoosterComPort);
                                }
                            }
                        }
                        else
                        {
                            acceptPort = true;
                        }
                    }
                }
            }

            // Midi

            ReceiveVelocity = receiveVelocitycheckBox.Checked;

            // Stored as the combo index, so 0 is all channels and 1 to 16 are the channel numbers
            // themselves.
            MidiInChannel = midiInChannelsComboBox.SelectedIndex;

            // Index 0 is the no-device entry, and device n sits at index n + 1. For example,
            // SelectedIndex 3 gives device 2.
            if (midiInDevicesComboBox.SelectedIndex == 0)
            {   // No device selected
                MidiInDeviceNumber = null;
            }
            else
            {
                MidiInDeviceNumber = midiInDevicesComboBox.SelectedIndex - 1;       // -1 because the first item is "No device selected"
            }

            // The OK button has no DialogResult, so the form is closed by hand, and only when the
            // changes were accepted.
            if (_acceptChanges) Close();
        }

        /// <summary>
        /// The Cancel button also carries DialogResult.Cancel. Clearing _acceptChanges tells the
        /// caller to ignore the values held by the form.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            // The DialogResult on the button already ends the dialog, and this clear makes
            // AcceptChanges false even if an earlier OK set it.
            _acceptChanges = false;
            this.Close();
        }

        /// <summary>
        /// Because Load sets SelectedIndex before it applies Player.output, this check is always
        /// overwritten there by the real output.
        /// </summary>
        private void CPCBoosterPortComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing a port switches the output to CPCBooster, and this also happens while Load
            // fills the list.
            CPCBoosterRadioButton.Checked = true;
        }

        /// <summary>
        /// One switch raises CheckedChanged on both radio buttons. refreshSoundCardGroups reads
        /// only the sound card button, so both calls give the same result.
        /// </summary>
        private void soundCardRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            refreshSoundCardGroups();
        }

        private void CPCBoosterRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            refreshSoundCardGroups();
        }

        /// <summary>
        /// An index at or past the end of the list leaves the button colour unchanged.
        /// </summary>
        private void setComboBoxColor(int index)
        {
            if (index < _patternViewerColorList.Count)
            {
                selectedElementButton.BackColor = _patternViewerColorList[index].solidBrush.Color;
            }
        }

        private void selectedElementButton_Click(object sender, EventArgs e)
        {
            // The colour is written back only when the dialog returns OK. In every case, focus
            // goes back to the element list.
            if (colorDialog.ShowDialog(this) == DialogResult.OK)
            {
                // All three fields are assigned before the struct is used or stored.
                PatternViewerComponent.SolidBrushAndColorAssociated color;
                // The struct is copied field by field, changed, and then stored back at the same
                // index of the list.
                color.name = _patternViewerColorList[colorComboBox.SelectedIndex].name;
                color.solidBrush = _patternViewerColorList[colorComboBox.SelectedIndex].solidBrush;
                color.tag = _patternViewerColorList[colorComboBox.SelectedIndex].tag;

                // solidBrush refers to the same SolidBrush object as the list entry. The new
                // colour therefore reaches the caller's brush at once, and a later Cancel does not
                // undo it.
                color.solidBrush.Color = colorDialog.Color;
                _patternViewerColorList[colorComboBox.SelectedIndex] = color;
                setComboBoxColor(colorComboBox.SelectedIndex);
            }
            // Focus goes back to the element list after the colour dialog, in every case.
            colorComboBox.Focus();
        }

        private void colorComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            setComboBoxColor(colorComboBox.SelectedIndex);
        }

        /// <summary>
        /// This also fires when Load sets SelectedIndex, which is why Load clears the flag at its
        /// end.
        /// </summary>
        private void midiInDevicesComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            MidiInDeviceNumberChanged = true;
        }

        private void patternViewerRefreshRateTrackBar_Scroll(object sender, EventArgs e)
        {
            RefreshPatternViewerRefreshRateValueLabel();
        }

        /// <summary>
        /// The TrackBar value is shown as milliseconds, for example 40 gives "(40 ms)".
        /// </summary>
        private void RefreshPatternViewerRefreshRateValueLabel()
        {
            // Reads the TrackBar directly, so the label shows the same range, 20 to 100 ms.
            patternViewerRefreshRateValueLabel.Text = "(" + patternViewerRefreshRateTrackBar.Value + " ms)";
        }
    }
}
