/*
 * Holds the program settings in static nullable fields and moves them to and from a text file of
 * "tag=value" lines in the application's startup folder. Reading fills only the fields whose tag
 * is found and whose value parses, so defaults set beforehand survive a missing file or a bad
 * line. Saving recreates the same file from the current fields and the color list.
 * PatternViewerColorList must be assigned before either call, because both walk it to read or
 * write one line per color, matched by its tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace WellaFen 
{
    /// <summary>
    /// Class that handle the configuration File loading and saving.
    /// </summary>
    static class ConfigurationFile
    {
        // Configuration file name.
        private const String ConfigurationFileFileName = "WellaFen.ini";

        // Configuration output file name.
        private const String ConfigurationOutputFileFileName = ConfigurationFileFileName;
        //------------------------------
        // Configuration file variables.
        //------------------------------
        // Use hex or decimal for pattern viewer?
        private const String Tag_DisplayRowsInHex = "DisplayRowsInHex";
        /// <summary>
        /// Null until set by code or by a line holding 0 or 1; any other value leaves it unchanged.
        /// </summary>
        private static bool? _displayRowsInHex;
        public static bool? DisplayRowsInHex { get => _displayRowsInHex; set => _displayRowsInHex = value; }
        // Font size in pattern viewer?
        private const String Tag_FontSizeInPatternViewer = "FontSizeInPatternViewer";
        private static int? _fontSizeInPatternViewer;
        public static int? FontSizeInPatternViewer { get => _fontSizeInPatternViewer; set => _fontSizeInPatternViewer = value; }
        // Ouput index
        private const String Tag_Output = "Output";
        private static int? _output;
        public static int? Output { get => _output; set => _output = value; }
        // Com number used by the CPCBooster.
        private const String Tag_CPCBoosterCom = "CPCBoosterCom";
        private static int? _CPCBoosterCom;
        public static int? CPCBoosterCom { get => _CPCBoosterCom; set => _CPCBoosterCom = value; }
        // Sample rate.
        private const String Tag_SampleRate = "SampleRate";
        private static int? _sampleRate;
        public static int? SampleRate { get => _sampleRate; set => _sampleRate = value; }
        // Bit rate.
        private const String Tag_BitRate = "BitRate";
        private static int? _bitRate;
        public static int? BitRate { get => _bitRate; set => _bitRate = value; }
        // Nb Channels.
        private const String Tag_NbChannels = "NbChannels";
        private static int? _nbChannels;
        public static int? NbChannels { get => _nbChannels; set => _nbChannels = value; }
        // Nb buffers.
        private const String Tag_NbBuffers = "NbBuffers";
        private static int? _nbBuffers;
        public static int? NbBuffers { get => _nbBuffers; set => _nbBuffers = value; }
        // Show song information?
        private const String Tag_ShowSongInformation = "ShowSongInformation";
        private static bool? _showSongInformation;
        public static bool? ShowSongInformation { get => _showSongInformation; set => _showSongInformation = value; }
        // Receive velocity?
        private const String Tag_ReceiveVelocity = "ReceiveVelocity";
        private static bool? _receiveVelocity;
        public static bool? ReceiveVelocity { get => _receiveVelocity; set => _receiveVelocity = value; }
        // Midi channel used for input.
        private const String Tag_MidiInChannel = "MidiInChannel";
        private static int? _midiInChannel;
        public static int? MidiInChannel { get => _midiInChannel; set => _midiInChannel = value; }
        // Midi device id used in input.
        private const String Tag_MidiInDeviceNumber = "MidiInDeviceNumber";
        private static int? _midiInDeviceNumber;
        public static int? MidiInDeviceNumber { get => _midiInDeviceNumber; set => _midiInDeviceNumber = value; }

        // Pattern Viewer refresh rate.
        private const String Tag_PatternViewerRefreshRate = "PatternViewerRefreshRate";
        private static int? _patternViewerRefreshRate;
        public static int? PatternViewerRefreshRate { get => _patternViewerRefreshRate; set => _patternViewerRefreshRate = value; }

        // Pattern Viewer color list.
        private static List<PatternViewerComponent.SolidBrushAndColorAssociated> _patternViewerColorList;
        /// <summary>
        /// Each entry's tag is also its line name in the file, and its brush color is what is read
        /// and written.
        /// </summary>
        public static List<PatternViewerComponent.SolidBrushAndColorAssociated> PatternViewerColorList { get => _patternViewerColorList; set => _patternViewerColorList = value; }


        /// <summary>
        /// Tries to read the configuration file. If not, the modified variables are left stay unmodified.
        /// </summary>
        public static void readConfigurationFile() {
            FileStream fs = null;
            StreamReader sr = null;

            try {
                //  Read ini file. 
                string appPath = Application.StartupPath + "\\";                         
                // FileMode.Open throws when the file is absent; the catch below then ends the read
                // and leaves every field as it was.
                fs = new FileStream(appPath + ConfigurationFileFileName, FileMode.Open, FileAccess.Read);
                sr = new StreamReader(fs);  

                String line;
                // Lines are handled in file order, so when a tag appears twice the later valid
                // value wins.
                while ((line = sr.ReadLine()) != null) {
                    // The tag is the text before the first '='. A line without '=' (blank, or a
                    // comment) holds no setting and is skipped.
                    if (line.IndexOf('=') < 0)
                        continue;
                    // The tag is everything before the first '=', with no trimming, so "Output =5"
                    // yields the tag "Output " and matches no case.
                    String tag = line.Substring(0, line.IndexOf('='));

                    switch (tag) {
                        case Tag_DisplayRowsInHex:
                            setBoolFromString(line, ref _displayRowsInHex); break;
                        case Tag_FontSizeInPatternViewer:
                            setUnsignedIntFromString(line, ref _fontSizeInPatternViewer); break;
                        case Tag_Output:
                            setUnsignedIntFromString(line, ref _output); break;
                        case Tag_CPCBoosterCom:
                            setUnsignedIntFromString(line, ref _CPCBoosterCom); break;
                        case Tag_SampleRate:
                            setUnsignedIntFromString(line, ref _sampleRate); break;
                        case Tag_BitRate:
                            setUnsignedIntFromString(line, ref _bitRate); break;
                        case Tag_NbChannels:
                            setUnsignedIntFromString(line, ref _nbChannels); break;
                        case Tag_ShowSongInformation:
                            setBoolFromString(line, ref _showSongInformation); break;
                        case Tag_ReceiveVelocity:
                            setBoolFromString(line, ref _receiveVelocity); break;
                        case Tag_MidiInChannel:
                            setUnsignedIntFromString(line, ref _midiInChannel); break;
                        case Tag_MidiInDeviceNumber:
                            setUnsignedIntFromString(line, ref _midiInDeviceNumber); break;
                        case Tag_NbBuffers:
                            setUnsignedIntFromString(line, ref _nbBuffers); break;
                        case Tag_PatternViewerRefreshRate:
                            setUnsignedIntFromString(line, ref _patternViewerRefreshRate); break;
                        default:
                            // Any tag that is not a fixed setting is looked up among the color
                            // tags; a tag that matches none of them is skipped.
                            for(int i = 0; i < _patternViewerColorList.Count; ++i)
                            if (tag == _patternViewerColorList[i].tag) {
                                // The value must be eight hex digits in alpha, red, green, blue
                                // order: "FF102030" gives A=255, R=16, G=32, B=48. A value shorter
                                // than eight characters makes Substring throw, which the outer
                                // catch turns into the end of the whole read, so later lines are
                                // not applied.
                                String s = extractStringFromString(line);
                                int A = wordToInt(s.Substring(0, 2));
                                int R = wordToInt(s.Substring(2, 2));
                                int G = wordToInt(s.Substring(4, 2));
                                int B = wordToInt(s.Substring(6, 2));
                                PatternViewerComponent.SolidBrushAndColorAssociated sbcac = new PatternViewerComponent.SolidBrushAndColorAssociated();
                                sbcac.name = _patternViewerColorList[i].name;
                                sbcac.solidBrush = _patternViewerColorList[i].solidBrush;
                                sbcac.tag = _patternViewerColorList[i].tag;
                                // The brush reference is carried over from the old entry, so this
                                // changes the color of that same brush object.
                                sbcac.solidBrush.Color = System.Drawing.Color.FromArgb(A, R, G, B);
                                _patternViewerColorList[i] = sbcac;
                                // Leaves the for loop after the first matching color; the break
                                // after the loop then leaves the switch.
                                break;  // To avoid crash with patternViewerColorList.
                            }

                            break;
                    }
                }
                  
            } catch(Exception ex) {
                ex.GetType();       // To remove warning.
            } finally {
                // The reader is closed before the stream it reads from; either may be null if
                // opening failed.
                if (sr != null)
                    sr.Close();

                if (fs != null)
                    fs.Close();
            }
        }

        /// <summary>
        /// Only 0 and 1 are accepted; a failed parse returns -1, which, like any other number,
        /// leaves the field untouched.
        /// </summary>
        private static void setBoolFromString(String readStr, ref bool? attrib) {
            int res = extractUnsignedIntFromString(readStr);
            if (res == 0) {
                attrib = false;
            } else if (res == 1) {
                attrib = true;
            }
        }

        /// <summary>
        /// Any non-negative value is stored; -1 from a failed parse, and any real negative number,
        /// leave the field as it was.
        /// </summary>
        private static void setUnsignedIntFromString(String readStr, ref int? attrib) {
            int res = extractUnsignedIntFromString(readStr);
            if(res >= 0) {
                attrib = res;
            }
        }


        /// <summary>
        /// Parses everything after the first '='; Int32.Parse allows surrounding spaces and a sign,
        /// and any failure gives the sentinel -1.
        /// </summary>
        private static int extractUnsignedIntFromString(String readStr) {
            int res = -1;
            try {
                res = Int32.Parse(readStr.Substring(readStr.IndexOf('=') + 1));
            } catch(Exception ex) {
                ex.GetType();       // To remove warning.
            }
            return res;
        }
        /// <summary>
        /// Returns the text after the first '=', or an empty string if that cannot be taken.
        /// </summary>
        private static String extractStringFromString(String readStr)
        {
            String res = "";
            try
            {
                res = readStr.Substring(readStr.IndexOf('=') + 1);
            }
            catch (Exception ex)
            {
                ex.GetType();       // To remove warning.
            }
            return res;
        }

        /// <summary>
        /// Tries to save the configuration file.
        /// </summary>
        public static void saveConfigurationFile()
        {
            FileStream fs = null;
            StreamWriter sw = null;

            try
            {
                //  Write ini file. 
                string appPath = Application.StartupPath + "\\";
                // FileMode.Create truncates an existing file, and the output name is the same as
                // the input name, so a save replaces the file that is read.
                fs = new FileStream(appPath + ConfigurationOutputFileFileName, FileMode.Create, FileAccess.Write);
                sw = new StreamWriter(fs);

                // DisplayRowsInHex.
                writeBool(sw, Tag_DisplayRowsInHex, _displayRowsInHex);
                // FontSizeInPatternViewer.
                writeLine(sw, Tag_FontSizeInPatternViewer, _fontSizeInPatternViewer);
                // Output.
                writeLine(sw, Tag_Output, _output);
                // CPCBoosterCom.
                writeLine(sw, Tag_CPCBoosterCom, _CPCBoosterCom);
                // SampleRate.
                writeLine(sw, Tag_SampleRate, _sampleRate);
                // BitRate.
                writeLine(sw, Tag_BitRate, _bitRate);
                // NbChannels.
                writeLine(sw, Tag_NbChannels, _nbChannels);
                // NbBuffers.
                writeLine(sw, Tag_NbBuffers, _nbBuffers);
                // ShowSongInformation.
                writeBool(sw, Tag_ShowSongInformation, _showSongInformation);

                // ReceiveVelocity.
                writeBool(sw, Tag_ReceiveVelocity, _receiveVelocity);
                // MidiInChannel.
                writeLine(sw, Tag_MidiInChannel, _midiInChannel);
                // Refresh Rate.
                writeLine(sw, Tag_PatternViewerRefreshRate, _patternViewerRefreshRate);
                // MidiInDeviceNumber (may be undefined).
                if (_midiInDeviceNumber != null)
                    writeLine(sw, Tag_MidiInDeviceNumber, _midiInDeviceNumber);

                // Save the pattern Viewer color list.
                for(int i = 0; i < _patternViewerColorList.Count; ++i)
                writeString(sw, _patternViewerColorList[i].tag, 
                        _patternViewerColorList[i].solidBrush.Color.ToArgb().ToString("X8"));

            }
            catch (Exception ex)
            {
                // Any failure ends the save silently; lines written before it stay in the file,
                // since the finally block still closes the writer.
                ex.GetType();       // To remove warning.
            }
            finally
            {
                // Closing the writer flushes its buffered lines into the file stream before the
                // stream itself is closed.
                if (sw != null)
                    sw.Close();

                if (fs != null)
                    fs.Close();
            }
        }

        private static void writeBool(StreamWriter sw, String tag, bool? b) {
            // b.Value throws when the setting is null, which stops the save at this line; the
            // output is 1 or 0, the only values the reader accepts.
            sw.WriteLine(tag + "=" + (b.Value ? "1" : "0"));
        }

        private static void writeLine(StreamWriter sw, String tag, int? val) {
            // A null value writes "Tag=" with nothing after it, which the reader fails to parse
            // and so ignores.
            sw.WriteLine(tag + "=" + val.ToString());
        }

        private static void writeString(StreamWriter sw, String tag, String str)
        {
            sw.WriteLine(tag + "=" + str);
        }

        /// <summary>
        /// Turns two hex characters into 0 to 255, the first being the high digit: "7F" gives 7 *
        /// 16 + 15 = 127. The string needs at least two characters.
        /// </summary>
        public static int wordToInt(String s) {
            return digitToInt(s[0]) * 16 + digitToInt(s[1]);
        }

        /// <summary>
        /// Lowercase digits are accepted through ToUpper; any character outside 0-9 and A-F counts
        /// as 0, so "G1" gives 1.
        /// </summary>
        public static int digitToInt(char c) {
            c = char.ToUpper(c);
            if (c >= '0' && c <= '9') {
                return (c - '0');
            } else if (c >= 'A' && c <= 'F') {
                return (c - 'A' + 10);
            } else {
                return 0;
            }
        }
    }
}
