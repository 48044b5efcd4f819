using System;
using System.Collections;
using System.IO;
using System.Text;
using System.DirectoryServices.ActiveDirectory;

namespace pririvo.CoreFunctions
{
    /// <summary>
    /// Benutzerparameter (userParameters) und Domänencontroller.
    /// Aufbau der Benutzerparameter (als Zeichenkette): 48 reservierte Zeichen, 'P', Anzahl der
    /// Einträge; je Eintrag Namenslänge und Wertlänge (in Bytes, also Zeichen * 2), Typ, Name, Wert.
    /// Der Wert ist so kodiert, wie ihn UPGetEncodedString als UTF-8-Bytes liefert.
    /// </summary>
    public sealed partial class ADFunctions
    {
        private const int nUPReserved = 48;
        private const char cUPSignature = 'P';

        /// <summary>
        /// Zerlegt die (mit BinaryFormatter serialisierten) Benutzerparameter.
        /// </summary>
        /// <param name="aBinData">serialisierter Wert des Attributs userParameters</param>
        /// <returns>Name (siehe UserParametersConst) -> dekodierter Wert</returns>
        public static Hashtable UPParseUserParameters(byte[] aBinData)
        {
            string sParams = UPDeserialize(aBinData);
            Hashtable oResult = new Hashtable();

            int nPos = nUPReserved + 2;
            for (int i = 0; i < UPCount(sParams) && nPos + 3 <= sParams.Length; i++)
            {
                int nNameLen = sParams[nPos] / 2;
                int nValueLen = sParams[nPos + 1] / 2;
                if (nPos + 3 + nNameLen + nValueLen > sParams.Length)
                {
                    break;
                }

                string sValue = sParams.Substring(nPos + 3 + nNameLen, nValueLen);
                oResult[sParams.Substring(nPos + 3, nNameLen)] = UPGetDecodedString(0, Encoding.UTF8.GetBytes(sValue));
                nPos += 3 + nNameLen + nValueLen;
            }

            return oResult;
        }

        /// <summary>
        /// Setzt bzw. ersetzt einen Eintrag der Benutzerparameter.
        /// </summary>
        /// <param name="aDataToInsert">kodierter Wert (UPGetEncodedString)</param>
        /// <param name="eKey">Eintrag</param>
        /// <param name="aBinData">serialisierter bisheriger Wert des Attributs userParameters</param>
        /// <returns>neuer Wert des Attributs (UTF-8)</returns>
        public static byte[] UPParseAndInsertData(ArrayList aDataToInsert, UserParametersKeys eKey, byte[] aBinData)
        {
            if (aDataToInsert == null) throw new ArgumentNullException("aDataToInsert");
            if (eKey == UserParametersKeys.Unknown) throw new ArgumentNullException("eKey");

            string sParams = UPDeserialize(aBinData);
            string sName = (string)typeof(UserParametersConst).GetField(eKey.ToString()).GetValue(null);
            string sValue = Encoding.UTF8.GetString((byte[])aDataToInsert.ToArray(typeof(byte)));
            string sNewEntry = new string(new char[] { (char)(sName.Length * 2), (char)(sValue.Length * 2), (char)1 }) + sName + sValue;

            // ohne Kopf (keine Terminal-Server-Einstellungen) wird einer angelegt
            if (UPCount(sParams) == 0)
            {
                sParams = sParams.PadRight(nUPReserved).Substring(0, nUPReserved) + cUPSignature + '\0';
            }

            StringBuilder oEntries = new StringBuilder();
            int nCount = 0;
            int nPos = nUPReserved + 2;
            for (int i = 0; i < UPCount(sParams) && nPos + 3 <= sParams.Length; i++)
            {
                int nLen = 3 + sParams[nPos] / 2 + sParams[nPos + 1] / 2;
                if (nPos + nLen > sParams.Length)
                {
                    break;
                }

                // der alte Eintrag gleichen Namens entfällt
                if (sParams.Substring(nPos + 3, sParams[nPos] / 2) != sName)
                {
                    oEntries.Append(sParams, nPos, nLen);
                    nCount++;
                }
                nPos += nLen;
            }
            oEntries.Append(sNewEntry);
            nCount++;

            return Encoding.UTF8.GetBytes(sParams.Substring(0, nUPReserved) + cUPSignature + (char)nCount + oEntries.ToString() + sParams.Substring(nPos));
        }

        /// <summary>
        /// Sucht einen Domänencontroller der Domäne.
        /// </summary>
        /// <param name="sDNSDomain">DNS- oder NetBios-Name der Domäne</param>
        /// <param name="sDCNameDNS">DNS-Name des Domänencontrollers</param>
        /// <param name="sDCNameNetBios">NetBios-Name des Domänencontrollers</param>
        public static void GetDCNameFromDNSDomain(string sDNSDomain, out string sDCNameDNS, out string sDCNameNetBios)
        {
            if (string.IsNullOrEmpty(sDNSDomain)) throw new ArgumentNullException("sDNSDomain");

            using (DomainController oDC = DomainController.FindOne(new DirectoryContext(DirectoryContextType.Domain, sDNSDomain)))
            {
                sDCNameDNS = oDC.Name;
                sDCNameNetBios = oDC.Name.Split('.')[0].ToUpperInvariant();
            }
        }

        /// <summary>
        /// Benutzerparameter als Zeichenkette aus dem serialisierten Wert.
        /// </summary>
        private static string UPDeserialize(byte[] aBinData)
        {
            if (aBinData == null) throw new ArgumentNullException("aBinData");

            using (MemoryStream oStream = new MemoryStream(aBinData))
            {
                return (string)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(oStream);
            }
        }

        /// <summary>
        /// Anzahl der Einträge; 0 ohne gültigen Kopf.
        /// </summary>
        private static int UPCount(string sParams)
        {
            return (sParams.Length >= nUPReserved + 2 && sParams[nUPReserved] == cUPSignature) ? sParams[nUPReserved + 1] : 0;
        }
    }
}
