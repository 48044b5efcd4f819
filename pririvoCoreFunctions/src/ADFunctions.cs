using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.DirectoryServices;
using pririvo.CustomExceptions;
using pririvo.Resources;

namespace pririvo.CoreFunctions
{
    /// <summary>
    /// Eine Klasse, die grundlegende Funktionen für Active Directory bereitstellt.
    /// </summary>
    public sealed partial class ADFunctions
    {
        /// <summary>
        /// Ermittelt die DC-Bestandteile (dotted) aus dem LDAP-Pfad.
        /// </summary>
        /// <param name="sLDAPPath">LDAP-Pfad</param>
        /// <returns>DC-Bestandteile (dotted), Beispiel: test.domain.de</returns>
        public static string GetDomainFromLDAPPath(string sLDAPPath)
        {
            string sDomain = null;
            string sLdapBuffer = null;

            // Both null and empty are rejected with the same exception type.
            if((sLDAPPath == null) || (sLDAPPath == string.Empty))
            {
                throw new ArgumentNullException("sLDAPPath");
            }

            sDomain = string.Empty;

            sLdapBuffer = sLDAPPath;

            // Walks the DC= components from the right end so they can be prepended in their
            // original order.
            while (sLdapBuffer.LastIndexOf("DC=") != -1)
            {
                
                // Skips the "DC=" prefix so only the value remains.
                string sDomainPart = sLdapBuffer.Substring(sLdapBuffer.LastIndexOf("DC=") + 3);
                // Remove at index-1 also drops the comma before "DC="; a path whose first
                // component is DC= is cut at 0.
                sLdapBuffer = sLdapBuffer.Remove(Math.Max(sLdapBuffer.LastIndexOf("DC=")-1, 0));

                sDomain = sDomain.Insert(0, "." + sDomainPart);
            }

            // Strips the leading dot left by the first Insert of "." plus a part.
            sDomain = sDomain.Trim(new char[] { '.' });

            return sDomain;
        }

        /// <summary>
        /// Gibt den Wert eines Benutzerparameters zurück.
        /// </summary>
        /// <param name="oUserEntry">Objekt (eigentlich DirectoryEntry), dessen Benutzerparameter ausgelesen werden sollen.</param>
        /// <param name="eKey">Der Name des Keys, für den der Wert ausgelesen werden soll.</param>
        /// <returns>
        /// Der Wert für den angegebenen Key.
        /// </returns>
        public static string UPGetValue(DirectoryEntry oUserEntry, UserParametersKeys eKey)
        {
            object vObject = null;
            string sValue = null;
            MemoryStream memStream = null;
            byte[] aBinData = null;
            System.Collections.Hashtable oUserParameters = null;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter  oBinFormatter = null;

            if (oUserEntry == null)
            {
                throw new ArgumentNullException("oUserEntry");
            }

            if (eKey == UserParametersKeys.Unknown)
            {
                throw new ArgumentNullException("eKey");
            }

            // A user with no userParameters yields an empty string rather than an error.
            vObject = oUserEntry.Properties["userParameters"].Value;
            if (vObject == null)
            {
                return string.Empty;
            }

            oBinFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            memStream = new MemoryStream();
            // The property value is run through BinaryFormatter and the resulting stream bytes are
            // what get parsed, so the parser works on that serialized form.
            oBinFormatter.Serialize(memStream, vObject);
            aBinData = memStream.ToArray();

            oUserParameters = UPParseUserParameters(aBinData);

            sValue = string.Empty;

            // Only the profile path key is read; every other key returns an empty string.
            switch (eKey)
            {
                case UserParametersKeys.TerminalServicesProfilePath:
                    if (oUserParameters.ContainsKey(UserParametersConst.TerminalServicesProfilePath))
                    {
                        sValue = oUserParameters[UserParametersConst.TerminalServicesProfilePath].ToString();
                    }
                    break;
 
            }

            // The stream is closed only on the normal path; an exception from the parser leaves it
            // unclosed.
            if (memStream != null)
            {
                memStream.Close();
            }

            return sValue;
        }

