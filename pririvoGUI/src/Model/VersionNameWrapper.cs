namespace pririvo.GUI.Model
{
    /// <summary>
    /// A version name offered in the migration matrix; internal entries ("newest", "same as
    /// source") stand for no single version of the definition.
    /// </summary>
    public class VersionNameWrapper
    {
        public VersionNameWrapper(string name, bool isInternal)
        {
            VersionName = name;
            IsInternal = isInternal;
        }

        public string VersionName { get; private set; }
        public bool IsInternal { get; private set; }

        public override string ToString()
        {
            return VersionName;
        }
    }
}
