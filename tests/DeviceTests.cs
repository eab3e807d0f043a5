/*
 * Drives the main window through its setup dialog to check MIDI input and the serial sound output
 * from start to end. The MIDI test appends note messages to a file named by an environment
 * variable, then checks which of them land in the pattern and which reach the instrument test. The
 * output test starts an external process that creates a file named COM1 in the temp folder and
 * records what it receives, then checks the first and last frames the player sends. Each test puts
 * back the static state it changed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using WellaFen;

namespace WellaFen.Tests
{
    /// <summary>The window's MIDI input and CPC Booster output, through the stand-in devices.</summary>
    public class DeviceTests
    {
        /// <summary>
        /// Pumps the window's messages in 20 ms steps until the condition holds or about two
        /// seconds pass; it does not fail on timeout, so the asserts after it report the failure.
        /// </summary>
        private static void PumpUntil(Func<bool> condition)
        {
            for (int wait = 0; wait < 100 && !condition(); wait++)
                WindowDriver.Pump(20);
        }

        [Fact]
        public void MidiNotesAreWrittenInThePatternOrPlayed()
        {
            string midi = TestSongs.TempPath("midi-in.txt");
            File.WriteAllText(midi, "");
            // Points MIDI input at the file; the variable is cleared in finally so that later
            // tests do not read it.
            Environment.SetEnvironmentVariable("WINMM_MIDIIN_FILE", midi);
            try
            {
                WindowDriver.Run(driver =>
                {
                    // The setup lists the stand-in's device; choosing it opens it, to hear channel 1 only.
                    driver.WhenDialog(dialog =>
                    {
                        ComboBox devices = WindowDriver.Get<ComboBox>(dialog, "midiInDevicesComboBox");
                        Assert.Equal("MIDI in stand-in", devices.Items[1]);
                        devices.SelectedIndex = 1;
                        WindowDriver.Get<ComboBox>(dialog, "midiInChannelsComboBox").SelectedIndex = 1;
                        WindowDriver.Press(dialog, "oKButton");
                    });
                    driver.Click("setupToolStripMenuItem");
                    driver.Click("editButtonToolStripPatternViewer");

                    // Two notes, a note-off, a note of channel 2, a note-on of velocity 0, and a third note.
                    File.AppendAllText(midi, "90 3C 64\n90 3E 64\n80 3C 00\n91 40 64\n90 40 00\n90 41 64\n");
                    PumpUntil(() => driver.Song.GetNote(0, 1, 2) == 0x41);
                    Assert.Equal(new[] { 0x3C, 0x3E, 0x41 }, Enumerable.Range(0, 3).Select(line => driver.Song.GetNote(0, 1, line)));
                    Assert.True(driver.Song.GetCell(0, 1, 3).IsCellEmpty());

                    // With the focus on the instrument test, a note plays.
                    driver.Call("instrumentPlayButton_Enter", driver.Window, EventArgs.Empty);
                    File.AppendAllText(midi, "90 45 64\n");
                    PumpUntil(() => driver.Get<int>("instrumentNoteToPlay") == 0x45);
                    Assert.Equal(0x45, driver.Get<int>("instrumentNoteToPlay"));
                    Assert.True(Player.IsPlaying);
                    driver.Click("stopButtonMainToolStrip");
                    Assert.True(driver.Song.GetCell(0, 1, 3).IsCellEmpty());
                });
            }
            finally
            {
                Environment.SetEnvironmentVariable("WINMM_MIDIIN_FILE", null);
                // Puts the static channel setting, which the dialog changed, back to 0 for the
                // tests that follow.
                MidiIn.MidiInDevice.MidiInChannelsUsed = 0;
            }
        }

        [Fact]
        public void TheBoosterReceivesAFrameATickAndASilentOneAtTheStop()
        {
            string frames = TestSongs.TempPath("booster-frames.txt");
            string port = TestSongs.TempPath("COM1");
            File.Delete(frames);
            File.Delete(port);
            // The external program sits four folders up from the test assembly; it runs in the
            // temp folder so that the port file it creates sits beside the frames file.
            string booster = Path.Combine(Path.GetDirectoryName(typeof(DeviceTests).Assembly.Location), "../../../../stubs/cpcbooster/bin/cpcbooster");
            Process box = Process.Start(new ProcessStartInfo(booster, "COM1 " + frames) { WorkingDirectory = Path.GetDirectoryName(port), UseShellExecute = false });
            try
            {
                // Waits up to about two seconds for the process to create the port file before the
                // window tries to open it.
                for (int wait = 0; wait < 100 && !File.Exists(port); wait++)
                    System.Threading.Thread.Sleep(20);
                WindowDriver.Run(driver =>
                {
                    // A port that does not open, given up, then the dialog cancelled: the output stays as it was.
                    driver.WhenDialog(dialog =>
                    {
                        // No COM9 file exists, so opening it fails; the message that follows is
                        // answered Cancel to give up, and the dialog is then cancelled.
                        WindowDriver.Get<ComboBox>(dialog, "CPCBoosterPortComboBox").SelectedItem = "COM9";
                        WindowDriver.Press(dialog, "oKButton");
                        WindowDriver.Press(dialog, "cancelButton");
                    });
                    driver.WhenDialog(WindowDriver.Message(DialogResult.Cancel));
                    driver.Click("setupToolStripMenuItem");
                    Assert.Equal(Player.outputEnum.soundcard, Player.output);

                    driver.WhenDialog(dialog =>
                    {
                        WindowDriver.Get<RadioButton>(dialog, "CPCBoosterRadioButton").Checked = true;
                        WindowDriver.Get<ComboBox>(dialog, "CPCBoosterPortComboBox").SelectedItem = "COM1";
                        WindowDriver.Press(dialog, "oKButton");
                    });
                    driver.Click("setupToolStripMenuItem");
                    // Choosing COM1 opens the port that the process created.
                    Assert.True(SerialCommunication.IsPortCreated);

                    // Note 57 with instrument 1 and no volume given, so the first frame plays at
                    // full volume.
                    driver.Song.SetCell(0, 1, 0, new Cell(57, 1, Cell.NoVolumeTag, 0));
                    driver.Click("playSongFromStartButtonMainToolStrip");
                    WindowDriver.Pump(300);
                    driver.Click("stopButtonMainToolStrip");
                    WindowDriver.Pump(200);
                    // The static output and port are reset inside the run, so no later test sends
                    // frames after the process is killed.
                    Player.output = Player.outputEnum.soundcard;
                    SerialCommunication.Close();
                });

                // Each line the process writes is one frame of space-separated hexadecimal
                // register values.
                string[][] received = File.ReadAllLines(frames).Select(line => line.Split(' ')).ToArray();
                Assert.True(received.Length > 5);
                // The first row: A-4 (period 142) at volume 15 on channel 1, its tone alone in the mixer.
                Assert.Equal(new[] { "8E", "00", "0F" }, new[] { received[0][0], received[0][5], received[0][6] });
                // Only the low six bits of field 9 are compared.
                Assert.Equal(0x3E, Convert.ToInt32(received[0][9], 16) & 0x3F);
                // The stop: all volumes off, tone and noise closed.
                string[] last = received[received.Length - 1];
                Assert.Equal(new[] { "00", "00", "00" }, new[] { last[6], last[7], last[8] });
                Assert.Equal(0x3F, Convert.ToInt32(last[9], 16) & 0x3F);
            }
            finally
            {
                // Runs even when an assert fails; deleting the port file makes the next run wait
                // for a new one.
                box.Kill();
                box.WaitForExit();
                File.Delete(port);
            }
        }
    }
}
