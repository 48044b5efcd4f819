/*
 * Saves and loads the GUI's current general settings as XML at a given file path, creating the
 * target directory on save.
 */
using System.IO;
using System.Xml.Serialization;
using pririvo.CoreFunctions;
using pririvo.GUI.Controller;
using pririvo.GUI.Resources;
using pririvo.Logging;

namespace pririvo.GUI
{
    class Serializer
    {
        /// <summary>
        /// directory is only created when missing; filename alone decides which file is written and
        /// replaced.
        /// </summary>
        public static void SerializeObject(string directory, string filename)
        {
            if (!FileSystemFunctions.DirExists(directory))
            {
                FileSystemFunctions.CreateDir(directory, true);
            }
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(GeneralSettings));
                TextWriter writer = new StreamWriter(filename);
                ser.Serialize(writer, GuiController.CurrentGeneralSettings);
                writer.Close();
            }
            catch (System.Exception e)
            {
                // Written on exit, so a failure is logged rather than thrown.
                Logger.Log(LogSeverities.Error, LogCategories.General, () => GUIErrors.FileSaveError, filename, e.Message);
            }
        }

        /// <summary>
        /// Returns false only when the file is missing; once it exists the result is true even if
        /// reading or parsing fails, because the catch discards all errors.
        /// </summary>
        public static bool DeSerializeObject(string filename)
        {
            if (!FileSystemFunctions.FileExists(filename))
            {
                return false;
            }
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(GeneralSettings));
                TextReader reader = new StreamReader(filename);
                // The parsed settings are copied into the existing CurrentGeneralSettings through
                // FillValues rather than replacing that object.
                GuiController.CurrentGeneralSettings.FillValues((GeneralSettings)(ser.Deserialize(reader)));
                reader.Close();
            }
            catch
            {
            }

            return true;
        }
    }
}
