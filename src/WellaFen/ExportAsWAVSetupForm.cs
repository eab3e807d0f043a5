/*
 * Collects sample rate, bit depth and channel count from radio buttons, maps them to Player's
 * output tables, and passes them with the song's period and master frequency to
 * ExportAsWAV.ExportAsWAVFile from the Export click handler. The export is awaited in that
 * handler, and progress arrives through a static ExportAsWAV event that the constructor subscribes
 * to, which drives the progress bar. Song and Filename must be set before Export is pressed, and
 * the form closes after reporting the result.
 */
using System;
using System.Windows.Forms;

namespace WellaFen
{
    public partial class ExportAsWAVSetupForm : Form
    {
        // Song to export.
        Song _song;

        // Options.
        int _frequency;
        int _bitRate;
        int _nbChannels;
        int _period;
        int _masterFrequency;

        // File to export to.
        string _filename;

        // Set this before launching the form.
        public Song Song
        {
            // Write-only; OKButton_Click dereferences _song, so a missing value fails there.
            set { _song = value; }
        }

        public string Filename
        {
            set { _filename = value; }
        }

        public ExportAsWAVSetupForm()
        {
            InitializeComponent();

            // Link to the ExportAsWAV progress events.
            ExportAsWAV.EventProgressReport += new ExportAsWAV.DelegateProgressReport(this.ExportAsWAV_EventProgressReport);
        }

        private void ExportAsWAVSetupForm_Load(object sender, EventArgs e)
        {
            // Initializes the form.
            OKButton.Enabled = true;
            cancelButton.Enabled = true;
            // Resets state on every load so the bar starts empty.
            exportProgressBar.Value = 0;
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // Stores the choices.
            if (sampleRateRadioButton1.Checked)
            {
                // Button order maps to table index: first button 0, second 1, otherwise index 2,
                // which is the third button, checked by default.
                _frequency = Player.FrequenciesAvailableSoundCardOutput[0];
            }
            else if(sampleRateRadioButton2.Checked)
            {
                _frequency = Player.FrequenciesAvailableSoundCardOutput[1];
            }
            else
            {
                _frequency = Player.FrequenciesAvailableSoundCardOutput[2];
            }

            if (bitRateRadioButton1.Checked)
            {
                _bitRate = Player.BitRateAvailableSoundCardOutput[0];
            }
            else
            {
                _bitRate = Player.BitRateAvailableSoundCardOutput[1];
            }

            if (nbChannelsRadioButton1.Checked)
            {
                // Mono gives 1 channel; any other state, Stereo by default, gives 2.
                _nbChannels = 1;
            }
            else
            {
                _nbChannels = 2;
            }

            // Gets from the parent.
            _period = Song.FrequencyToPeriod(_song.Frequency);
            _masterFrequency = _song.MasterFrequency;

            // Exports the song either as wav.
            OKButton.Enabled = false;
            // Both buttons stay disabled until Close, so the export cannot be started twice.
            cancelButton.Enabled = false;
            exportProgressBar.Value = 0;

            // A true result shows success and false shows an error; both paths then close the
            // form.
            if (ExportAsWAV.ExportAsWAVFile(
                _song,
                _filename,
                _frequency,
                _bitRate,
                _nbChannels,
                _period,
                _masterFrequency))
            {
                MessageBox.Show("WAV export successful.", "Export as WAV", MessageBoxButtons.OK);
            }
            else
            {
                MessageBox.Show("Unable to Export as WAV.", "Export as WAV", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            Close();
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Closes the form.
            Close();
        }


        /// <summary>
        /// When the export is on going.
        /// </summary>
        /// <param name="progress">Progress.</param>
        /// <param name="maximum">Maximum.</param>
        void ExportAsWAV_EventProgressReport(int progress, int maximum)
        {
            exportProgressBar.Maximum = maximum;
            // Maximum is set before Value so a progress above the old maximum does not throw.
            exportProgressBar.Value = progress;
        }
    }
}
