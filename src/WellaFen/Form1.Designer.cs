namespace WellaFen
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.mainMenuStrip = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.openInstrumentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveInstrumentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.exportAsYMToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exportAsWAVToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.generateAKSSongToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.quitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.songToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.songInformationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.playToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.playSongToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.playSongFromStartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.playPatternToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.playPatternFromStartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.stopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mainToolStrip = new System.Windows.Forms.ToolStrip();
            this.stopButtonMainToolStrip = new System.Windows.Forms.ToolStripButton();
            this.playSongButtonMainToolStrip = new System.Windows.Forms.ToolStripButton();
            this.playSongFromStartButtonMainToolStrip = new System.Windows.Forms.ToolStripButton();
            this.playPatternButtonMainToolStrip = new System.Windows.Forms.ToolStripButton();
            this.playPatternFromStartButtonMainToolStrip = new System.Windows.Forms.ToolStripButton();
            this.linkerToolStrip = new System.Windows.Forms.ToolStrip();
            this.addLinkerToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.duplicateLinkerToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.deleteLinkerToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.moveUpLinkerToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.moveDownLinkerToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.viewLinkerToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.instrumentListToolStrip = new System.Windows.Forms.ToolStrip();
            this.InstrumentListToolStripCreate = new System.Windows.Forms.ToolStripButton();
            this.InstrumentListToolStripClear = new System.Windows.Forms.ToolStripButton();
            this.InstrumentListToolStripDuplicate = new System.Windows.Forms.ToolStripButton();
            this.toolStripPatternViewer = new System.Windows.Forms.ToolStrip();
            this.followScrollingButtonToolStripPatternViewer = new System.Windows.Forms.ToolStripButton();
            this.editButtonToolStripPatternViewer = new System.Windows.Forms.ToolStripButton();
            this.polyphonyToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.instrumentEditorToolStrip = new System.Windows.Forms.ToolStrip();
            this.deleteColumnToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.duplicateColumnToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.InsertItemToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.DeleteItemToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.spreadItemsToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.speedNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.editStepNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.octaveNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.replayFrequencyComboBox = new System.Windows.Forms.ComboBox();
            this.channelsOnOffButtons = new WellaFen.Components.OnOffButtons();
            this.volumeEqualizer1 = new WellaFen.Components.VolumeEqualizer();
            this.volumeEqualizer2 = new WellaFen.Components.VolumeEqualizer();
            this.volumeEqualizer3 = new WellaFen.Components.VolumeEqualizer();
            this.transpose1Label = new System.Windows.Forms.Label();
            this.transpose2Label = new System.Windows.Forms.Label();
            this.transpose3Label = new System.Windows.Forms.Label();
            this.heightLabel = new System.Windows.Forms.Label();
            this.specialTrackLabel = new System.Windows.Forms.Label();
            this.linkerDGV = new IntervalHexaDataGridViewComponent.IntervalHexaDataGridView();
            this.instrumentsListBox = new System.Windows.Forms.ListBox();
            this.tabControlMain = new System.Windows.Forms.TabControl();
            this.tabPattern = new System.Windows.Forms.TabPage();
            this.tabInstrument = new System.Windows.Forms.TabPage();
            this.patternViewerOptionsComponentsPanel = new System.Windows.Forms.Panel();
            this.channel1TrackNameTextBox = new System.Windows.Forms.TextBox();
            this.channel2TrackNameTextBox = new System.Windows.Forms.TextBox();
            this.channel3TrackNameTextBox = new System.Windows.Forms.TextBox();
            this.colorComboBoxTrack1 = new WellaFen.ColorComboBox();
            this.colorComboBoxTrack2 = new WellaFen.ColorComboBox();
            this.colorComboBoxTrack3 = new WellaFen.ColorComboBox();
            this.colorComboBoxTrack4 = new WellaFen.ColorComboBox();
            this.myPatternViewerComponent = new WellaFen.PatternViewerComponent();
            this.instrumentNameTextBox = new System.Windows.Forms.TextBox();
            this.instrumentSpeedNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this.instrumentRetrigCheckBox = new System.Windows.Forms.CheckBox();
            this.instrumentPlayButton = new System.Windows.Forms.Button();
            this.instrumentStopButton = new System.Windows.Forms.Button();
            this.instrumentLineIndexComponent = new WellaFen.Components.InstrumentLineIndexComponent();
            this.soundStatesButton = new StatesButton.StatesButton();
            this.linkStatesButton = new StatesButton.StatesButton();
            this.enveloppeDiagramComponent = new DiagramComponentNamespace.DiagramComponent();
            this.noiseDiagramComponent = new DiagramComponentNamespace.DiagramComponent();
            this.soundFrequencyRowComponent = new WellaFen.Components.RowComponent();
            this.soundArpeggioRowComponent = new WellaFen.Components.RowComponent();
            this.soundPitchRowComponent = new WellaFen.Components.RowComponent();
            this.shiftRowComponent = new WellaFen.Components.RowComponent();
            this.hardwareFrequencyRowComponent = new WellaFen.Components.RowComponent();
            this.hardwareArpeggioRowComponent = new WellaFen.Components.RowComponent();
            this.hardwarePitchRowComponent = new WellaFen.Components.RowComponent();
            this.instrumentScrollBar = new System.Windows.Forms.HScrollBar();
            this.exportAsYMFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.exportAsWAVFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.saveSongDialog = new System.Windows.Forms.SaveFileDialog();
            this.saveSongAsDialog = new System.Windows.Forms.SaveFileDialog();
            this.saveInstrumentDialog = new System.Windows.Forms.SaveFileDialog();
            this.generateSongSaveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.openSongDialog = new System.Windows.Forms.OpenFileDialog();
            this.openInstrumentDialog = new System.Windows.Forms.OpenFileDialog();
            this.mainMenuStrip.SuspendLayout();
            this.mainToolStrip.SuspendLayout();
            this.linkerToolStrip.SuspendLayout();
            this.instrumentListToolStrip.SuspendLayout();
            this.toolStripPatternViewer.SuspendLayout();
            this.instrumentEditorToolStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.speedNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.editStepNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.octaveNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.instrumentSpeedNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.linkerDGV)).BeginInit();
            this.tabControlMain.SuspendLayout();
            this.tabPattern.SuspendLayout();
            this.tabInstrument.SuspendLayout();
            this.patternViewerOptionsComponentsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenuStrip
            // 
            this.mainMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.songToolStripMenuItem,
            this.playToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.mainMenuStrip.Location = new System.Drawing.Point(0, 0);
            this.mainMenuStrip.Name = "mainMenuStrip";
            this.mainMenuStrip.Size = new System.Drawing.Size(1000, 24);
            this.mainMenuStrip.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.fileSeparator1,
            this.openInstrumentToolStripMenuItem,
            this.saveInstrumentToolStripMenuItem,
            this.fileSeparator2,
            this.exportAsYMToolStripMenuItem,
            this.exportAsWAVToolStripMenuItem,
            this.generateAKSSongToolStripMenuItem,
            this.fileSeparator3,
            this.quitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "File";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Text = "New";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Text = "Open...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Text = "Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Text = "Save as...";
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // fileSeparator1
            // 
            this.fileSeparator1.Name = "fileSeparator1";
            // 
            // openInstrumentToolStripMenuItem
            // 
            this.openInstrumentToolStripMenuItem.Name = "openInstrumentToolStripMenuItem";
            this.openInstrumentToolStripMenuItem.Text = "Open instrument...";
            this.openInstrumentToolStripMenuItem.Click += new System.EventHandler(this.openInstrumentToolStripMenuItem_Click);
            // 
            // saveInstrumentToolStripMenuItem
            // 
            this.saveInstrumentToolStripMenuItem.Name = "saveInstrumentToolStripMenuItem";
            this.saveInstrumentToolStripMenuItem.Text = "Save instrument...";
            this.saveInstrumentToolStripMenuItem.Click += new System.EventHandler(this.saveInstrumentToolStripMenuItem_Click);
            // 
            // fileSeparator2
            // 
            this.fileSeparator2.Name = "fileSeparator2";
            // 
            // exportAsYMToolStripMenuItem
            // 
            this.exportAsYMToolStripMenuItem.Name = "exportAsYMToolStripMenuItem";
            this.exportAsYMToolStripMenuItem.Text = "Export as YM...";
            this.exportAsYMToolStripMenuItem.Click += new System.EventHandler(this.exportAsYMToolStripMenuItem_Click);
            // 
            // exportAsWAVToolStripMenuItem
            // 
            this.exportAsWAVToolStripMenuItem.Name = "exportAsWAVToolStripMenuItem";
            this.exportAsWAVToolStripMenuItem.Text = "Export as WAV...";
            this.exportAsWAVToolStripMenuItem.Click += new System.EventHandler(this.exportAsWAVToolStripMenuItem_Click);
            // 
            // generateAKSSongToolStripMenuItem
            // 
            this.generateAKSSongToolStripMenuItem.Name = "generateAKSSongToolStripMenuItem";
            this.generateAKSSongToolStripMenuItem.Text = "Generate binary...";
            this.generateAKSSongToolStripMenuItem.Click += new System.EventHandler(this.generateAKSSongToolStripMenuItem_Click);
            // 
            // fileSeparator3
            // 
            this.fileSeparator3.Name = "fileSeparator3";
            // 
            // quitToolStripMenuItem
            // 
            this.quitToolStripMenuItem.Name = "quitToolStripMenuItem";
            this.quitToolStripMenuItem.Text = "Quit";
            this.quitToolStripMenuItem.Click += new System.EventHandler(this.quitToolStripMenuItem_Click);
            // 
            // songToolStripMenuItem
            // 
            this.songToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.songInformationToolStripMenuItem,
            this.setupToolStripMenuItem});
            this.songToolStripMenuItem.Name = "songToolStripMenuItem";
            this.songToolStripMenuItem.Text = "Song";
            // 
            // songInformationToolStripMenuItem
            // 
            this.songInformationToolStripMenuItem.Name = "songInformationToolStripMenuItem";
            this.songInformationToolStripMenuItem.Text = "Song information...";
            this.songInformationToolStripMenuItem.Click += new System.EventHandler(this.songInformationToolStripMenuItem_Click);
            // 
            // setupToolStripMenuItem
            // 
            this.setupToolStripMenuItem.Name = "setupToolStripMenuItem";
            this.setupToolStripMenuItem.Text = "Setup...";
            this.setupToolStripMenuItem.Click += new System.EventHandler(this.setupToolStripMenuItem_Click);
            // 
            // playToolStripMenuItem
            // 
            this.playToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.playSongToolStripMenuItem,
            this.playSongFromStartToolStripMenuItem,
            this.playPatternToolStripMenuItem,
            this.playPatternFromStartToolStripMenuItem,
            this.stopToolStripMenuItem});
            this.playToolStripMenuItem.Name = "playToolStripMenuItem";
            this.playToolStripMenuItem.Text = "Play";
            // 
            // playSongToolStripMenuItem
            // 
            this.playSongToolStripMenuItem.Name = "playSongToolStripMenuItem";
            this.playSongToolStripMenuItem.Text = "Play song";
            this.playSongToolStripMenuItem.Click += new System.EventHandler(this.playSongToolStripMenuItem_Click);
            // 
            // playSongFromStartToolStripMenuItem
            // 
            this.playSongFromStartToolStripMenuItem.Name = "playSongFromStartToolStripMenuItem";
            this.playSongFromStartToolStripMenuItem.Text = "Play song from start";
            this.playSongFromStartToolStripMenuItem.Click += new System.EventHandler(this.playSongFromStartToolStripMenuItem_Click);
            // 
            // playPatternToolStripMenuItem
            // 
            this.playPatternToolStripMenuItem.Name = "playPatternToolStripMenuItem";
            this.playPatternToolStripMenuItem.Text = "Play pattern";
            this.playPatternToolStripMenuItem.Click += new System.EventHandler(this.playPatternToolStripMenuItem_Click);
            // 
            // playPatternFromStartToolStripMenuItem
            // 
            this.playPatternFromStartToolStripMenuItem.Name = "playPatternFromStartToolStripMenuItem";
            this.playPatternFromStartToolStripMenuItem.Text = "Play pattern from start";
            this.playPatternFromStartToolStripMenuItem.Click += new System.EventHandler(this.playPatternFromStartToolStripMenuItem_Click);
            // 
            // stopToolStripMenuItem
            // 
            this.stopToolStripMenuItem.Name = "stopToolStripMenuItem";
            this.stopToolStripMenuItem.Text = "Stop";
            this.stopToolStripMenuItem.Click += new System.EventHandler(this.stopToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Text = "About...";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // mainToolStrip
            // 
            this.mainToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.stopButtonMainToolStrip,
            this.playSongButtonMainToolStrip,
            this.playSongFromStartButtonMainToolStrip,
            this.playPatternButtonMainToolStrip,
            this.playPatternFromStartButtonMainToolStrip});
            this.mainToolStrip.Location = new System.Drawing.Point(0, 24);
            this.mainToolStrip.Name = "mainToolStrip";
            this.mainToolStrip.Size = new System.Drawing.Size(1000, 25);
            this.mainToolStrip.TabIndex = 0;
            // 
            // stopButtonMainToolStrip
            // 
            this.stopButtonMainToolStrip.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.stopButtonMainToolStrip.Image = WellaFen.Properties.Resources.IconMainStop;
            this.stopButtonMainToolStrip.Name = "stopButtonMainToolStrip";
            this.stopButtonMainToolStrip.Size = new System.Drawing.Size(23, 22);
            this.stopButtonMainToolStrip.Text = "Stop";
            this.stopButtonMainToolStrip.Click += new System.EventHandler(this.stopButtonMainToolStrip_Click);
            // 
            // playSongButtonMainToolStrip
            // 
            this.playSongButtonMainToolStrip.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.playSongButtonMainToolStrip.Image = WellaFen.Properties.Resources.IconMainPlaySong;
            this.playSongButtonMainToolStrip.Name = "playSongButtonMainToolStrip";
            this.playSongButtonMainToolStrip.Size = new System.Drawing.Size(23, 22);
            this.playSongButtonMainToolStrip.Text = "Play song";
            this.playSongButtonMainToolStrip.Click += new System.EventHandler(this.playSongButtonMainToolStrip_Click);
            // 
            // playSongFromStartButtonMainToolStrip
            // 
            this.playSongFromStartButtonMainToolStrip.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.playSongFromStartButtonMainToolStrip.Image = WellaFen.Properties.Resources.IconMainPlaySongFromStart;
            this.playSongFromStartButtonMainToolStrip.Name = "playSongFromStartButtonMainToolStrip";
            this.playSongFromStartButtonMainToolStrip.Size = new System.Drawing.Size(23, 22);
            this.playSongFromStartButtonMainToolStrip.Text = "Play song from start";
            this.playSongFromStartButtonMainToolStrip.Click += new System.EventHandler(this.playSongFromStartButtonMainToolStrip_Click);
            // 
            // playPatternButtonMainToolStrip
            // 
            this.playPatternButtonMainToolStrip.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.playPatternButtonMainToolStrip.Image = WellaFen.Properties.Resources.IconMainPlayPattern;
            this.playPatternButtonMainToolStrip.Name = "playPatternButtonMainToolStrip";
            this.playPatternButtonMainToolStrip.Size = new System.Drawing.Size(23, 22);
            this.playPatternButtonMainToolStrip.Text = "Play pattern";
            this.playPatternButtonMainToolStrip.Click += new System.EventHandler(this.playPatternButtonMainToolStrip_Click);
            // 
            // playPatternFromStartButtonMainToolStrip
            // 
            this.playPatternFromStartButtonMainToolStrip.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.playPatternFromStartButtonMainToolStrip.Image = WellaFen.Properties.Resources.IconMainPlayPatternFromStart;
            this.playPatternFromStartButtonMainToolStrip.Name = "playPatternFromStartButtonMainToolStrip";
            this.playPatternFromStartButtonMainToolStrip.Size = new System.Drawing.Size(23, 22);
            this.playPatternFromStartButtonMainToolStrip.Text = "Play pattern from start";
            this.playPatternFromStartButtonMainToolStrip.Click += new System.EventHandler(this.playPatternFromStartButtonMainToolStrip_Click);
            // 
            // linkerToolStrip
            // 
            this.linkerToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.linkerToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.linkerToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addLinkerToolStripButton,
            this.duplicateLinkerToolStripButton,
            this.deleteLinkerToolStripButton,
            this.moveUpLinkerToolStripButton,
            this.moveDownLinkerToolStripButton,
            this.viewLinkerToolStripButton});
            this.linkerToolStrip.Location = new System.Drawing.Point(5, 92);
            this.linkerToolStrip.Name = "linkerToolStrip";
            this.linkerToolStrip.Size = new System.Drawing.Size(154, 25);
            this.linkerToolStrip.TabIndex = 0;
            // 
            // addLinkerToolStripButton
            // 
            this.addLinkerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.addLinkerToolStripButton.Image = WellaFen.Properties.Resources.IconLinkerAdd;
            this.addLinkerToolStripButton.Name = "addLinkerToolStripButton";
            this.addLinkerToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.addLinkerToolStripButton.Text = "New pattern";
            this.addLinkerToolStripButton.Click += new System.EventHandler(this.addLinkerToolStripButton_Click);
            // 
            // duplicateLinkerToolStripButton
            // 
            this.duplicateLinkerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.duplicateLinkerToolStripButton.Image = WellaFen.Properties.Resources.IconLinkerDuplicate;
            this.duplicateLinkerToolStripButton.Name = "duplicateLinkerToolStripButton";
            this.duplicateLinkerToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.duplicateLinkerToolStripButton.Text = "Duplicate pattern";
            this.duplicateLinkerToolStripButton.Click += new System.EventHandler(this.duplicateLinkerToolStripButton_Click);
            // 
            // deleteLinkerToolStripButton
            // 
            this.deleteLinkerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.deleteLinkerToolStripButton.Image = WellaFen.Properties.Resources.IconLinkerDelete;
            this.deleteLinkerToolStripButton.Name = "deleteLinkerToolStripButton";
            this.deleteLinkerToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.deleteLinkerToolStripButton.Text = "Delete pattern";
            this.deleteLinkerToolStripButton.Click += new System.EventHandler(this.deleteLinkerToolStripButton_Click);
            // 
            // moveUpLinkerToolStripButton
            // 
            this.moveUpLinkerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.moveUpLinkerToolStripButton.Image = WellaFen.Properties.Resources.IconLinkerMoveUp;
            this.moveUpLinkerToolStripButton.Name = "moveUpLinkerToolStripButton";
            this.moveUpLinkerToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.moveUpLinkerToolStripButton.Text = "Move pattern up";
            this.moveUpLinkerToolStripButton.Click += new System.EventHandler(this.moveUpLinkerToolStripButton_Click);
            // 
            // moveDownLinkerToolStripButton
            // 
            this.moveDownLinkerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.moveDownLinkerToolStripButton.Image = WellaFen.Properties.Resources.IconLinkerMoveDown;
            this.moveDownLinkerToolStripButton.Name = "moveDownLinkerToolStripButton";
            this.moveDownLinkerToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.moveDownLinkerToolStripButton.Text = "Move pattern down";
            this.moveDownLinkerToolStripButton.Click += new System.EventHandler(this.moveDownLinkerToolStripButton_Click);
            // 
            // viewLinkerToolStripButton
            // 
            this.viewLinkerToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.viewLinkerToolStripButton.Image = WellaFen.Properties.Resources.IconLinkerView;
            this.viewLinkerToolStripButton.Name = "viewLinkerToolStripButton";
            this.viewLinkerToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.viewLinkerToolStripButton.Text = "Transpositions / height and special track";
            this.viewLinkerToolStripButton.Click += new System.EventHandler(this.viewLinkerToolStripButton_Click);
            // 
            // instrumentListToolStrip
            // 
            this.instrumentListToolStrip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.instrumentListToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.instrumentListToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.instrumentListToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.InstrumentListToolStripCreate,
            this.InstrumentListToolStripClear,
            this.InstrumentListToolStripDuplicate});
            this.instrumentListToolStrip.Location = new System.Drawing.Point(5, 470);
            this.instrumentListToolStrip.Name = "instrumentListToolStrip";
            this.instrumentListToolStrip.Size = new System.Drawing.Size(82, 25);
            this.instrumentListToolStrip.TabIndex = 0;
            // 
            // InstrumentListToolStripCreate
            // 
            this.InstrumentListToolStripCreate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.InstrumentListToolStripCreate.Image = WellaFen.Properties.Resources.IconInstrumentListCreate;
            this.InstrumentListToolStripCreate.Name = "InstrumentListToolStripCreate";
            this.InstrumentListToolStripCreate.Size = new System.Drawing.Size(23, 22);
            this.InstrumentListToolStripCreate.Text = "New instrument";
            this.InstrumentListToolStripCreate.Click += new System.EventHandler(this.InstrumentListToolStripCreate_Click);
            // 
            // InstrumentListToolStripClear
            // 
            this.InstrumentListToolStripClear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.InstrumentListToolStripClear.Image = WellaFen.Properties.Resources.IconInstrumentListClear;
            this.InstrumentListToolStripClear.Name = "InstrumentListToolStripClear";
            this.InstrumentListToolStripClear.Size = new System.Drawing.Size(23, 22);
            this.InstrumentListToolStripClear.Text = "Clear instrument";
            this.InstrumentListToolStripClear.Click += new System.EventHandler(this.InstrumentListToolStripClear_Click);
            // 
            // InstrumentListToolStripDuplicate
            // 
            this.InstrumentListToolStripDuplicate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.InstrumentListToolStripDuplicate.Image = WellaFen.Properties.Resources.IconInstrumentListDuplicate;
            this.InstrumentListToolStripDuplicate.Name = "InstrumentListToolStripDuplicate";
            this.InstrumentListToolStripDuplicate.Size = new System.Drawing.Size(23, 22);
            this.InstrumentListToolStripDuplicate.Text = "Duplicate instrument";
            this.InstrumentListToolStripDuplicate.Click += new System.EventHandler(this.InstrumentListToolStripDuplicate_Click);
            // 
            // toolStripPatternViewer
            // 
            this.toolStripPatternViewer.Dock = System.Windows.Forms.DockStyle.None;
            this.toolStripPatternViewer.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripPatternViewer.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.followScrollingButtonToolStripPatternViewer,
            this.editButtonToolStripPatternViewer,
            this.polyphonyToolStripButton});
            this.toolStripPatternViewer.Location = new System.Drawing.Point(0, 0);
            this.toolStripPatternViewer.Name = "toolStripPatternViewer";
            this.toolStripPatternViewer.Size = new System.Drawing.Size(82, 25);
            this.toolStripPatternViewer.TabIndex = 0;
            // 
            // followScrollingButtonToolStripPatternViewer
            // 
            this.followScrollingButtonToolStripPatternViewer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.followScrollingButtonToolStripPatternViewer.Name = "followScrollingButtonToolStripPatternViewer";
            this.followScrollingButtonToolStripPatternViewer.Size = new System.Drawing.Size(23, 22);
            this.followScrollingButtonToolStripPatternViewer.Text = "Follow the playing line";
            this.followScrollingButtonToolStripPatternViewer.Click += new System.EventHandler(this.followScrollingButtonToolStripPatternViewer_Click);
            // 
            // editButtonToolStripPatternViewer
            // 
            this.editButtonToolStripPatternViewer.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.editButtonToolStripPatternViewer.Name = "editButtonToolStripPatternViewer";
            this.editButtonToolStripPatternViewer.Size = new System.Drawing.Size(23, 22);
            this.editButtonToolStripPatternViewer.Text = "Edit mode";
            this.editButtonToolStripPatternViewer.Click += new System.EventHandler(this.editButtonToolStripPatternViewer_Click);
            // 
            // polyphonyToolStripButton
            // 
            this.polyphonyToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.polyphonyToolStripButton.Name = "polyphonyToolStripButton";
            this.polyphonyToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.polyphonyToolStripButton.Text = "Polyphony";
            this.polyphonyToolStripButton.Click += new System.EventHandler(this.polyphonyToolStripButton_Click);
            // 
            // instrumentEditorToolStrip
            // 
            this.instrumentEditorToolStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.instrumentEditorToolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.instrumentEditorToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteColumnToolStripButton,
            this.duplicateColumnToolStripButton,
            this.InsertItemToolStripButton,
            this.DeleteItemToolStripButton,
            this.spreadItemsToolStripButton});
            this.instrumentEditorToolStrip.Location = new System.Drawing.Point(430, 3);
            this.instrumentEditorToolStrip.Name = "instrumentEditorToolStrip";
            this.instrumentEditorToolStrip.Size = new System.Drawing.Size(130, 25);
            this.instrumentEditorToolStrip.TabIndex = 0;
            // 
            // deleteColumnToolStripButton
            // 
            this.deleteColumnToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.deleteColumnToolStripButton.Image = WellaFen.Properties.Resources.IconInstrumentEditorDeleteColumn;
            this.deleteColumnToolStripButton.Name = "deleteColumnToolStripButton";
            this.deleteColumnToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.deleteColumnToolStripButton.Text = "Delete line";
            this.deleteColumnToolStripButton.Click += new System.EventHandler(this.deleteColumnToolStripButton_Click);
            // 
            // duplicateColumnToolStripButton
            // 
            this.duplicateColumnToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.duplicateColumnToolStripButton.Image = WellaFen.Properties.Resources.IconInstrumentEditorInsertColumn;
            this.duplicateColumnToolStripButton.Name = "duplicateColumnToolStripButton";
            this.duplicateColumnToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.duplicateColumnToolStripButton.Text = "Insert line";
            this.duplicateColumnToolStripButton.Click += new System.EventHandler(this.duplicateColumnToolStripButton_Click);
            // 
            // InsertItemToolStripButton
            // 
            this.InsertItemToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.InsertItemToolStripButton.Image = WellaFen.Properties.Resources.IconInstrumentEditorInsertItem;
            this.InsertItemToolStripButton.Name = "InsertItemToolStripButton";
            this.InsertItemToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.InsertItemToolStripButton.Text = "Insert value";
            this.InsertItemToolStripButton.Click += new System.EventHandler(this.InsertItemToolStripButton_Click);
            // 
            // DeleteItemToolStripButton
            // 
            this.DeleteItemToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.DeleteItemToolStripButton.Image = WellaFen.Properties.Resources.IconInstrumentEditorDeleteItem;
            this.DeleteItemToolStripButton.Name = "DeleteItemToolStripButton";
            this.DeleteItemToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.DeleteItemToolStripButton.Text = "Delete value";
            this.DeleteItemToolStripButton.Click += new System.EventHandler(this.DeleteItemToolStripButton_Click);
            // 
            // spreadItemsToolStripButton
            // 
            this.spreadItemsToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.spreadItemsToolStripButton.Image = WellaFen.Properties.Resources.IconInstrumentEditorSpreadItem;
            this.spreadItemsToolStripButton.Name = "spreadItemsToolStripButton";
            this.spreadItemsToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.spreadItemsToolStripButton.Text = "Spread value";
            this.spreadItemsToolStripButton.Click += new System.EventHandler(this.spreadItemsToolStripButton_Click);
            // 
            // speedNumericUpDown
            // 
            this.speedNumericUpDown.Hexadecimal = true;
            this.speedNumericUpDown.Location = new System.Drawing.Point(5, 54);
            this.speedNumericUpDown.Maximum = new decimal(new int[] { 255, 0, 0, 0});
            this.speedNumericUpDown.Minimum = new decimal(new int[] { 1, 0, 0, 0});
            this.speedNumericUpDown.Name = "speedNumericUpDown";
            this.speedNumericUpDown.Size = new System.Drawing.Size(45, 20);
            this.speedNumericUpDown.Value = new decimal(new int[] { 6, 0, 0, 0});
            this.speedNumericUpDown.ValueChanged += new System.EventHandler(this.speedNumericUpDown_ValueChanged);
            this.speedNumericUpDown.Leave += new System.EventHandler(this.numericUpDown_Leave);
            // 
            // editStepNumericUpDown
            // 
            this.editStepNumericUpDown.Location = new System.Drawing.Point(55, 54);
            this.editStepNumericUpDown.Maximum = new decimal(new int[] { 8, 0, 0, 0});
            this.editStepNumericUpDown.Minimum = new decimal(new int[] { 0, 0, 0, 0});
            this.editStepNumericUpDown.Name = "editStepNumericUpDown";
            this.editStepNumericUpDown.Size = new System.Drawing.Size(40, 20);
            this.editStepNumericUpDown.Value = new decimal(new int[] { 1, 0, 0, 0});
            this.editStepNumericUpDown.ValueChanged += new System.EventHandler(this.editStepNumericUpDown_ValueChanged);
            this.editStepNumericUpDown.Leave += new System.EventHandler(this.numericUpDown_Leave);
            // 
            // octaveNumericUpDown
            // 
            this.octaveNumericUpDown.Location = new System.Drawing.Point(100, 54);
            this.octaveNumericUpDown.Maximum = new decimal(new int[] { 10, 0, 0, 0});
            this.octaveNumericUpDown.Minimum = new decimal(new int[] { 0, 0, 0, 0});
            this.octaveNumericUpDown.Name = "octaveNumericUpDown";
            this.octaveNumericUpDown.Size = new System.Drawing.Size(40, 20);
            this.octaveNumericUpDown.Value = new decimal(new int[] { 3, 0, 0, 0});
            this.octaveNumericUpDown.ValueChanged += new System.EventHandler(this.octaveNumericUpDown_ValueChanged);
            this.octaveNumericUpDown.Leave += new System.EventHandler(this.numericUpDown_Leave);
            // 
            // replayFrequencyComboBox
            // 
            this.replayFrequencyComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.replayFrequencyComboBox.Items.AddRange(new object[] {
            "13 Hz",
            "25 Hz",
            "50 Hz",
            "100 Hz",
            "150 Hz",
            "300 Hz"});
            this.replayFrequencyComboBox.Location = new System.Drawing.Point(145, 54);
            this.replayFrequencyComboBox.Name = "replayFrequencyComboBox";
            this.replayFrequencyComboBox.Size = new System.Drawing.Size(70, 21);
            this.replayFrequencyComboBox.SelectedIndexChanged += new System.EventHandler(this.replayFrequencyComboBox_SelectedIndexChanged);
            // 
            // channelsOnOffButtons
            // 
            this.channelsOnOffButtons.Location = new System.Drawing.Point(225, 54);
            this.channelsOnOffButtons.Name = "channelsOnOffButtons";
            this.channelsOnOffButtons.NbButtons = 3;
            this.channelsOnOffButtons.Size = new System.Drawing.Size(60, 20);
            this.channelsOnOffButtons.EventStateChange += new WellaFen.Components.OnOffButtons.DelegateStateChange(this.channelsOnOffStateChange);
            // 
            // volumeEqualizer1
            // 
            this.volumeEqualizer1.BitmapHard = WellaFen.Properties.Resources.EqualizerHard;
            this.volumeEqualizer1.BitmapNoiseOff = WellaFen.Properties.Resources.EqualizerNoiseOff;
            this.volumeEqualizer1.BitmapNoiseOn = WellaFen.Properties.Resources.EqualizerNoiseOn;
            this.volumeEqualizer1.BitmapOff = WellaFen.Properties.Resources.EqualizerOff;
            this.volumeEqualizer1.BitmapOn = WellaFen.Properties.Resources.EqualizerOn;
            this.volumeEqualizer1.Location = new System.Drawing.Point(295, 52);
            this.volumeEqualizer1.Name = "volumeEqualizer1";
            this.volumeEqualizer1.Size = new System.Drawing.Size(16, 36);
            // 
            // volumeEqualizer2
            // 
            this.volumeEqualizer2.BitmapHard = WellaFen.Properties.Resources.EqualizerHard;
            this.volumeEqualizer2.BitmapNoiseOff = WellaFen.Properties.Resources.EqualizerNoiseOff;
            this.volumeEqualizer2.BitmapNoiseOn = WellaFen.Properties.Resources.EqualizerNoiseOn;
            this.volumeEqualizer2.BitmapOff = WellaFen.Properties.Resources.EqualizerOff;
            this.volumeEqualizer2.BitmapOn = WellaFen.Properties.Resources.EqualizerOn;
            this.volumeEqualizer2.Location = new System.Drawing.Point(315, 52);
            this.volumeEqualizer2.Name = "volumeEqualizer2";
            this.volumeEqualizer2.Size = new System.Drawing.Size(16, 36);
            // 
            // volumeEqualizer3
            // 
            this.volumeEqualizer3.BitmapHard = WellaFen.Properties.Resources.EqualizerHard;
            this.volumeEqualizer3.BitmapNoiseOff = WellaFen.Properties.Resources.EqualizerNoiseOff;
            this.volumeEqualizer3.BitmapNoiseOn = WellaFen.Properties.Resources.EqualizerNoiseOn;
            this.volumeEqualizer3.BitmapOff = WellaFen.Properties.Resources.EqualizerOff;
            this.volumeEqualizer3.BitmapOn = WellaFen.Properties.Resources.EqualizerOn;
            this.volumeEqualizer3.Location = new System.Drawing.Point(335, 52);
            this.volumeEqualizer3.Name = "volumeEqualizer3";
            this.volumeEqualizer3.Size = new System.Drawing.Size(16, 36);
            // 
            // transpose1Label
            // 
            this.transpose1Label.AutoSize = true;
            this.transpose1Label.Location = new System.Drawing.Point(131, 119);
            this.transpose1Label.Name = "transpose1Label";
            this.transpose1Label.Text = "T1";
            // 
            // transpose2Label
            // 
            this.transpose2Label.AutoSize = true;
            this.transpose2Label.Location = new System.Drawing.Point(151, 119);
            this.transpose2Label.Name = "transpose2Label";
            this.transpose2Label.Text = "T2";
            // 
            // transpose3Label
            // 
            this.transpose3Label.AutoSize = true;
            this.transpose3Label.Location = new System.Drawing.Point(171, 119);
            this.transpose3Label.Name = "transpose3Label";
            this.transpose3Label.Text = "T3";
            // 
            // heightLabel
            // 
            this.heightLabel.AutoSize = true;
            this.heightLabel.Location = new System.Drawing.Point(131, 119);
            this.heightLabel.Name = "heightLabel";
            this.heightLabel.Text = "Ht";
            // 
            // specialTrackLabel
            // 
            this.specialTrackLabel.AutoSize = true;
            this.specialTrackLabel.Location = new System.Drawing.Point(155, 119);
            this.specialTrackLabel.Name = "specialTrackLabel";
            this.specialTrackLabel.Text = "Sp";
            // 
            // linkerDGV
            // 
            this.linkerDGV.Location = new System.Drawing.Point(5, 135);
            this.linkerDGV.Name = "linkerDGV";
            this.linkerDGV.Size = new System.Drawing.Size(230, 330);
            this.linkerDGV.TabIndex = 1;
            this.linkerDGV.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.linkerDGV_CellEndEdit);
            this.linkerDGV.CurrentCellChanged += new System.EventHandler(this.linkerDGV_CurrentCellChanged);
            // 
            // instrumentsListBox
            // 
            this.instrumentsListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.instrumentsListBox.Font = new System.Drawing.Font("Lucida Console", 9F);
            this.instrumentsListBox.Location = new System.Drawing.Point(5, 497);
            this.instrumentsListBox.Name = "instrumentsListBox";
            this.instrumentsListBox.Size = new System.Drawing.Size(230, 160);
            this.instrumentsListBox.TabIndex = 2;
            this.instrumentsListBox.SelectedIndexChanged += new System.EventHandler(this.instrumentsListBox_SelectedIndexChanged);
            this.instrumentsListBox.Enter += new System.EventHandler(this.instrumentsListBox_Enter);
            // 
            // tabControlMain
            // 
            this.tabControlMain.Controls.Add(this.tabPattern);
            this.tabControlMain.Controls.Add(this.tabInstrument);
            this.tabControlMain.Location = new System.Drawing.Point(240, 92);
            this.tabControlMain.Name = "tabControlMain";
            this.tabControlMain.SelectedIndex = 0;
            this.tabControlMain.Size = new System.Drawing.Size(755, 565);
            this.tabControlMain.TabIndex = 3;
            this.tabControlMain.SelectedIndexChanged += new System.EventHandler(this.tabControlMain_SelectedIndexChanged);
            this.tabControlMain.Resize += new System.EventHandler(this.tabControlMain_Resize);
            // 
            // tabPattern
            // 
            this.tabPattern.Controls.Add(this.myPatternViewerComponent);
            this.tabPattern.Controls.Add(this.patternViewerOptionsComponentsPanel);
            this.tabPattern.Location = new System.Drawing.Point(4, 22);
            this.tabPattern.Name = "tabPattern";
            this.tabPattern.Size = new System.Drawing.Size(747, 539);
            this.tabPattern.Text = "Patterns";
            this.tabPattern.UseVisualStyleBackColor = true;
            // 
            // patternViewerOptionsComponentsPanel
            // 
            this.patternViewerOptionsComponentsPanel.Controls.Add(this.toolStripPatternViewer);
            this.patternViewerOptionsComponentsPanel.Controls.Add(this.channel1TrackNameTextBox);
            this.patternViewerOptionsComponentsPanel.Controls.Add(this.colorComboBoxTrack1);
            this.patternViewerOptionsComponentsPanel.Controls.Add(this.channel2TrackNameTextBox);
            this.patternViewerOptionsComponentsPanel.Controls.Add(this.colorComboBoxTrack2);
            this.patternViewerOptionsComponentsPanel.Controls.Add(this.channel3TrackNameTextBox);
            this.patternViewerOptionsComponentsPanel.Controls.Add(this.colorComboBoxTrack3);
            this.patternViewerOptionsComponentsPanel.Controls.Add(this.colorComboBoxTrack4);
            this.patternViewerOptionsComponentsPanel.Location = new System.Drawing.Point(0, 0);
            this.patternViewerOptionsComponentsPanel.Name = "patternViewerOptionsComponentsPanel";
            this.patternViewerOptionsComponentsPanel.Size = new System.Drawing.Size(747, 28);
            // 
            // channel1TrackNameTextBox
            // 
            this.channel1TrackNameTextBox.Location = new System.Drawing.Point(90, 4);
            this.channel1TrackNameTextBox.Name = "channel1TrackNameTextBox";
            this.channel1TrackNameTextBox.Size = new System.Drawing.Size(80, 20);
            this.channel1TrackNameTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.channel1TrackNameTextBox_KeyDown);
            this.channel1TrackNameTextBox.Validated += new System.EventHandler(this.channel1TrackNameTextBox_Validated);
            // 
            // channel2TrackNameTextBox
            // 
            this.channel2TrackNameTextBox.Location = new System.Drawing.Point(230, 4);
            this.channel2TrackNameTextBox.Name = "channel2TrackNameTextBox";
            this.channel2TrackNameTextBox.Size = new System.Drawing.Size(80, 20);
            this.channel2TrackNameTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.channel2TrackNameTextBox_KeyDown);
            this.channel2TrackNameTextBox.Validated += new System.EventHandler(this.channel2TrackNameTextBox_Validated);
            // 
            // channel3TrackNameTextBox
            // 
            this.channel3TrackNameTextBox.Location = new System.Drawing.Point(370, 4);
            this.channel3TrackNameTextBox.Name = "channel3TrackNameTextBox";
            this.channel3TrackNameTextBox.Size = new System.Drawing.Size(80, 20);
            this.channel3TrackNameTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.channel3TrackNameTextBox_KeyDown);
            this.channel3TrackNameTextBox.Validated += new System.EventHandler(this.channel3TrackNameTextBox_Validated);
            // 
            // colorComboBoxTrack1
            // 
            this.colorComboBoxTrack1.Location = new System.Drawing.Point(175, 4);
            this.colorComboBoxTrack1.Name = "colorComboBoxTrack1";
            this.colorComboBoxTrack1.Size = new System.Drawing.Size(40, 21);
            this.colorComboBoxTrack1.EventColorChanged += new WellaFen.ColorComboBox.DelegateColorChanged(this.colorComboBoxTrack1_EventColorChanged);
            // 
            // colorComboBoxTrack2
            // 
            this.colorComboBoxTrack2.Location = new System.Drawing.Point(315, 4);
            this.colorComboBoxTrack2.Name = "colorComboBoxTrack2";
            this.colorComboBoxTrack2.Size = new System.Drawing.Size(40, 21);
            this.colorComboBoxTrack2.EventColorChanged += new WellaFen.ColorComboBox.DelegateColorChanged(this.colorComboBoxTrack2_EventColorChanged);
            // 
            // colorComboBoxTrack3
            // 
            this.colorComboBoxTrack3.Location = new System.Drawing.Point(455, 4);
            this.colorComboBoxTrack3.Name = "colorComboBoxTrack3";
            this.colorComboBoxTrack3.Size = new System.Drawing.Size(40, 21);
            this.colorComboBoxTrack3.EventColorChanged += new WellaFen.ColorComboBox.DelegateColorChanged(this.colorComboBoxTrack3_EventColorChanged);
            // 
            // colorComboBoxTrack4
            // 
            this.colorComboBoxTrack4.Location = new System.Drawing.Point(600, 4);
            this.colorComboBoxTrack4.Name = "colorComboBoxTrack4";
            this.colorComboBoxTrack4.Size = new System.Drawing.Size(40, 21);
            this.colorComboBoxTrack4.EventColorChanged += new WellaFen.ColorComboBox.DelegateColorChanged(this.colorComboBoxSpecialTrack_EventColorChanged);
            // 
            // myPatternViewerComponent
            // 
            this.myPatternViewerComponent.Location = new System.Drawing.Point(0, 30);
            this.myPatternViewerComponent.Name = "myPatternViewerComponent";
            this.myPatternViewerComponent.Size = new System.Drawing.Size(560, 505);
            this.myPatternViewerComponent.TabIndex = 0;
            this.myPatternViewerComponent.EventNewOctave += new WellaFen.PatternViewerComponent.DelegateNewOctave(this.SetOctave);
            this.myPatternViewerComponent.EventNewEditStep += new WellaFen.PatternViewerComponent.DelegateNewEditStep(this.EventNewEditStep_From_PatternViewer);
            this.myPatternViewerComponent.EventNewInstrument += new WellaFen.PatternViewerComponent.DelegateNewInstrument(this.SetInstrument);
            this.myPatternViewerComponent.EventPlayLine += new WellaFen.PatternViewerComponent.DelegatePlayLine(this.PatternViewerEventPlayLine);
            this.myPatternViewerComponent.EventChangePatternAndLine += new WellaFen.PatternViewerComponent.DelegateChangePatternAndLine(this.PatternViewerEventChangePatternAndLine);
            this.myPatternViewerComponent.EventChangeFollowMode += new WellaFen.PatternViewerComponent.DelegateChangeFollowMode(this.myPatternViewerComponent_EventChangeFollowMode);
            this.myPatternViewerComponent.EventChangeEditMode += new WellaFen.PatternViewerComponent.DelegateChangeEditMode(this.myPatternViewerComponent_EventChangeEditMode);
            this.myPatternViewerComponent.EventSoloChannel += new WellaFen.PatternViewerComponent.DelegateSoloChannel(this.myPatternViewerComponent_EventSoloChannel);
            this.myPatternViewerComponent.EventMuteUnmuteChannel += new WellaFen.PatternViewerComponent.DelegateMuteUnmuteChannel(this.myPatternViewerComponent_EventMuteUnmuteChannel);
            this.myPatternViewerComponent.EventStopMusic += new WellaFen.PatternViewerComponent.DelegateStopMusic(this.myPatternViewerComponent_EventStopMusic);
            this.myPatternViewerComponent.EventSelectInstrumentTab += new WellaFen.PatternViewerComponent.DelegateSelectInstrumentTab(this.myPatternViewerComponent_EventSelectInstrumentTab);
            this.myPatternViewerComponent.EventFocused += new WellaFen.PatternViewerComponent.DelegateOnFocus(this.myPatternViewerComponent_EventFocused);
            // 
            // tabInstrument
            // 
            this.tabInstrument.Controls.Add(this.instrumentNameTextBox);
            this.tabInstrument.Controls.Add(this.instrumentSpeedNumericUpDown);
            this.tabInstrument.Controls.Add(this.instrumentRetrigCheckBox);
            this.tabInstrument.Controls.Add(this.instrumentPlayButton);
            this.tabInstrument.Controls.Add(this.instrumentStopButton);
            this.tabInstrument.Controls.Add(this.instrumentEditorToolStrip);
            this.tabInstrument.Controls.Add(this.instrumentLineIndexComponent);
            this.tabInstrument.Controls.Add(this.soundStatesButton);
            this.tabInstrument.Controls.Add(this.soundFrequencyRowComponent);
            this.tabInstrument.Controls.Add(this.soundArpeggioRowComponent);
            this.tabInstrument.Controls.Add(this.soundPitchRowComponent);
            this.tabInstrument.Controls.Add(this.linkStatesButton);
            this.tabInstrument.Controls.Add(this.shiftRowComponent);
            this.tabInstrument.Controls.Add(this.hardwareFrequencyRowComponent);
            this.tabInstrument.Controls.Add(this.hardwareArpeggioRowComponent);
            this.tabInstrument.Controls.Add(this.hardwarePitchRowComponent);
            this.tabInstrument.Controls.Add(this.enveloppeDiagramComponent);
            this.tabInstrument.Controls.Add(this.noiseDiagramComponent);
            this.tabInstrument.Controls.Add(this.instrumentScrollBar);
            this.tabInstrument.Location = new System.Drawing.Point(4, 22);
            this.tabInstrument.Name = "tabInstrument";
            this.tabInstrument.Size = new System.Drawing.Size(747, 539);
            this.tabInstrument.Text = "Instrument";
            this.tabInstrument.UseVisualStyleBackColor = true;
            // 
            // instrumentNameTextBox
            // 
            this.instrumentNameTextBox.Location = new System.Drawing.Point(10, 6);
            this.instrumentNameTextBox.Name = "instrumentNameTextBox";
            this.instrumentNameTextBox.Size = new System.Drawing.Size(130, 20);
            this.instrumentNameTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.instrumentNameTextBox_KeyPress);
            this.instrumentNameTextBox.Validated += new System.EventHandler(this.instrumentNameTextBox_Validated);
            // 
            // instrumentSpeedNumericUpDown
            // 
            this.instrumentSpeedNumericUpDown.Location = new System.Drawing.Point(150, 6);
            this.instrumentSpeedNumericUpDown.Maximum = new decimal(new int[] { 255, 0, 0, 0});
            this.instrumentSpeedNumericUpDown.Minimum = new decimal(new int[] { 0, 0, 0, 0});
            this.instrumentSpeedNumericUpDown.Name = "instrumentSpeedNumericUpDown";
            this.instrumentSpeedNumericUpDown.Size = new System.Drawing.Size(45, 20);
            this.instrumentSpeedNumericUpDown.Value = new decimal(new int[] { 0, 0, 0, 0});
            this.instrumentSpeedNumericUpDown.ValueChanged += new System.EventHandler(this.instrumentSpeedNumericUpDown_ValueChanged);
            this.instrumentSpeedNumericUpDown.Leave += new System.EventHandler(this.numericUpDown_Leave);
            // 
            // instrumentRetrigCheckBox
            // 
            this.instrumentRetrigCheckBox.AutoSize = true;
            this.instrumentRetrigCheckBox.Location = new System.Drawing.Point(205, 7);
            this.instrumentRetrigCheckBox.Name = "instrumentRetrigCheckBox";
            this.instrumentRetrigCheckBox.Text = "Retrig";
            this.instrumentRetrigCheckBox.UseVisualStyleBackColor = true;
            this.instrumentRetrigCheckBox.CheckedChanged += new System.EventHandler(this.instrumentRetrigCheckBox_CheckedChanged);
            // 
            // instrumentPlayButton
            // 
            this.instrumentPlayButton.Location = new System.Drawing.Point(275, 4);
            this.instrumentPlayButton.Name = "instrumentPlayButton";
            this.instrumentPlayButton.Size = new System.Drawing.Size(60, 23);
            this.instrumentPlayButton.Text = "C-4";
            this.instrumentPlayButton.UseVisualStyleBackColor = true;
            this.instrumentPlayButton.Click += new System.EventHandler(this.instrumentPlayButton_Click);
            this.instrumentPlayButton.Enter += new System.EventHandler(this.instrumentPlayButton_Enter);
            this.instrumentPlayButton.KeyDown += new System.Windows.Forms.KeyEventHandler(this.instrumentPlayButton_KeyDown);
            // 
            // instrumentStopButton
            // 
            this.instrumentStopButton.Location = new System.Drawing.Point(340, 4);
            this.instrumentStopButton.Name = "instrumentStopButton";
            this.instrumentStopButton.Size = new System.Drawing.Size(60, 23);
            this.instrumentStopButton.Text = "Stop";
            this.instrumentStopButton.UseVisualStyleBackColor = true;
            this.instrumentStopButton.Click += new System.EventHandler(this.instrumentStopButton_Click);
            // 
            // instrumentLineIndexComponent
            // 
            this.instrumentLineIndexComponent.Location = new System.Drawing.Point(100, 36);
            this.instrumentLineIndexComponent.Name = "instrumentLineIndexComponent";
            this.instrumentLineIndexComponent.Size = new System.Drawing.Size(640, 28);
            this.instrumentLineIndexComponent.EventScrolling += new WellaFen.Components.InstrumentLineIndexComponent.DelegateScrolling(this.instrumentLineIndexComponent_EventScrolling);
            this.instrumentLineIndexComponent.EventUnhandledKey += new WellaFen.Components.InstrumentLineIndexComponent.DelegateUnhandledKey(this.instrumentLineIndexEventUnhandledKey);
            this.instrumentLineIndexComponent.EventMouseWheel += new WellaFen.Components.InstrumentLineIndexComponent.DelegateMouseWheel(this.instrumentLineIndex_EventMouseWheel);
            this.instrumentLineIndexComponent.EventLoopChange += new WellaFen.Components.InstrumentLineIndexComponent.DelegateLoopChange(this.InstrumentLoopChange);
            // 
            // soundStatesButton
            // 
            this.soundStatesButton.ButtonWidth = 20;
            this.soundStatesButton.Location = new System.Drawing.Point(100, 66);
            this.soundStatesButton.Name = "soundStatesButton";
            this.soundStatesButton.Size = new System.Drawing.Size(640, 18);
            this.soundStatesButton.EventValueChanged += new StatesButton.StatesButton.DelegateValueChanged(this.InstrumentSoundStatesChange);
            this.soundStatesButton.EventCursorIndexChange += new StatesButton.StatesButton.DelegateCursorIndexChange(this.SoundStatesButtonCursorIndexChange);
            this.soundStatesButton.EventUnhandledKey += new StatesButton.StatesButton.DelegateUnhandledKey(this.soundStatesButtonEventUnhandledKey);
            this.soundStatesButton.EventMouseWheel += new StatesButton.StatesButton.DelegateMouseWheel(this.soundStatesButton_EventMouseWheel);
            this.soundStatesButton.EventGetFocus += new StatesButton.StatesButton.DelegateGetFocus(this.soundStatesButton_EventGetFocus);
            // 
            // soundFrequencyRowComponent
            // 
            this.soundFrequencyRowComponent.ColumnHeight = 18;
            this.soundFrequencyRowComponent.ColumnWidth = 20;
            this.soundFrequencyRowComponent.Font = new System.Drawing.Font("Lucida Console", 7F);
            this.soundFrequencyRowComponent.Location = new System.Drawing.Point(100, 86);
            this.soundFrequencyRowComponent.MaximumValue = 4095;
            this.soundFrequencyRowComponent.MinimumNumberDigitsToDisplay = 3;
            this.soundFrequencyRowComponent.MinimumValue = 0;
            this.soundFrequencyRowComponent.Name = "soundFrequencyRowComponent";
            this.soundFrequencyRowComponent.Size = new System.Drawing.Size(640, 18);
            this.soundFrequencyRowComponent.ZeroToAuto = true;
            this.soundFrequencyRowComponent.EventValueChange += new WellaFen.Components.RowComponent.DelegateValueChange(this.InstrumentSoundFrequencyEventValueChange);
            this.soundFrequencyRowComponent.EventCursorIndexChange += new WellaFen.Components.RowComponent.DelegateCursorIndexChange(this.InstrumentSoundFrequencyCursorIndexChange);
            this.soundFrequencyRowComponent.EventUnhandledKey += new WellaFen.Components.RowComponent.DelegateUnhandledKey(this.soundFrequencyRowEventUnhandledKey);
            this.soundFrequencyRowComponent.EventMouseWheel += new WellaFen.Components.RowComponent.DelegateMouseWheel(this.soundFrequencyRowComponent_EventMouseWheel);
            this.soundFrequencyRowComponent.EventGetFocus += new WellaFen.Components.RowComponent.DelegateGetFocus(this.soundFrequencyRowComponent_EventGetFocus);
            // 
            // soundArpeggioRowComponent
            // 
            this.soundArpeggioRowComponent.ColumnHeight = 18;
            this.soundArpeggioRowComponent.ColumnWidth = 20;
            this.soundArpeggioRowComponent.Font = new System.Drawing.Font("Lucida Console", 7F);
            this.soundArpeggioRowComponent.Location = new System.Drawing.Point(100, 106);
            this.soundArpeggioRowComponent.MaximumValue = 95;
            this.soundArpeggioRowComponent.MinimumNumberDigitsToDisplay = 2;
            this.soundArpeggioRowComponent.MinimumValue = -95;
            this.soundArpeggioRowComponent.Name = "soundArpeggioRowComponent";
            this.soundArpeggioRowComponent.Size = new System.Drawing.Size(640, 18);
            this.soundArpeggioRowComponent.EventValueChange += new WellaFen.Components.RowComponent.DelegateValueChange(this.InstrumentSoundArpeggioEventValueChange);
            this.soundArpeggioRowComponent.EventCursorIndexChange += new WellaFen.Components.RowComponent.DelegateCursorIndexChange(this.InstrumentSoundArpeggioCursorIndexChange);
            this.soundArpeggioRowComponent.EventUnhandledKey += new WellaFen.Components.RowComponent.DelegateUnhandledKey(this.soundArpeggioRowEventUnhandledKey);
            this.soundArpeggioRowComponent.EventMouseWheel += new WellaFen.Components.RowComponent.DelegateMouseWheel(this.soundArpeggioRowComponent_EventMouseWheel);
            this.soundArpeggioRowComponent.EventGetFocus += new WellaFen.Components.RowComponent.DelegateGetFocus(this.soundArpeggioRowComponent_EventGetFocus);
            // 
            // soundPitchRowComponent
            // 
            this.soundPitchRowComponent.ColumnHeight = 18;
            this.soundPitchRowComponent.ColumnWidth = 20;
            this.soundPitchRowComponent.Font = new System.Drawing.Font("Lucida Console", 7F);
            this.soundPitchRowComponent.Location = new System.Drawing.Point(100, 126);
            this.soundPitchRowComponent.MaximumValue = 4095;
            this.soundPitchRowComponent.MinimumNumberDigitsToDisplay = 3;
            this.soundPitchRowComponent.MinimumValue = -4095;
            this.soundPitchRowComponent.Name = "soundPitchRowComponent";
            this.soundPitchRowComponent.Size = new System.Drawing.Size(640, 18);
            this.soundPitchRowComponent.EventValueChange += new WellaFen.Components.RowComponent.DelegateValueChange(this.InstrumentSoundPitchEventValueChange);
            this.soundPitchRowComponent.EventCursorIndexChange += new WellaFen.Components.RowComponent.DelegateCursorIndexChange(this.InstrumentSoundPitchCursorIndexChange);
            this.soundPitchRowComponent.EventUnhandledKey += new WellaFen.Components.RowComponent.DelegateUnhandledKey(this.soundPitchRowEventUnhandledKey);
            this.soundPitchRowComponent.EventMouseWheel += new WellaFen.Components.RowComponent.DelegateMouseWheel(this.soundPitchRowComponent_EventMouseWheel);
            this.soundPitchRowComponent.EventGetFocus += new WellaFen.Components.RowComponent.DelegateGetFocus(this.soundPitchRowComponent_EventGetFocus);
            // 
            // linkStatesButton
            // 
            this.linkStatesButton.ButtonWidth = 20;
            this.linkStatesButton.Location = new System.Drawing.Point(100, 146);
            this.linkStatesButton.Name = "linkStatesButton";
            this.linkStatesButton.Size = new System.Drawing.Size(640, 18);
            this.linkStatesButton.EventValueChanged += new StatesButton.StatesButton.DelegateValueChanged(this.InstrumentLinkStatesChange);
            this.linkStatesButton.EventCursorIndexChange += new StatesButton.StatesButton.DelegateCursorIndexChange(this.LinkStatesButtonCursorIndexChange);
            this.linkStatesButton.EventUnhandledKey += new StatesButton.StatesButton.DelegateUnhandledKey(this.linkStatesButtonEventUnhandledKey);
            this.linkStatesButton.EventMouseWheel += new StatesButton.StatesButton.DelegateMouseWheel(this.linkStatesButton_EventMouseWheel);
            this.linkStatesButton.EventGetFocus += new StatesButton.StatesButton.DelegateGetFocus(this.linkStatesButton_EventGetFocus);
            // 
            // shiftRowComponent
            // 
            this.shiftRowComponent.ColumnHeight = 18;
            this.shiftRowComponent.ColumnWidth = 20;
            this.shiftRowComponent.Font = new System.Drawing.Font("Lucida Console", 7F);
            this.shiftRowComponent.Location = new System.Drawing.Point(100, 166);
            this.shiftRowComponent.MaximumValue = 7;
            this.shiftRowComponent.MinimumNumberDigitsToDisplay = 1;
            this.shiftRowComponent.MinimumValue = 0;
            this.shiftRowComponent.Name = "shiftRowComponent";
            this.shiftRowComponent.Size = new System.Drawing.Size(640, 18);
            this.shiftRowComponent.EventValueChange += new WellaFen.Components.RowComponent.DelegateValueChange(this.InstrumentShiftEventValueChange);
            this.shiftRowComponent.EventCursorIndexChange += new WellaFen.Components.RowComponent.DelegateCursorIndexChange(this.InstrumentShiftCursorIndexChange);
            this.shiftRowComponent.EventUnhandledKey += new WellaFen.Components.RowComponent.DelegateUnhandledKey(this.shiftRowEventUnhandledKey);
            this.shiftRowComponent.EventMouseWheel += new WellaFen.Components.RowComponent.DelegateMouseWheel(this.shiftRowComponent_EventMouseWheel);
            this.shiftRowComponent.EventGetFocus += new WellaFen.Components.RowComponent.DelegateGetFocus(this.shiftRowComponent_EventGetFocus);
            // 
            // hardwareFrequencyRowComponent
            // 
            this.hardwareFrequencyRowComponent.ColumnHeight = 18;
            this.hardwareFrequencyRowComponent.ColumnWidth = 20;
            this.hardwareFrequencyRowComponent.Font = new System.Drawing.Font("Lucida Console", 7F);
            this.hardwareFrequencyRowComponent.Location = new System.Drawing.Point(100, 186);
            this.hardwareFrequencyRowComponent.MaximumValue = 65535;
            this.hardwareFrequencyRowComponent.MinimumNumberDigitsToDisplay = 4;
            this.hardwareFrequencyRowComponent.MinimumValue = 0;
            this.hardwareFrequencyRowComponent.Name = "hardwareFrequencyRowComponent";
            this.hardwareFrequencyRowComponent.Size = new System.Drawing.Size(640, 18);
            this.hardwareFrequencyRowComponent.ZeroToAuto = true;
            this.hardwareFrequencyRowComponent.EventValueChange += new WellaFen.Components.RowComponent.DelegateValueChange(this.InstrumentHardwareFrequencyEventValueChange);
            this.hardwareFrequencyRowComponent.EventCursorIndexChange += new WellaFen.Components.RowComponent.DelegateCursorIndexChange(this.InstrumentHardwareFrequencyCursorIndexChange);
            this.hardwareFrequencyRowComponent.EventUnhandledKey += new WellaFen.Components.RowComponent.DelegateUnhandledKey(this.hardwareFrequencyEventUnhandledKey);
            this.hardwareFrequencyRowComponent.EventMouseWheel += new WellaFen.Components.RowComponent.DelegateMouseWheel(this.hardwareFrequencyRowComponent_EventMouseWheel);
            this.hardwareFrequencyRowComponent.EventGetFocus += new WellaFen.Components.RowComponent.DelegateGetFocus(this.hardwareFrequencyRowComponent_EventGetFocus);
            // 
            // hardwareArpeggioRowComponent
            // 
            this.hardwareArpeggioRowComponent.ColumnHeight = 18;
            this.hardwareArpeggioRowComponent.ColumnWidth = 20;
            this.hardwareArpeggioRowComponent.Font = new System.Drawing.Font("Lucida Console", 7F);
            this.hardwareArpeggioRowComponent.Location = new System.Drawing.Point(100, 206);
            this.hardwareArpeggioRowComponent.MaximumValue = 95;
            this.hardwareArpeggioRowComponent.MinimumNumberDigitsToDisplay = 2;
            this.hardwareArpeggioRowComponent.MinimumValue = -95;
            this.hardwareArpeggioRowComponent.Name = "hardwareArpeggioRowComponent";
            this.hardwareArpeggioRowComponent.Size = new System.Drawing.Size(640, 18);
            this.hardwareArpeggioRowComponent.EventValueChange += new WellaFen.Components.RowComponent.DelegateValueChange(this.InstrumentHardwareArpeggioEventValueChange);
            this.hardwareArpeggioRowComponent.EventCursorIndexChange += new WellaFen.Components.RowComponent.DelegateCursorIndexChange(this.InstrumentHardwareArpeggioCursorIndexChange);
            this.hardwareArpeggioRowComponent.EventUnhandledKey += new WellaFen.Components.RowComponent.DelegateUnhandledKey(this.hardwareArpeggioRowEventUnhandledKey);
            this.hardwareArpeggioRowComponent.EventMouseWheel += new WellaFen.Components.RowComponent.DelegateMouseWheel(this.hardwareArpeggioRowComponent_EventMouseWheel);
            this.hardwareArpeggioRowComponent.EventGetFocus += new WellaFen.Components.RowComponent.DelegateGetFocus(this.hardwareArpeggioRowComponent_EventGetFocus);
            // 
            // hardwarePitchRowComponent
            // 
            this.hardwarePitchRowComponent.ColumnHeight = 18;
            this.hardwarePitchRowComponent.ColumnWidth = 20;
            this.hardwarePitchRowComponent.Font = new System.Drawing.Font("Lucida Console", 7F);
            this.hardwarePitchRowComponent.Location = new System.Drawing.Point(100, 226);
            this.hardwarePitchRowComponent.MaximumValue = 4095;
            this.hardwarePitchRowComponent.MinimumNumberDigitsToDisplay = 3;
            this.hardwarePitchRowComponent.MinimumValue = -4095;
            this.hardwarePitchRowComponent.Name = "hardwarePitchRowComponent";
            this.hardwarePitchRowComponent.Size = new System.Drawing.Size(640, 18);
            this.hardwarePitchRowComponent.EventValueChange += new WellaFen.Components.RowComponent.DelegateValueChange(this.InstrumentHardwarePitchEventValueChange);
            this.hardwarePitchRowComponent.EventCursorIndexChange += new WellaFen.Components.RowComponent.DelegateCursorIndexChange(this.InstrumentHardwarePitchCursorIndexChange);
            this.hardwarePitchRowComponent.EventUnhandledKey += new WellaFen.Components.RowComponent.DelegateUnhandledKey(this.hardwarePitchRowEventUnhandledKey);
            this.hardwarePitchRowComponent.EventMouseWheel += new WellaFen.Components.RowComponent.DelegateMouseWheel(this.hardwarePitchRowComponent_EventMouseWheel);
            this.hardwarePitchRowComponent.EventGetFocus += new WellaFen.Components.RowComponent.DelegateGetFocus(this.hardwarePitchRowComponent_EventGetFocus);
            // 
            // enveloppeDiagramComponent
            // 
            this.enveloppeDiagramComponent.ColumnHeight = 128;
            this.enveloppeDiagramComponent.ColumnWidth = 20;
            this.enveloppeDiagramComponent.Location = new System.Drawing.Point(100, 248);
            this.enveloppeDiagramComponent.MaximumValue = 15;
            this.enveloppeDiagramComponent.Name = "enveloppeDiagramComponent";
            this.enveloppeDiagramComponent.NumberLength = 1;
            this.enveloppeDiagramComponent.OffsetColumnsX = 0;
            this.enveloppeDiagramComponent.Size = new System.Drawing.Size(640, 138);
            this.enveloppeDiagramComponent.EventValueChange += new DiagramComponentNamespace.DiagramComponent.DelegateValueChange(this.EnvelopeDiagramValueChange);
            this.enveloppeDiagramComponent.EventRetrigChange += new DiagramComponentNamespace.DiagramComponent.DelegateRetrigChange(this.EnvelopeDiagramRetrigChange);
            this.enveloppeDiagramComponent.EventCursorIndexChange += new DiagramComponentNamespace.DiagramComponent.DelegateCursorIndexChange(this.EnveloppeDiagramCursorIndexChange);
            this.enveloppeDiagramComponent.EventUnhandledKey += new DiagramComponentNamespace.DiagramComponent.DelegateUnhandledKey(this.enveloppeDiagramEventUnhandledKey);
            this.enveloppeDiagramComponent.EventMouseWheel += new DiagramComponentNamespace.DiagramComponent.DelegateMouseWheel(this.enveloppeDiagramComponent_EventMouseWheel);
            this.enveloppeDiagramComponent.EventGetFocus += new DiagramComponentNamespace.DiagramComponent.DelegateGetFocus(this.enveloppeDiagramComponent_EventGetFocus);
            // 
            // noiseDiagramComponent
            // 
            this.noiseDiagramComponent.ColumnHeight = 64;
            this.noiseDiagramComponent.ColumnWidth = 20;
            this.noiseDiagramComponent.Location = new System.Drawing.Point(100, 388);
            this.noiseDiagramComponent.MaximumValue = 31;
            this.noiseDiagramComponent.Name = "noiseDiagramComponent";
            this.noiseDiagramComponent.NumberLength = 2;
            this.noiseDiagramComponent.OffsetColumnsX = 0;
            this.noiseDiagramComponent.Size = new System.Drawing.Size(640, 74);
            this.noiseDiagramComponent.EventValueChange += new DiagramComponentNamespace.DiagramComponent.DelegateValueChange(this.NoiseDiagramValueChange);
            this.noiseDiagramComponent.EventCursorIndexChange += new DiagramComponentNamespace.DiagramComponent.DelegateCursorIndexChange(this.NoiseDiagramCursorIndexChange);
            this.noiseDiagramComponent.EventUnhandledKey += new DiagramComponentNamespace.DiagramComponent.DelegateUnhandledKey(this.noiseDiagramEventUnhandledKey);
            this.noiseDiagramComponent.EventMouseWheel += new DiagramComponentNamespace.DiagramComponent.DelegateMouseWheel(this.noiseDiagramComponent_EventMouseWheel);
            this.noiseDiagramComponent.EventGetFocus += new DiagramComponentNamespace.DiagramComponent.DelegateGetFocus(this.noiseDiagramComponent_EventGetFocus);
            // 
            // instrumentScrollBar
            // 
            this.instrumentScrollBar.LargeChange = 16;
            this.instrumentScrollBar.Location = new System.Drawing.Point(100, 464);
            this.instrumentScrollBar.Maximum = 256;
            this.instrumentScrollBar.Name = "instrumentScrollBar";
            this.instrumentScrollBar.Size = new System.Drawing.Size(640, 17);
            this.instrumentScrollBar.ValueChanged += new System.EventHandler(this.instrumentScrollBar_ValueChanged);
            // 
            // exportAsYMFileDialog
            // 
            this.exportAsYMFileDialog.DefaultExt = "ym";
            this.exportAsYMFileDialog.Filter = "YM files (*.ym)|*.ym";
            // 
            // exportAsWAVFileDialog
            // 
            this.exportAsWAVFileDialog.DefaultExt = "wav";
            this.exportAsWAVFileDialog.Filter = "WAV files (*.wav)|*.wav";
            // 
            // saveSongDialog
            // 
            this.saveSongDialog.DefaultExt = "aks";
            this.saveSongDialog.Filter = "WellaFen songs (*.aks)|*.aks";
            // 
            // saveSongAsDialog
            // 
            this.saveSongAsDialog.DefaultExt = "aks";
            this.saveSongAsDialog.Filter = "WellaFen songs (*.aks)|*.aks";
            // 
            // saveInstrumentDialog
            // 
            this.saveInstrumentDialog.DefaultExt = "aki";
            this.saveInstrumentDialog.Filter = "WellaFen instruments (*.aki)|*.aki";
            // 
            // generateSongSaveFileDialog
            // 
            this.generateSongSaveFileDialog.DefaultExt = "bin";
            this.generateSongSaveFileDialog.Filter = "Binary files (*.bin)|*.bin";
            // 
            // openSongDialog
            // 
            this.openSongDialog.DefaultExt = "aks";
            this.openSongDialog.Filter = "Songs (*.aks;*.sks)|*.aks;*.sks|WellaFen songs (*.aks)|*.aks|SKS songs (*.sks)|*.sks|All files (*.*)|*.*";
            // 
            // openInstrumentDialog
            // 
            this.openInstrumentDialog.DefaultExt = "aki";
            this.openInstrumentDialog.Filter = "WellaFen instruments (*.aki)|*.aki";
            // 
            // Form1
            // 
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(1000, 662);
            this.Controls.Add(this.tabControlMain);
            this.Controls.Add(this.instrumentsListBox);
            this.Controls.Add(this.instrumentListToolStrip);
            this.Controls.Add(this.linkerDGV);
            this.Controls.Add(this.specialTrackLabel);
            this.Controls.Add(this.heightLabel);
            this.Controls.Add(this.transpose3Label);
            this.Controls.Add(this.transpose2Label);
            this.Controls.Add(this.transpose1Label);
            this.Controls.Add(this.linkerToolStrip);
            this.Controls.Add(this.volumeEqualizer3);
            this.Controls.Add(this.volumeEqualizer2);
            this.Controls.Add(this.volumeEqualizer1);
            this.Controls.Add(this.channelsOnOffButtons);
            this.Controls.Add(this.replayFrequencyComboBox);
            this.Controls.Add(this.octaveNumericUpDown);
            this.Controls.Add(this.editStepNumericUpDown);
            this.Controls.Add(this.speedNumericUpDown);
            this.Controls.Add(this.mainToolStrip);
            this.Controls.Add(this.mainMenuStrip);
            this.Icon = WellaFen.Properties.Resources.wellafen;
            this.MainMenuStrip = this.mainMenuStrip;
            this.Name = "Form1";
            this.Text = "WellaFen";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Form1_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Form1_DragEnter);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Resize += new System.EventHandler(this.Form1_Resize);
            this.mainMenuStrip.ResumeLayout(false);
            this.mainMenuStrip.PerformLayout();
            this.mainToolStrip.ResumeLayout(false);
            this.mainToolStrip.PerformLayout();
            this.linkerToolStrip.ResumeLayout(false);
            this.linkerToolStrip.PerformLayout();
            this.instrumentListToolStrip.ResumeLayout(false);
            this.instrumentListToolStrip.PerformLayout();
            this.toolStripPatternViewer.ResumeLayout(false);
            this.toolStripPatternViewer.PerformLayout();
            this.instrumentEditorToolStrip.ResumeLayout(false);
            this.instrumentEditorToolStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.speedNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.editStepNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.octaveNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.instrumentSpeedNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.linkerDGV)).EndInit();
            this.patternViewerOptionsComponentsPanel.ResumeLayout(false);
            this.patternViewerOptionsComponentsPanel.PerformLayout();
            this.tabInstrument.ResumeLayout(false);
            this.tabInstrument.PerformLayout();
            this.tabPattern.ResumeLayout(false);
            this.tabControlMain.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip mainMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator fileSeparator1;
        private System.Windows.Forms.ToolStripMenuItem openInstrumentToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveInstrumentToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator fileSeparator2;
        private System.Windows.Forms.ToolStripMenuItem exportAsYMToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportAsWAVToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem generateAKSSongToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator fileSeparator3;
        private System.Windows.Forms.ToolStripMenuItem quitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem songToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem songInformationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem setupToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem playToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem playSongToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem playSongFromStartToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem playPatternToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem playPatternFromStartToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem stopToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStrip mainToolStrip;
        private System.Windows.Forms.ToolStripButton stopButtonMainToolStrip;
        private System.Windows.Forms.ToolStripButton playSongButtonMainToolStrip;
        private System.Windows.Forms.ToolStripButton playSongFromStartButtonMainToolStrip;
        private System.Windows.Forms.ToolStripButton playPatternButtonMainToolStrip;
        private System.Windows.Forms.ToolStripButton playPatternFromStartButtonMainToolStrip;
        private System.Windows.Forms.ToolStrip linkerToolStrip;
        private System.Windows.Forms.ToolStripButton addLinkerToolStripButton;
        private System.Windows.Forms.ToolStripButton duplicateLinkerToolStripButton;
        private System.Windows.Forms.ToolStripButton deleteLinkerToolStripButton;
        private System.Windows.Forms.ToolStripButton moveUpLinkerToolStripButton;
        private System.Windows.Forms.ToolStripButton moveDownLinkerToolStripButton;
        private System.Windows.Forms.ToolStripButton viewLinkerToolStripButton;
        private System.Windows.Forms.ToolStrip instrumentListToolStrip;
        private System.Windows.Forms.ToolStripButton InstrumentListToolStripCreate;
        private System.Windows.Forms.ToolStripButton InstrumentListToolStripClear;
        private System.Windows.Forms.ToolStripButton InstrumentListToolStripDuplicate;
        private System.Windows.Forms.ToolStrip toolStripPatternViewer;
        private System.Windows.Forms.ToolStripButton followScrollingButtonToolStripPatternViewer;
        private System.Windows.Forms.ToolStripButton editButtonToolStripPatternViewer;
        private System.Windows.Forms.ToolStripButton polyphonyToolStripButton;
        private System.Windows.Forms.ToolStrip instrumentEditorToolStrip;
        private System.Windows.Forms.ToolStripButton deleteColumnToolStripButton;
        private System.Windows.Forms.ToolStripButton duplicateColumnToolStripButton;
        private System.Windows.Forms.ToolStripButton InsertItemToolStripButton;
        private System.Windows.Forms.ToolStripButton DeleteItemToolStripButton;
        private System.Windows.Forms.ToolStripButton spreadItemsToolStripButton;
        private System.Windows.Forms.NumericUpDown speedNumericUpDown;
        private System.Windows.Forms.NumericUpDown editStepNumericUpDown;
        private System.Windows.Forms.NumericUpDown octaveNumericUpDown;
        private System.Windows.Forms.ComboBox replayFrequencyComboBox;
        private WellaFen.Components.OnOffButtons channelsOnOffButtons;
        private WellaFen.Components.VolumeEqualizer volumeEqualizer1;
        private WellaFen.Components.VolumeEqualizer volumeEqualizer2;
        private WellaFen.Components.VolumeEqualizer volumeEqualizer3;
        private System.Windows.Forms.Label transpose1Label;
        private System.Windows.Forms.Label transpose2Label;
        private System.Windows.Forms.Label transpose3Label;
        private System.Windows.Forms.Label heightLabel;
        private System.Windows.Forms.Label specialTrackLabel;
        private IntervalHexaDataGridViewComponent.IntervalHexaDataGridView linkerDGV;
        private System.Windows.Forms.ListBox instrumentsListBox;
        private System.Windows.Forms.TabControl tabControlMain;
        private System.Windows.Forms.TabPage tabPattern;
        private System.Windows.Forms.TabPage tabInstrument;
        private System.Windows.Forms.Panel patternViewerOptionsComponentsPanel;
        private System.Windows.Forms.TextBox channel1TrackNameTextBox;
        private System.Windows.Forms.TextBox channel2TrackNameTextBox;
        private System.Windows.Forms.TextBox channel3TrackNameTextBox;
        private WellaFen.ColorComboBox colorComboBoxTrack1;
        private WellaFen.ColorComboBox colorComboBoxTrack2;
        private WellaFen.ColorComboBox colorComboBoxTrack3;
        private WellaFen.ColorComboBox colorComboBoxTrack4;
        private WellaFen.PatternViewerComponent myPatternViewerComponent;
        private System.Windows.Forms.TextBox instrumentNameTextBox;
        private System.Windows.Forms.NumericUpDown instrumentSpeedNumericUpDown;
        private System.Windows.Forms.CheckBox instrumentRetrigCheckBox;
        private System.Windows.Forms.Button instrumentPlayButton;
        private System.Windows.Forms.Button instrumentStopButton;
        private WellaFen.Components.InstrumentLineIndexComponent instrumentLineIndexComponent;
        private StatesButton.StatesButton soundStatesButton;
        private StatesButton.StatesButton linkStatesButton;
        private DiagramComponentNamespace.DiagramComponent enveloppeDiagramComponent;
        private DiagramComponentNamespace.DiagramComponent noiseDiagramComponent;
        private WellaFen.Components.RowComponent soundFrequencyRowComponent;
        private WellaFen.Components.RowComponent soundArpeggioRowComponent;
        private WellaFen.Components.RowComponent soundPitchRowComponent;
        private WellaFen.Components.RowComponent shiftRowComponent;
        private WellaFen.Components.RowComponent hardwareFrequencyRowComponent;
        private WellaFen.Components.RowComponent hardwareArpeggioRowComponent;
        private WellaFen.Components.RowComponent hardwarePitchRowComponent;
        private System.Windows.Forms.HScrollBar instrumentScrollBar;
        private System.Windows.Forms.SaveFileDialog exportAsYMFileDialog;
        private System.Windows.Forms.SaveFileDialog exportAsWAVFileDialog;
        private System.Windows.Forms.SaveFileDialog saveSongDialog;
        private System.Windows.Forms.SaveFileDialog saveSongAsDialog;
        private System.Windows.Forms.SaveFileDialog saveInstrumentDialog;
        private System.Windows.Forms.SaveFileDialog generateSongSaveFileDialog;
        private System.Windows.Forms.OpenFileDialog openSongDialog;
        private System.Windows.Forms.OpenFileDialog openInstrumentDialog;
    }
}
