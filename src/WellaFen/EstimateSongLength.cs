/*
 * Counts the ticks a song takes by initializing the player at its beginning speed and reading
 * ticks until ReadTick reports the end.
 */
namespace WellaFen
{
    public static class EstimateSongLength
    {
        public static int EstimateSongLengthAction(Song mySong)
        {
            int songLength = 0;
            bool loopEnded = false;

            Player.InitializePlayingSequence(mySong, 0, 0, mySong.BeginningSpeed, true, true, true);

            while (!loopEnded)
            {
                loopEnded = Player.ReadTick();
			    if (!loopEnded) songLength++;
            }     
            
		    return songLength;
        }
    }
}
