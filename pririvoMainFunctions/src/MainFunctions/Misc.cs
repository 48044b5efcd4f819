/*
 * Defines two data holders: one for an application's GUID, revision and timestamp strings, and one
 * pairing a payload object with a NetComDataType, a NetComStatus, a timestamp and a GUID.
 */
namespace MainFunctions {
    public class ACSAppID {
        public string AppGUID { get; set; }
        public string AppRevision { get; set; }
        public string AppTimeStamp { get; set; }
        public ACSAppID(string sAppGuid, string sAppRevision, string sTimeStamp) {
            AppGUID = sAppGuid;
            AppRevision = sAppRevision;
            AppTimeStamp = sTimeStamp;
        }
    }
    public class ACSDataExchange {
        public NetComDataType DataType { get; set; }
        public object Data { get; set; }
        public NetComStatus Status { get; set; }
        public string TimeStamp { get; set; }
        public string GUID { get; set; }
        /// <summary>
        /// Status-only message: Data is set to null explicitly.
        /// </summary>
        public ACSDataExchange(NetComStatus eStatus, NetComDataType eType) {
            Data = null;
            DataType = eType;
            Status = eStatus;
        }
        /// <summary>
        /// Payload message: Status, TimeStamp and GUID keep their defaults, so Status is the enum's
        /// zero value.
        /// </summary>
        public ACSDataExchange(object oObj, NetComDataType eType) {
            Data = oObj;
            DataType = eType;
        }
    }
}
