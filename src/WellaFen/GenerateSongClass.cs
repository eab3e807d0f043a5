/*
 * Turns a Song into a flat byte list for a player that runs at a given address. The list holds a
 * ten-byte header, an instrument block with its address table, a linker entry for each pattern
 * position, and then only the special tracks and tracks reached between position 0 and LoopEnd.
 * GenerateSong first fills the shared static fields: the song, the per-track heights that mark
 * which tracks are used, and the list of used instruments. Every Create function reads those
 * fields, so none of them works before that setup. Track addresses are only known once the tracks
 * are written, so the linker, special tracks and tracks are built twice and the first copy is
 * thrown away. Each address written is an output index plus the generation address, stored low
 * byte first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace WellaFen
{
    static class GenerateSongClass
    {
        #region Private
        // Constants
        private const string currentHeader = "AT10";
        /// <summary>
        /// Size of the two-byte length prefix that CreateInstruments inserts in front of its
        /// address table; it is added to the base address so the table addresses skip past it.
        /// </summary>
        private const int instrumentHeader = 0x02;
        /// <summary>
        /// Byte written right after an instrument's speed when its Retrig is set; 0x00 is written
        /// otherwise.
        /// </summary>
        private const int retrigValue = 0xfe;

        // Variables
        private static List<byte> outputSong = null;
        /// <summary>
        /// For each track number, the largest height of any pattern using that track between
        /// positions 0 and LoopEnd, or -1 if no such pattern uses it. Only tracks at 0 or more are
        /// generated, and only that many of their lines.
        /// </summary>
        private static int[] tracksHeightArray = null;
        /// <summary>
        /// For each used track, the output index where CreateTracks wrote it; CreateLinker adds the
        /// generation address to get the player address.
        /// </summary>
        private static int[] tracksOffsetArray = null;
        /// <summary>
        /// Special-track counterparts of the two arrays above, filled by the same height scan and
        /// by CreateSpecialTracks.
        /// </summary>
        private static int[] specialTracksHeightArray = null;
        private static int[] specialTracksOffsetArray = null;
        /// <summary>
        /// Song instrument numbers in the order they are written. Tracks refer to an instrument by
        /// its index here, not by its number, and instrument 0 is added first so it always sits at
        /// index 0.
        /// </summary>
        private static List<byte> instrumentsUsedList = null;

        /// <summary>
        /// Song being generated; in SFX mode it is replaced by a reduced copy before anything is
        /// written.
        /// </summary>
        private static Song song = null;

        /// <summary>
        /// Chosen per call; it selects the reduced song and the instrument list that keeps every
        /// instrument.
        /// </summary>
        private static bool generateSFX;
        #endregion

        //  ------------ Functions -------------
        #region Functions

        /* Main Generating function
        Converts the Song class to a byte List
        generationAddress: Address where the player will be called */
        public static List<byte> GenerateSong(Song receivedSong, int generationAddress, bool generateSFXMusic)
        {
            song = receivedSong;
            generateSFX = generateSFXMusic;

            // A new list is made on each call, so the list returned by an earlier call is not
            // touched when this field is replaced.
            outputSong = new List<byte>();

            // If sfx generation : delete unused tracks and rewrite samplesFrequency and beginningSpeed
            if (generateSFX)
            {
                // Remove unused items
                Song sfxSong = new Song(true, false);
                // Only keep the minimum amount of Tracks and SpecialTracks
                sfxSong.CreateNewTrack(0);
                sfxSong.CreateNewSpecialTrack(0);
                // All three channels of position 0 point at the new track 0, and the special slot
                // at the new special track 0. The pattern data therefore comes only from these new
                // tracks, and the original song contributes only its instruments.
                sfxSong.SetTrackNumber(0, (int)EnumClass.Channel.CHANNEL_1, 0);
                sfxSong.SetTrackNumber(0, (int)EnumClass.Channel.CHANNEL_2, 0);
                sfxSong.SetTrackNumber(0, (int)EnumClass.Channel.CHANNEL_3, 0);
                sfxSong.SetSpecialTrackNumber(0, 0);
                // Sound effect music will have the same tempo all along the project
                sfxSong.BeginningSpeed = 0xff;

                // Copy the original instruments
                for (int instrumentCounter = 1; instrumentCounter <= song.GetNbInstruments(); instrumentCounter++)
                {
                    // The loop starts at 1, so instrument 0 of the original song is not copied.
                    sfxSong.CreateInstrument(song.GetInstrument(instrumentCounter));
                }

                // From here on every step reads the reduced song, including the header's sample
                // channel, frequencies and the speed of 0xff.
                song = sfxSong;                
            }

            // Write Header
            for (int i = 0; i < currentHeader.Length; i++)
            {
                WriteByte((byte)currentHeader[i]);
            }
            // Write Basic Parameter
            WriteByte((byte)song.SamplesChannel);
            // MasterFrequency goes out as three little-endian bytes: 1000000 (0x0F4240) gives
            // 0x40, 0x42, 0x0F.
            WriteByte((byte)(song.MasterFrequency % 256));
            WriteByte((byte)((song.MasterFrequency / 256) % 256));
            WriteByte((byte)((song.MasterFrequency / 256 / 256) % 256));
            // The replay frequency is stored as its index, not as its value.
            WriteByte((byte)Song.ReplayFrequencyToIndex(song.Frequency));
            WriteByte((byte)song.BeginningSpeed);

            // Initialise attributes
            tracksHeightArray = new int[Song.Song_MaximumNumberOfTracks];
            tracksOffsetArray = new int[Song.Song_MaximumNumberOfTracks];
            for (int i = 0; i < tracksHeightArray.Length; i++)
            {
                // Setting these to -1 is important later in the code to verify branchs in the song !
                tracksHeightArray[i] = -1; 
                tracksOffsetArray[i] = 0;
            }
            specialTracksHeightArray = new int[Song.Song_MaximumNumberOfSpecialTracks];
            specialTracksOffsetArray = new int[Song.Song_MaximumNumberOfSpecialTracks];
            for (int i = 0; i < specialTracksHeightArray.Length; i++)
            {
                // Setting these to -1 is important later in the code to verify branchs in the song !
                specialTracksHeightArray[i] = -1;
                specialTracksOffsetArray[i] = 0;
            }

            // Fills tracksHeightArray and specialTracksHeightArray
            for (int patEnumerator = 0; patEnumerator <= song.LoopEnd; patEnumerator++)
            {
                // Only positions 0 to LoopEnd are scanned, so a track referenced only after
                // LoopEnd stays at -1 and is not generated.
                int height = song.GetHeight(patEnumerator);
                for (int channelNumber = (int)EnumClass.Channel.CHANNEL_1; channelNumber <= (int)EnumClass.Channel.CHANNEL_3; channelNumber++)
                {
                    // Fills tracksHeightArray
                    int trackNumber = song.GetTrackNumber(patEnumerator, channelNumber);
                    // A track used by several patterns keeps the tallest height. A track used in a
                    // 32-line pattern and in a 64-line one gets 64, so its longest use is written
                    // in full.
                    if (tracksHeightArray[trackNumber] < height)
                    {
                        tracksHeightArray[trackNumber] = height;
                    }
                }
                // Fills specialTracksHeightArray
                int specialTrackNumber = song.GetSpecialTrackNumber(patEnumerator);
                if (specialTracksHeightArray[specialTrackNumber] < height)
                {
                    specialTracksHeightArray[specialTrackNumber] = height;
                }
            }

            // Create Instruments list                
            instrumentsUsedList = new List<byte>();
            // Instrument 0 goes in first whatever the tracks use. That gives it index 0, which
            // release notes write, and lets CreateInstruments take its address as the shared
            // no-loop jump target.
            AddInstrumentToList(0);
            if (!generateSFX)
            {
                for (int trackNumber = 0; trackNumber < tracksHeightArray.Length; trackNumber++)
                {
                    if (tracksHeightArray[trackNumber] >= 0)
                    {
                        Track trackTemp = song.GetTrack(trackNumber);
                        int trackHeight = tracksHeightArray[trackNumber];
                        // Only lines below the track's generated height are scanned, so
                        // instruments that appear only in lines never written stay out of the
                        // list.
                        for (int lineEnumerator = 0; lineEnumerator < trackHeight; lineEnumerator++)
                        {
                            // Only cells with a standard note bring in their instrument; repeats
                            // are dropped by AddInstrumentToList.
                            if (Cell.IsNoteStandard(trackTemp.GetCell(lineEnumerator).Note))
                            {
                                AddInstrumentToList((byte)trackTemp.GetCell(lineEnumerator).Instrument);
                            }
                        }
                    }
                }
            }
            else
            {
                // For the sfx generation, all the used instruments are generated, to ease a possible sound/instrument tracking
                for (int instrumentCounter = 1; instrumentCounter <= song.GetNbInstruments(); instrumentCounter++)
                {
                    // Numbers 1 upward are added in order after 0, so in SFX output each
                    // instrument's index equals its number.
                    AddInstrumentToList((byte)instrumentCounter);
                }
            }

            // Assembling song
            outputSong.AddRange(CreateInstruments(outputSong.Count + generationAddress));

            // Create Linker and Tracks, two times to refresh the offsetAddress
            // Create Linker
            int linkerOffset = outputSong.Count;
            // The first pass writes the linker with whatever offsets the arrays hold (zero at
            // first). The linker's length depends only on which fields change between positions,
            // not on address values. So the special tracks and tracks land at the same output
            // indexes in both passes, and the offsets recorded in the first pass are the final
            // ones used by the second linker.
            outputSong.AddRange(CreateLinker(outputSong.Count, generationAddress));
            // Create SpecialTracks
            outputSong.AddRange(CreateSpecialTracks(outputSong.Count));
            // Create Tracks
            outputSong.AddRange(CreateTracks(outputSong.Count));
            // Remove the first pass, the offsets are now known
            outputSong.RemoveRange(linkerOffset, outputSong.Count - linkerOffset);
            // Create Linker
            outputSong.AddRange(CreateLinker(outputSong.Count, generationAddress));
            // Create SpecialTracks
            outputSong.AddRange(CreateSpecialTracks(outputSong.Count));
            // Create Tracks
            outputSong.AddRange(CreateTracks(outputSong.Count));

            return outputSong;
        }

        // ---------- Create functions ---------
        #region Created functions

        /* Create the orderList (that is the piece of code that links patterns)
        Has to be done after having called the "CreateTracks" function only
        offsetLinker: Address of currently written byte
        generationAddress: Address where the player will be called
        RETURN: Linker bytes */
        private static List<byte> CreateLinker(int offsetLinker, int generationAddress)
        {
            // The result is a start block, then one entry per position from 0 to LoopEnd, then an
            // end marker. The start block holds the first height, three transpositions and the
            // first special track address. Each entry stores only the fields that changed since
            // the values last written, but always the three track addresses.
            List<byte> outputSongTemp = new List<byte>();

            // Init of variables
            int lastHeight = song.GetHeight(0);
            int lastTransposition1 = song.GetTransposition(0, (int)EnumClass.Channel.CHANNEL_1);
            int lastTransposition2 = song.GetTransposition(0, (int)EnumClass.Channel.CHANNEL_2);
            int lastTransposition3 = song.GetTransposition(0, (int)EnumClass.Channel.CHANNEL_3);
            outputSongTemp.Add((byte)lastHeight); // Write Height of first pattern        
            outputSongTemp.Add((byte)lastTransposition1); // First transposition isn't used, but is written anyway
            outputSongTemp.Add((byte)lastTransposition2);
            outputSongTemp.Add((byte)lastTransposition3);

            // Write first SpecialTrackAddress
            int specialTrackNumber = song.GetSpecialTrackNumber(0);
            // The offset arrays hold output indexes; adding generationAddress turns them into
            // player addresses, written low byte then high byte.
            int specialTrackAddress = specialTracksOffsetArray[specialTrackNumber] + generationAddress;
            outputSongTemp.Add((byte)(specialTrackAddress % 256));
            outputSongTemp.Add((byte)(specialTrackAddress / 256));

            // Write loopAddress (anyway recomputed on the second call of this function)
            int loopStartAddress = offsetLinker + generationAddress;

            // Read pattern list
            for (int position = 0; position <= song.LoopEnd; position++)
            {
                // Adds LoopStart marker if reached
                if (position == song.LoopStart)
                {
                    // The loop target is the linker's own start address plus the bytes written
                    // before this entry. When LoopStart is 0 it lands just past the six-byte start
                    // block.
                    loopStartAddress = loopStartAddress + outputSongTemp.Count;
                }

                // Read Next pattern
                bool newTranspositionChannel1 = false, newTranspositionChannel2 = false, newTranspositionChannel3 = false, newHeight = false, newSpecialTrack = false;
                // A field counts as changed when it differs from the last value written. These
                // last values are kept while walking forward.
                if (song.GetTransposition(position, (int)EnumClass.Channel.CHANNEL_1) != lastTransposition1)
                {
                    newTranspositionChannel1 = true;
                }
                if (song.GetTransposition(position, (int)EnumClass.Channel.CHANNEL_2) != lastTransposition2)
                {
                    newTranspositionChannel2 = true;
                }
                if (song.GetTransposition(position, (int)EnumClass.Channel.CHANNEL_3) != lastTransposition3)
                {
                    newTranspositionChannel3 = true;
                }
                if (song.GetHeight(position) != lastHeight)
                {
                    newHeight = true;
                }
                if (song.GetSpecialTrackNumber(position) != specialTrackNumber)
                {
                    newSpecialTrack = true;
                }
                // Verify if this is loopStart
                if (position == song.LoopStart)
                {
                    // Redo modification check for loopstart
                    if (song.GetTransposition(position, (int)EnumClass.Channel.CHANNEL_1) != song.GetTransposition(song.LoopEnd, (int)EnumClass.Channel.CHANNEL_1))
                    { newTranspositionChannel1 = true; }
                    // At the loop start a field is also marked changed when it differs from its
                    // value at LoopEnd, because the end marker points back here and the values in
                    // force at LoopEnd must be replaced. For example, transposition 0 here and 3
                    // at LoopEnd forces the 0 to be written even if the previous position also had
                    // 0.
                    if (song.GetTransposition(position, (int)EnumClass.Channel.CHANNEL_2) != song.GetTransposition(song.LoopEnd, (int)EnumClass.Channel.CHANNEL_2))
                    { newTranspositionChannel2 = true; }
                    if (song.GetTransposition(position, (int)EnumClass.Channel.CHANNEL_3) != song.GetTransposition(song.LoopEnd, (int)EnumClass.Channel.CHANNEL_3))
                    {
                        newTranspositionChannel3 = true;
                    }
                    if (song.GetHeight(position) != song.GetHeight(song.LoopEnd)) { newHeight = true; }
                    if (song.GetSpecialTrackNumber(position) != song.GetSpecialTrackNumber(song.LoopEnd)) { newSpecialTrack = true; }
                }
                // The flag byte tells the player which optional fields follow, in the order
                // written below: the transpositions for channels 1 to 3, the three track addresses
                // (always present), the height, then the special track address.
                int patEntryFlag = (newSpecialTrack ? (1 << 5) : 0) // Presence of a new SpecialTrack
                    + (newHeight ? (1 << 4) : 0) // Presence of height in track
                    + (newTranspositionChannel3 ? 1 << (int)EnumClass.Channel.CHANNEL_3 : 0) // Presence of a new transposition on channel 3
                    + (newTranspositionChannel2 ? 1 << (int)EnumClass.Channel.CHANNEL_2 : 0) // Presence of a new transposition on channel 2
                    + (newTranspositionChannel1 ? 1 << (int)EnumClass.Channel.CHANNEL_1 : 0); // Presence of a new transposition on channel 1

                // Add pattern
                outputSongTemp.Add((byte)patEntryFlag); // Write effects flag
                if (newTranspositionChannel1)
                {
                    outputSongTemp.Add((byte)song.GetTransposition(position, (int)EnumClass.Channel.CHANNEL_1));
                    // The last values change only when they are written, so later comparisons
                    // match what the stream has actually set.
                    lastTransposition1 = song.GetTransposition(position, (int)EnumClass.Channel.CHANNEL_1);
                }
                if (newTranspositionChannel2)
                {
                    outputSongTemp.Add((byte)song.GetTransposition(position, (int)EnumClass.Channel.CHANNEL_2));
                    lastTransposition2 = song.GetTransposition(position, (int)EnumClass.Channel.CHANNEL_2);
                }
                if (newTranspositionChannel3)
                {
                    outputSongTemp.Add((byte)song.GetTransposition(position, (int)EnumClass.Channel.CHANNEL_3));
                    lastTransposition3 = song.GetTransposition(position, (int)EnumClass.Channel.CHANNEL_3);
                }
                // Track addresses are written for all three channels in every entry, even when
                // they are unchanged.
                int trackAddress = tracksOffsetArray[song.GetTrackNumber(position, (int)EnumClass.Channel.CHANNEL_1)] + generationAddress;
                outputSongTemp.Add((byte)(trackAddress % 256));
                outputSongTemp.Add((byte)(trackAddress / 256));
                trackAddress = tracksOffsetArray[song.GetTrackNumber(position, (int)EnumClass.Channel.CHANNEL_2)] + generationAddress;
                outputSongTemp.Add((byte)(trackAddress % 256));
                outputSongTemp.Add((byte)(trackAddress / 256));
                trackAddress = tracksOffsetArray[song.GetTrackNumber(position, (int)EnumClass.Channel.CHANNEL_3)] + generationAddress;
                outputSongTemp.Add((byte)(trackAddress % 256));
                outputSongTemp.Add((byte)(trackAddress / 256));
                if (newHeight)
                {
                    outputSongTemp.Add((byte)song.GetHeight(position));
                    lastHeight = song.GetHeight(position);
                }
                if (newSpecialTrack)
                {
                    specialTrackAddress = specialTracksOffsetArray[song.GetSpecialTrackNumber(position)] + generationAddress;
                    outputSongTemp.Add((byte)(specialTrackAddress % 256));
                    outputSongTemp.Add((byte)(specialTrackAddress / 256));
                    // Keeps the last written special track for the next position's comparison.
                    specialTrackNumber = song.GetSpecialTrackNumber(position);
                }
            }
            // Write end pattern
            outputSongTemp.Add(1);
            // The end marker is byte 1 followed by the loop-start address. That address depends
            // only on the linker's own layout, so the first pass already gets it right.
            outputSongTemp.Add((byte)(loopStartAddress % 256));
            outputSongTemp.Add((byte)(loopStartAddress / 256));
            return outputSongTemp;
        }

        /* Fills specialTrackList
        outputOffsetPointer : offset where the special tracks begin
        RETURN: Special tracks bytes */
        private static List<byte> CreateSpecialTracks(int outputOffsetPointer)
        {
            // Each used special track is written from its first line up to its height. A run of
            // empty cells becomes one space byte with bit 0 clear. Each event becomes a byte with
            // bit 0 set, and bit 1 is set for the inverted pitch table effect.
            List<byte> outputSpecialTracks = new List<byte>();

            for (int iUsedSpecialTrack = 0; iUsedSpecialTrack < specialTracksHeightArray.Length; iUsedSpecialTrack++)
            {
                if (specialTracksHeightArray[iUsedSpecialTrack] >= 0)
                {
                    SpecialTrack tempSpecialTrack = song.GetSpecialTrack(iUsedSpecialTrack);
                    int sizeCurrentSpecialTrack = specialTracksHeightArray[iUsedSpecialTrack];
                    // The pointer is advanced by every byte written, so it stays equal to the
                    // output index of the next byte and gives the track's start here.
                    specialTracksOffsetArray[iUsedSpecialTrack] = outputOffsetPointer;
                    int countDown = 0;
                    for (int sizeEnum = 0; sizeEnum < sizeCurrentSpecialTrack; sizeEnum++)
                    {
                        // Empty cells are only counted; the count is written as a single space
                        // byte just before the next event.
                        if (tempSpecialTrack.GetSpecialCell(sizeEnum).IsCellEmpty())
                        {
                            countDown++;
                        }
                        else
                        {
                            EncodeSpaceFromSpecialTracks(countDown, ref outputOffsetPointer, outputSpecialTracks);
                            countDown = 0;
                            int eventDelta = 0;
                            // Only the inverted pitch table effect sets the delta bit; every other
                            // effect is encoded the same way, with bit 1 clear.
                            if (tempSpecialTrack.GetSpecialCell(sizeEnum).Effect == (int)EnumClass.EventChanges.INVERTEDPITCHTABLE)
                            {
                                eventDelta = 1;
                            }
                            else
                            {
                                eventDelta = 0;
                            }
                            int eventValue = tempSpecialTrack.GetSpecialCell(sizeEnum).Value;
                            // A value of 0 takes the long form: its compact byte would be the escape marker.
                            if ((eventValue > 0) && (eventValue <= 63))
                            {
                                // In the short form the value sits in bits 2 to 7. Value 10 with
                                // no delta gives (10<<2)+1 = 41 (0x29); with the delta bit it
                                // gives 43.
                                outputSpecialTracks.Add((byte)((eventValue << 2) + (eventDelta << 1) + 1));
                                outputOffsetPointer++;
                            }
                            else
                            {
                                // Values outside 1 to 63 use the long form: a byte with only the
                                // delta and event bits, then the value itself. Value 100 gives
                                // 0x01, 0x64.
                                outputSpecialTracks.Add((byte)((eventDelta << 1) + 1));
                                outputSpecialTracks.Add((byte)eventValue);
                                outputOffsetPointer += 2;
                            }
                        }
                    }
                    if (countDown > 0)
                    {
                        // Trailing empty lines are closed with the code for 128, which comes out
                        // as byte 0 because 128 % 128 is 0.
                        EncodeSpaceFromSpecialTracks(128, ref outputOffsetPointer, outputSpecialTracks);
                    }
                }
            }
            return outputSpecialTracks;
        }

        /* Writes nbSpaces spaces
        nbSpace : number of spaces to write
        outputOffsetPointer : pointer of the offset of outputted file (incremented in this function)
        outputSpecialTracks : list in which the spaces are added */
        private static void EncodeSpaceFromSpecialTracks(int nbSpaces, ref int outputOffsetPointer, List<byte> outputSpecialTracks)
        {
            // A count of zero writes nothing, so an event that directly follows another gets no
            // space byte in front of it.
            if (nbSpaces > 0)
            {
                // The count sits in bits 1 to 7 with bit 0 clear, which sets it apart from event
                // bytes: 3 empty lines give 6.
                outputSpecialTracks.Add((byte)(((nbSpaces % 128) << 1) + (0)));
                outputOffsetPointer++;
            }
        }

        /* Adds a instrument to the list called "instrumentsUsedList" if it doesn't already exist
        instrumentNumber: instrument number to add to the list */
        private static void AddInstrumentToList(byte instrumentNumber)
        {
            // A linear search, so an instrument keeps the index of its first use and the list
            // never holds duplicates.
            bool found = false;
            int counter = 0;
            while ((!found) & (counter < (instrumentsUsedList.Count())))
            {
                if (instrumentsUsedList[counter] == instrumentNumber)
                {
                    found = true;
                }
                else
                {
                    counter++;
                }
            }
            if (!found)
            {
                instrumentsUsedList.Add(instrumentNumber);
            }
        }

        /* Fills trackList
        outputOffsetPointer: offset where the tracks begin
        RETURN: Tracks bytes */
        private static List<byte> CreateTracks(int outputOffsetPointer)
        {
            // Each used track is encoded up to its height as a stream of space bytes, note bytes
            // and effect blocks. The last instrument, pitch and volume written are kept per track
            // so that repeated values are left out.
            List<byte> outputTracks = new List<byte>();

            for (int iUsedTrack = 0; iUsedTrack < tracksHeightArray.Length; iUsedTrack++)
            {
                if (tracksHeightArray[iUsedTrack] >= 0)
                {
                    Track tempTrack = song.GetTrack(iUsedTrack);
                    int sizeCurrentTrack = tracksHeightArray[iUsedTrack];
                    // The output index where this track starts; the second linker pass reads it.
                    tracksOffsetArray[iUsedTrack] = outputOffsetPointer + outputTracks.Count;
                    int countDown = 0;
                    // These start values match no real cell, so the first note of a track always
                    // writes its instrument index.
                    int lastUsedInstrument = -1;
                    int lastUsedPitch = int.MinValue;
                    int lastUsedVolume = -1;
                    for (int sizeEnum = 0; sizeEnum < sizeCurrentTrack; sizeEnum++)
                    {
                        // An empty cell becomes a space only while the running pitch is 0. Because
                        // the running pitch starts at int.MinValue, a track's first line is always
                        // encoded with an explicit pitch, and while a nonzero pitch is in force
                        // every line is written out.
                        if (tempTrack.GetCell(sizeEnum).IsCellEmpty() && lastUsedPitch == 0x0000)
                        {
                            countDown++;
                        }
                        else
                        {
                            // Store Countdown
                            EncodeSpaceFromTracks(countDown, outputTracks);
                            // Any pending run of empty lines is written before the current line.
                            countDown = 0;
                            // Encode notes
                            bool noteFlag = !(tempTrack.GetCell(sizeEnum).Note == Cell.NoNoteTag);
                            bool volFlag = !(tempTrack.GetCell(sizeEnum).Volume == Cell.NoVolumeTag);
                            // The pitch is compared with the last pitch written, not with a tag,
                            // so a pitch holds on the following lines until a different one
                            // appears.
                            bool pitchFlag = !(tempTrack.GetCell(sizeEnum).Pitch == lastUsedPitch);
                            // There are three encodings. A release writes 0x42, then effect byte
                            // 0x60 (the note and new-instrument bits), then index 0, which is
                            // instrument 0, and it makes instrument 0 the last used. A compact
                            // note is used when the instrument is unchanged and there is no volume
                            // and no new pitch. Every other case writes a full note or line-skip
                            // byte followed by an effect byte.
                            if ((noteFlag) && (tempTrack.GetCell(sizeEnum).Note == (int)Cell.NoteTypes.RST))
                            {
                                // If Release encode Release
                                outputTracks.Add(0x42); outputTracks.Add(0x60); outputTracks.Add(0x00); lastUsedInstrument = 0; // store intrument 0
                            }
                            else if ((noteFlag) && (tempTrack.GetCell(sizeEnum).Instrument == lastUsedInstrument) && !(volFlag || pitchFlag))
                            {
                                // If same instrument && no effects && correct Note encode Note
                                int noteCell = tempTrack.GetCell(sizeEnum).Note; // get note value
                                // A compact note is ((note+1)<<1)+1, so note 48 gives 99 (0x63).
                                // Notes above 126 would not fit in a byte this way and take the
                                // two-byte form, 0x01 followed by the note.
                                if (noteCell > 126)
                                {
                                    // Store lineJump (being a note), followed by the length
                                    outputTracks.Add(0x01); outputTracks.Add((byte)noteCell);
                                }
                                else
                                {
                                    // If no instrument write next note command and Store line skip
                                    outputTracks.Add((byte)(((noteCell + 1) << 1) + 1));
                                }
                            }
                            else
                            {
                                if (noteFlag)
                                {
                                    int noteCell = tempTrack.GetCell(sizeEnum).Note; // get note value
                                    // A full note is (note+33)<<1 with bit 0 clear, so note 48
                                    // gives 162 (0xA2). Notes above 94 would pass 255, so 0x40 is
                                    // written and the note follows it.
                                    if (noteCell <= 94)
                                    {
                                        // Write note command + note value
                                        outputTracks.Add((byte)((noteCell + 33) << 1));
                                    }
                                    else
                                    {
                                        // Store lineJump note value
                                        outputTracks.Add(0x40); outputTracks.Add((byte)tempTrack.GetCell(sizeEnum).Note);
                                    }
                                }
                                else
                                {
                                    // Write line skip command
                                    outputTracks.Add(0x42);
                                }
                                // Create effect table
                                int effectFlag = 0;
                                // Effect byte layout: bit 7 means a pitch word follows, bit 6
                                // means a note is present, bit 5 means an instrument index
                                // follows, bits 1 to 4 hold 15 minus the volume, and bit 0 marks a
                                // volume.
                                if (noteFlag)
                                {
                                    effectFlag = effectFlag + (1 << 6); // assume instrument in source File
                                    // A note with the same instrument as before sets only bit 6,
                                    // so no index byte follows.
                                    if (tempTrack.GetCell(sizeEnum).Instrument != lastUsedInstrument)
                                    {
                                        effectFlag = effectFlag + (1 << 5);
                                        lastUsedInstrument = tempTrack.GetCell(sizeEnum).Instrument;
                                    }
                                }
                                if (pitchFlag)
                                {
                                    effectFlag = effectFlag + (1 << 7); // assume Pitch in source File
                                    lastUsedPitch = tempTrack.GetCell(sizeEnum).Pitch;
                                }
                                // A volume equal to the last one written is left out, although the
                                // cell still takes this full form. Volume 12 adds ((15-12)<<1)+1 =
                                // 7.
                                if (volFlag && tempTrack.GetCell(sizeEnum).Volume != lastUsedVolume)
                                {
                                    lastUsedVolume = tempTrack.GetCell(sizeEnum).Volume;
                                    effectFlag = effectFlag + ((15 - lastUsedVolume) << 1) + 1; // assume Volume in source File
                                }
                                // Store new effect block File
                                outputTracks.Add((byte)effectFlag);

                                // Store new effects
                                if ((effectFlag & (1 << 7)) > 0)
                                {
                                    // The pitch is stored negated, as a 16-bit word.
                                    WriteSignedWord(-lastUsedPitch, outputTracks);
                                }
                                if ((effectFlag & (1 << 5)) > 0)
                                {
                                    // Important, search the used index and not the instrument number
                                    outputTracks.Add((byte)(instrumentsUsedList.IndexOf((byte)lastUsedInstrument)));
                                }
                            }
                        }
                    }
                    // Store Countdown
                    if (countDown > 0)
                    {
                        // Trailing empty lines are closed by the single 128 code (byte 0),
                        // whatever their count.
                        EncodeSpaceFromTracks(128, outputTracks);
                    }
                }
            }
            return outputTracks;
        }

        /* Writes as many as spaces which gives the input number (known by nbSpaces)
        nbSpace: number of spaces to write
        outputTracks: list in which the spaces are added */
        private static void EncodeSpaceFromTracks(int nbSpaces, List<byte> outputTracks)
        {
            // 128 is the end-of-track code used by CreateTracks. Any other count is split into
            // bytes of at most 31 lines, with the count in bits 1 to 5: 40 lines give 0x3E (31)
            // then 0x12 (9).
            if (nbSpaces == 128)
            {
                outputTracks.Add(0x00); // This space countdown value (0) means a full track height jump (64 x 2)
            }
            else
            {
                while (nbSpaces > 0)
                {
                    int countDown;
                    if (nbSpaces > 31)
                    {
                        countDown = 31;
                    }
                    else
                    {
                        countDown = nbSpaces;
                    }
                    nbSpaces -= countDown;
                    outputTracks.Add((byte)((countDown << 1) + (0)));
                }
            }
        }

        /* Write all instruments and compute the offsetTable Values (the first 2 bytes of instruments)
        offsetInstrumentTable: address where the instrument block is written
        RETURN: Instruments bytes */
        private static List<byte> CreateInstruments(int offsetInstrumentTable)
        {
            // Starting at the given absolute address, the block holds two bytes of block size,
            // then one little-endian address per used instrument in list order, then the
            // instrument bodies.
            List<byte> outputInstruments = new List<byte>();

            // With generationAddress 0x4000, the ten header bytes put the block at 0x400A. The
            // table then starts at 0x400C and, with three instruments, the first body begins at
            // 0x4012.
            offsetInstrumentTable += instrumentHeader;

            // Compute address of first instrument block
            int nextInstrumentAddress = instrumentsUsedList.Count() * 2 + offsetInstrumentTable; // The first picture is at headerSize address ... * 2 bytes for address

            // Direct write of all instruments, and write all offsets
            int jumpInstrumentAddress = 0;
            for (int iUsedInstrument = 0; iUsedInstrument < instrumentsUsedList.Count(); iUsedInstrument++)
            {
                // The list index is what the tracks write, so table entry i must hold the address
                // of the instrument listed at index i.
                int instrumentNumber = instrumentsUsedList.ElementAt(iUsedInstrument); // get conversion from used instrument to true number

                // compute instrument address offset in the code
                // store instrument address
                outputInstruments.Insert(iUsedInstrument * 2, (byte)(nextInstrumentAddress % 256));
                // Each entry is inserted at 2·i, after the earlier entries but before the bodies
                // already appended, so the table stays contiguous at the front.
                outputInstruments.Insert(iUsedInstrument * 2 + 1, (byte)(nextInstrumentAddress / 256));

                // get branch address for Instrument 0
                if (instrumentNumber == 0) { jumpInstrumentAddress = nextInstrumentAddress + 2; }

                // Instrument 0 is first in the list, so its jump address (two bytes in, past its
                // speed and retrig bytes) is set before any instrument is built. Every non-looping
                // instrument, including instrument 0, ends by jumping there.
                List<byte> tempOut = CreateInstrument(nextInstrumentAddress, instrumentNumber, jumpInstrumentAddress);

                outputInstruments.AddRange(tempOut);
                nextInstrumentAddress += tempOut.Count;
            }
            // The size counts the table and the bodies but not the two size bytes. Inserting the
            // high byte and then the low byte at index 0 leaves the low byte first.
            int sizeInstrumentBlock = outputInstruments.Count();
            outputInstruments.Insert(0, (byte)(sizeInstrumentBlock / 256));
            outputInstruments.Insert(0, (byte)(sizeInstrumentBlock % 256));

            return outputInstruments;
        }

        /* Creates one instrument
        offsetInstrument: Address where the instrument will be moved
        instrumentNumber: number of the instrument in the song
        noLoopJumpAddress: address jumped to when the instrument doesn't loop
        RETURN: Instrument bytes */
        private static List<byte> CreateInstrument(int offsetInstrument, int instrumentNumber, int noLoopJumpAddress)
        {
            // An instrument is written as speed plus one, the retrig byte, one variable-length
            // record for each cell from 0 to LoopEnd, then 0x0D and a continuation address.
            List<byte> outputInstrument = new List<byte>();

            Instrument currentInstrument = song.GetInstrument(instrumentNumber);
            // Without a loop, the end jumps to the shared address computed in CreateInstruments.
            int loopAddress = noLoopJumpAddress;
            outputInstrument.Add((byte)(currentInstrument.Speed + 1)); // Store Speed
            outputInstrument.Add((byte)(currentInstrument.Retrig ? retrigValue : 0x00)); // Store Retrig
            for (int i = 0; i <= currentInstrument.LoopEnd; i++) // Loop on every cell of the instrument
            {
                // search loopAddress
                if ((currentInstrument.Loop) && (i == currentInstrument.LoopStart))
                {
                    // The absolute address of the LoopStart cell's record is the instrument's own
                    // address plus the bytes written so far. It is offsetInstrument + 2 when
                    // LoopStart is 0, since speed and retrig come first.
                    loopAddress = outputInstrument.Count + offsetInstrument;
                }
                // Bit 0 of a record's first byte tells software cells (clear) from hardware cells
                // (set).
                if (!currentInstrument.GetIsHard(i))
                {
                    // Cells without hardware sounds
                    // make a table of effects to store
                    int fx1 = 0;
                    int fx2 = 0;
                    // A sounding cell with a volume, no noise and no fixed frequency needs one
                    // flag byte: volume in bits 2 to 5, bit 6 for an arpeggio byte and bit 7 for a
                    // pitch word. Volume 15 with arpeggio 12 gives 0x7C, then 12.
                    if ((currentInstrument.GetIsSound(i)) && (currentInstrument.GetVolume(i) > 0) && (currentInstrument.GetNoise(i) == 0) && (currentInstrument.GetSoundFrequency(i) == 0))
                    {
                        // Sound cell without an activated second byte
                        fx1 += currentInstrument.GetVolume(i) << 2;
                        if (currentInstrument.GetSoundArpeggio(i) != 0) { fx1 += 0x040; }
                        if (currentInstrument.GetSoundPitch(i) != 0) { fx1 += 0x080; }
                    }
                    else
                    {
                        // any other case
                        if (!currentInstrument.GetIsSound(i))
                        {
                            // NO HardSound, NO Sound Volume => Volume
                            if (currentInstrument.GetVolume(i) > 0)
                            {
                                // A non-sounding cell with a volume sets bit 1 and carries the
                                // noise in fx2. With volume 0 the whole record is a single 0 byte.
                                fx1 += (currentInstrument.GetVolume(i) << 2); // Put Volume on bit 2-5
                                fx2 += currentInstrument.GetNoise(i);
                                fx1 += 0x02;
                            }
                        }
                        else
                        {
                            // activate soundVolume
                            fx1 += 0x02;
                            // A sounding cell that needs the second byte (noise, a fixed
                            // frequency, or volume 0) sets bit 1. fx2 then carries bit 5, the
                            // noise, and bit 6 when a fixed frequency takes the place of pitch and
                            // arpeggio.
                            fx1 += (currentInstrument.GetVolume(i) << 2); // Put Volume on bit 2-5

                            // Write hardware only basses
                            fx2 += 0x020;
                            fx2 += currentInstrument.GetNoise(i);
                            if (currentInstrument.GetSoundFrequency(i) > 0)
                            {
                                fx2 += 0x040;
                            }
                            else
                            {
                                if (currentInstrument.GetSoundArpeggio(i) != 0) { fx1 += 0x040; }
                                if (currentInstrument.GetSoundPitch(i) != 0) { fx1 += 0x080; }
                            }
                        }
                    }
                    outputInstrument.Add((byte)fx1);
                    // fx2 is written only when bit 1 of fx1 calls for it. After it comes either
                    // the frequency word or the pitch word and arpeggio byte, never both.
                    if ((fx1 & 0x2) > 0)
                    {
                        outputInstrument.Add((byte)fx2);
                    }
                    if ((fx2 & 0x40) > 0)
                    {
                        outputInstrument.Add((byte)(currentInstrument.GetSoundFrequency(i) % 256));
                        outputInstrument.Add((byte)(currentInstrument.GetSoundFrequency(i) / 256));
                    }
                    else
                    {
                        if ((fx1 & 0x080) > 0)
                        {
                            int delta = -currentInstrument.GetSoundPitch(i);
                            WriteSignedWord(delta, outputInstrument);
                        }
                        if ((fx1 & 0x040) > 0)
                        {
                            outputInstrument.Add((byte)currentInstrument.GetSoundArpeggio(i));
                        }
                    }
                }
                else
                {
                    // Cells with hardware sounds
                    // make a table of effects to store
                    int fx1 = 1;
                    int fx2 = 0;
                    // Hardware records start with bit 0 set, and bit 1 marks a retrig.
                    if (currentInstrument.GetIsRetrig(i))
                    {
                        fx1 += 0x02;
                    }
                    int typeOfHardware = 0;
                    // The link type is read only for sounding cells; the others keep 0 and are
                    // compared with the link values as 0.
                    if ((currentInstrument.GetIsSound(i)) && (currentInstrument.GetIsHard(i)))
                    {
                        typeOfHardware = currentInstrument.GetLink(i);
                    }
                    // In the soft-driven form bit 2 is set. Bit 4 means a sound frequency word
                    // follows; otherwise bit 6 means a sound pitch word and bit 5 an arpeggio
                    // byte. Bit 7 means a hardware pitch word follows. fx2 holds bit 7 for a noise
                    // byte, the inverted shift and the envelope.
                    if (typeOfHardware == (int)EnumClass.HardSoundLinks.CURESOFT)
                    {
                        fx1 += 0x04;
                        if (currentInstrument.GetSoundFrequency(i) > 0) { fx1 += 0x010; }
                        else
                        {
                            if (currentInstrument.GetSoundPitch(i) != 0) { fx1 += 0x040; }
                            if (currentInstrument.GetSoundArpeggio(i) != 0) { fx1 += 0x20; }
                        }
                        if (currentInstrument.GetHardwarePitch(i) != 0) { fx1 += 0x080; }
                        if (currentInstrument.GetNoise(i) > 0)
                        {
                            fx2 += 0x080;
                        }
                        fx2 += (0x07 - currentInstrument.GetShift(i)) << EnumClass.EnvelopeShift; // Reverse Envelope Shift to compatibilize Peltedex and Ay format
                        fx2 += currentInstrument.GetHardwareEnvelope(i);

                        // Writes the softBlock part of the cells
                        outputInstrument.Add((byte)fx1);
                        // Both flag bytes always come first, then the soft data, then the hardware
                        // pitch, and the noise byte last.
                        outputInstrument.Add((byte)fx2);
                        if ((fx1 & 0x010) > 0)
                        {
                            outputInstrument.Add((byte)(currentInstrument.GetSoundFrequency(i) % 256));
                            outputInstrument.Add((byte)(currentInstrument.GetSoundFrequency(i) / 256));
                        }
                        else
                        {
                            if ((fx1 & 0x040) > 0)
                            {
                                int delta = -currentInstrument.GetSoundPitch(i);
                                WriteSignedWord(delta, outputInstrument);
                            }
                            if ((fx1 & 0x020) > 0)
                            {
                                outputInstrument.Add((byte)currentInstrument.GetSoundArpeggio(i));
                            }
                        }
                        // Writes the hard part of the cells
                        if ((fx1 & 0x080) > 0)
                        {
                            int delta = -currentInstrument.GetHardwarePitch(i);
                            WriteSignedWord(delta, outputInstrument);
                        }
                        if ((fx2 & 0x080) > 0) { outputInstrument.Add((byte)currentInstrument.GetNoise(i)); }
                    }
                    else if (typeOfHardware == (int)EnumClass.HardSoundLinks.HARDONLY)
                    {
                        // The hardware-only form uses the same bits without bit 2, but with the
                        // roles swapped. Bits 4, 6 and 5 carry the hardware frequency, pitch and
                        // arpeggio, and bit 7 the sound pitch.
                        if (currentInstrument.GetHardwareFrequency(i) > 0) { fx1 += 0x010; }
                        else
                        {
                            if (currentInstrument.GetHardwarePitch(i) != 0) { fx1 += 0x040; }
                            if (currentInstrument.GetHardwareArpeggio(i) != 0) { fx1 += 0x20; }
                        }
                        if (currentInstrument.GetSoundPitch(i) != 0) { fx1 += 0x080; }
                        if (currentInstrument.GetNoise(i) > 0)
                        {
                            fx2 += 0x080;
                        }
                        fx2 += (0x07 - currentInstrument.GetShift(i)) << EnumClass.EnvelopeShift; // Reverse Envelope Shift to compatibilize Peltedex and Ay format
                        fx2 += currentInstrument.GetHardwareEnvelope(i);

                        // Writes the softBlock part of the cells
                        outputInstrument.Add((byte)fx1);
                        outputInstrument.Add((byte)fx2);
                        if ((fx1 & 0x010) > 0)
                        {
                            outputInstrument.Add((byte)(currentInstrument.GetHardwareFrequency(i) % 256));
                            outputInstrument.Add((byte)(currentInstrument.GetHardwareFrequency(i) / 256));
                        }
                        else
                        {
                            if ((fx1 & 0x040) > 0)
                            {
                                int delta = -(currentInstrument.GetHardwarePitch(i));
                                WriteSignedWord(delta, outputInstrument);
                            }
                            if ((fx1 & 0x020) > 0)
                            {
                                outputInstrument.Add((byte)currentInstrument.GetHardwareArpeggio(i));
                            }
                        }
                        // Writes the hard part of the cells
                        if ((fx1 & 0x080) > 0)
                        {
                            int delta = -currentInstrument.GetSoundPitch(i);
                            WriteSignedWord(delta, outputInstrument);
                        }
                        if ((fx2 & 0x080) > 0) { outputInstrument.Add((byte)currentInstrument.GetNoise(i)); }
                    }
                    else
                    {
                        // row completely defined
                        fx1 += 0x08;
                        // In the fully defined form bit 3 is set, bit 7 means the cell has sound,
                        // and bits 4, 6 and 5 flag its frequency, pitch and arpeggio. A second
                        // flag byte follows the sound data. It has bit 7 for noise, bits 4, 6 and
                        // 5 for the hardware frequency, pitch and arpeggio, and the envelope, but
                        // no shift.
                        if (currentInstrument.GetIsSound(i))
                        {
                            fx1 += 0x080;
                            if (currentInstrument.GetSoundFrequency(i) > 0) { fx1 += 0x010; }
                            else
                            {
                                if (currentInstrument.GetSoundPitch(i) != 0) { fx1 += 0x040; }
                                if (currentInstrument.GetSoundArpeggio(i) != 0) { fx1 += 0x20; }
                            }
                        }
                        outputInstrument.Add((byte)fx1);
                        if ((fx1 & 0x010) > 0)
                        {
                            outputInstrument.Add((byte)(currentInstrument.GetSoundFrequency(i) % 256));
                            outputInstrument.Add((byte)(currentInstrument.GetSoundFrequency(i) / 256));
                        }
                        else
                        {
                            if ((fx1 & 0x040) > 0)
                            {
                                int delta = -currentInstrument.GetSoundPitch(i);
                                WriteSignedWord(delta, outputInstrument);
                            }
                            if ((fx1 & 0x020) > 0)
                            {
                                outputInstrument.Add((byte)currentInstrument.GetSoundArpeggio(i));
                            }
                        }
                        if (currentInstrument.GetNoise(i) > 0)
                        {
                            fx2 += 0x080;
                        }
                        if (currentInstrument.GetHardwareFrequency(i) > 0) { fx2 += 0x010; }
                        else
                        {
                            if (currentInstrument.GetHardwarePitch(i) != 0) { fx2 += 0x040; }
                            if (currentInstrument.GetHardwareArpeggio(i) != 0) { fx2 += 0x20; }
                        }
                        fx2 += currentInstrument.GetHardwareEnvelope(i);

                        outputInstrument.Add((byte)fx2);
                        if ((fx2 & 0x010) > 0)
                        {
                            outputInstrument.Add((byte)(currentInstrument.GetHardwareFrequency(i) % 256));
                            outputInstrument.Add((byte)(currentInstrument.GetHardwareFrequency(i) / 256));
                        }
                        else
                        {
                            if ((fx2 & 0x040) > 0)
                            {
                                int delta = -currentInstrument.GetHardwarePitch(i);
                                WriteSignedWord(delta, outputInstrument);
                            }
                            if ((fx2 & 0x020) > 0)
                            {
                                outputInstrument.Add((byte)currentInstrument.GetHardwareArpeggio(i));
                            }
                        }
                        if ((fx2 & 0x080) > 0) { outputInstrument.Add((byte)currentInstrument.GetNoise(i)); }
                    }
                }
            }
            // After the end byte comes the address the player continues from: the loop start, or
            // the shared jump address when there is no loop.
            outputInstrument.Add(0x0D); // end of block
            outputInstrument.Add((byte)(loopAddress % 256));
            outputInstrument.Add((byte)(loopAddress / 256));
            return outputInstrument;
        }
        #endregion

        // ---------- Basic  functions ---------
        #region Basic functions

        /* Writes a byte in song */
        private static void WriteByte(byte a)
        {
            // Appends to the static output list, so it only works after GenerateSong has created
            // that list.
            outputSong.Add(a);
        }

        /* Writes a word in the list
        nb: Number to write
        outputList: outputList */
        private static void WriteSignedWord(int nb, List<byte> outputList)
        {
            // Writes a little-endian 16-bit two's-complement word. For -3, -3 % 256 is -3, which
            // becomes 0xFD under C#'s default unchecked casts, and (-3 & 0xFF00)/256 is 0xFF,
            // giving 0xFD, 0xFF. For 300 the bytes are 0x2C, 0x01.
            int lowByte = nb % 256;
            int highByte = (nb & 0xFF00) / 256;
            outputList.Add((byte)lowByte);
            outputList.Add((byte)highByte);
        }
        #endregion
        #endregion
    }
}
