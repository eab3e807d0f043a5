/*
 * Drives the main window through WindowDriver.Run, mostly by clicking its menu items and checking
 * the window's controls, its song, its title and the files it writes. Before each click that opens
 * a modal dialog, a test queues that dialog's answer with WhenDialog, one answer per dialog in the
 * order they appear. Any dialog left without an answer is cancelled and fails the test when the
 * driver is disposed. Songs on disk come from SavedSong, which writes TwoPatternSong: two
 * patterns, two instruments and the author "Tester". Tests that quit the window delete the
 * configuration file it writes, so later starts begin from the defaults.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using WellaFen;

namespace WellaFen.Tests
{
    /// <summary>The main window's start and its File, Song and Help menus, as a user works them.</summary>
    public class WindowTests
    {
        /// <summary>
        /// The name may include a subfolder of the temporary folder, which the caller must create
        /// first; the returned full path is what file dialogs are answered with.
        /// </summary>
        private static string SavedSong(string name)
        {
            Song song = TestSongs.TwoPatternSong();
            song.FileName = TestSongs.TempPath(name);
            SaveSong.SaveSongFile(song);
            return song.FileName;
        }

        [Fact]
        public void TheWindowOpensOnANewSong()
        {
            // A new song has one pattern and a single instrument, so the linker shows one row and
            // the list shows one entry.
            WindowDriver.Run(driver =>
            {
                Assert.Equal("WellaFen - Untitled", driver.Window.Text);
                Assert.Equal(1, driver.Get<DataGridView>("linkerDGV").RowCount);
                Assert.Equal(new[] { "01 First Sound" }, driver.Get<ListBox>("instrumentsListBox").Items.Cast<string>());
                Assert.True(driver.Get<PatternViewerComponent>("myPatternViewerComponent").Visible);
                Assert.Equal(2, driver.Get<TabControl>("tabControlMain").TabCount);
                Assert.True(driver.Window.AllowDrop);
            });
        }

        [Fact]
        public void FileMenuOpensSavesAndStartsSongs()
        {
            // Opened from another folder than the working one, where Save must not write.
            Directory.CreateDirectory(TestSongs.TempPath("opened"));
            string opened = SavedSong(Path.Combine("opened", "window-open.aks"));
            string savedAs = TestSongs.TempPath("window-saved-as.aks");
            // Deleted first so that the load after Save As reads only what this run wrote.
            File.Delete(savedAs);
            WindowDriver.Run(driver =>
            {
                driver.WhenDialog(WindowDriver.File(opened));
                driver.Click("openToolStripMenuItem");
                Assert.Equal(2, driver.Get<DataGridView>("linkerDGV").RowCount);
                Assert.Equal(2, driver.Get<ListBox>("instrumentsListBox").Items.Count);
                Assert.Equal("WellaFen - Untitled (window-open.aks)", driver.Window.Text);

                // Index 3 is the 100 Hz entry, as the load below checks; any change marks the song
                // modified, which adds " *" to the title.
                driver.Get<ComboBox>("replayFrequencyComboBox").SelectedIndex = 3;
                Assert.EndsWith(" *", driver.Window.Text);
                // No answer is queued here, so Save must write straight back to the opened file
                // without showing a dialog, and the title loses its " *".
                driver.Click("saveToolStripMenuItem");
                Assert.Equal(Song.replayFrequencies.freq100hz, LoadSong.LoadSongFile(opened).Frequency);
                Assert.Equal("WellaFen - Untitled (window-open.aks)", driver.Window.Text);

                driver.WhenDialog(WindowDriver.File(savedAs));
                driver.Click("saveAsToolStripMenuItem");
                Assert.Equal(2, LoadSong.LoadSongFile(savedAs).Length);
                Assert.Equal("WellaFen - Untitled (window-saved-as.aks)", driver.Window.Text);

                // Marks the song modified again, so each New below asks before dropping it: Cancel
                // keeps the two-pattern song, OK replaces it with a one-pattern song, and both
                // prompts land in messages.
                driver.Get<ComboBox>("replayFrequencyComboBox").SelectedIndex = 2;
                List<string> messages = new List<string>();
                driver.WhenDialog(WindowDriver.Message(DialogResult.Cancel, messages));
                driver.Click("newToolStripMenuItem");
                Assert.Equal(2, driver.Song.Length);
                driver.WhenDialog(WindowDriver.Message(DialogResult.OK, messages));
                driver.Click("newToolStripMenuItem");
                Assert.Equal(1, driver.Song.Length);
                Assert.Equal("WellaFen - Untitled", driver.Window.Text);
                Assert.Equal(2, messages.Count);
            });
        }

        [Fact]
        public void AFileThatIsNoSongIsRefusedAndTheSongKept()
        {
            // Text rather than song data, so loading it fails and the window must keep the song it
            // already holds.
            string notASong = TestSongs.TempPath("window-not-a-song.aks");
            File.WriteAllText(notASong, "not a song");
            WindowDriver.Run(driver =>
            {
                driver.WhenDialog(WindowDriver.File(SavedSong("window-kept.aks")));
                driver.Click("openToolStripMenuItem");
                List<string> messages = new List<string>();
                // Queued in order: the file dialog is answered first, then the error box that the
                // failed load shows.
                driver.WhenDialog(WindowDriver.File(notASong));
                driver.WhenDialog(WindowDriver.Message(DialogResult.OK, messages));
                driver.Click("openToolStripMenuItem");

                Assert.Equal(new[] { "Load song: Unable to load the song." }, messages);
                // Length 2 and the author "Tester" are those of window-kept.aks, loaded before the
                // failed open.
                Assert.Equal(2, driver.Song.Length);
                Assert.Equal("Tester", driver.Song.Author);
            });
        }

        [Fact]
        public void InstrumentsAreSavedAndOpened()
        {
            string instrumentFile = TestSongs.TempPath("First Sound.aki");
            // Deleted so that the load below reads only what Save Instrument wrote.
            File.Delete(instrumentFile);
            WindowDriver.Run(driver =>
            {
                driver.WhenDialog(WindowDriver.File(instrumentFile));
                driver.Click("saveInstrumentToolStripMenuItem");
                Assert.Equal("First Sound", LoadSong.LoadInstrument(instrumentFile).Name);

                // Replaces instrument 1 with a fresh one, so that the name and loop end checked
                // below must come from the opened file.
                driver.Song.SetInstrument(1, new Instrument(true));
                driver.WhenDialog(WindowDriver.File(instrumentFile));
                driver.Click("openInstrumentToolStripMenuItem");

                Assert.Equal(14, driver.Song.GetInstrument(1).LoopEnd);
                Assert.Equal("First Sound", driver.Get<TextBox>("instrumentNameTextBox").Text);
                Assert.Equal("01 First Sound", driver.Get<ListBox>("instrumentsListBox").Items[0]);
            });
        }

        [Fact]
        public void DroppedSongsAndInstrumentsAreOpened()
        {
            string instrumentFile = TestSongs.TempPath("window-dropped.aki");
            Instrument hard = TestSongs.TwoPatternSong().GetInstrument(2);
            SaveSong.SaveInstrument(instrumentFile, hard);
            WindowDriver.Run(driver =>
            {
                // Calls the window's drop handler directly with a FileDrop data object that holds
                // one path, as if a file were dropped from the desktop.
                void Drop(string path)
                {
                    DataObject data = new DataObject(DataFormats.FileDrop, new[] { path });
                    driver.Call("Form1_DragDrop", driver.Window, new DragEventArgs(data, 0, 0, 0, DragDropEffects.All, DragDropEffects.All));
                }

                Drop(SavedSong("window-dropped.aks"));
                Assert.Equal("Tester", driver.Song.Author);
                // An SKS file is imported: the song takes the same folder and name with an .aks
                // extension, and its two instruments named Soft and Hard fill the list.
                Drop(SksFile.Song().Save("window-dropped.sks"));
                Assert.Equal(TestSongs.TempPath("window-dropped.aks"), driver.Song.FileName);
                Assert.Equal(new[] { "01 Soft", "02 Hard" }, driver.Get<ListBox>("instrumentsListBox").Items.Cast<string>());
                Drop(instrumentFile);
                Assert.True(driver.Song.GetInstrument(1).GetIsHard(0));
                Assert.Equal("01 Hard", driver.Get<ListBox>("instrumentsListBox").Items[0]);
            });
        }

        [Fact]
        public void QuitAsksFirstWhenTheSongIsModified()
        {
            WindowDriver.Run(driver =>
            {
                // Marks the song modified, so Quit asks first: Cancel leaves the window open, OK
                // closes and disposes it.
                driver.Get<ComboBox>("replayFrequencyComboBox").SelectedIndex = 1;
                driver.WhenDialog(WindowDriver.Message(DialogResult.Cancel));
                driver.Click("quitToolStripMenuItem");
                Assert.False(driver.Window.IsDisposed);

                driver.WhenDialog(WindowDriver.Message(DialogResult.OK));
                driver.Click("quitToolStripMenuItem");
                Assert.True(driver.Window.IsDisposed);
            });
            // Quitting writes the configuration file, which is deleted so that later starts use
            // the defaults.
            File.Delete(WindowDriver.ConfigurationFile);
        }

        [Fact]
        public void SongInformationChangesTheSong()
        {
            WindowDriver.Run(driver =>
            {
                // Closed by its title bar, the dialog changes nothing.
                string name = driver.Song.Name;
                driver.WhenDialog(dialog =>
                {
                    WindowDriver.Get<TextBox>(dialog, "songNameTextBox").Text = "Lost";
                    dialog.Close();
                });
                driver.Click("songInformationToolStripMenuItem");
                // The name typed before closing is discarded, and the master frequency stays at 1
                // MHz.
                Assert.Equal(new object[] { name, 1000000 }, new object[] { driver.Song.Name, driver.Song.MasterFrequency });

                driver.WhenDialog(dialog =>
                {
                    WindowDriver.Get<TextBox>(dialog, "songNameTextBox").Text = "Tune";
                    WindowDriver.Get<TextBox>(dialog, "authorTextBox").Text = "Someone";
                    WindowDriver.Get<RadioButton>(dialog, "freq2MhzRadioButton").Checked = true;
                    WindowDriver.Press(dialog, "okButton");
                });
                driver.Click("songInformationToolStripMenuItem");

                Assert.Equal(new object[] { "Tune", "Someone", 2000000 }, new object[] { driver.Song.Name, driver.Song.Author, driver.Song.MasterFrequency });
                // The player takes the song's master frequency, and the title shows the new name
                // with " *".
                Assert.Equal(2000000, Player.MasterFrequency);
                Assert.Equal("WellaFen - Tune *", driver.Window.Text);
                // The song is modified, so New asks; after OK the new song brings the player back
                // to 1 MHz.
                driver.WhenDialog(WindowDriver.Message(DialogResult.OK));
                driver.Click("newToolStripMenuItem");
                Assert.Equal(1000000, Player.MasterFrequency);
            });
        }

        [Fact]
        public void SetupValuesApplyAndStayAcrossStarts()
        {
            try
            {
                // No answer is queued for Quit, so it must close without asking; the window then
                // writes the font size to the configuration file.
                WindowDriver.Run(driver =>
                {
                    driver.WhenDialog(dialog =>
                    {
                        ((SetupForm)dialog).fontSizeInPatternViewerNumericUpDown.Value = 20;
                        WindowDriver.Press(dialog, "oKButton");
                    });
                    driver.Click("setupToolStripMenuItem");
                    Assert.Equal(20, driver.Get<PatternViewerComponent>("myPatternViewerComponent").LineHeight);
                    driver.Click("quitToolStripMenuItem");
                });
                // A second window started in a new Run reads that file, so the line height stays
                // at 20.
                WindowDriver.Run(driver =>
                {
                    Assert.Equal(20, driver.Get<PatternViewerComponent>("myPatternViewerComponent").LineHeight);
                });
            }
            finally
            {
                // Deleted in finally so that a failed assertion still leaves no configuration
                // behind for other tests.
                File.Delete(WindowDriver.ConfigurationFile);
            }
        }

        [Fact]
        public void AboutShowsItsDialog()
        {
            WindowDriver.Run(driver =>
            {
                Form shown = null;
                // Keeps the dialog that was shown, so its type can be checked once the click
                // returns.
                driver.WhenDialog(dialog => { shown = dialog; WindowDriver.Press(dialog, "okButton"); });
                driver.Click("aboutToolStripMenuItem");
                Assert.IsType<AboutForm>(shown);
            });
        }
    }
}
