using System;

namespace pririvo.CoreFunctions
{
    /// <summary>
    ///  Enthält eine Aufzählung aller Dateiablagetypen.
    /// </summary>
    [FlagsAttribute]
    public enum FileRegTypes
    {
        /// <summary>
        /// Members are single bits and may be combined; None is 0x1, not zero, so a combined value
        /// can include it.
        /// </summary>
        RegistryKey = 0x8,      // Registry-Schlüssel (Key) innerhalb einer Hive
        Registry = 0x2,         // Registry
        Recursive = 0x80,       // Globale Suche bzw. rekursive Operation
        FileSystemDirectory = 0x40, // Ordner innerhalb eines Dateisystems
        FileSystemFile = 0x20,  // Datei innerhalb eines Dateisystems
        FileSystem = 0x10,      // Dateisystem
        RegistryValue = 0x4,    // Wert eines Registry-Schlüssels (Keys)
        None = 0x1,  // Noch unbestimmter Typ
        NoMultiSyncSel = 0x100,  // Einzelobjekt einer Kopie, keine Mehrfachauswahl (005 FileSystemRoutines)
        Type_Mask = Recursive   // Bits, die beim Typvergleich nicht zählen (SrcTrgtCompare)
    }
}
