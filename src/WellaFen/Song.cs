/*
 * Holds one tracker song: header settings, fixed-size arrays of tracks and special tracks indexed
 * by number, an ordered list of patterns, and a list of instruments. Each pattern refers to one
 * track per channel (1 to 3) and one special track by number, so most editors resolve pattern and
 * channel to a track number and then reach the cell on that track. Tracks are created lazily, and
 * InsertPattern creates the ones a pattern points to. Cell and track access on a slot that was
 * never created fails with a NullReferenceException. Every mutating method calls SetSongModified,
 * which raises EventModifiedFlagChanged only when the flag goes from false to true. Static helpers
 * convert notes to and from three-character strings, keyboard keys to notes or hex digits through
 * flat pair tables, and replay frequencies between enum, index, hertz and period.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Drawing;

namespace WellaFen
{
    /// <summary>
    /// Song Object
    /// </summary>

    [Serializable]
    public class Song
    {
		// constants
		public const int Song_MinimumTrackHeight = 1;
		/// <summary>
		/// Track height is also the fixed number of cells allocated per track; IsTrackEmpty and
		/// CopyTrack loop over exactly this many lines.
		/// </summary>
		public const int Song_MaximumTrackHeight = 128;
		public const int Song_MaximumSpecialTrackHeight = 128;
		public const int Song_DefaultPatternHeight = 64;
		/// <summary>
		/// Size of _tracksArray; valid track numbers are 0 to 511, and CreateNewTrack rejects
		/// numbers at or above this bound.
		/// </summary>
		public const int Song_MaximumNumberOfTracks = 512;
		public const int Song_MaximumNumberOfSpecialTracks = 256;
		/// <summary>
		/// InsertPattern refuses to insert once Length reaches this count and returns false instead
		/// of throwing.
		/// </summary>
		public const int Song_MaximumNumberOfPatterns = 256;
		public const int Song_MaximumNumberOfInstruments = 256;
		public const int Song_MaximumTransposition = 15;
		public const int Song_MinimumTransposition = -15;
		public const int Song_DefaultSpecialTrack = 0;
		public const int Song_DefaultTrack1 = 0;
		public const int Song_DefaultTrack2 = 1;
		public const int Song_DefaultTrack3 = 2;
		public const int Song_DefaultTransposition = 0;
		public const int Song_DefaultOctave = 3;
		public const int Song_MinimumOctave = 0;
		public const int Song_MaximumOctave = 10;
		public const int Song_DefaultSpeed = 6;
		public const int Song_DefaultInstrument = 1;
		public const int Song_DefaultEditStep = 1;
		public const int Song_MinimumEditStep = 0;
		public const int Song_MaximumEditStep = 8;
		/// <summary>
		/// Channels are numbered 1 to 3 when passed to the pattern and track accessors; number 4 is
		/// reserved for the special track, as ChannelNumber shows.
		/// </summary>
		public const int Song_NbChannels = 3;
		/// <summary>
		/// Used by the constructor to size the silent first instrument: its cells 0 to 3 are set to
		/// sound off and looped.
		/// </summary>
		public const int EmptyInstrumentLength = 4;  // in cells
		public const string DEFAULT_SONGNAME = "Untitled";
		public const string Song_DefaultFormatVersion = "WellaFen 1.0";
		public const replayFrequencies Song_DefaultFrequency = replayFrequencies.freq50hz;
		/// <summary>
		/// GetColor and SetColor compare the channel argument against SpecialTrack (4) to decide
		/// whether to reach the special track instead of a regular one.
		/// </summary>
		public enum ChannelNumber { Channel1 = 1, Channel2 = 2, Channel3 = 3, SpecialTrack = 4 };
		/// <summary>
		/// The declaration order here matches the indices 0 to 5 used by IndexToReplayFrequency and
		/// ReplayFrequencyToIndex, so reordering members would desynchronise those conversions.
		/// </summary>
		public enum replayFrequencies { freq13hz, freq25hz, freq50hz, freq100hz, freq150hz, freq300hz };

		// In order to the IHM to know when the current song is modified (to add a "*" in the title bar for instance).
		public delegate void DelegateModifiedFlagChanged();
		/// <summary>
		/// Raised by SetSongModified and ResetSongModified only when the flag actually flips;
		/// handlers read Modified to learn the new state.
		/// </summary>
		public event DelegateModifiedFlagChanged EventModifiedFlagChanged;

		// default values for the header
		private string _fileName = "";
		private bool _modified = false;  // every modification (excepted if it's the first time the change occurs) sends an event to the IHM

		private string _name = "";
		private string _author = "";
		private string _comments = "";
		private string _dosName = "";
		/// <summary>
		/// Initialised from the format constant, so a song built by either constructor carries that
		/// version until Version is set.
		/// </summary>
		private string _version = Song_DefaultFormatVersion;  // WellaFen 1.0
		private int _loopStart = 0;
		private int _loopEnd = 0;
		private replayFrequencies _frequency = Song_DefaultFrequency;  // 50hz
		private int _masterFrequency = 1000000;
		private int _samplesChannel = 1; // 1 = 1 channel, 2 = 2 channels, 3 = both
		private int _beginningSpeed = Song_DefaultSpeed; // 6 frames per leet by default.
		/// <summary>
		/// Number of patterns in the song order, kept in step with _patternsList by InsertPattern
		/// and DeletePattern; IsTrackUsed iterates by this count, not by the list count.
		/// </summary>
		private int _length;
		private int _highlight;

		// Pattern, tracks & cells. They will be created in the Setup
		private Track[] _tracksArray;
		/// <summary>
		/// Holds 256 slots that all start null; a slot is filled by CreateNewSpecialTrack or
		/// SetSpecialTrack.
		/// </summary>
		private SpecialTrack[] _specialTracksArray;
		/// <summary>
		/// Position in this list is the pattern's place in the song; indices passed as noPattern
		/// index this list directly.
		/// </summary>
		private List<Pattern> _patternsList;

		// Instruments. Instruments with no number will be created (and particularly the FIRST!)
		private List<Instrument> _instrumentsList;

		// ======================================================
		// SETTER AND GETTERS
		// ======================================================

		public string Version { get { return _version; } set { _version = value; } }
		public string FileName { get { return _fileName; } set { _fileName = value; } }
		/// <summary>
		/// Read-only and excluded from XML, so a loaded song does not carry the flag; it changes
		/// only through SetSongModified and ResetSongModified.
		/// </summary>
		[XmlIgnore] public bool Modified { get { return _modified; } }
		public string Name { get { return _name; } set { _name = value; } }
		public string Author { get { return _author; } set { _author = value; } }
		public string Comments { get { return _comments; } set { _comments = value; } }
		public string DOSName { get { return _dosName; } set { _dosName = value; } }
		public int Length { get { return _length; } set { _length = value; } }
		public int LoopStart { get { return _loopStart; } set { _loopStart = value; } }
		public int LoopEnd { get { return _loopEnd; } set { _loopEnd = value; } }
		public replayFrequencies Frequency { get { return _frequency; } set { _frequency = value; } }
		public int MasterFrequency { get { return _masterFrequency; } set { _masterFrequency = value; } }
		public int SamplesChannel { get { return _samplesChannel; } set { _samplesChannel = value; } }
		public int BeginningSpeed { get { return _beginningSpeed; } set { _beginningSpeed = value; } }
		public int Highlight { get { return _highlight; } set { _highlight = value; } }
		/// <summary>
		/// The arrays and lists have public setters so XmlSerializer can read and write them;
		/// assigning them replaces the whole storage without raising the modified flag.
		/// </summary>
		public Track[] TrackArray { get { return _tracksArray; } set { _tracksArray = value; } }
		public SpecialTrack[] SpecialTracksArray { get { return _specialTracksArray; } set { _specialTracksArray = value; } }
		public List<Pattern> PatternsList { get { return _patternsList; } set { _patternsList = value; } }
		public List<Instrument> InstrumentsList { get { return _instrumentsList; } set { _instrumentsList = value; } }

		// =======================================================
		// CONSTRUCTORS
		// =======================================================

		public Song()
        {
            // empty constructor
        }

		/// <summary>
		/// Create an empty song, named Untitled, with a single empty pattern (opt.)
		/// </summary>
		/// <param name="createEmptyPattern"></param>
		public Song(bool createEmptyPattern, bool createOneInstrument)
        {
            // Length starts at zero; the optional InsertPattern call below increments it to 1.
            _length = 0;  // no pattern at all...
            _highlight = 8;  // 8 by default
            _name = DEFAULT_SONGNAME;

			// creates the tracks, special tracks and patterns list
			_tracksArray = new Track[Song_MaximumNumberOfTracks];
			// Track and special track slots start null; InsertPattern fills only the ones the
			// first pattern refers to.
			_specialTracksArray = new SpecialTrack[Song_MaximumNumberOfSpecialTracks];
			_patternsList = new List<Pattern>();
			_instrumentsList = new List<Instrument>();

			// creates a new empty pattern?
			if (createEmptyPattern)
                InsertPattern(0);

            // first sound, the one all others will be copied from.
            Instrument firstSound = new Instrument(true);
            // The silent first instrument is built here: speed 0xFF, a loop over cells 0 to
            // EmptyInstrumentLength - 1 (0 to 3), and every cell marked as no sound.
            firstSound.Speed = 0xFF;
            firstSound.Loop = true;
            firstSound.LoopStart = 0;
            firstSound.LoopEnd = EmptyInstrumentLength - 1;
            for(int n=0 ; n<EmptyInstrumentLength ; ++n)
                firstSound.SetIsSound(n, false);  // sound off
            // Appended first, so it sits at index 0 of the instrument list; GetNbInstruments
            // subtracts one from the count to leave it out.
            CreateInstrument(firstSound);

            // create the second instrument as well? For easier testing.
            if (createOneInstrument)
            {
                // Built with CreateInstrument before its volumes are filled in, so it becomes
                // index 1, right after the silent first sound.
                Instrument volumeSound = new Instrument(true);
                volumeSound.Name = "First Sound";
                CreateInstrument(volumeSound);
                int number = 0;
                // Writes a descending ramp: cell 0 gets volume 15, cell 1 gets 14, down to cell 14
                // with volume 1, giving fifteen cells.
                for (int v = 15; v > 0; v--)
                {
                    volumeSound.SetVolume(number, v);
                    number++;
                }
                // Loop end 14 keeps the loop inside the fifteen cells written by the ramp above.
                volumeSound.LoopEnd = 14; // at position 15, the sounds points to a 0 wait, so there are 15 relevant cells
            }

            // InsertPattern and CreateInstrument above set the flag, and this clears it again. No
            // handler can be subscribed yet, because the object is still being constructed, so no
            // event fires.
            ResetSongModified(); // creating a song doesn't modify it
        }
		
		// ===================================================
		// PATTERNS
		// ===================================================

		/// <summary>
		/// Creates a default new pattern
		/// </summary>
		/// <returns>The default pattern</returns>
		public Pattern CreateNewPattern()
        {
            // Finds three distinct tracks, each searched from just past the previous one. In a
            // fresh song, tracks 0, 1 and 2 are all null, so they count as empty and unused and
            // the new pattern gets tracks 0, 1 and 2. If no track qualifies, -1 is returned and
            // the pattern is rejected below.
            int track1 = FindAnUnusedEmptyTrack();
            int track2 = FindAnUnusedEmptyTrack(track1 + 1);
            int track3 = FindAnUnusedEmptyTrack(track2 + 1);

            // creates a new default pattern
            if ((track1 >= 0) && (track2 >= 0) && (track3 >= 0))
            {
                // A new pattern uses zero transposition on all three channels, the default height
                // of 64 lines, and special track 0.
                Pattern newPattern = new Pattern(track1, track2, track3,
                                                 0, 0, 0,
                                                 Song_DefaultPatternHeight,
                                                 0);
                return newPattern;
            }
            else
            {
                // Thrown when any of the three searches returned -1, which means fewer than three
                // unused empty tracks remain after the search order described above.
                throw (new ArgumentOutOfRangeException("No empty and unused Track found"));
            }
            
        }

		/// <summary>
		/// Gets a clone of the pattern
		/// </summary>
		/// <param name="index">Index of the pattern</param>
		/// <returns>A clone of the pattern (does not return the original!)</returns>
		public Pattern GetPattern(int index)
        {
			// sends back a copy of the pattern (not the pattern itself!)
			return _patternsList[index].Clone();
        }

		/// <summary>
		/// INSERTS a new default pattern
		/// </summary>
		/// <param name="insertionIndex">Index where to insert the pattern</param>
		/// <returns>False if insertion couldn't be done (maximum reached...)</returns>
		public bool InsertPattern(int insertionIndex)
        {
            // creates a new default pattern
            Pattern newDefaultPattern = CreateNewPattern();
            
			// inserts it
            return InsertPattern(insertionIndex, newDefaultPattern);
        }

		/// <summary>
		/// INSERTS a new specific pattern
		/// </summary>
		/// <param name="insertionIndex"></param>
		/// <returns></returns>
		public bool InsertPattern(int insertionIndex, int noTrack1,
				int noTrack2, int noTrack3, int transp1, int transp2, int transp3,
				int height, int noSpecialTrack)
        {
            // creates the new pattern
            Pattern newPattern = new Pattern(noTrack1, noTrack2, noTrack3,
                                             transp1, transp2, transp3, height,
                                             noSpecialTrack);
            // inserts it
            return InsertPattern(insertionIndex, newPattern);
        }

		/// <summary>
		/// INSERTS a new already filled pattern
		/// </summary>
		/// <param name="insertionIndex"></param>
		/// <param name="myPattern"></param>
		/// <returns></returns>
		public bool InsertPattern(int insertionIndex, Pattern myPattern)
        {
            // reached the maximum number of patterns?
            if (Length == Song_MaximumNumberOfPatterns)
                return false;

			// creates the tracks/special track the pattern is pointing to
			CreateNewTrack(myPattern.GetTrackNumber(1));
			// Each of the pattern's three tracks and its special track is made to exist before
			// insertion. Existing slots are left untouched, and a number out of range throws
			// before the list or Length changes.
			CreateNewTrack(myPattern.GetTrackNumber(2));
			CreateNewTrack(myPattern.GetTrackNumber(3));
			CreateNewSpecialTrack(myPattern.SpecialTrackNumber);

			// inserts the pattern in the list, at the right place
			_patternsList.Insert(insertionIndex, myPattern);
            // Length is incremented together with the list insert, which keeps IsTrackUsed and the
            // pattern limit check in step with the list.
            _length++;

            // The flag is raised after a successful insert; the early false return at the limit
            // leaves it unchanged.
            SetSongModified();  // it's modified

            return true;
        }

		/// <summary>
		/// INSERTS a clone of the pattern found at the given index
		/// </summary>
		public void InsertClonedPattern(int insertionIndex)
        {
            // GetPattern returns a clone, so the copy is inserted at the same index and the
            // original moves to index + 1.
            Pattern myPattern = GetPattern(insertionIndex);

            // inserts the pattern in the list, at the right place
            InsertPattern(insertionIndex, myPattern);
        }

		/// <summary>
		/// Removes the pattern at deletionIndex only when more than one pattern exists. With a
		/// single pattern, the list keeps its entry but Length still drops to 0, as the comment
		/// below describes. An index at or beyond Length changes nothing but the modified flag.
		/// </summary>
		public void DeletePattern(int deletionIndex)
        {
            if ((_length > 1) && (deletionIndex < _length))
                _patternsList.RemoveAt(deletionIndex);
                
            // The only pattern is not removed but still counted out: moving one of two patterns
            // deletes both before inserting them back.
            if (deletionIndex < _length)
                _length--; // number of patterns (no displayed in position)

            SetSongModified();
        }

		// ===================================================
		// TRACKS
		// ===================================================

		public int FindAnUnusedEmptyTrack(int startIndex)
        {
            // Linear scan from startIndex for the first track that no pattern references and whose
            // cells are all empty. It returns -1 when the scan reaches 512 without a match, which
            // also happens when startIndex is already 512 or more.
            bool found = false;
            int index = startIndex;
            while (!found && (index < Song_MaximumNumberOfTracks))
            {
                // IsTrackUsed is evaluated first, so a track referenced by a pattern is skipped
                // without scanning its cells.
                found = !IsTrackUsed(index) && IsTrackEmpty(index);
                if (!found)
                    index++;
            }
            if (found)
            {
                return index;
            }
            else
            {
                return -1;
            }
        }

		/// <summary>
		/// Starts the search at track 0.
		/// </summary>
		public int FindAnUnusedEmptyTrack()
        {
            return FindAnUnusedEmptyTrack(0);
        }

		/// <summary>
		/// Scans the first Length patterns and checks channels 1 to 3 for noTrack, stopping at the
		/// first match. Special track numbers are not consulted. With Length 0, every track counts
		/// as unused.
		/// </summary>
		public bool IsTrackUsed(int noTrack)
        {
			bool used = false;
			int p = 0;
            while (!used && (p<Length))
            {
                used = (noTrack == GetTrackNumber(p, 1));
                if (!used)
                    used = (noTrack == GetTrackNumber(p, 2));
                if (!used)
                    used = (noTrack == GetTrackNumber(p, 3));
                p++;
            }
			// used is 
			// true,  if track used
			// false, if track not used
			return used;
        }
		
		// Returns true=empty, false=used
		public bool IsTrackEmpty(int noTrack)
        {
            // A slot that was never created counts as empty. Otherwise all 128 cells are tested,
            // and the loop stops at the first non-empty cell.
            if (_tracksArray[noTrack] == null)
            {
                return true;
            }
            else
            {
				bool isEmpty = true;
				int l = 0;
                while (isEmpty && l < Song_MaximumTrackHeight)
                {
                    isEmpty = GetCell(noTrack, l).IsCellEmpty();
                    l++;
                }
                return isEmpty;
            }
        }
		
		// Returns true=empty, false=used

		public bool IsSpecialTrackEmpty(int noSpecialTrack)
        {
            // Same rule as IsTrackEmpty, applied to the special track array and its 128 special
            // cells.
            if (_specialTracksArray[noSpecialTrack] == null)
            {
                return true;
            }
            else
            {
				bool isEmpty = true;
				int l = 0;
                while (isEmpty && l < Song_MaximumSpecialTrackHeight)
                {
                    isEmpty = GetSpecialCell(noSpecialTrack, l).IsCellEmpty();
                    l++;
                }
                return isEmpty;
            }
        }

		/// <summary>
		/// Creates a 128-line track in the slot only when it is null, so calling it again on an
		/// existing track keeps its contents. The modified flag is raised even when nothing is
		/// created.
		/// </summary>
		public void CreateNewTrack(int noTrack)
        {
            // Only the upper bound is tested here; a negative number reaches the array indexer,
            // which throws IndexOutOfRangeException.
            if (noTrack < Song_MaximumNumberOfTracks)
            {
                // creates the track and sets it to the pattern number given.
                if (_tracksArray[noTrack] == null)
                    _tracksArray[noTrack] = new Track(Song_MaximumTrackHeight);

                SetSongModified();
            }
            else
            {
                throw (new ArgumentOutOfRangeException("Number of the Track being created is out of range."));
            }

        }

		/// <summary>
		/// Same contract as CreateNewTrack, but for the 256 special track slots.
		/// </summary>
		public void CreateNewSpecialTrack(int noSpecialTrack)
        {
            if (noSpecialTrack< Song_MaximumNumberOfSpecialTracks)
            {
                // creates the track and sets it to the pattern number given.
                if (_specialTracksArray[noSpecialTrack] == null)
                    _specialTracksArray[noSpecialTrack] = new SpecialTrack(Song_MaximumSpecialTrackHeight);

                SetSongModified();
            }
            else
            {
                throw (new ArgumentOutOfRangeException("Number of the Special Track being created is out of range."));
            }

        }

		/// <summary>
		/// Copies the 128 cells of track noTrack into destinationTrack one line at a time through
		/// the destination's SetCell. The source track must exist, or GetCell throws.
		/// </summary>
		public void CopyTrack(int noTrack, Track destinationTrack)
        {
            if (destinationTrack == null)
                destinationTrack = new Track(Song_MaximumTrackHeight);

            for (int i = 0; i < Song_MaximumTrackHeight; i++)
                destinationTrack.SetCell(i, GetCell(noTrack, i));

			SetSongModified();
        }

		/// <summary>
		/// Line-by-line copy of the 128 special cells from the numbered special track into the
		/// destination.
		/// </summary>
		public void CopySpecialTrack(int noSpecialTrack, SpecialTrack destinationSpecialTrack)
        {
            if (destinationSpecialTrack == null)
                destinationSpecialTrack = new SpecialTrack(Song_MaximumSpecialTrackHeight);

            for (int i = 0; i < Song_MaximumSpecialTrackHeight; i++)
                destinationSpecialTrack.SetSpecialCell(i, GetSpecialCell(noSpecialTrack, i));
                
            SetSongModified();
        }

		/// <summary>
		/// Resolves the pattern and channel to a track number first, so channel must be 1 to 3; for
		/// example, pattern 0, channel 2 reads the track stored in that pattern's channel 2 slot.
		/// </summary>
		public int GetNote(int noPattern, int noChannel, int noLine)
        {
            return GetNote(GetTrackNumber(noPattern, noChannel), noLine);
        }

		public int GetNote(int noTrack, int noLine)
        {
            return GetCell(noTrack, noLine).Note;
        }

		/// <summary>
		/// Returns the instrument number stored in a cell. The single-argument GetInstrument
		/// overload returns an Instrument object instead; the two are told apart by argument count.
		/// </summary>
		public int GetInstrument(int noTrack, int noLine)
        {
            return GetCell(noTrack, noLine).Instrument;
        }

		public int GetVolume(int noTrack, int noLine)
        {
            return GetCell(noTrack, noLine).Volume;
        }

		public int GetPitch(int noTrack, int noLine)
        {
            return GetCell(noTrack, noLine).Pitch;
        }

		public int GetSpecialTrackEffect(int noSpecialTrack, int noLine)
        {
            return GetSpecialCell(noSpecialTrack, noLine).Effect;
        }

		public int GetSpecialTrackValue(int noSpecialTrack, int noLine)
        {
            return GetSpecialCell(noSpecialTrack, noLine).Value;
        }

		public void SetNote(int noTrack, int noLine, int note)
        {
            // The cell setters write straight into the track array, so the track must already
            // exist (created by CreateNewTrack or InsertPattern), or a NullReferenceException
            // results.
            _tracksArray[noTrack].SetNote(noLine, note);
            SetSongModified();
        }

		public void SetInstrument(int noTrack, int noLine, int instrument)
        {
            _tracksArray[noTrack].SetInstrument(noLine, instrument);
            SetSongModified();
        }

		public void SetVolume(int noTrack, int noLine, int volume)
        {
            _tracksArray[noTrack].SetVolume(noLine, volume);
            SetSongModified();
        }

		public void SetPitch(int noTrack, int noLine, int pitch)
        {
            _tracksArray[noTrack].SetPitch(noLine, pitch);
            SetSongModified();
        }

		public void SetSpecialTrackEffect(int noSpecialTrack, int noLine, int effect)
        {
            _specialTracksArray[noSpecialTrack].SetEffect(noLine, effect);
            SetSongModified();
        }

		public void SetSpecialTrackValue(int noSpecialTrack, int noLine, int val)
        {
            _specialTracksArray[noSpecialTrack].SetValue(noLine, val);
            SetSongModified();
        }

		/// <summary>
		/// Channel 1 to 3 is passed through to the pattern unchanged; pattern indices address
		/// _patternsList directly.
		/// </summary>
		public int GetTrackNumber(int noPattern, int noChannel)
        {
            return _patternsList[noPattern].GetTrackNumber(noChannel);
        }

		public void SetTrackNumber(int noPattern, int noChannel, int noTrack)
        {
            _patternsList[noPattern].SetTrackNumber(noChannel, noTrack);
            SetSongModified();
        }

		public int GetTransposition(int noPattern, int noChannel)
        {
            return _patternsList[noPattern].GetTransposition(noChannel);
        }

		public void SetTransposition(int noPattern, int noChannel, int transp)
        {
            _patternsList[noPattern].SetTransposition(noChannel, transp);
            SetSongModified();
        }

		public int GetSpecialTrackNumber(int noPattern)
        {
            return _patternsList[noPattern].SpecialTrackNumber;
        }

		public void SetSpecialTrackNumber(int noPattern, int noSpecialTrack)
        {
            _patternsList[noPattern].SpecialTrackNumber = noSpecialTrack;
            SetSongModified();
        }

		// cell stuff =============================================
		public Cell GetCell(int noTrack, int noLine)
        {
            // The track slot may be null if it was never created, in which case this throws
            // NullReferenceException.
            return _tracksArray[noTrack].GetCell(noLine);
        }

		public Cell GetCell(int noPattern, int noChannel, int noLine)
        {
            return GetCell(GetTrackNumber(noPattern, noChannel), noLine);
        }

		public void SetCell(int noTrack, int noLine, Cell myCell)
        {
            _tracksArray[noTrack].SetCell(noLine, myCell);
            SetSongModified();
        }

		public void SetCell(int noPattern, int noChannel, int noLine, Cell myCell)
        {
            // Writes to whichever track the pattern's channel currently points to, so every
            // pattern sharing that track sees the change.
            SetCell(GetTrackNumber(noPattern, noChannel), noLine, myCell);
            // The overload called above already set the flag, so this second call does nothing
            // further.
            SetSongModified();
        }

		// special cell stuff =======================================
		public SpecialCell GetSpecialCell(int noSpecialTrack, int noLine)
        {
            // Throws NullReferenceException if the special track slot was never created.
            return _specialTracksArray[noSpecialTrack].GetSpecialCell(noLine);
        }

		public SpecialCell GetSpecialCellFromPattern(int noPattern, int noLine)
        {
            return GetSpecialCell(GetSpecialTrackNumber(noPattern), noLine);
        }

		public void SetSpecialCell(int noTrack, int noLine, SpecialCell mySpecialCell)
        {
            _specialTracksArray[noTrack].SetSpecialCell(noLine, mySpecialCell);
            SetSongModified();
        }

		// track and special track stuff ============================
		public Track GetTrack(int noTrack)
        {
            // WARNING! Possibly null as it's an array!
            return _tracksArray[noTrack];
        }

		/// <summary>
		/// Replaces the whole slot. Passing null empties it, and IsTrackEmpty will then report the
		/// track as empty.
		/// </summary>
		public void SetTrack(Track myTrack, int noTrack)
        {
            _tracksArray[noTrack] = myTrack;
            SetSongModified();
        }

		public SpecialTrack GetSpecialTrack(int noSpecialTrack)
        {
            // WARNING! Possibly null as it's an array!
            return _specialTracksArray[noSpecialTrack];
        }

		public void SetSpecialTrack(SpecialTrack mySpecialTrack, int noSpecialTrack)
        {
            _specialTracksArray[noSpecialTrack] = mySpecialTrack;
            SetSongModified();
        }

		// track stuff
		public int GetHeight(int noPattern)
        {
            return _patternsList[noPattern].Height;
        }

		public void SetHeight(int noPattern, int height)
        {
            _patternsList[noPattern].Height = height;
            SetSongModified();
        }

		/// <summary>
		/// Channel 4 reads the color of the pattern's special track; channels 1 to 3 read the color
		/// of the track assigned to that channel. The referenced track must exist.
		/// </summary>
		public Color GetColor(int noPattern, int noChannel)
        {
            Color color;

            if (noChannel == (int)ChannelNumber.SpecialTrack)
                color = GetSpecialTrack(GetSpecialTrackNumber(noPattern)).SpecialTrackColor;
            else
                color = GetTrack(GetTrackNumber(noPattern, noChannel)).TrackColor;

			return color;
        }

		public void SetColor(int noPattern, int noChannel, Color trackColor)
        {
            if (noChannel == (int)ChannelNumber.SpecialTrack)
                SetColorSpecialTrack(GetSpecialTrackNumber(noPattern), trackColor);
            else
                SetColorTrack(GetTrackNumber(noPattern, noChannel), trackColor);
        }

		/// <summary>
		/// Unlike SetName with a pattern and channel, the color setters and SetName with a track
		/// number do not raise the modified flag.
		/// </summary>
		public void SetColorTrack(int noTrack, Color trackColor)
        {
            GetTrack(noTrack).TrackColor = trackColor;
        }

		public void SetColorSpecialTrack(int noSpecialTrack, Color color)
        {
            GetSpecialTrack(noSpecialTrack).SpecialTrackColor = color;
        }

		public string GetName(int noPattern, int noChannel)
        {
            return GetTrack(GetTrackNumber(noPattern, noChannel)).TrackName;
        }

		public void SetName(int noPattern, int noChannel, string name)
        {
            GetTrack(GetTrackNumber(noPattern, noChannel)).TrackName = name;
            SetSongModified();
        }

		/// <summary>
		/// Renames by track number directly and leaves the modified flag unchanged.
		/// </summary>
		public void SetName(int noTrack, string name)
        {
            GetTrack(noTrack).TrackName = name;
        }

		// NOTES = string conversion, not Note bytes !
		public static string NoteToString(int myNote)
        {
            // Values above RST give an empty string and RST itself gives "RST". Any other value
            // becomes a two-character note name followed by one octave character.
            if (myNote > (int)Cell.NoteTypes.RST)
            {
                return "";
            }
            else
            {
                if (myNote == (int)Cell.NoteTypes.RST)
                {
                    return "RST";
                }
                else
                {
                    // Each semitone takes two characters, so semitone k starts at offset 2k; for
                    // example, semitone 1 yields "C#".
                    string notes = "C-C#D-D#E-F-F#G-G#A-A#B-";
                    // Octaves 0 to 9 print as digits '0' to '9' (48 plus the octave). Octaves 10
                    // and above print as letters from 'A' (octave minus 10 plus 65). For example,
                    // note 37 gives octave 3 and semitone 1, which prints "C#3", and note 121
                    // gives octave 10 and prints "C#A".
                    int oct = myNote / 12;
                    if (oct > Song_MaximumOctave - 1)
                    {
                        oct = oct - Song_MaximumOctave + 65;
                    }
                    else
                    {
                        oct = oct + 48;
                    }
                    string myString = notes.Substring((myNote % 12 * 2), 2);
                    myString = myString + (char)oct;

                    return myString;
                }
            }
        }

		/// <summary>
		/// Inverse of NoteToString for three-character input. "RST" maps to the RST value;
		/// otherwise the first two characters give the semitone and the third gives the octave. For
		/// example, "C#3" yields 1 + 3 × 12 = 37.
		/// </summary>
		public static int StringToNote(string strNote)
        {
            int noteIndex = -1;

            if (strNote == "RST")
            {
                noteIndex = (int)Cell.NoteTypes.RST;
            }
            else
            {
                // WARNING: Needs an EXACTE 3 chars string!
                string notes = "C-C#D-D#E-F-F#G-G#A-A#B-";

                // common note string?
                string oneNote = strNote.Substring(0, 2);
                // IndexOf returns the character offset, and halving it gives the semitone, because
                // each name takes two characters.
                noteIndex = notes.IndexOf(oneNote) / 2;

                int octave;
                // Octave characters '0' to '9' give 0 to 9, and 'A' or 'B' give 10 or 11,
                // mirroring the letters NoteToString produces. Any other character leaves the
                // octave unapplied.
                if ((strNote[2] >= '0') && (strNote[2] <= '9'))
                    octave = strNote[2] - '0';
                else if ((strNote[2] >= 'A') && (strNote[2] <= 'B'))
                    octave = strNote[2] - 'A' + Song_MaximumOctave;
                else
                    octave = -1;
                if (octave >= 0)
                    noteIndex += octave * 12;
            }

            return noteIndex;
        }

		/// <summary>
		/// Only the SPD and SPL effects have a display letter; every other effect value shows as
		/// "-".
		/// </summary>
		public static string EffectToString(int myEffect)
        {
            if (myEffect == (int)SpecialCell.EffectList.SPD)
            {
                return "S";
            }
            else if (myEffect == (int)SpecialCell.EffectList.SPL)
            {
                return "D";
            }
            else
            {
                return "-";
            }
        }

		// ASCII conversion
		public static string KeyToNoteString(Keys myKey, int octave)
        {
            // Casts the Keys value to its integer code and defers to the integer overload.
            return KeyToNoteString((int)myKey, octave);
        }

		public static string KeyToNoteString(int myKey, int octave)
        {
            // Looks up the base note in the currently selected layout table; -1 means the key is
            // not mapped.
            int myNote = KeyToBaseNote(myKey);

            // A key not in the table gives no note.
            if (myNote < 0)
            {
                return "";
            }

            // note AOK?
            if (myNote <= 0x8F)
            {
                // Base notes up to 0x8F are shifted by whole octaves. Larger base notes, such as
                // the 144 in the last table entries, are passed on unchanged. For example, AZERTY
                // key 83 (base 1) at octave 3 gives 37.
                myNote = myNote + octave * 12;
            }

            // The note passes through Cell.CheckNote before formatting.
            return NoteToString(Cell.CheckNote(myNote));
        }

        /// <summary>
        /// Scans the flat table in steps of two, comparing only even positions (key codes). The
        /// value after a match is the base note, and the first match wins. Returns -1 when no key
        /// matches.
        /// </summary>
        public static int KeyToBaseNote(int myKey)
        {
            int myNote = -1;

            int i = 0;
            bool found = false;
            while (i < keyValueToNoteTable.Length && !found)
            {
                if (myKey == keyValueToNoteTable[i])
                {
                    myNote = keyValueToNoteTable[i + 1];
                    found = true;
                }
                else
                {
                    // Stepping by two keeps note values at odd positions from ever being compared
                    // as key codes.
                    i = i + 2;  // skip note & key
                }
            }

            return myNote;
        }

		/// <summary>
		/// Looks up a hex digit in the layout's digit table in the same pair-wise way. For example,
		/// the top-row 7 (55) and numeric keypad 7 (103) both give 7, the letter A (65) gives 10,
		/// and unmapped keys give -1.
		/// </summary>
		public static int KeyToDigit(Keys key)
        {
            int iKey = (int)key;
            int foundNumber = -1;

			int i = 0;
			bool found = false;
            while (i < keyValueToHexaDigitTable.Length && !found)
            {
                if (iKey == keyValueToHexaDigitTable[i])
                {
                    foundNumber = keyValueToHexaDigitTable[i + 1];
                    found = true;
                }
                else
                {
                    i = i + 2;  // skip note & key
                }
            }

            return foundNumber;
        }


        // ================================
		// SAU by default
		// value (<=FFh) & X (A-Z,0-9,Num)
        // 11110000
		// 00001111 
		// - the original number
		// - inserted byte
		// ================================

		public static int InsertOneHexaDigit(int myNumber, int insertValue)
        {
            // makes sure a negative number stays negative
            if (myNumber < 0)
                insertValue = -insertValue;

            // Shifts the existing value one hex digit left and appends the new digit; for example,
            // 0x3 with digit 0xA becomes 0x3A. For negative numbers the digit is subtracted, so -3
            // with digit 5 gives -48 - 5 = -53.
            myNumber = myNumber << 4;
            myNumber = myNumber + insertValue;

            return myNumber;
        }

		/// <summary>
		/// Keeps only the low hex digit of the old value before shifting, so the result stays
		/// within two hex digits. For example, 0x3A with digit 7 gives 0xA7.
		/// </summary>
		public static int InsertOneHexaDigitTrimmed(int originalNumber, int insertDigit)
        {
            // makes sure a negative number stays negative
            if (originalNumber < 0)
                insertDigit = -insertDigit;

            originalNumber = (originalNumber & 0x0f) << 4;
            originalNumber = originalNumber + insertDigit;

            return originalNumber;
        }

		// ==============================================

		public void InsertEmptyCellInTrack(int noTrack, int noInsertionLine)
        {
            Cell myCell;

            for (int i = 127 ; i > noInsertionLine ; i--)
            {
                myCell = GetCell(noTrack, i - 1);
                SetCell(noTrack, i, myCell);
            }

            // an empty cell
            myCell = new Cell();
            // The freed line receives a new empty Cell; every SetCell above also raised the
            // modified flag.
            SetCell(noTrack, noInsertionLine, myCell);
        }

		public void InsertEmptySpecialCellInSpecialTrack(int noSpecialTrack, int noInsertionLine)
        {
            SpecialCell mySpecialCell;

            for (int i = 127 ; i > noInsertionLine ; i--)
            {
                mySpecialCell = GetSpecialCell(noSpecialTrack, i - 1);
                SetSpecialCell(noSpecialTrack, i, mySpecialCell);
            }

            // an empty cell
            mySpecialCell = new SpecialCell();
            SetSpecialCell(noSpecialTrack, noInsertionLine, mySpecialCell);
        }

		public void DeleteCellInTrack(int noTrack, int noInsertionLine)
        {
            Cell myCell;

            // Walks upward from the deleted line, pulling each following cell up one line. Going
            // upward ensures each source cell is read before it is overwritten.
            for (int i = noInsertionLine; i < 127; i++)
            {
                myCell = GetCell(noTrack, i + 1);
                SetCell(noTrack, i, myCell);
            }
            myCell = new Cell();
            SetCell(noTrack, 127, myCell);
        }

		public void DeleteSpecialCellInSpecialTrack(int noSpecialTrack, int noInsertionLine)
        {
            SpecialCell mySpecialCell;

            for (int i = noInsertionLine; i < 127; i++)
            {
                mySpecialCell = GetSpecialCell(noSpecialTrack, i + 1);
                SetSpecialCell(noSpecialTrack, i, mySpecialCell);
            }
            mySpecialCell = new SpecialCell();
            SetSpecialCell(noSpecialTrack, 127, mySpecialCell);
        }

		//---------------------------------------------
		// Computes the ratio step (1, 7, etc.), ...
		//---------------------------------------------

		public static replayFrequencies IndexToReplayFrequency(int index)
        {
            // Maps indices 0 to 5 to the six replay frequencies in enum order; any other index
            // throws ArgumentOutOfRangeException. ReplayFrequencyToIndex is its inverse.
            replayFrequencies rf;

            switch(index)
            {
                case 0:
                    rf = replayFrequencies.freq13hz;
                    break;
                case 1:
                    rf = replayFrequencies.freq25hz;
                    break;
                case 2:
                    rf = replayFrequencies.freq50hz;
                    break;
                case 3:
                    rf = replayFrequencies.freq100hz;
                    break;
                case 4:
                    rf = replayFrequencies.freq150hz;
                    break;
                case 5:
                    rf  = replayFrequencies.freq300hz;
                    break;
                default:
                    throw (new ArgumentOutOfRangeException("Frequency Index out of range."));
             }

            return rf;
        }
		
        /// <summary>
        /// Returns the instrument count minus one, floored at zero. The constructor always puts the
        /// silent sound at index 0, so two instruments give 1 and an empty list gives 0.
        /// </summary>
        public int GetNbInstruments()
        {
			// is null?
			int instrumentLessOne = _instrumentsList.Count - 1;
			if (instrumentLessOne < 0)
				instrumentLessOne = 0;
			return instrumentLessOne;
		}
		
		/// <summary>
		/// Returns null instead of throwing for an index past the end or a null entry. Callers must
		/// handle null.
		/// </summary>
		public Instrument GetInstrument(int instrumentNumber)
        {
			// instrument exists?
			if (InstrumentExists(instrumentNumber))
			{
				return _instrumentsList[instrumentNumber];
			}
			else
			{
				// DOESN'T exist. No need to do anything else, Instruments.cs will create an empty
				// one for other stuff to work.
			    return null;
			}
		}
		
		public bool InstrumentExists(int instrumentNumber)
        {
			// The bounds test comes first, so the list indexer is never reached with an index at
			// or above Count. Negative numbers are not screened here.
			return ((instrumentNumber < _instrumentsList.Count) &&
						(_instrumentsList[instrumentNumber] != null));
		}

        /// <summary>
        /// Replaces an existing entry; the index must already be inside the list, because this does
        /// not append.
        /// </summary>
        public void SetInstrument(int instrumentNumber, Instrument myInstrument)
        {
            _instrumentsList[instrumentNumber] = myInstrument;
            SetSongModified();
        }

        /// <summary>
        /// Appends, so the new instrument's number equals the previous Count. Nothing here checks
        /// the 256 limit; CanCreateInstrument reports it.
        /// </summary>
        public void CreateNewInstrument()
        {
            _instrumentsList.Add(new Instrument(true));
            SetSongModified();
        }

        /// <summary>
        /// Appends the given instrument as is; its number becomes the previous Count.
        /// </summary>
        public void CreateInstrument(Instrument myInstrument)
        {
            _instrumentsList.Add(myInstrument);
            SetSongModified();
        }

        public int CountInstruments()
        {
            return _instrumentsList.Count;
        }

        /// <summary>
        /// True while fewer than 256 instruments exist; the silent instrument at index 0 counts
        /// toward the limit.
        /// </summary>
        public bool CanCreateInstrument()
        {
            return (CountInstruments() < Song_MaximumNumberOfInstruments);
        }

        /// <summary>
        /// Builds a new instrument field by field from the source and copies each item through the
        /// source's DuplicateInstrumentItem. The result is not added to the list; the caller must
        /// insert it, for example with CreateInstrument.
        /// </summary>
        public Instrument DuplicateInstrument(Instrument instrumentToDuplicate)
        {
            Instrument newInstrument = new Instrument(true);

            newInstrument.Name = instrumentToDuplicate.Name;
            newInstrument.Retrig = instrumentToDuplicate.Retrig;
            newInstrument.Loop = instrumentToDuplicate.Loop;
            newInstrument.LoopEnd = instrumentToDuplicate.LoopEnd;
            newInstrument.LoopStart = instrumentToDuplicate.LoopStart;
            newInstrument.Comments = instrumentToDuplicate.Comments;
            newInstrument.Speed = instrumentToDuplicate.Speed;

            // Copies Instrument.DefaultLength items, whatever loop range the source uses.
            for (int l = 0; l < Instrument.DefaultLength; l++)
            {
				newInstrument.SetInstrumentItem(l, instrumentToDuplicate.DuplicateInstrumentItem(l));
            }

            SetSongModified();

            return newInstrument;
        }

		/// <summary>
		/// Inverse of IndexToReplayFrequency; for example, freq50hz gives 2, which also matches
		/// Song_DefaultFrequency's place in the enum.
		/// </summary>
		public static int ReplayFrequencyToIndex(replayFrequencies rFreq)
        {
            int index;
            switch(rFreq)
            {
                case replayFrequencies.freq13hz:
                    index = 0;
                    break;
                case replayFrequencies.freq25hz:
                    index = 1;
                    break;
                case replayFrequencies.freq50hz:
                    index = 2;
                    break;
                case replayFrequencies.freq100hz:
                    index = 3;
                    break;
                case replayFrequencies.freq150hz:
                    index = 4;
                    break;
                case replayFrequencies.freq300hz:
                    index = 5;
                    break;
                default:
                    throw (new ArgumentOutOfRangeException("Frequency Enumeration out of range."));
             }

            return index;
        }

        /// <summary>
        /// Returns the nominal rate as a whole number of hertz; for example, freq150hz gives 150.
        /// </summary>
        public static int ReplayFrequencyToHz(replayFrequencies rFreq)
        {
            int hertz;
            switch(rFreq)
            {
                case replayFrequencies.freq13hz:
                    hertz = 13;
                    break;
                case replayFrequencies.freq25hz:
                    hertz = 25;
                    break;
                case replayFrequencies.freq50hz:
                    hertz = 50;
                    break;
                case replayFrequencies.freq100hz:
                    hertz = 100;
                    break;
                case replayFrequencies.freq150hz:
                    hertz = 150;
                    break;
                case replayFrequencies.freq300hz:
                    hertz = 300;
                    break;
                default:
                    throw (new ArgumentOutOfRangeException("Frequency Enumeration out of range."));
             }

            return hertz;
        }

        /// <summary>
        /// Accepts only the six exact hertz values listed, so an input such as 60 throws
        /// ArgumentOutOfRangeException instead of being rounded.
        /// </summary>
        public static replayFrequencies FrequencyToReplayFrequency(int frequency)
        {
            replayFrequencies rFreq;
            switch(frequency)
            {
                case 13:
                    rFreq = replayFrequencies.freq13hz;
                    break;
                case 25:
                    rFreq = replayFrequencies.freq25hz;
                    break;
                case 50:
                    rFreq = replayFrequencies.freq50hz;
                    break;
                case 100:
                    rFreq = replayFrequencies.freq100hz;
                    break;
                case 150:
                    rFreq = replayFrequencies.freq150hz;
                    break;
                case 300:
                    rFreq = replayFrequencies.freq300hz;
                    break;
                default:
                    throw (new ArgumentOutOfRangeException("Frequency can't be converted into a Frequency Enumeration."));
             }

            return rFreq;
        }

		/// <summary>
		/// Fixed table from replay frequency to period. For example, freq50hz gives 20, and
		/// PeriodToIndex(20) gives 2, which IndexToReplayFrequency maps back to freq50hz.
		/// </summary>
		public static int FrequencyToPeriod(replayFrequencies frequency)
        {
            int period;
            switch(frequency)
            {
                case replayFrequencies.freq13hz:
                    period = 80;
                    break;
                case replayFrequencies.freq25hz:
                    period = 40;
                    break;
                case replayFrequencies.freq50hz:
                    period = 20;
                    break;
                case replayFrequencies.freq100hz:
                    period = 10;
                    break;
                case replayFrequencies.freq150hz:
                    period = 7;
                    break;
                case replayFrequencies.freq300hz:
                    period = 3;
                    break;
                default:
                    throw (new ArgumentOutOfRangeException("Frequency out of range."));
             }

            return period;

        }

        /// <summary>
        /// Reverses the period table to an index in enum order, so 7 gives 4. Unknown periods
        /// throw.
        /// </summary>
        public static int PeriodToIndex(int period)
        {
            int index;
            switch (period)
            {
                case 80:
                    index = 0;
                    break;
                case 40:
                    index = 1;
                    break;
                case 20:
                    index = 2;
                    break;
                case 10:
                    index = 3;
                    break;
                case 7:
                    index = 4;
                    break;
                case 3:
                    index = 5;
                    break;
                default:
                    throw (new ArgumentOutOfRangeException("Unknown Period."));
            }

            return index;

        }

		/// <summary>
		/// Takes a period, not a frequency, and returns the same index as PeriodToIndex using the
		/// identical table; for example, 80 gives 0.
		/// </summary>
		public static int FrequencyToPeriod(int period)
        {
            int index;
            switch (period)
            {
                case 80:
                    index = 0;
                    break;
                case 40:
                    index = 1;
                    break;
                case 20:
                    index = 2;
                    break;
                case 10:
                    index = 3;
                    break;
                case 7:
                    index = 4;
                    break;
                case 3:
                    index = 5;
                    break;
                default:
                    throw (new ArgumentOutOfRangeException("Unknown Period."));
            }

            return index;

        }

        /// <summary>
        /// Acts only on the transition from unmodified to modified. Repeated edits therefore raise
        /// the event once, until ResetSongModified clears the flag.
        /// </summary>
        public void SetSongModified()
        {
            if (!_modified)
            {
                _modified = true;
                if (EventModifiedFlagChanged != null)
                    EventModifiedFlagChanged();
            }
        }

        /// <summary>
        /// Raises the event only if the flag was set, so resetting an unmodified song is silent.
        /// </summary>
        public void ResetSongModified()
        {
            if (_modified)
            {
                _modified = false;
                if (EventModifiedFlagChanged != null)
                    EventModifiedFlagChanged();
            }

        }

		// switch by calling these variables
        public static int[] keyValueToNoteTableQWERTY = {
            90, 0,   // Z C
            83, 1,   // S C#
            88, 2,   // X D
            68, 3,   // D D#
            67, 4,   // C E
            86, 5,   // V F
            71, 6,   // G F#
            66, 7,   // B G
            72, 8,   // H G#
            78, 9,   // N A
            74, 10,  // J A#
            77, 11,  // M B
            188, 12, // , C
            76, 13,  // L C#
            190, 14, // . D
            186, 15, // ; D#
            191, 16, // / E

            81, 12,  // Q C
            50, 13,  // 2 C#
            87, 14,  // W D
            51, 15,  // 3 D#
            69, 16,  // E E
            82, 17,  // R F
            53, 18,  // 5 F#
            84, 19,  // T G
            54, 20,  // 6 G#
            89, 21,  // Y A
            55, 22,  // 7 A#
            85, 23,  // U B
            73, 24,  // I C
            57, 25,  // 9 C#
            79, 26,  // O D
            48, 27,  // 0 D#
            80, 28,  // P E

            189, 29,  // - F
            219, 30,  // [ F#
            221, 144  // ]
        };
        /// <summary>
        /// The hex digit tables are identical for both layouts. Each maps the letters A to F to 10
        /// to 15, the top-row digits (48 to 57) to 0 to 9, and the numeric keypad (96 to 105) to 0
        /// to 9.
        /// </summary>
        public static int[] keyValueToHexaDigitTableQWERTY = {
            65, 10, // A
            66, 11, // B
            67, 12, // C
            68, 13, // D
            69, 14, // E
            70, 15, // F
            48, 0,  // 0
            49, 1,  // 1
            50, 2,  // 2
            51, 3,  // 3
            52, 4,  // 4
            53, 5,  // 5
            54, 6,  // 6
            55, 7,  // 7
            56, 8,  // 8
            57, 9,  // 9

            96, 0,  // 0
            97, 1,  // 1
            98, 2,  // 2
            99, 3,  // 3
            100, 4, // 4
            101, 5, // 5
            102, 6, // 6
            103, 7, // 7
            104, 8, // 8
            105, 9  // 9
         };

        // ALTERNATE
		// W change for A, Q change for Z, M change for ;
		// http://msdn.microsoft.com/fr-fr/library/system.windows.forms.keys.aspx

		// EDIT key for azerty keyboard
        public static int[] keyValueToNoteTableAZERTY = {
            87,  0,   // W -> Z    C
            83,  1,   // S         C# 
            88,  2,   // X         D
            68,  3,   // D         D#
            67,  4,   // C         E
            86,  5,   // V         F
            71,  6,   // G         F#
            66,  7,   // B         G
            72,  8,   // H         G#
            78,  9,   // N         A
            74,  10,  // J         A#
            188, 11,  // ,         B
            190, 12,  // .         C
            76,  13,  // L         C#
            191, 14,  // /         D
            77,  15,  // M -> ;    D#
            223, 16,  // 223       E

            65,  12,  // A -> Q    C
            50,  13,  // 2         C#
            90,  14,  // Z -> W    D
            51,  15,  // 3         D#
            69,  16,  // E         E
            82,  17,  // R         F
            53,  18,  // 5         F#
            84,  19,  //   T       G
            54,  20,  // 6         G#
            89,  21,  // Y         A
            55,  22,  // 7         A#
            85,  23,  // U         B
            73,  24,  // I         C
            57,  25,  // 9         C#
            79,  26,  // O         D
            48,  27,  // 0         D#
            80,  28,  // P         E

            219, 29,   // [        F
            221, 30,   // ]        F#
            220, 144   // \
        };
        // EDIT key for azerty keyboard (number keys)
        public static int[] keyValueToHexaDigitTableAZERTY = {
            65, 10, // A
            66, 11, // B
            67, 12, // C
            68, 13, // D
            69, 14, // E
            70, 15, // F
            48, 0,  // 0
            49, 1,  // 1
            50, 2,  // 2
            51, 3,  // 3
            52, 4,  // 4
            53, 5,  // 5
            54, 6,  // 6
            55, 7,  // 7
            56, 8,  // 8
            57, 9,  // 9

            96, 0,  // 0
            97, 1,  // 1
            98, 2,  // 2
            99, 3,  // 3
            100, 4, // 4
            101, 5, // 5
            102, 6, // 6
            103, 7, // 7
            104, 8, // 8
            105, 9  // 9
         };

		// Default keyboard
		public static int[] keyValueToNoteTable = keyValueToNoteTableAZERTY;
		/// <summary>
		/// These static fields select the layout for every song at once, and AZERTY is the default.
		/// Static initialisers run in declaration order, so these lines must stay below the AZERTY
		/// arrays; otherwise they would capture null.
		/// </summary>
		public static int[] keyValueToHexaDigitTable = keyValueToHexaDigitTableAZERTY;
    }
}