        /// <summary>
        /// Setzt einen Wert für einen Benutzerparameter.
        /// </summary>
        /// <param name="oUserEntry">Objekt (eigentlich DirectoryEntry), an dem die Operation ausgeführt wird.</param>
        /// <param name="eKey">Der Name des Keys, für den der Wert gesetzt werden soll.</param>
        /// <param name="sContent">Der Wert, der gesetzt werden soll.</param>
        /// <returns>
        /// True, wenn die Operation erfolgreich verlief, sonst False.
        /// </returns>
        public static bool UPSetValue(DirectoryEntry oUserEntry, UserParametersKeys eKey, string sContent)
        {
            MemoryStream memStream = null;
            byte[] aBinData = null;
            object vObject = null;
            bool bResult = false;
            System.Collections.ArrayList aDataToInsert = null;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter oBinFormatter = null;

            if (oUserEntry == null)
            {
                throw new ArgumentNullException("oUserEntry");
            }

            if (eKey == UserParametersKeys.Unknown)
            {
                throw new ArgumentNullException("eKey");
            }

            if (sContent == null)
            {
                throw new ArgumentNullException("sContent");
            }

            bResult = true;
            memStream = null;
            
            try
            {
                // Returns false without writing when the attribute is absent, so this method never
                // creates userParameters from scratch.
                vObject = oUserEntry.Properties["userParameters"].Value;
                if (vObject == null)
                {
                    return false;
                }

                oBinFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                memStream = new System.IO.MemoryStream();
                oBinFormatter.Serialize(memStream, vObject);
                aBinData = memStream.ToArray();

                aDataToInsert = UPGetEncodedString(sContent);

                // Writes back the whole rebuilt byte array and commits immediately; any failure in
                // parsing, encoding or commit is reported only as false.
                aBinData = UPParseAndInsertData(aDataToInsert, eKey, aBinData);

                oUserEntry.Properties["userParameters"].Value = aBinData;
                oUserEntry.CommitChanges();
            }
            catch (Exception)
            {
                bResult = false;
            }
            finally
            {
                if (memStream != null)
                {
                    memStream.Flush();
                }

                if (memStream != null)
                {
                    memStream.Close();
                }
            }

            return bResult;
        }

        /// <summary>
        /// Gibt die Länge eines Speicherblockes zurück, wenn ein bestimmter
        /// Differenzwert erhöht wird
        /// </summary>
        /// <param name="DataLength">Differenzwert, der die Länge des aktuellen
        /// Speicherblocks bestimmt</param>
        /// <returns>Länge des aktuellen Speicherblocks</returns>
        public static int UPGetEncodedStrLength(int DataLength)
        {
            int nResult;
            int nLength;
            int nCharBytes;
            int nCharsRounded;
            int nBlockByte;
            
            // DataLength is the encoded byte count including the three-byte terminator that
            // UPGetEncodedString appends, so nCharBytes is the bytes of real characters.
            nCharBytes = DataLength - 3;
            // Rejects more than 256 encoded characters; negative means fewer than the three
            // terminator bytes.
            if ((nCharBytes < 0) || (nCharBytes / 3 > 256))
            {
                throw new ArgumentException("DataLength");
            }

            // Each character takes 3 encoded bytes; the length value counts 2 per character plus
            // 2, e.g. DataLength 15 gives nCharBytes 12, 4 chars, result 10.
            nLength = nCharBytes / 3 * 2 + 2;

            // Values up to 126 fit in a single length byte and are returned as is.
            if (nLength <= 126)
            {
                return nLength;
            }
            
            // Sets bit 0x80 and clears bit 0x40 of the low byte to mark a two-byte length.
            nLength = (nLength | 0x80) & 0xbf;
            nCharsRounded = nCharBytes / 3;

            // Rounds the character count up to a multiple of 32, e.g. 70 becomes 96.
            while ((nCharsRounded % 32) != 0)
            {
                nCharsRounded++;
            }

            // Number of 32-character blocks minus one, tagged with 0xC0, goes in the high byte: 96
            // chars gives 2|0xC0 = 0xC2.
            nBlockByte = (nCharsRounded / 32) - 1;
            nBlockByte = nBlockByte | 0xc0;

            nResult = nBlockByte;
            nResult = nResult << 0x8;
            nResult = nResult | nLength;
            return nResult;
        }

