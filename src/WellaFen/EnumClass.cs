namespace WellaFen
{
    /// <summary>
    /// The values the binary encoder (GenerateSongClass) shares with the hardware player.
    /// </summary>
    static class EnumClass
    {
        /// <summary>The channels, as numbered in the Song; also their bit positions in the linker flags (bit 0 is the end marker).</summary>
        public enum Channel { CHANNEL_1 = 1, CHANNEL_2 = 2, CHANNEL_3 = 3 };

        /// <summary>The special track events; the digidrum (SPL) one is flagged in the generated data.</summary>
        public enum EventChanges { INVERTEDPITCHTABLE = SpecialCell.EffectList.SPL };

        /// <summary>The links of a hardware line, as InstrumentItem.LinkValue holds them.</summary>
        public enum HardSoundLinks { CURESOFT = 1, HARDONLY = 2 };

        /// <summary>Bit position of the shift, between the envelope (bits 0-3) and the noise flag (bit 7).</summary>
        public const int EnvelopeShift = 4;
    }
}
