/*
 * A modal dialog shows a song's metadata, master clock, sample channel, initial speed and
 * highlight for editing, along with an estimated duration. The constructor copies values from a
 * Song into the controls, then clears the change flag that those assignments raised through the
 * controls' change handlers. Every edit handler sets that flag again. On OK, if the flag is set,
 * the control values are copied into private fields, which the caller reads through the public
 * properties once the dialog returns. A custom master clock outside the allowed range keeps the
 * dialog open and shows an error message.
 */
using System;
using System.Windows.Forms;

namespace WellaFen
{
    public partial class SongInformation : Form
    {
        /// <summary>
        /// Serves both as the lower bound for a custom clock and as the value of the 1 MHz preset;
        /// the upper bound below limits custom entries only.
        /// </summary>
        private const int MinMasterFrequency = 1000000;
        private const int MaxMasterFrequency = 4000000;

        /// <summary>
        /// Set by every control change handler and cleared after construction and on Cancel;
        /// okButton_Click copies control values into the fields below only when it is true.
        /// </summary>
        private bool _areChanges;
        /// <summary>
        /// None of these fields is loaded from the Song; okButton_Click fills most of them from the
        /// controls, so until an OK with changes they keep their defaults (null or zero).
        /// </summary>
        private string _author;
        private string _songName;
        private string _comments;
        private string _dosName;
        private int _beginningSpeed;
        private string _formatVersion;
        private int _masterFrequency;
        private int _highlight;
        private int _samplesChannel;

        /// <summary>
        /// Read by the caller after the dialog closes: false after Cancel, otherwise true if any
        /// edit fired a handler, even one later changed back.
        /// </summary>
        public bool AreChanges
        {
            get
            {
                return _areChanges;
            }
            set
            {
                _areChanges = value;
            }
        }

        public string Author
        {
            get
            {
                return _author;
            }
            set
            {
                _author = value;
            }
        }

        public string SongName
        {
            get
            {
                return _songName;
            }
            set
            {
                _songName = value;
            }
        }

        public string Comments
        {
            get
            {
                return _comments;
            }
            set
            {
                _comments = value;
            }
        }

        public string DOSName
        {
            get
            {
                return _dosName;
            }
            set
            {
                _dosName = value;
            }
        }

        public int BeginningSpeed
        {
            get
            {
                return _beginningSpeed;
            }
            set
            {
                _beginningSpeed = value;
            }
        }


        public string FormatVersion
        {
            get
            {
                return _formatVersion;
            }
            set
            {
                _formatVersion = value;
            }
        }

        public int MasterFrequency
        {
            get
            {
                return _masterFrequency;
            }
            set
            {
                _masterFrequency = value;
            }
        }

        /// <summary>
        /// Holds the highlight step itself (2 to 8), not the combo index; okButton_Click does the
        /// conversion.
        /// </summary>
        public int Highlight
        {
            get
            {
                return _highlight;
            }
            set
            {
                _highlight = value;
            }
        }

        public int SamplesChannel
        {
            get
            {
                return _samplesChannel;
            }
            set
            {
                _samplesChannel = value;
            }
        }
        private void SongInformation_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Each control assignment below fires its change handler, so the change flag is reset only
        /// after all of them have run.
        /// </summary>
        public SongInformation(Song mySong)
        {
            InitializeComponent();
            authorTextBox.Text = mySong.Author;
            songNameTextBox.Text = mySong.Name;
            commentsTextBox.Text = mySong.Comments;
            dosNameTextBox.Text = mySong.DOSName;
            // The designer already limits this control to 1..255 and the sample channel to 1..3,
            // so a Song value outside those ranges makes the Value setter throw
            // ArgumentOutOfRangeException; the Minimum and Maximum lines after it repeat the
            // designer's range.
            beginningSpeedNumericUpDown.Value = mySong.BeginningSpeed;
            formatTextBox.Text = mySong.Version;
            sampleChannelNumericUpDown.Value = mySong.SamplesChannel;
            beginningSpeedNumericUpDown.Minimum = 1;
            beginningSpeedNumericUpDown.Maximum = 255;
            
            // A known clock selects its preset button. Any other value, such as 3000000, selects
            // Custom and shows its digits, and the text box's TextChanged handler also checks
            // Custom.
            switch (mySong.MasterFrequency)
            {
                case MinMasterFrequency:
                    freq1MhzRadioButton.Checked = true;
                    break;
                case 1750000:
                    freq1_75MhzRadioButton.Checked = true;
                    break;
                case 1773400:
                    freq1_7734MhzRadioButton.Checked = true;
                    break;
                case 2000000:
                    freq2MhzRadioButton.Checked = true;
                    break;
                default:
                    freqCustomRadioButton.Checked = true;
                    freqCustomTextBox.Text = mySong.MasterFrequency.ToString();
                    break;
            }
            // Item 0 is "Off" and items 1 to 7 hold the numbers 2 to 8, so a highlight h sits at
            // index h - 1: a highlight of 4 selects index 3, which shows 4.
            highlightComboBox.Items.Clear();
            highlightComboBox.Items.Add("Off");
            for (int index = 2; index <= 8; index++)
            {
                highlightComboBox.Items.Add(index);
            }
            if (mySong.Highlight == 0)
            {
                highlightComboBox.SelectedIndex = 0;
            }
            else
            {
                highlightComboBox.SelectedIndex = mySong.Highlight - 1;
            }
            _areChanges = false;
            // The duration is the estimate divided by the replay rate in Hz, in whole seconds
            // because integer division truncates: 9000 / 50 gives 180 s, shown as "3mns 0s".
            int sizeBytes = EstimateSongLength.EstimateSongLengthAction(mySong);
            int durationInSeconds = sizeBytes / Song.ReplayFrequencyToHz(mySong.Frequency);
            int minutes = durationInSeconds / 60;
            int seconds = durationInSeconds % 60;
            durationTextBox.Text = minutes.ToString() + "mns " + seconds.ToString() + "s";
        }

