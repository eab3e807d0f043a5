/*
 * Drives the main window through WindowDriver.Run: each test looks up controls by name with Get,
 * clicks tool strip buttons and menu items by name, and sends keys and mouse events to components.
 * It then checks the Song behind the window through driver.Song. driver.Call reaches window
 * methods by name. Dialog answers are registered with WhenDialog before the click that opens those
 * dialogs, one handler per dialog in the order they appear. The playing test records sound to the
 * file named by WINMM_WAVEOUT_FILE, and the export test compares the binary export with the
 * command-line conversion of the same saved song.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IntervalHexaDataGridViewComponent;
using Xunit;
using WellaFen;

namespace WellaFen.Tests
{
    /// <summary>Editing in the main window: the pattern viewer, the linker, the instruments, playing and the exports.</summary>
    public class EditingTests
    {
        /// <summary>Types a value in a linker cell as a user does: edit, text, leave the cell.</summary>
        private static void TypeInLinker(WindowDriver driver, int row, int column, string text)
        {
            // The grid is looked up on each call, so the helper works in any running window; in
            // the tests below, column 1 sets GetTrackNumber(row, 1) and column 4 sets
            // GetTransposition(row, 1).
            DataGridView linker = driver.Get<DataGridView>("linkerDGV");
            linker.CurrentCell = linker.Rows[row].Cells[column];
            // BeginEdit opens the editing control; without it EditingControl is null and the next
            // line throws.
            linker.BeginEdit(true);
            linker.EditingControl.Text = text;
            // EndEdit commits the text to the cell, and from there the linker writes it into the
            // song, as the asserts after each call show.
            linker.EndEdit();
            // DoEvents runs the window messages queued by the edit before the caller reads the
            // song back.
            Application.DoEvents();
        }

        [Fact]
        public void NotesTypedInThePatternViewerUseTheOctaveAndInstrument()
        {
            WindowDriver.Run(driver =>
            {
                PatternViewerComponent viewer = driver.Get<PatternViewerComponent>("myPatternViewerComponent");
                driver.Click("InstrumentListToolStripCreate");
                driver.Click("editButtonToolStripPatternViewer");
                viewer.Focus();
                // One press of keypad multiply must leave the octave at 4, because the notes
                // checked below depend on that octave.
                WindowDriver.Key(viewer, Keys.Multiply);
                Assert.Equal(4, driver.Get<NumericUpDown>("octaveNumericUpDown").Value);

                // At octave 4, W and S come out as notes 48 and 49. Each is written on the cursor
                // line with instrument 2, the one just created, and each moves the cursor down one
                // line.
                WindowDriver.Key(viewer, Keys.W);
                WindowDriver.Key(viewer, Keys.S);

                Assert.Equal(new[] { 48, 2 }, new[] { driver.Song.GetNote(0, 1, 0), driver.Song.GetCell(0, 1, 0).Instrument });
                Assert.Equal(49, driver.Song.GetNote(0, 1, 1));
                Assert.Equal(2, viewer.CurrentLine);
                // Once the song is modified, the window title gains a trailing " *".
                Assert.EndsWith(" *", driver.Window.Text);

                // A press between two channels, then a drag, selects whole channels; a cut on the
                // special track clears the special track, not the one of channel 1's number.
                TypeInLinker(driver, 0, 1, "5");
                driver.Song.SetSpecialCell(0, 2, new SpecialCell((int)SpecialCell.EffectList.SPD, 3));
                // The rectangles are indexed [column, row]. The row index equal to the number of
                // rows on one side is the middle row of the table.
                System.Drawing.Rectangle[,] cells = WindowDriver.Get<System.Drawing.Rectangle[,]>(viewer, "patternViewer_ItemsRectanglesTable");
                int middle = WindowDriver.Get<int>(viewer, "PatternViewer_NbRowsOnOneSide");
                // Two pixels past the right edge of column 4 lands between columns 4 and 5. The
                // move and release over column 5 make the drag.
                WindowDriver.Mouse(viewer, "OnMouseDown", MouseButtons.Left, cells[4, middle].Right + 2, cells[4, middle].Y + 2);
                WindowDriver.Mouse(viewer, "OnMouseMove", MouseButtons.Left, cells[5, middle].X + 2, cells[5, middle].Y + 2);
                WindowDriver.Mouse(viewer, "OnMouseUp", MouseButtons.Left, cells[5, middle].X + 2, cells[5, middle].Y + 2);
                // A separate press and release on column 13 of the middle row comes before the
                // cut, so Control+X acts with the cursor there.
                WindowDriver.Mouse(viewer, "OnMouseDown", MouseButtons.Left, cells[13, middle].X + 2, cells[13, middle].Y + 2);
                WindowDriver.Mouse(viewer, "OnMouseUp", MouseButtons.Left, cells[13, middle].X + 2, cells[13, middle].Y + 2);
                WindowDriver.Key(viewer, Keys.Control | Keys.X);
                Assert.True(driver.Song.GetSpecialCell(0, 2).IsCellEmpty());
            });
        }

        [Fact]
        public void TheLinkerToolsAndCellsEditThePatterns()
        {
            WindowDriver.Run(driver =>
            {
                IntervalHexaDataGridView linker = driver.Get<IntervalHexaDataGridView>("linkerDGV");
                PatternViewerComponent viewer = driver.Get<PatternViewerComponent>("myPatternViewerComponent");
                // Adding a pattern takes the song to two rows, makes the new row 1 current in the
                // viewer and moves the loop end onto it.
                driver.Click("addLinkerToolStripButton");
                Assert.Equal(new[] { 2, 1, 1 }, new[] { driver.Song.Length, viewer.CurrentPattern, driver.Song.LoopEnd });

                // A track number out of range is brought back into it, and names a track that is created.
                TypeInLinker(driver, 1, 1, "200");
                // The text is read as hexadecimal: 200 is 0x200, or 512, one above 0x1FF. It is
                // brought down to 0x1FF, shown back as "1FF", and the song then has a track 0x1FF.
                Assert.Equal("1FF", linker.Rows[1].Cells[1].Value);
                Assert.Equal(0x1FF, driver.Song.GetTrackNumber(1, 1));
                Assert.NotNull(driver.Song.GetTrack(0x1FF));
                // Column 4 holds the channel's transposition and takes a signed value.
                TypeInLinker(driver, 1, 4, "-3");
                Assert.Equal(-3, driver.Song.GetTransposition(1, 1));

                // Making a row's cell current selects that pattern in the viewer.
                linker.CurrentCell = linker.Rows[0].Cells[1];
                Assert.Equal(0, viewer.CurrentPattern);
                // Moving row 0 down swaps it with row 1, and the track number and transposition
                // travel with the row. The current cell follows to row 1, so moving up swaps the
                // same two rows back.
                driver.Click("moveDownLinkerToolStripButton");
                Assert.Equal(new[] { 0x1FF, 0 }, new[] { driver.Song.GetTrackNumber(0, 1), driver.Song.GetTrackNumber(1, 1) });
                Assert.Equal(-3, driver.Song.GetTransposition(0, 1));
                driver.Click("moveUpLinkerToolStripButton");
                Assert.Equal(new[] { 0, 0x1FF }, new[] { driver.Song.GetTrackNumber(0, 1), driver.Song.GetTrackNumber(1, 1) });

                // Duplicating adds one row and deleting removes one, bringing the length back to
                // 2.
                driver.Click("duplicateLinkerToolStripButton");
                Assert.Equal(3, driver.Song.Length);
                driver.Click("deleteLinkerToolStripButton");
                Assert.Equal(2, driver.Song.Length);

                // The context menu sets the loop on the row the mouse points at.
                System.Drawing.Rectangle row = linker.GetRowDisplayRectangle(1, false);
                // The right press comes first because the menu acts on the row under the mouse;
                // item 0 is then clicked directly, without showing the menu.
                WindowDriver.Mouse(linker, "OnMouseDown", MouseButtons.Right, row.X + 5, row.Y + 5);
                linker.ContextMenu.MenuItems[0].PerformClick();
                Assert.Equal(new[] { 1, 1 }, new[] { driver.Song.LoopStart, driver.Song.LoopEnd });

                // The view button hides column 4, the transposition typed into above, and shows
                // column 7.
                driver.Click("viewLinkerToolStripButton");
                Assert.False(linker.Columns[4].Visible);
                Assert.True(linker.Columns[7].Visible);
            });
        }

        [Fact]
        public void AddingAndRemovingPatternsMovesTheLoop()
        {
            WindowDriver.Run(driver =>
            {
                // Three adds give four rows, and the loop is then set on rows 1 to 2 through the
                // window's own actions.
                driver.Click("addLinkerToolStripButton");
                driver.Click("addLinkerToolStripButton");
                driver.Click("addLinkerToolStripButton");
                driver.Call("SetLoopStart_Action", 1);
                driver.Call("SetLoopEnd_Action", 2);
                DataGridView linker = driver.Get<DataGridView>("linkerDGV");

                // Added before the loop: both ends move down.
                linker.CurrentCell = linker.Rows[0].Cells[1];
                driver.Click("addLinkerToolStripButton");
                // Four rows with loop 1..2 become five rows with loop 2..3.
                Assert.Equal(new[] { 5, 2, 3 }, new[] { driver.Song.Length, driver.Song.LoopStart, driver.Song.LoopEnd });
                // Added after the loop: it stays.
                linker.CurrentCell = linker.Rows[4].Cells[1];
                driver.Click("addLinkerToolStripButton");
                // Six rows now, and the loop is still 2..3.
                Assert.Equal(new[] { 2, 3 }, new[] { driver.Song.LoopStart, driver.Song.LoopEnd });
                // Removed just before the loop: both ends move up, and the removed row's place stays current.
                linker.CurrentCell = linker.Rows[1].Cells[1];
                driver.Click("deleteLinkerToolStripButton");
                // Deleting row 1 of six leaves five rows, with the loop back at 1..2 and row 1
                // still current.
                Assert.Equal(new[] { 5, 1, 2, 1 }, new[] { driver.Song.Length, driver.Song.LoopStart, driver.Song.LoopEnd, linker.CurrentCell.RowIndex });
            });
        }

        [Fact]
        public void TheLinkerEndsAnEditBeforeRebuildingItsRowsAndKeepsAPattern()
        {
            WindowDriver.Run(driver =>
            {
                DataGridView linker = driver.Get<DataGridView>("linkerDGV");
                // The context menu can't delete the only pattern, as the tool strip can't.
                Assert.False(linker.ContextMenu.MenuItems[5].Enabled);
                driver.Click("addLinkerToolStripButton");
                Assert.True(linker.ContextMenu.MenuItems[5].Enabled);

                // A cell still being edited is written to its pattern before the rows move.
                linker.CurrentCell = linker.Rows[0].Cells[1];
                // The edit is left open with "7" in the editing control, uncommitted, when the
                // move button is clicked.
                linker.BeginEdit(true);
                linker.EditingControl.Text = "7";
                driver.Click("moveDownLinkerToolStripButton");
                // Track 7 ends up on row 1, so the pending text was written to row 0 before the
                // swap, and the current cell moved with it.
                Assert.Equal(new[] { 7, 1 }, new[] { driver.Song.GetTrackNumber(1, 1), linker.CurrentCell.RowIndex });

                // An edit is opened again, so New rebuilds the rows while a cell is being edited.
                linker.BeginEdit(true);
                // New shows a message box before going on, and this handler answers it with OK.
                driver.WhenDialog(WindowDriver.Message(DialogResult.OK));
                driver.Click("newToolStripMenuItem");
                Assert.Equal(1, linker.RowCount);
            });
        }

        [Fact]
        public void TheInstrumentListAndEditorEditTheInstruments()
        {
            WindowDriver.Run(driver =>
            {
                ListBox list = driver.Get<ListBox>("instrumentsListBox");
                // The second tab is selected before the instrument controls are used, as in each
                // instrument test here.
                driver.Get<TabControl>("tabControlMain").SelectedIndex = 1;
                driver.Click("InstrumentListToolStripCreate");
                TextBox name = driver.Get<TextBox>("instrumentNameTextBox");
                name.Text = "Bass";
                // The name is written when Return reaches the box's key handler. List items read
                // as a two-digit number, a space and the name.
                driver.Call("instrumentNameTextBox_KeyPress", name, new KeyPressEventArgs('\r'));
                Assert.Equal(new[] { "01 First Sound", "02 Bass" }, list.Items.Cast<string>());
                // Duplicating appends the copy as number 03 with the same name.
                driver.Click("InstrumentListToolStripDuplicate");
                Assert.Equal("03 Bass", list.Items[2]);
                // Selecting the first item loads its name back into the name box.
                list.SelectedIndex = 0;
                Assert.Equal("First Sound", name.Text);

                // The envelope diagram raises the volume of its line; the strip sets the loop end.
                DiagramComponentNamespace.DiagramComponent envelope = driver.Get<DiagramComponentNamespace.DiagramComponent>("enveloppeDiagramComponent");
                WindowDriver.Key(envelope, Keys.Right);
                WindowDriver.Key(envelope, Keys.Subtract);
                Assert.Equal(13, driver.Song.GetInstrument(1).GetVolume(1));
                WellaFen.Components.InstrumentLineIndexComponent strip = driver.Get<WellaFen.Components.InstrumentLineIndexComponent>("instrumentLineIndexComponent");
                // With 20-pixel cells, x = 3 * 20 + 5 = 65 falls in cell 3, and a right release
                // there puts the loop end on 3.
                WindowDriver.Mouse(strip, "OnMouseUp", MouseButtons.Right, 3 * 20 + 5, 5);
                Assert.Equal(3, driver.Song.GetInstrument(1).LoopEnd);
                driver.Click("duplicateColumnToolStripButton");
                Assert.Equal(new[] { 13, 13, 4 }, new[] { driver.Song.GetInstrument(1).GetVolume(1), driver.Song.GetInstrument(1).GetVolume(2), driver.Song.GetInstrument(1).LoopEnd });
                // Spreading copies the cursor's line into the rest of the loop.
                WindowDriver.Key(envelope, Keys.Right);
                WindowDriver.Key(envelope, Keys.Subtract);
                envelope.Focus();
                driver.Click("spreadItemsToolStripButton");
                Assert.Equal(new[] { 13, 12, 12, 12 }, Enumerable.Range(1, 4).Select(i => driver.Song.GetInstrument(1).GetVolume(i)));
                // Space copies the line into the next one and takes the instrument's cursor there.
                WindowDriver.Key(envelope, Keys.Space);
                Assert.Equal(3, StatesButton.StatesButton.CursorIndex);

                // Clear asks for confirmation, which is answered OK; the cleared instrument 1 is
                // then listed as Empty.
                driver.WhenDialog(WindowDriver.Message(DialogResult.OK));
                driver.Click("InstrumentListToolStripClear");
                Assert.Equal("01 Empty", list.Items[0]);
            });
        }

        [Fact]
        public void ValuesTypedInTheInstrumentRowsAreWrittenEditAfterEdit()
        {
            WindowDriver.Run(driver =>
            {
                driver.Get<TabControl>("tabControlMain").SelectedIndex = 1;
                WellaFen.Components.RowComponent pitch = driver.Get<WellaFen.Components.RowComponent>("soundPitchRowComponent");
                // The row's text box is the editor that the digit keys open.
                TextBox editor = WindowDriver.Get<TextBox>(pitch, "myTextBox");
                pitch.Focus();
                // The press at (5, 5) picks the row's first cell, and first takes its index from
                // the static cursor.
                WindowDriver.Mouse(pitch, "OnMouseDown", MouseButtons.Left, 5, 5);
                int first = WellaFen.Components.RowComponent.CursorIndex;
                // A digit opens the row's editor with that digit typed; Return writes it and gives the
                // keys back to the row, where Right moves on.
                foreach (Keys key in new[] { Keys.C, Keys.D5 })
                {
                    // C is taken as the hexadecimal digit 0xC and D5 as the digit 5.
                    WindowDriver.Key(pitch, key);
                    WindowDriver.Key(editor, Keys.Return);
                    // Return hands the focus back to the row, which the Right press then needs.
                    Assert.True(pitch.Focused);
                    WindowDriver.Key(pitch, Keys.Right);
                }
                // The two values land on adjacent indexes, which shows that Right moved the cursor
                // between the edits.
                Assert.Equal(new[] { 0xC, 5 }, new[] { driver.Song.GetInstrument(1).GetSoundPitch(first), driver.Song.GetInstrument(1).GetSoundPitch(first + 1) });
            });
        }

        [Fact]
        public void NumberBoxesKeepWhatIsTypedWhenLeftAndTheLinkerItsCell()
        {
            WindowDriver.Run(driver =>
            {
                driver.Get<TabControl>("tabControlMain").SelectedIndex = 1;
                NumericUpDown instrumentSpeed = driver.Get<NumericUpDown>("instrumentSpeedNumericUpDown");
                TextBox name = driver.Get<TextBox>("instrumentNameTextBox");
                instrumentSpeed.Focus();
                // The text is set while the box has focus; moving the focus to the name box is
                // what commits it to the instrument speed.
                instrumentSpeed.Text = "5";
                name.Focus();
                Assert.Equal(5, driver.Song.GetInstrument(1).Speed);
                // A box left empty shows its value again.
                instrumentSpeed.Focus();
                instrumentSpeed.Text = "";
                name.Focus();
                Assert.Equal("5", instrumentSpeed.Text);

                // A key that would move past the last shown column keeps the linker's current cell.
                DataGridView linker = driver.Get<DataGridView>("linkerDGV");
                linker.Focus();
                linker.CurrentCell = linker.Rows[0].Cells[1];
                WindowDriver.Key(linker, Keys.End);
                Assert.NotNull(linker.CurrentCell);
            });
        }

        [Fact]
        public void PlayingSoundsTheSongAndTheViewerFollowsIt()
        {
            // The file is deleted first, so the length and samples read after the run come only
            // from this run.
            string record = TestSongs.TempPath("window-played.pcm");
            File.Delete(record);
            // The samples read at the end come from the file named by this variable. It is cleared
            // in finally, even when an assert fails, so no later test writes there.
            Environment.SetEnvironmentVariable("WINMM_WAVEOUT_FILE", record);
            try
            {
                WindowDriver.Run(driver =>
                {
                    driver.Song.SetCell(0, 1, 0, new Cell(57, 1, Cell.NoVolumeTag, 0));
                    PatternViewerComponent viewer = driver.Get<PatternViewerComponent>("myPatternViewerComponent");
                    driver.Click("playSongFromStartButtonMainToolStrip");
                    Assert.True(Player.IsPlaying);
                    WindowDriver.Pump(600);
                    Assert.True(viewer.CurrentLine > 0);
                    driver.Click("stopButtonMainToolStrip");
                    Assert.False(Player.IsPlaying);
                });
                // Each sample is two bytes, so the sample count is the file length halved.
                short[] samples = new short[new FileInfo(record).Length / 2];
                Buffer.BlockCopy(File.ReadAllBytes(record), 0, samples, 0, samples.Length * 2);
                // A spread above 5000 shows that a tone was written, not silence.
                Assert.True(samples.Max() - samples.Min() > 5000);
            }
            finally
            {
                Environment.SetEnvironmentVariable("WINMM_WAVEOUT_FILE", null);
            }
        }

        [Fact]
        public void TheExportDialogsWriteTheirFiles()
        {
            string ym = TestSongs.TempPath("window.ym");
            string wav = TestSongs.TempPath("window.wav");
            string bin = TestSongs.TempPath("window.bin");
            foreach (string file in new[] { ym, wav, bin })
                File.Delete(file);
            // The song is saved to disk and loaded through the window's action. The exports then
            // work on a loaded file, and the command-line conversion below reads the same file.
            string song = TestSongs.TempPath("window-export.aks");
            Song made = TestSongs.YmSong();
            made.FileName = song;
            SaveSong.SaveSongFile(made);
            // Each message box's text is added here in the form "caption: text", as the check
            // after the run shows.
            List<string> messages = new List<string>();
            bool buttonsWhole = false;
            WindowDriver.Run(driver =>
            {
                driver.Call("LoadSong_Action", song);
                // Each export shows three dialogs in turn: a file chooser given the output path,
                // the export dialog whose button is pressed, and the result message, which is
                // answered OK and recorded.
                driver.WhenDialog(WindowDriver.File(ym));
                driver.WhenDialog(dialog => WindowDriver.Press(dialog, "exportButton"));
                driver.WhenDialog(WindowDriver.Message(DialogResult.OK, messages));
                driver.Click("exportAsYMToolStripMenuItem");
                driver.WhenDialog(WindowDriver.File(wav));
                driver.WhenDialog(dialog =>
                {
                    // Its buttons are whole in the dialog, where a user can click them.
                    buttonsWhole = new[] { "OKButton", "cancelButton" }.All(button => dialog.ClientRectangle.Contains(WindowDriver.Get<Button>(dialog, button).Bounds));
                    WindowDriver.Press(dialog, "OKButton");
                });
                driver.WhenDialog(WindowDriver.Message(DialogResult.OK, messages));
                driver.Click("exportAsWAVToolStripMenuItem");
                driver.WhenDialog(WindowDriver.File(bin));
                driver.WhenDialog(dialog => WindowDriver.Press(dialog, "okButton"));
                driver.WhenDialog(WindowDriver.Message(DialogResult.OK, messages));
                driver.Click("generateAKSSongToolStripMenuItem");
            });

            // The YM message carries the frame count, 9 for this song.
            Assert.Equal(new[] { "Export as YM: YM export successful. Nb iterations : 9.", "Export as WAV: WAV export successful.", "Export as binary: Song successfully exported." }, messages);
            Assert.True(buttonsWhole);
            Assert.Equal("YM6!", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(ym), 0, 4));
            // Nine frames at 50 Hz: 882 samples each, of two bytes at least.
            Assert.True(new FileInfo(wav).Length > 44 + 9 * 882 * 2);
            string converted = TestSongs.TempPath("window-converted.bin");
            // The binary export must match, byte for byte, what AKSToBIN makes from the same saved
            // song.
            TestSongs.RunMain("AKSToBIN", song, converted);
            Assert.Equal(File.ReadAllBytes(converted), File.ReadAllBytes(bin));
        }
    }
}
