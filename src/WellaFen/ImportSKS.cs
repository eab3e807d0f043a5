using System.IO;
using System.Text;

namespace WellaFen
{
    /// <summary>
    /// Reads an SKS song (the tracker's earlier format) into a new Song. The streams are static,
    /// as in LoadSong, and reset to null when the import ends.
    /// </summary>
    static class ImportSKS
    {
        #region Attributes
        private const string SKS_TAG = "STK1.0SONG";
        private const int END_OF_LIST = 0xFFFF;
        private const int END_OF_TRACK = 0xFF;

        static FileStream fileStream = null;
        static BinaryReader reader = null;
        #endregion

        #region Functions
        /// <summary>
        /// Returns null when the file is missing, unreadable, too short or not an SKS song, so the
        /// caller can try it as another format.
        /// </summary>
        public static Song ImportSKSSong(string filename)
        {
            Song song;
            try
            {
                fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
                reader = new BinaryReader(fileStream);
                song = ReadSong();
                // An imported song starts unmodified, as a loaded one does.
                if (song != null)
                    song.ResetSongModified();
            }
            catch
            {
                song = null;
            }
            finally
            {
                // Closes all my streams
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream = null;
                }
            }
            return song;
        }

        private static Song ReadSong()
        {
            if (ReadText(SKS_TAG.Length) != SKS_TAG)
                return null;

            // A song with no pattern and only the silent instrument 0.
            Song song = new Song(false, false);
            song.Author = ReadText(10).TrimEnd();
            song.Comments = ReadText(32).TrimEnd();
            song.SamplesChannel = reader.ReadByte();
            int endPosition = reader.ReadByte();
            int loopPosition = reader.ReadByte();
            int songTransposition = reader.ReadSByte();
            song.BeginningSpeed = reader.ReadByte();
            song.Frequency = Song.IndexToReplayFrequency(reader.ReadByte());
            int nbPatterns = reader.ReadByte() + 1;
            reader.ReadByte();

            // Patterns: 9 bits of track number, 7 bits of signed transposition, for each channel.
            for (int p = 0; p < nbPatterns; p++)
            {
                int[] tracks = new int[3];
                int[] transpositions = new int[3];
                for (int channel = 0; channel < 3; channel++)
                {
                    int word = reader.ReadUInt16();
                    tracks[channel] = word & 0x1FF;
                    transpositions[channel] = ((sbyte)(word >> 8)) >> 1;
                }
                int height = reader.ReadByte() + 1;
                int specialTrack = reader.ReadByte();
                song.InsertPattern(p, tracks[0], tracks[1], tracks[2], transpositions[0], transpositions[1], transpositions[2], height, specialTrack);
            }

            for (int number = reader.ReadUInt16(); number != END_OF_LIST; number = reader.ReadUInt16())
                ReadInstrument(song, number);
            for (int number = reader.ReadUInt16(); number != END_OF_LIST; number = reader.ReadUInt16())
                ReadSpecialTrack(song, number);
            for (int number = reader.ReadUInt16(); number != END_OF_LIST; number = reader.ReadUInt16())
                ReadTrack(song, number, songTransposition);

            // The empty patterns after the last one stored are not in the file: new empty ones
            // stand for them, up to the end position.
            while (song.Length <= endPosition)
                song.InsertPattern(song.Length);
            song.LoopEnd = endPosition;
            song.LoopStart = loopPosition;
            return song;
        }

        /// <summary>
        /// Reads one instrument into its number, creating the instruments before it as Song does.
        /// </summary>
        private static void ReadInstrument(Song song, int number)
        {
            // The record size and the loop address are not needed: the lines are read one by one
            // and the loop line is given below.
            reader.ReadUInt16();
            reader.ReadUInt16();
            Instrument instrument = new Instrument(true);
            instrument.Speed = reader.ReadByte();
            instrument.Retrig = reader.ReadByte() != 0;
            instrument.LoopEnd = reader.ReadByte();
            instrument.LoopStart = reader.ReadByte();
            instrument.Loop = reader.ReadByte() != 0;
            instrument.Name = ReadText(8).TrimEnd();

            for (int line = 0; line <= instrument.LoopEnd; line++)
                ReadInstrumentLine(instrument.GetInstrumentItem(line));

            while (song.CountInstruments() <= number)
                song.CreateNewInstrument();
            song.SetInstrument(number, instrument);
        }

