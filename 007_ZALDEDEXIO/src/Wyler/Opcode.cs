namespace ZALDEDEX.IO.Wyler
{
    /// <summary>
    /// The codes leave gaps, such as 0x03 to 0x09, so give any new opcode an explicit value.
    /// </summary>
    internal enum Opcode : byte
    {
        ReadId = 0x01,  // internal ID word pair
        ReadEEPROM = 0x02,  // eeprom word pair 
        WriteGateTime = 0x0A,  // set gate time Integer
        ReadAngle = 0x0D,  // Get Angle ascii string
        ReadSnAndAddr = 0x0E  // Get Serial Number and Address
    }


}
