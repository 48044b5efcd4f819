namespace MainFunctions
{
    /// <summary>
    /// Kind of data an ACSDataExchange carries.
    /// </summary>
    public enum NetComDataType
    {
        Status,
        ACSList,
        ACSFiles,
        Serial,
        PMVersion
    }

    /// <summary>
    /// Answers of the web service.
    /// </summary>
    public enum NetComStatus
    {
        unknown = 0,
        valid,
        failed,
        active,
        notactive,
        registered,
        email_already_exists,
        username_already_exists,
        password_not_compatible,
        username_not_compatible,
        email_not_compatible
    }
}
