using System.Windows.Forms;



namespace WellaFen
{
    public partial class Form1 : Form
    {
        // =============================================================================================
        // Public
        // =============================================================================================
        public delegate void DelegateNewLineAndPatternFromPlayer(int pattern, int noLine);
        public delegate void DelegateNewPatternForLinker(int pattern);

        public void LinkerDGV_UpdateRankNumbersAndColors()
        {

            //fill first column by the rank number
            for (int i = 0; i < (mySong.Length); i++)
            {
                // Rank is shown as two-digit uppercase hex, e.g. row 10 shows "0A" and row 255
                // shows "FF".
                linkerDGV.Rows[i].Cells[(int)LinkerDGVColumnsName.Rank].Value = i.ToString("X2");

                //update color if this track is in the loop range
                if (i >= mySong.LoopStart && i <= mySong.LoopEnd)
                {
                    // The loop range includes both LoopStart and LoopEnd. The selection colour
                    // matches the background so a selected rank cell still shows whether it is in
                    // the loop.
                    linkerDGV.Rows[i].Cells[(int)LinkerDGVColumnsName.Rank].Style.BackColor = Color_Rank_Loop_Background;
                    linkerDGV.Rows[i].Cells[(int)LinkerDGVColumnsName.Rank].Style.SelectionBackColor = Color_Rank_Loop_Background;
                }
                else
                {
                    linkerDGV.Rows[i].Cells[(int)LinkerDGVColumnsName.Rank].Style.BackColor = Color_Rank_NotLoop_Background;
                    linkerDGV.Rows[i].Cells[(int)LinkerDGVColumnsName.Rank].Style.SelectionBackColor = Color_Rank_NotLoop_Background;
                }

            }//for i


            //colorize the tracks
            linkerDGV_PopulateTracksColors();

            //update the tooltips
            linkerDGV_PopulateToolTips();

        }


        public void LinkerDGV_SwitchVisibility_Action()
        {
            // Toggles the flag. It has to be set before the columns are updated, because that
            // update reads it.
            LinkerDGV_AreTranspositionsVisible ^= true;     //must be known right here

            LinkerDGV_UpdateColumnsVisibility();
        }
    

        public void linkerDGV_AddTrack_Action()
        {
            // A cell being edited is written first, as leaving it would.
            linkerDGV.EndEdit();
            //inserts a new track - clone of the current one.
            mySong.InsertClonedPattern(currentPattern);
            // The grid row goes in at the same index as the song insert, keeping rows aligned with
            // mySong indices.
            LinkerDGV_AddRow(currentPattern);       //inits the transpositions

            linkerDGV_CheckStartEndLoop_TracksAdded();

            LinkerDGV_UpdateVisibility();
            LinkerDGV_UpdateRankNumbersAndColors();
        }



        public void linkerDGV_DeleteTrack_Action()
        {
            // A cell being edited is written first, as leaving it would.
            linkerDGV.EndEdit();
            //deletes the current track.
            mySong.DeletePattern(currentPattern);
            // The grid row is removed at the same index so rows stay aligned with the song.
            LinkerDGV_RemoveRow(currentPattern);
            // Mono's grid makes the next row current before it removes the row, so the change
            // told the row's old index: the current row is read again now that it is in place.
            linkerDGV_CurrentCellChanged(linkerDGV, System.EventArgs.Empty);

            linkerDGV_CheckStartEndLoop_TracksRemoved();

            LinkerDGV_UpdateVisibility();
            LinkerDGV_UpdateRankNumbersAndColors();
        }



