using System;

namespace TorriNo
{
    /// <summary>
    /// How the printer names the files it writes: the parts combined with OR are stored as the
    /// "Options" DWord in the printer's registry key, and PreventDuplicateFileNames, the driver's
    /// AddIdNumber flag, goes to the driver's FileNameOptionsEx.
    /// </summary>
    [Flags]
    public enum PrintFileNameOptions
    {
        UserInitials = 0x01,
        Year = 0x02,
        Month = 0x04,
        DayOfMonth = 0x08,
        DocumentName = 0x10,
        ThreeDigitCounter = 0x20,
        PreventDuplicateFileNames = (int)Enums.FileNameOptionsEnum.AddIdNumber,
    }
}
