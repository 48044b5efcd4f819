using pririvo.MainFunctions;

namespace pririvo.GUI.Model
{
    /// <summary>
    /// A source item together with the state of its check box in the source list.
    /// </summary>
    public class SourceItemWrapperListView
    {
        public SourceItemWrapperListView(SourceItemWrapper oSourceItemWrapper, bool bIsChecked)
        {
            SourceItemWrapper = oSourceItemWrapper;
            IsChecked = bIsChecked;
        }

        public SourceItemWrapper SourceItemWrapper { get; private set; }
        public bool IsChecked { get; private set; }
    }
}