        private static void ReadInstrumentLine(InstrumentItem item)
        {
            int x = reader.ReadByte();
            if (x == 0)
            {
                // An empty line: silent.
                item.IsSound = false;
                item.Volume = 0;
            }
            else if ((x & 0x80) == 0)
            {
                // Software line.
                item.Volume = (byte)(x & 0x0F);
                item.IsSound = (x & 0xE0) != 0;
                if ((x & 0x10) != 0)
                {
                    int y = reader.ReadByte();
                    item.Noise = (byte)(y & 0x1F);
                    item.IsSound = (y & 0x20) != 0;
                    if ((y & 0x40) != 0)
                        item.SoundFrequency = reader.ReadUInt16();
                }
                // The arpeggio is read as a plain signed byte (some describe it as signed BCD;
                // plain values give sensible semitones on real songs).
                if ((x & 0x20) != 0)
                    item.SoundArpeggio = reader.ReadSByte();
                if ((x & 0x40) != 0)
                    item.SoundPitch = (short)-reader.ReadInt16();
            }
            else
            {
                // Hardware line. The model has no fine tune: it is read and dropped. A synchronised
                // line takes the sound link (the hardware period follows the sound one), another
                // takes both periods from the note. The curves 1 to 4 are the four looping
                // envelopes 8, 10, 12 and 14; the arpeggio and pitch go to the sound part.
                item.IsHard = true;
                item.IsRetrig = (x & 0x40) != 0;
                item.IsSound = (x & 0x01) == 0;
                int y = reader.ReadByte();
                item.LinkValue = ((y & 0x80) != 0) ? 1 : 0;
                item.Shift = (byte)(7 - ((y >> 2) & 0x07));
                item.HardwareEnvelope = (byte)(8 + 2 * (y & 0x03));
                if ((x & 0x08) != 0)
                    item.Noise = reader.ReadByte();
                if ((y & 0x40) != 0)
                    reader.ReadByte();
                if ((x & 0x02) != 0)
                    item.SoundArpeggio = reader.ReadSByte();
                if ((x & 0x04) != 0)
                    item.SoundPitch = (short)-reader.ReadInt16();
                if ((x & 0x10) != 0)
                    item.SoundFrequency = reader.ReadUInt16();
                if ((x & 0x20) != 0)
                    item.HardwareFrequency = reader.ReadUInt16();
            }
        }

        private static void ReadSpecialTrack(Song song, int number)
        {
            // The size is not needed: the track ends with its own end byte.
            reader.ReadByte();
            song.CreateNewSpecialTrack(number);
            int line = 0;
            for (int x = reader.ReadByte(); x != END_OF_TRACK; x = reader.ReadByte())
            {
                if ((x & 0x80) != 0)
                {
                    line += x & 0x7F;
                }
                else
                {
                    SpecialCell.EffectList effect = ((x & 0x40) != 0) ? SpecialCell.EffectList.SPL : SpecialCell.EffectList.SPD;
                    song.SetSpecialCell(number, line, new SpecialCell((int)effect, x & 0x3F));
                }
                line++;
            }
        }

        /// <summary>
        /// Reads one track. The instrument is given with the first note and then only when it
        /// changes; every note cell of the model holds its instrument.
        /// </summary>
        private static void ReadTrack(Song song, int number, int songTransposition)
        {
            // The size is not needed: the track ends with its own end byte.
            reader.ReadUInt16();
            song.CreateNewTrack(number);
            int line = 0;
            int instrument = -1;
            for (int x = reader.ReadByte(); x != END_OF_TRACK; x = reader.ReadByte())
            {
                if ((x & 0x80) != 0)
                {
                    line += x & 0x7F;
                }
                else if (x <= 0x5F)
                {
                    int y = reader.ReadByte();
                    if ((y & 0x40) == 0)
                        song.SetVolume(number, line, 0x0F - (y & 0x0F));
                    if (((y & 0x20) == 0) || (instrument < 0))
                        instrument = reader.ReadByte();
                    song.SetInstrument(number, line, instrument);
                    if ((y & 0x10) != 0)
                        song.SetPitch(number, line, -reader.ReadSByte());
                    song.SetNote(number, line, Cell.CheckStandardNote(x + songTransposition));
                }
                else
                {
                    switch (x)
                    {
                        case 0x60:
                            song.SetVolume(number, line, 0x0F - reader.ReadByte());
                            break;
                        case 0x61:
                            song.SetPitch(number, line, -reader.ReadSByte());
                            break;
                        case 0x62:
                            song.SetVolume(number, line, 0x0F - reader.ReadByte());
                            song.SetPitch(number, line, -reader.ReadSByte());
                            break;
                        case 0x63:
                            song.SetNote(number, line, (int)Cell.NoteTypes.RST);
                            break;
                        case 0x64:
                            // A sample in a track has no place in the model's cells (digidrums
                            // are special track events): its number is dropped.
                            reader.ReadByte();
                            break;
                    }
                }
                line++;
            }
        }

        private static string ReadText(int length)
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(length));
        }
        #endregion
    }
}
