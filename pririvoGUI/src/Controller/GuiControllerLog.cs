using System.Collections.ObjectModel;
using System.Diagnostics;

namespace pririvo.GUI.Controller
{
	/// <summary>
	/// What the log page (PageLogControl) reads from the controller.
	/// </summary>
	public partial class GuiController
	{
		private ObservableCollection<string> _activeInstances = null;

		/// <summary>
		/// The log files this program has written to since it started: the log file of the general
		/// settings, and each new one that the options set.
		/// </summary>
		public ObservableCollection<string> ActiveInstances
		{
			get
			{
				if ( _activeInstances == null )
				{
					_activeInstances = new ObservableCollection<string>();
					_activeInstances.Add( CurrentGeneralSettings.LogFilePath );
				}
				return _activeInstances;
			}
		}

		/// <summary>
		/// Opens a log file in Notepad, which reads it while the logger still writes to it.
		/// </summary>
		public void OpenLogInExternalTextViewer( string sPath )
		{
			Process.Start( "notepad.exe", "\"" + sPath + "\"" );
		}
	}
}