        /// <summary>
        /// Gibt die kodierten Daten in einem Speicher dekodiert zurück
        /// Die String-Daten müssen dabei mit mindestens einem Bit auf ,0',
        /// enden
        /// </summary>
        /// <param name="DataStart">Startbyte, ab dem die kodierten Daten laufen</param>
        /// <param name="Data">Byte-Array, in dem die Kodierten Daten stehen</param>
        /// <returns>Dekodierte Daten als string</returns>
        public static string UPGetDecodedString(int DataStart, byte[] Data)
        {
            int block;
            byte nHighNibble;
            int pos;
            byte nLowNibble;
            byte nChar;
            System.Text.StringBuilder oStrBuilder = null;

            if (Data == null)
            {
                throw new ArgumentNullException("Data");
            }

            if (DataStart < 0)
            {
                throw new ArgumentException("DataStart");
            }

            // Fewer than the required bytes after DataStart yields an empty string instead of an
            // exception.
            if (DataStart + 3 > Data.Length)
            {
                return string.Empty;
            }

            byte nLowTag;
            byte nHighTag;

            int hex3d00 = 0x3d00;
            int hexf = 0xf;
            int hexfc000 = 0xfc000;
            int hex3f0 = 0x3f0;

            oStrBuilder = new System.Text.StringBuilder();
            nChar = 0;
            block = 0;
            pos = DataStart;

            // Each character is stored as a 24-bit group of three bytes, read big-endian into
            // block.
            do
            {
                block = Data[pos];
                block = block << 8;
                block = block | Data[pos + 1];
                block = block << 8;
                block = block | Data[pos + 2];

                // nLowTag and nHighTag are the 6-bit tags that say whether the following nibble
                // needs 9 added.
                nLowTag = (byte)((block & hexfc000) >> 14);
                nHighTag = (byte)((block & hex3f0) >> 4);

                // The mask 0x3d00 keeps bits 10 to 13 (its bit 8 is shifted out); the result
                // forms the low nibble of the character.
                nLowNibble = (byte)((block & hex3d00) >> 10);
                nLowNibble = (byte)((nLowTag == 0x1A) ? (nLowNibble + 9) : nLowNibble);

                // The lowest 4 bits carry the high nibble of the character, shifted up after the
                // tag correction.
                nHighNibble = (byte)(block & hexf);
                nHighNibble = (byte)((nHighTag == 0x1A) ? (nHighNibble + 9) : nHighNibble);
                nHighNibble = (byte)(nHighNibble << 4);

                nChar = (byte)(nLowNibble | nHighNibble);

                // A decoded zero byte is the terminator and is not appended; decoding stops there.
                if (nChar != 0)
                {
                    oStrBuilder.Append(System.Convert.ToChar(nChar));
                }

                pos = pos + 3;
            } while ((nChar != 0) && ((pos < (Data.Length - 2)) && true));

            return oStrBuilder.ToString();
        }