        /// <summary>
        /// Clearing the flag makes AreChanges report false to the caller, whatever was edited.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e)
        {
            _areChanges = false;
            Close();
        }

        /// <summary>
        /// Copies control values into the fields only when something changed, then sets
        /// DialogResult to OK, which closes a modally shown form. A bad custom clock leaves the
        /// result unset, so the dialog stays open for correction.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            bool error = false;

            if (_areChanges)
            {
                _author = authorTextBox.Text;
                _songName = songNameTextBox.Text;
                _comments = commentsTextBox.Text;
                _dosName = dosNameTextBox.Text;
                _beginningSpeed = (int)beginningSpeedNumericUpDown.Value;
                _samplesChannel = (int)sampleChannelNumericUpDown.Value;

                if (freq1MhzRadioButton.Checked)
                {
                    _masterFrequency = MinMasterFrequency;
                }
                else
                {
                    if (freq1_75MhzRadioButton.Checked)
                    {
                        _masterFrequency = 1750000;
                    }
                    else
                    {
                        if (freq1_7734MhzRadioButton.Checked)
                        {
                            _masterFrequency = 1773400;
                        }
                        else
                        {
                            if (freq2MhzRadioButton.Checked)
                            {
                                _masterFrequency = 2000000;
                            }
                            else
                            {
                                // Custom Master Frequency
                                error = !Int32.TryParse(freqCustomTextBox.Text, out _masterFrequency);
                                // If TryParse fails on non-numeric text, _masterFrequency is left
                                // at 0. Otherwise the range check is inclusive: "4000000" passes,
                                // while "4000001" and "500000" fail.
                                if (!error)
                                {
                                    error = _masterFrequency < MinMasterFrequency || _masterFrequency > MaxMasterFrequency;
                                }
                                // By this point the text fields, speed and channel have already
                                // been copied, so they keep the edited values even though the
                                // dialog stays open.
                                if (error)
                                {
                                    MessageBox.Show("Please enter a frequency between 1000000 and 4000000 Hz", "Incorrect Master Frequency", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                        }
                    }
                }
                // An index i above 0 maps back to highlight i + 1, so index 3 gives 4. Index 0
                // ("Off") assigns nothing here and leaves _highlight unchanged.
                if (highlightComboBox.SelectedIndex > 0)
                {
                    _highlight = highlightComboBox.SelectedIndex + 1;
                }
            }
            if (!error)
            {
                // Only OK gives the dialog this result: closed any other way, it changes nothing.
                DialogResult = DialogResult.OK;
            }
        }

        /// <summary>
        /// Typing a custom value selects the Custom button, so okButton_Click parses this text
        /// instead of using a preset.
        /// </summary>
        private void freqCustomTextBox_TextChanged(object sender, EventArgs e)
        {
            freqCustomRadioButton.Checked = true;
            _areChanges = true;
        }

        /// <summary>
        /// This handler and those below only raise the change flag; none of them checks the input.
        /// </summary>
        private void songNameTextBox_TextChanged(object sender, EventArgs e)
        {
            _areChanges = true;
        }

        private void authorTextBox_TextChanged(object sender, EventArgs e)
        {
            _areChanges = true;
        }

        private void commentsTextBox_TextChanged(object sender, EventArgs e)
        {
            _areChanges = true;
        }

        private void freq1MhzRadioButton_TextChanged(object sender, EventArgs e)
        {
            _areChanges = true;
        }

        private void freq1_75MhzRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            _areChanges = true;
        }

        private void freq1_7734MhzRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            _areChanges = true;
        }

        private void freq2MhzRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            _areChanges = true;
        }

        private void freqCustomRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            _areChanges = true;
        }

        private void formatTextBox_TextChanged(object sender, EventArgs e)
        {
            _areChanges = true;
        }

        private void dosNameTextBox_TextChanged(object sender, EventArgs e)
        {
            _areChanges = true;
        }

        private void sampleChannelNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            _areChanges = true;
        }

        private void beginningSpeedNumericUpDown_ValueChanged(object sender, EventArgs e)
        {
            _areChanges = true;
        }

        private void highlightComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            _areChanges = true;
        }
    }
}
