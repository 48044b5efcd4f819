namespace pririvo.CoreFunctions
{
    using pririvo.CustomExceptions;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// generic helper functions that apply to more than one application
    /// </summary>
    public static partial class HelperFunctions
    {
        /// <summary>
        /// For trial products only:
        /// check time bomb
        /// </summary>
        public static void ExpirationCheck()
        {
            DateTime? expirationDate = null;

            expirationDate = null;
            
            try
            {
                if (Expiration.EndDate == String.Empty)
                {
                    return;
                }

                expirationDate = DateTime.Parse(Expiration.EndDate, System.Globalization.CultureInfo.InvariantCulture);
            }
			catch (FormatException /* fe */)
            {
                expirationDate = DateTime.Now;
            }

            DateTime dtToday = DateTime.Now;
            
            if (dtToday.CompareTo((DateTime)expirationDate) > 0)
            {
                throw new ExpiredException();
            }
        }
		
		/// <summary>
		/// tells whether a string is in the list provided
		/// </summary>
		/// <param name="lsList">list to be searched</param>
		/// <param name="ssString">string to be searched for</param>
		/// <returns><c>true</c> if the string is in the list</returns>
		public static bool IsStringInList(List<string> lsList, string ssString)
		{
			// Null entries in the list are skipped rather than rejected. Only the list itself and
			// the search string must be non-null.
			if (lsList == null)
				throw new ArgumentNullException("lsList");
			
			if (ssString == null)
				throw new ArgumentNullException("ssString");
			
			for (int i = 0; i < lsList.Count; i++)
			{
				if (lsList[i] == null)
					continue;
				
				// The comparison ignores case and culture, so "Desktop" matches "DESKTOP".
				if (lsList[i].Equals(ssString, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
			
			return false;
		}
        
        /// <summary>
        /// find parent directory
        /// </summary>
        /// <param name="ssObject">input directory or file</param>
        /// <returns>parent directory</returns>
        public static string GetParentContainer(string ssObject)
        {
            if (ssObject == null)
                throw new ArgumentNullException("ssObject");
            
            string ssResult;
            
            // With no backslash the result is empty, not the input. For example, "a\b\c" gives
            // "a\b", and "file.txt" gives "".
            if (ssObject.LastIndexOf(@"\") == -1)
            {
                ssResult = string.Empty;
            }
            else
            {
                ssResult = ssObject.Substring(0, ssObject.LastIndexOf(@"\"));
            }
            
            return ssResult;
        }
        
        /// <summary>
        /// Generate registry hive name
        /// </summary>
        /// <param name="ssSID">SID, used as base name of the hive</param>
        /// <param name="bAddOne">detach current hive and mount target?</param>
        /// <returns>registry key where hive is mounted</returns>
        public static string GenerateHiveName(string ssSID, bool bAddOne)
        {
            // A null or empty SID falls back to the fixed default name. Every caller without a SID
            // therefore gets the same base name, and only the appendix can tell them apart.
            string fSID = String.IsNullOrEmpty(ssSID) ? ConstCommons.sDefaultHiveName : ssSID;
            
            return fSID + GenerateAppendix(bAddOne);
        }

        /// <summary>
        /// formats format with sParams
        /// </summary>
        /// <param name="sFormat">format</param>
        /// <param name="sParams">format params</param>
        /// <returns>formatted string</returns>
        public static string FormatHelper(this string sFormat, params object[] sParams)
        {
            string fRetval = null;
            try
            {
                // On a FormatException, the raw format string is returned behind an error prefix
                // instead of throwing, so logging never fails on a bad format. Other exceptions,
                // such as a null format, still propagate.
                fRetval = String.Format(sFormat, sParams);
            }
            catch (FormatException /* fe */)
            {
                fRetval = ConstCommons.sFormatError + sFormat;
            }

            return fRetval;
        }

        /// <summary>
        /// appends parameters to a message, separated by " | "
        /// </summary>
        /// <param name="sMessage">base message</param>
        /// <param name="sInfoPrefix">prefix</param>
        /// <param name="sParams">parameter list</param>
        /// <returns>sMessage with appended parameters</returns>
        public static string AppendCustomInfo(string sMessage, string sInfoPrefix, params object[] sParams)
        {
            string fRetval = null;

            if (sMessage == null)
                throw new ArgumentNullException("sMessage");

            if (sInfoPrefix == null)
                throw new ArgumentNullException("sInfoPrefix");

            fRetval = sMessage;

            // Nothing is appended when there are no parameters, not even the prefix. A null
            // sParams array throws on Length.
            if (sParams.Length > 0)
            {
                fRetval += sInfoPrefix;

                foreach (object oParam in sParams)
                {
                    if (oParam != null)
                    {
                        // Null parameters are skipped, so they add no empty slot.
                        fRetval += oParam.ToString() + " | ";
                    }
                }

                // Drops the trailing " | " (3 characters). If every parameter is null, nothing
                // was appended and the message is returned unchanged.
                fRetval = fRetval.EndsWith(" | ") ? fRetval.Substring(0, fRetval.Length - 3) : sMessage;
            }

            return fRetval;
        }

        /// <summary>
        /// adds parameters to additional information
        /// </summary>
        /// <param name="sMessage">base message</param>
        /// <param name="sParams">parameter list</param>
        /// <returns>sMessage with appended sParams</returns>
        public static string AppendInfo(string sMessage, params object[] sParams)
        {
            return HelperFunctions.AppendCustomInfo(sMessage, ConstCommons.sAdditionalInfo, sParams);
        }

        /// <summary>
        /// generates a new GUID
        /// </summary>
        /// <returns>new GUID</returns>
        public static string CreateGUID()
        {
            Guid fGUID = Guid.NewGuid();

            return fGUID.ToString();
        }

        /// <summary> 
        /// combines path elements
        /// </summary>
        /// <param name="sPath">path</param>
        /// <param name="sName">path element</param>
        /// <param name="sSeparator">directory separator</param>
        /// <returns>combined path</returns>
        public static string CombinePathAndName(string sPath, string sName, string sSeparator)
        {
            string fRet = null;

            if (sPath == null)
                throw new ArgumentNullException("sPath");

            if (sName == null)
                throw new ArgumentNullException("sName");

            if (sSeparator == null)
                throw new ArgumentNullException("sSeparator");

            // When the path is empty, the result is just sName with no separator added.
            fRet = "";

            if (sPath.Length > 0)
            {
                fRet = sPath;

                // An empty name returns the path unchanged, without a trailing separator.
                if (sName.Length <= 0) // Pfad reicht
                {
                    return fRet;
                }

                // A separator is added only if the path does not already end with one, so "C:\" +
                // "x" gives "C:\x", not "C:\\x".
                if (!fRet.EndsWith(sSeparator, StringComparison.CurrentCultureIgnoreCase)) // Falls letztes Zeichen != '\\' ...
                    fRet = fRet + sSeparator;
            }
            fRet = fRet + sName;

            return fRet;
        }
        
        /// <summary>
        /// cuts off the last element of a path
        /// </summary>
        /// <param name="ssPath">path</param>
        /// <param name="cSeparator">directory separator</param>
        /// <returns>abbreviated path</returns>
        public static string RemoveLastPathElement(string ssPath, char cSeparator)
        {
            string ret = null;
            
            if (ssPath == null)
                throw new ArgumentNullException("sPath");

            int offset = 1; // Plus 1 because of ".../[.]..."

            ret = (string)ssPath.Clone();
            
            // Trailing separators are trimmed first so that "a\b\" behaves like "a\b".
            ret = ret.TrimEnd(new char[] { cSeparator });
            int pos = ret.LastIndexOf(cSeparator);
            // pos > 0 excludes a separator at position 0. A path such as "\x" or one without any
            // separator yields an empty string.
            if (pos > 0)
            {
                // The cut keeps the separator (pos + 1), and the next trim removes it again. For
                // example, "a\b\c" becomes "a\b".
                ret = ret.Substring(0, pos + offset); // Drop last part
                ret = ret.TrimEnd(new char[] { cSeparator });
                return ret;
            }

            return string.Empty;
        }

        /// <summary>
        /// compares a source and a target object
        /// </summary>
        /// <param name="sSrcPath">Source Path</param>
        /// <param name="sSrcName">Source Object</param>
        /// <param name="bRecurse">Check subdirectories ?</param>
        /// <param name="eSrcObjType">Source Object Type (@see pririvo.CoreFunctions.FileRegTypes)</param>
        /// <param name="sTrgtPath">Target Path</param>
        /// <param name="sTrgtName">Target Object Name</param>
        /// <param name="eTrgtObjType">Target Object Type (@see pririvo.CoreFunctions.FileRegTypes)</param>
        /// <returns>comparison result</returns>
        public static ConstCommons.SrcTrgtCompareResult SrcTrgtCompare(string sSrcPath, string sSrcName, bool bRecurse, FileRegTypes eSrcObjType, string sTrgtPath, string sTrgtName, FileRegTypes eTrgtObjType)
        {
            const bool bTRUE = true;
            ConstCommons.SrcTrgtCompareResult retval;

            string fSrcPlusSrcName;
            string fSrcPath;
            string fSrcName;
            string fTrgtPath;
            string fTrgtName;
            string fTrgtPlusTrgtName;

            if (sSrcPath == null)
                throw new ArgumentNullException("sSrcPath");

            if (sSrcName == null)
                throw new ArgumentNullException("sSrcName");

            if (sTrgtPath == null)
                throw new ArgumentNullException("sTrgtPath");

            if (sTrgtName == null)
                throw new ArgumentNullException("sTrgtName");

            // General decisions based on object types
            if (((eSrcObjType & FileRegTypes.FileSystemFile) == FileRegTypes.FileSystemFile) && ((eTrgtObjType & FileRegTypes.FileSystemFile) != FileRegTypes.FileSystemFile))
            {
                // different types - will trigger "renaming"
                return ConstCommons.SrcTrgtCompareResult.Different;
            }
            
            // A directory source may still target a file, so that pairing does not short-circuit
            // here.
            if (((eSrcObjType & FileRegTypes.FileSystemDirectory) == FileRegTypes.FileSystemDirectory) && ((eTrgtObjType & FileRegTypes.FileSystemDirectory) != FileRegTypes.FileSystemDirectory) && ((eTrgtObjType & FileRegTypes.FileSystemFile) != FileRegTypes.FileSystemFile))
            {
                // different types - will trigger "renaming"
                return ConstCommons.SrcTrgtCompareResult.Different;
            }
            
            if (((eSrcObjType & FileRegTypes.RegistryValue) == FileRegTypes.RegistryValue) && ((eTrgtObjType & FileRegTypes.RegistryValue) != FileRegTypes.RegistryValue))
            {
                // different types - will trigger "renaming"
                return ConstCommons.SrcTrgtCompareResult.Different;
            }
            
            // A key source may still target a value, so that pairing does not short-circuit here.
            if (((eSrcObjType & FileRegTypes.RegistryKey) == FileRegTypes.RegistryKey) && ((eTrgtObjType & FileRegTypes.RegistryKey) != FileRegTypes.RegistryKey) && ((eTrgtObjType & FileRegTypes.RegistryValue) != FileRegTypes.RegistryValue))
            {
                // different types - will trigger "renaming"
                return ConstCommons.SrcTrgtCompareResult.Different;
            }

            // compare in lower case
            fSrcPath = sSrcPath.ToLower();
            fSrcName = sSrcName.ToLower();
            fTrgtPath = sTrgtPath.ToLower();
            fTrgtName = sTrgtName.ToLower();

            // The combined names get a trailing separator below. A prefix test then matches whole
            // path elements only: "a\b\" does not start "a\bc\".
            fSrcPlusSrcName = CombinePathAndName(fSrcPath, fSrcName, ConstCommons.sPathSeperator);
            fTrgtPlusTrgtName = CombinePathAndName(fTrgtPath, fTrgtName, ConstCommons.sPathSeperator);

            // append a directory separator at the end
            if (!fSrcPlusSrcName.EndsWith(ConstCommons.sPathSeperator, StringComparison.CurrentCultureIgnoreCase))
                fSrcPlusSrcName += ConstCommons.sPathSeperator;
            
            if (!fTrgtPlusTrgtName.EndsWith(ConstCommons.sPathSeperator, StringComparison.CurrentCultureIgnoreCase))
                fTrgtPlusTrgtName += ConstCommons.sPathSeperator;
            
            // if there are no partial paths, refer to root instead
            if (!fSrcPath.EndsWith(ConstCommons.sPathSeperator, StringComparison.CurrentCultureIgnoreCase) && !String.IsNullOrEmpty(fSrcPath))
                fSrcPath += ConstCommons.sPathSeperator;
            
            if (!fTrgtPath.EndsWith(ConstCommons.sPathSeperator, StringComparison.CurrentCultureIgnoreCase) && !String.IsNullOrEmpty(fTrgtPath))
                fTrgtPath += ConstCommons.sPathSeperator;

            // OR-ing Type_Mask into both sides makes the types compare equal whenever they differ
            // only in bits covered by that mask.
            if ((eSrcObjType | FileRegTypes.Type_Mask) == (eTrgtObjType | FileRegTypes.Type_Mask))
            {
                // still ambiguous which object is recursive / which is not
                if (fSrcPath.ToLower() == fTrgtPath.ToLower() && fSrcName.ToLower() == fTrgtName.ToLower())
                {
                    retval = ConstCommons.SrcTrgtCompareResult.Identical;
                }
                else
                {
                    // Subset results apply only to containers (directories or keys). Files and
                    // values that differ in name are always Different.
                    bool bRealDirectories = (eSrcObjType & (FileRegTypes.FileSystemDirectory | FileRegTypes.RegistryKey)) != 0;
                    // recursive ?
                    bool bSrcIsRecursive = (eSrcObjType & FileRegTypes.Recursive) == FileRegTypes.Recursive ? bTRUE : false;
                    bool bTrgtIsRecursive = (eTrgtObjType & FileRegTypes.Recursive) == FileRegTypes.Recursive ? bTRUE : false;

                    if (bSrcIsRecursive)
                    {
                        // TargetIsSubset requires both sides to be recursive. SourceIsSubset below
                        // needs only the source to be recursive.
                        if (bRealDirectories && fSrcPlusSrcName.ToLower().StartsWith(fTrgtPlusTrgtName.ToLower(), StringComparison.CurrentCultureIgnoreCase) == bTRUE && bTrgtIsRecursive) // ... if target is recursive too
                        {
                            return ConstCommons.SrcTrgtCompareResult.TargetIsSubset;
                        }
                        
                        if (bRealDirectories && fTrgtPlusTrgtName.ToLower().StartsWith(fSrcPlusSrcName.ToLower(), StringComparison.CurrentCultureIgnoreCase) == bTRUE)
                        {
                            return ConstCommons.SrcTrgtCompareResult.SourceIsSubset;
                        }
                    }

                    retval = ConstCommons.SrcTrgtCompareResult.Different;
                }
            }
            else
            {
                // unmapped type = registry value (no key as destination allowed)
                if ((eTrgtObjType & FileRegTypes.RegistryValue) == FileRegTypes.RegistryValue) // If target is a value ...
                {
                    // The value's parent path is compared against the full source name. A value
                    // stored below the source container counts as inside the source.
                    if (fTrgtPath.StartsWith(fSrcPlusSrcName.ToLower(), StringComparison.CurrentCultureIgnoreCase) == bTRUE)
                    {
                        retval = ConstCommons.SrcTrgtCompareResult.SourceIsSubset;
                    }
                    else
                    {
                        retval = ConstCommons.SrcTrgtCompareResult.Different;
                    }
                }
                else if (fSrcPlusSrcName.ToLower() == fTrgtPlusTrgtName.ToLower())
                {
                    retval = ConstCommons.SrcTrgtCompareResult.Different;
                }
                else if (fSrcPlusSrcName.ToLower() == fTrgtPath ||
                        (fTrgtPlusTrgtName.ToLower().StartsWith(fSrcPlusSrcName.ToLower(), StringComparison.CurrentCultureIgnoreCase) == bTRUE && bRecurse == bTRUE))
                {
                    retval = ConstCommons.SrcTrgtCompareResult.SourceIsSubset;
                }
                else
                {
                    retval = ConstCommons.SrcTrgtCompareResult.Different;
                }
            }
            return retval;
        }

        /// <summary>
        /// find all environment variables still to be resolved within a string
        /// </summary>
        /// <param name="sPath">path to be searched</param>
        /// <returns>environment variable</returns>
        public static List<string> GetEnvironmentVariables(string sPath)
        {
            string sCurPath;
            List<string> sResult = null;

            sCurPath = null;

            string sWrk = null;
            int nEnd;

            sResult = new List<string>();

            // At least two '%' characters are needed to form a variable. Null, empty or single-'%'
            // input returns an empty list, never null.
            if (String.IsNullOrEmpty(sPath) || !sPath.Contains("%") || (sPath.IndexOf('%') == sPath.LastIndexOf('%')))
            {
                return sResult;
            }

            // we have more than one '%' ...
            sCurPath = sPath;
            while (sCurPath.Contains("%") && (sCurPath.IndexOf('%') != sCurPath.LastIndexOf('%')))
            {
                // string cut off all characters up to and including the first occurrence of %
                int nStart = sCurPath.IndexOf('%');
                // The leading '%' must be removed as well. Otherwise IndexOf below would find that
                // same character and the name would be empty.
                sCurPath = sCurPath.Remove(0, nStart + 1); // WICHTIG!

                // find the next separator, cut out the name of the environment variable
                nEnd = sCurPath.IndexOf("%");
                sWrk = sCurPath.Substring(0, nEnd);

                // empty strings do not make environment variables with '%'
                if (!String.IsNullOrEmpty(sWrk))
                    sResult.Add("%" + sWrk + "%");

                // cut off environment variable
                sCurPath = sCurPath.Remove(0, nEnd + 1);
            }

            return sResult;
        }
        
        /// <summary>
        /// disassembles a byte into boolean values
        /// </summary>
        /// <param name="oValue">byte to be disassembled</param>
        /// <returns>boolean value representation</returns>
        public static bool[] GetBitsInByte(byte oValue)
        {
            int i;
            bool[] oResult = null;
            int nValue;
            byte[] nSource = null;

            oResult = null;

            // The byte is placed in the low byte of a zero-filled 4-byte buffer, so the int is
            // 0..255 with no sign issues.
            nSource = new byte[4];

            // The result always has 8 entries: index 0 is the least significant bit and index 7
            // the most significant. For example, 5 gives true,false,true,false,...
            oResult = new bool[8];

            nSource[0] = oValue;

            nValue = BitConverter.ToInt32(nSource, 0);

            for (i = 0; i < 8; i++)
            {
                if ((nValue % 2) == 1)
                {
                    oResult[i] = true;
                }
                else
                {
                    oResult[i] = false;
                }

                // i = 0: Least significant bit
                // i = 7: Most significant bit
                nValue /= 2;
            }

            return oResult;
        }

        /// <summary>
        /// assembles a byte from boolean values
        /// </summary>
        /// <param name="oBitArray">input bit array</param>
        /// <returns>byte representation</returns>
        public static byte GetByteFromBits(bool[] oBitArray)
        {
            const bool bTRUE = true;

            int i;
            int iSum = 0;


            // Exactly 8 entries are read. A shorter array throws IndexOutOfRangeException, and
            // entries beyond 8 are ignored.
            for (i = 0; i < 8; i++)
            {
                if (oBitArray[i] == bTRUE)
                {
                    iSum += Convert.ToInt32(Math.Pow(2, i));
                }

                // i = 0: Least significant bit
                // i = 7: Most significant bit
            }
			
			// iSum is at most 255, so the low byte of the little-endian bytes holds the whole
			// value. This is the inverse of GetBitsInByte.
			return BitConverter.GetBytes(iSum)[0];
        }
    }
}