        public void linkerDGV_NewTrack_Action()
        {
            // A cell being edited is written first, as leaving it would.
            linkerDGV.EndEdit();
            // Any exception here is reported as running out of tracks. currentPattern is only
            // incremented once both inserts have succeeded.
            try
            {
                //inserts a new blank track after the current one. It goes on the next one, no matter the pattern is 
                //already used or not
                mySong.InsertPattern(currentPattern + 1);
                LinkerDGV_AddRow(currentPattern + 1);       //inits the transpositions

                //move to the new track
                ++currentPattern;


                linkerDGV_CheckStartEndLoop_TracksAdded();

                LinkerDGV_UpdateVisibility();
                LinkerDGV_UpdateRankNumbersAndColors();
            }
            catch
            {
                MessageBox.Show("No more Tracks available", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }


        /** When a track/pattern is added, updates the start/end loop if needed. */
        private void linkerDGV_CheckStartEndLoop_TracksAdded()
        {
            //If the track was inserted beyond the end loop, nothing to do.
            //Otherwise pushes the end loop by one.
            if (mySong.LoopEnd >= currentPattern - 1)
            {
                // This must run after currentPattern is updated. Example: with LoopEnd 3, a new
                // track at 4 (currentPattern 4) gives 3 >= 3, so the loop end grows to 4 and takes
                // in the track placed just after it.
                SetLoopEnd(mySong.LoopEnd + 1);
            }

            //Depending on the position in tracks, the start loop can be pushed too.
            if (mySong.LoopStart >= currentPattern)
            {
                SetLoopStart(mySong.LoopStart + 1);
            }
        }

        /** When a track/pattern is removed, updates the start/end loop if needed. */
        private void linkerDGV_CheckStartEndLoop_TracksRemoved()
        {
            //If the pattern was removed before the end loop, pulls the end loop by one.
            if (mySong.LoopEnd > currentPattern)
            {
                // If the deleted track was LoopEnd itself, the index stays and now points to the
                // track that followed. Example: loop 2..5, deleting 3 gives 2..4.
                SetLoopEnd(mySong.LoopEnd - 1);
            }

            //Depending on the position in tracks, the start loop can be pulled too.
            if (mySong.LoopStart > currentPattern)
            {
                SetLoopStart(mySong.LoopStart - 1);
            }
        }



        public void linkerDGV_MoveUpTrack_Action()
        {
            // A cell being edited is written first, as leaving it would.
            linkerDGV.EndEdit();
            // If not the first, do
            if (currentPattern > 0)
            {
                // Gets the patterns to swap.
                Pattern patternFrom = mySong.GetPattern(currentPattern);
                Pattern patternTo = mySong.GetPattern(currentPattern - 1);

                // Delete the higher index first so that currentPattern-1 still points at
                // patternTo.
                mySong.DeletePattern(currentPattern);
                mySong.DeletePattern(currentPattern - 1);

                mySong.InsertPattern(currentPattern - 1, patternTo);
                // Both inserts go at currentPattern-1. The second pushes patternTo down one place,
                // so with n = currentPattern the result is patternFrom at n-1 and patternTo at n.
                mySong.InsertPattern(currentPattern - 1, patternFrom);      // Must invert!!


                // Updates the display except the column (stays the same). Selects the new pattern.
                int oldPattern = currentPattern;
                // Take the column before LinkerDGV_Populate rebuilds the rows, so the same column
                // can be reselected.
                int tempColumn = linkerDGV.CurrentCell.ColumnIndex;

                LinkerDGV_Populate();

                currentPattern = --oldPattern;   // IMPORTANT!!! Don't do the -- inside the currentPattern = ...! Otherwise, the event will get messed up!
                linkerDGV.CurrentCell = linkerDGV.Rows[currentPattern].Cells[tempColumn];
                LinkerDGV_UpdateVisibility();
            }
        }

        public void linkerDGV_MoveDownTrack_Action()
        {
            // A cell being edited is written first, as leaving it would.
            linkerDGV.EndEdit();
            // If not the last, do
            if (currentPattern < (mySong.Length - 1))
            {
                // Gets the patterns to swap.
                Pattern patternFrom = mySong.GetPattern(currentPattern);
                Pattern patternTo = mySong.GetPattern(currentPattern + 1);

                mySong.DeletePattern(currentPattern);
                // The first delete shifts the next track into currentPattern, so the same index is
                // deleted twice.
                mySong.DeletePattern(currentPattern);
                mySong.InsertPattern(currentPattern, patternFrom);
                // patternTo goes in after patternFrom at the same index and pushes it to
                // currentPattern+1.
                mySong.InsertPattern(currentPattern, patternTo);     // Must invert!!


                // Updates the display except the column (stays the same). Selects the new pattern.
                int oldPattern = currentPattern;
                int tempColumn = linkerDGV.CurrentCell.ColumnIndex;

                LinkerDGV_Populate();

                currentPattern = ++oldPattern;   // IMPORTANT!!! Don't do the ++ inside the currentPattern = ...! Otherwise, the event will get messed up!
                linkerDGV.CurrentCell = linkerDGV.Rows[currentPattern].Cells[tempColumn];
                LinkerDGV_UpdateVisibility();
            }
        }


        public void linkerDGV_PopulateTracksColors()
        {
            for (int i = 0; i < (mySong.Length); i++)     // works with no song too
            {
                for (int f = (int)LinkerDGVColumnsName.Track1; f <= (int)LinkerDGVColumnsName.Track3; ++f)
                {
                    // The column index f (1 to 3) is passed to the song as the track number.
                    linkerDGV.Rows[i].Cells[f].Style.BackColor = mySong.GetColor(i, f);
                }

                // The special track
                linkerDGV.Rows[i].Cells[(int)LinkerDGVColumnsName.Special].Style.BackColor = mySong.GetColor(i, 4);

            }//for i
        }

        /** Displays tooltips for each track. */
        public void linkerDGV_PopulateToolTips()
        {
            for (int i = 0; i < (mySong.Length); i++)     // works with no song too
            {
                for (int f = (int)LinkerDGVColumnsName.Track1; f <= (int)LinkerDGVColumnsName.Track3; ++f)
                {
                    linkerDGV.Rows[i].Cells[f].ToolTipText = mySong.GetName(i, f);
                }
            }//for i
        }


        public void linkerDGV_Resize()
        {
            // Resizes the verticalBar
            linkerDGV.Height = this.Height - linkerDGV.Top - LinkerDGV_BottomSpace;

            // The bar is resized only after the new height is set.
            linkerDGV.ResizeVerticalBar();
            linkerDGV.SetVerticalCentering();
        }


        public delegate void DelegateNewSpeedFromPlayer(int speed);


        


        // =============================================================================================
        // Private
        // =============================================================================================

        private enum LinkerDGVColumnsName
        {
            /// <summary>
            /// These values are the grid column indices, cast directly for Cells[].
            /// </summary>
            Rank = 0, Track1 = 1, Track2 = 2, Track3 = 3, Transp1 = 4, Transp2 = 5, Transp3 = 6, Height = 7, Special = 8
        }




        /** We have to delegate it to update the Form Caption outside the Play thread, or else crash. */
        private delegate void DelegateUpdateFormCaption();


        public enum FocusedElement { InstrumentBox, TestArea, PatternViewer, InstrumentEditor, Others }


        private delegate void delegateRefreshColorComboBoxes();


        private enum instrumentComponentEnum
        {
            soundState,
            /// <summary>
            /// first and last alias the ends of the range so the enum can be iterated.
            /// </summary>
            first = soundState,
            soundFrequency,
            soundArpeggio,
            soundPitch, link, shift,
            hardwareFrequency, hardwareArpeggio, hardwarePitch, enveloppe,
            noise, last = noise
        }
    }
}