        /// <summary>
        /// Gibt einen Zeichenstring kodiert als Bytearray wieder aus
        /// </summary>
        /// <param name="TextData">String, der kodiert werden soll</param>
        /// <returns>ArrayList mit den Bytewerten der kodierten Sequenz</returns>
        public static System.Collections.ArrayList UPGetEncodedString(string TextData)
        {
            byte nByte;
            byte nChar;
            System.Collections.ArrayList oArrayList = null;

            byte nHighNibble;
            byte nLowNibble;
            int i;

            char[] charArrTextData = null;

            if (TextData == null)
            {
                throw new ArgumentNullException("TextData");
            }

            int nGroup;
            int nByteIndex;

            byte nGroupPrefix = 14;
            byte nTagAboveNine = 26;
            byte nHighDigitTag = 11;
            byte nLowDigitTag = 14;
            int nTerminatorGroup = 14909616;

            oArrayList = new System.Collections.ArrayList();
            charArrTextData = TextData.ToCharArray();

            for (i = 0; i < charArrTextData.Length; i++)
            {
                // Only the low 8 bits of each char are kept, so characters above U+00FF are
                // truncated to that byte.
                nChar = (byte)charArrTextData[i];

                nLowNibble = (byte)(nChar & 0xf);
                nHighNibble = (byte)((nChar & 0xf0) >> 4);

                nGroup = nGroupPrefix;
                nGroup = nGroup << 6;
                // A nibble up to 9 gets tag 14, otherwise tag 26 and the nibble minus 9; the
                // decoder adds the 9 back when it sees tag 26 (0x1A).
                nGroup = nGroup | ((nLowNibble <= 0x9) ? nLowDigitTag : nTagAboveNine);

                nGroup = nGroup << 4;
                nGroup = nGroup | ((nLowNibble <= 0x9) ? nLowNibble : (nLowNibble - 9));
                nGroup = nGroup << 6;

                // The high nibble uses tag 11 instead of 14 for digit values; both tags decode the
                // same since only 0x1A is tested.
                nGroup = nGroup | ((nHighNibble <= 0x9) ? nHighDigitTag : nTagAboveNine);

                nGroup = nGroup << 4;
                nGroup = nGroup | ((nHighNibble <= 0x9) ? nHighNibble : (nHighNibble - 9));

                // Emits the 24-bit group most significant byte first, matching the decoder's read
                // order.
                for (nByteIndex = 2; (nByteIndex >= 0); nByteIndex--)
                {
                    nByte = (byte)(nGroup >> (nByteIndex * 8));
                    oArrayList.Add(nByte);
                }
            }

            // Appends a fixed three-byte group that the decoder reads as a zero character, ending
            // the string.
            for (nByteIndex = 2; (nByteIndex >= 0); nByteIndex--)
            {
                nByte = (byte)(nTerminatorGroup >> (nByteIndex * 8));
                oArrayList.Add(nByte);
            }

            return oArrayList;
        }

        /// <summary>
        /// Wrapper um GetDCNameFromDNSDomain. Es wird statt dem DNS-Domain einfach
        /// der LDAP-Pfad angegeben. Diese Funktion bestimmt den Pfad aus der Domain
        /// und übergibt diesen an GetDCNameFromDNSDomain.
        /// </summary>
        /// <param name="sLDAPPath">Der LDAP-Pfad der Domain.</param>
        /// <param name="sDCNameDNS">Der DNS-Servername des gefundenen DC.</param>
        /// <param name="sDCNameNetBios">Der NetBios-Servername des gefundenen DC.</param>
        public static void GetDCNameFromLDAPPath(string sLDAPPath, out string sDCNameDNS, out string sDCNameNetBios)
        {
            if (sLDAPPath == null || sLDAPPath == string.Empty)
            {
                throw new System.ArgumentNullException("sLDAPPath");
            }

            // Resolves the dotted DNS domain from the path first, then hands it to the DC lookup.
            GetDCNameFromDNSDomain(GetDNSDomainFromLDAPPath(sLDAPPath), out sDCNameDNS, out sDCNameNetBios);
        }

        /// <summary>
        /// Ermittelt die DNS-Bestandteile der Doman des angegebenen LDAP-Pfade.
        /// </summary>
        /// <param name="sLDAPPath">Der LDAP-Pfad.</param>
        /// <returns>Der DNS-Domain.</returns>
        public static string GetDNSDomainFromLDAPPath(string sLDAPPath)
        {
            string sDomain = null;
            string sLdapBuffer = null;

            if ((sLDAPPath == null) || (sLDAPPath == string.Empty))
            {
                throw new ArgumentNullException("sLDAPPath");
            }

            sDomain = string.Empty;

            sLdapBuffer = sLDAPPath;

            while (sLdapBuffer.LastIndexOf("DC=") != -1)
            {
                // Skips the "DC=" prefix so only the value remains.
                string sDomainPart = sLdapBuffer.Substring(sLdapBuffer.LastIndexOf("DC=") + 3);
                // Also removes the comma before the component; a path that starts with DC= is
                // cut at 0.
                sLdapBuffer = sLdapBuffer.Remove(Math.Max(sLdapBuffer.LastIndexOf("DC=")-1, 0));
                sDomain = sDomain.Insert(0, "." + sDomainPart);
            }

            // Strips the leading dot, e.g. "CN=u,DC=test,DC=de" gives "test.de".
            sDomain = sDomain.Trim(new char[] { '.' });

            return sDomain;
        }

