using System;
using Microsoft.Win32;
using pririvo.CustomExceptions;

namespace pririvo.CoreFunctions
{
    /// <summary>
    /// Stellt Funktionen für Registry-Zugriff zur Verfügung
    /// </summary>
    public sealed partial class RegistryFunctions
    {
        /// <summary>
        /// Diese Aufzählung listet mögliche Ergebnisse von Bestimmungs-
        /// routinen des Standard-Profils auf, bzw. ob das Standardprofil
        /// am angegebenen Ort gefunden werden konnte.
        /// </summary>
        public enum DeterminationResults
        {
            /// <summary>
            /// Values are fixed numbers; reordering members does not change them, but changing a
            /// number breaks callers that store or compare it.
            /// </summary>
            NotSet = 10,
            CouldNotDetermineDefaultProfile = 9,
            NoAdminShare = 8,
            GeneralError = 7,
            CouldNotReadRegistry = 6,
            CouldNotStartRegistryService = 5,
            RegistryServiceNotStarted = 4,
            NoFSPermissions =3,
            NoPermissions = 2,
            ComputerDoesNotExist = 1,
            Success = 0
        }

        /// <summary>
        /// Initialisiert eine Instanz der Unterklasse.
        /// </summary>
        private RegistryFunctions()
        {
        }

        /// <summary>
        /// Implementierung der Funktionalität der überschreibbaren Daten in MergeDataWithExistingData.
        /// </summary>
        /// <param name="aSrcData">Die zu kopierenden Daten.</param>
        /// <param name="aTrgtData">Die Zielregion, in die die Daten kopiert werden sollen.</param>
        /// <param name="nTrgtPos">Die Startposition in der Zielregion.</param>
        public unsafe static void MergeDataWithExistingData(byte[] aSrcData, ref byte[] aTrgtData, int nTrgtPos)
        {
            if (aSrcData == null)
            {
                throw new System.ArgumentNullException("aSrcData");
            }

            if (aTrgtData == null)
            {
                throw new System.ArgumentNullException("aTrgtData");
            }

            // If the source would not fit at nTrgtPos the call silently does nothing and the
            // target is left unchanged.
            if (nTrgtPos + aSrcData.Length > aTrgtData.Length)
            {
                return;
            }

            System.Array.Copy(aSrcData, 0, aTrgtData, nTrgtPos, aSrcData.Length);
        }

        /// <summary>
        /// Implementierung der Konvertierungsfunktionen.
        /// </summary>
        /// <param name="aData">Zu konvertierende Daten.</param>
        /// <param name="nSrcPos">Startposition des zu konvertierenden Bereichs.</param>
        /// <param name="nSrcLen">Länge des zu konvertierenden Bereichs.</param>
        /// <param name="eSrc">Der Originaldatentyp.</param>
        /// <param name="eTrgt">Der Zieldatentyp.</param>
        private static unsafe void ConvertData(ref byte[] aData, int nSrcPos, int nSrcLen, RegistryValueKind eSrc, RegistryValueKind eTrgt)
        {
            if (aData == null)
            {
                throw new System.ArgumentNullException("aData");
            }

            if (nSrcPos < 0)
            {
                throw new System.ArgumentException("nSrcPos");
            }

            if (nSrcLen < 0)
            {
                throw new System.ArgumentException("nSrcLen");
            }

            // Same kinds need no conversion; any pair other than DWord/Binary is also left
            // untouched.
            if (eSrc == eTrgt)
            {
                return;
            }

            if (eSrc == Microsoft.Win32.RegistryValueKind.DWord && eTrgt == Microsoft.Win32.RegistryValueKind.Binary)
            {
                // set highest to lowest byte
                System.Array.Reverse(aData);
            }
            else if (eSrc == Microsoft.Win32.RegistryValueKind.Binary && eTrgt == Microsoft.Win32.RegistryValueKind.DWord)
            {
                // Needs four bytes starting at nSrcPos.
                if (nSrcPos >= aData.Length || nSrcPos + 4 > aData.Length)
                {
                    throw new System.IndexOutOfRangeException(Resources.Errors.ByteCopyStartIndexInSourceIsOutOfRange);
                }

                // Copies the four bytes to a new array so the reversal below only affects them;
                // with nSrcPos 0 and exactly four bytes the original array is reversed instead.
                if (nSrcPos != 0 || aData.Length != 4)
                {
                    byte[] tmp = new byte[4];

                    for (int nCounter = 0; nCounter < tmp.Length; ++nCounter)
                    {
                        tmp.SetValue(aData[nCounter + nSrcPos], nCounter);
                    }

                    aData = tmp;
                }
                
                System.Array.Reverse(aData);
            }
        }
    }
}