        /// <summary>
        /// Gibt den LDAP-Pfad zurück, der für eine bestimmte Benutzer gültig ist.
        /// Der gesamte Suchpfad wird verwendet, es wird auf dem benutzten DC gesucht,
        /// solange bis der erste Treffer gefunden ist.
        /// </summary>
        /// <param name="sServerName">Der Servername, indem der Benutzer enthalten ist.</param>
        /// <param name="sUserName">Der Benutzername, für den der LDAP-Pfad ermittelt werden soll.</param>
        /// <returns>Der LDAP-Pfad für den angegebenen Benutzer.</returns>
        public static string GetLDAPPath(string sServerName, string sUserName)
        {
            DirectoryEntry oDirObject = null;

            DirectoryEntry oEntry = null;
            DirectorySearcher oSearcher = null;

            oDirObject = null;

            try
            {
                SearchResult oResult = null;

                if (sServerName == null || sServerName == string.Empty)
                {
                    throw new System.ArgumentNullException("sServerName");
                }

                if (sUserName == null || sUserName == string.Empty)
                {
                    throw new System.ArgumentNullException("sUserName");
                }

                oEntry = null;
                oSearcher = null;
                oDirObject = null;

                oEntry = new DirectoryEntry("LDAP://" + sServerName);
                oSearcher = new DirectorySearcher(oEntry);

                // The user name is escaped so that characters like * or ( are matched literally
                // instead of changing the filter.
                oSearcher.Filter = "(&(objectClass=user)" + "(sAMAccountName=" + EscapeLdapFilterValue(sUserName) + "))";

                oResult = oSearcher.FindOne();

                if (oResult != null)
                {
                    oDirObject = oResult.GetDirectoryEntry();
                }
            }
            finally
            {
                if (oEntry != null)
                {
                    oEntry.Close();
                }

                // The found entry is closed before its Path is read below; Path remains available
                // from the object.
                if (oDirObject != null)
                {
                    oDirObject.Close();
                }
            }

            // An empty string means no matching user.
            return (oDirObject == null) ? string.Empty : oDirObject.Path;
        }

        /// <summary>
        /// Maskiert die Sonderzeichen eines Wertes für einen LDAP-Suchfilter.
        /// </summary>
        /// <param name="sValue">Der zu maskierende Wert.</param>
        /// <returns>Der maskierte Wert.</returns>
        private static string EscapeLdapFilterValue(string sValue)
        {
            // Escapes the characters that have meaning in an LDAP filter as backslash plus two hex
            // digits; the backslash must be handled so already escaped text is not reinterpreted.
            StringBuilder oBuilder = new StringBuilder();

            foreach (char cChar in sValue)
            {
                switch (cChar)
                {
                    case '\\':
                        oBuilder.Append("\\5c");
                        break;
                    case '*':
                        oBuilder.Append("\\2a");
                        break;
                    case '(':
                        oBuilder.Append("\\28");
                        break;
                    case ')':
                        oBuilder.Append("\\29");
                        break;
                    case '\0':
                        oBuilder.Append("\\00");
                        break;
                    default:
                        oBuilder.Append(cChar);
                        break;
                }
            }

            return oBuilder.ToString();
        }

        /// <summary>
        /// Initialisiert eine Instanz der Unterklasse.
        /// </summary>
        private ADFunctions()
        {
        }
    }

}
