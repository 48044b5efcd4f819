/*
 * Adapts one migration config and its definition for GUI data binding. The constructor builds
 * source and target version lists from the definition's version dictionary, then sets the bitness
 * choices and an initial bitness. Selection setters write the choice back into the config, set
 * ProjectDataChanged on the current GuiController and raise PropertyChanged. Selection getters map
 * the stored config values back to an entry of the matching list. FillVersionNames must run before
 * the version selections are read, and TrgtBitnessValues must be set before TrgtBitness is read,
 * since both getters iterate those collections.
 */
namespace pririvo.GUI.Model
{
	#region Usings

	using System;
	using System.Collections.Generic;
	using System.Linq;
	using MainFunctions;
	using CoreFunctions;
	using System.Collections.ObjectModel;
	using System.ComponentModel;

	using pririvo.GUI.Controller;
	using pririvo.GUI.Resources;

	#endregion Usings


	/// <summary>
	/// A wrapper around an application migration configuration and its definition.
	/// </summary>
	public class ACSMigrationConfigWrapper : INotifyPropertyChanged
	{
		#region Members

		/// <summary>
		/// Null until FillVersionNames replaces them; each call builds new collections rather than
		/// clearing the old ones.
		/// </summary>
		private ObservableCollection<VersionNameWrapper> _srcVerNames = null;
		private ObservableCollection<VersionNameWrapper> _trgtVerNames = null;
		private ObservableCollection<AppBitnessWrapper> _trgtBitnessValues = null;

		private MainFunctions.ACSDefinition _ACSDef;
		private MainFunctions.ACSMigrationConfig _ACSConfig;

		#endregion Members

		#region Properties

		// Definition oriented

		public string VendorName
		{
			get { return _ACSDef.m_sProductVendor; }
		}

		public string ACSName
		{
			get { return _ACSDef.m_sName; }
			set
			{
				_ACSDef.m_sName = value;
				NotifyPropertyChanged("ACSName");
			}
		}

		public ACSDefinition ACSDef
		{
			get { return _ACSDef; }
		}

		// Config oriented

		public ACSMigrationConfig ACSConfig
		{
			get { return _ACSConfig; }
		}

		public ObservableCollection<VersionNameWrapper> SrcVerNames
		{
			get
			{
				return _srcVerNames;
			}
			set
			{
				_srcVerNames = value;
				NotifyPropertyChanged("SrcVerNames");
			}
		}

		public VersionNameWrapper SelectedSrcVer
		{
			get
			{
				// The setter stores every version name for the internal entry, so more than one
				// stored name is read back as that entry; the else branch reads index 0 and so
				// expects at least one stored name.
				if (_ACSConfig.SrcVerNames.Count > 1)
				{
					foreach (VersionNameWrapper w in _srcVerNames)
					{
						if (w.IsInternal == true)
						{
							return w;
						}
					}
				}
				else
				{
					foreach (VersionNameWrapper w in _srcVerNames)
					{
						if (w.VersionName == _ACSConfig.SrcVerNames[0])
						{
							return w;
						}
					}
				}
				return null;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				if (value.IsInternal == true)
				{
					// The internal entry expands to all definition versions, ordered by
					// ACSVersionDefinitionIndexComparer; with two versions the stored list gets
					// two names, and the getter then returns the internal entry.
					List<ACSVersionDefinition> defs = _ACSDef.m_dVerDefs.Values.ToList<ACSVersionDefinition>();
					defs.Sort(new ACSVersionDefinitionIndexComparer());

					List<string> sortedNames = new List<string>();
					foreach (ACSVersionDefinition verDef in defs)
					{
						sortedNames.Add(verDef.m_sName);
					}

					_ACSConfig.SrcVerNames = sortedNames;
				}
				else
				{
					// A concrete version replaces the list with that single name, so the getter
					// matches it by name.
					_ACSConfig.SrcVerNames.Clear();
					_ACSConfig.SrcVerNames.Add(value.VersionName);
				}
				GuiController.CurrentController.ProjectDataChanged = true;

				NotifyPropertyChanged("SelectedSrcVer");
			}
		}

		public ObservableCollection<VersionNameWrapper> TrgtVerNames
		{
			get
			{
				return _trgtVerNames;
			}
			set
			{
				_trgtVerNames = value;
				NotifyPropertyChanged("TrgtVerNames");
			}
		}

		public VersionNameWrapper SelectedTrgtVer
		{
			get
			{
				// An empty target name is how the setter records the internal entry, so it maps
				// back to that entry.
				if (string.IsNullOrEmpty(_ACSConfig.m_sTrgtVerName) == true)
				{
					foreach (VersionNameWrapper w in _trgtVerNames)
					{
						if (w.IsInternal == true)
						{
							return w;
						}
					}
				}
				else
				{
					foreach (VersionNameWrapper w in _trgtVerNames)
					{
						if (w.VersionName == _ACSConfig.m_sTrgtVerName)
						{
							return w;
						}
					}
				}
				return null;
			}
			set
			{
				if (value == null)
				{
					return;
				}
				if (value.IsInternal == true)
				{
					// The internal target entry is stored as an empty name together with
					// AppVersion.unchanged, not as a named version.
					_ACSConfig.m_sTrgtVerName = string.Empty;
					_ACSConfig.m_eTrgtVersion = ConstAppSettings.AppVersion.unchanged;
				}
				else
				{
					_ACSConfig.m_sTrgtVerName = value.VersionName;
					_ACSConfig.m_eTrgtVersion = ConstAppSettings.AppVersion.defined;
				}
				GuiController.CurrentController.ProjectDataChanged = true;

				NotifyPropertyChanged("SelectedTrgtVer");
			}
		}

		public ObservableCollection<AppBitnessWrapper> TrgtBitnessValues
		{
			get
			{
				return _trgtBitnessValues;
			}
			set
			{
				// Assigning the same collection instance raises no notification.
				if (_trgtBitnessValues != value)
				{
					_trgtBitnessValues = value;
					NotifyPropertyChanged("TrgtBitnessValues");
				}
			}
		}

		public AppBitnessWrapper TrgtBitness
		{
			get
			{
				// Returns null when no offered value matches the stored bitness.
				AppBitnessWrapper bit =
					TrgtBitnessValues.FirstOrDefault(delegate(AppBitnessWrapper o)
						{
							return o.Bitness == _ACSConfig.m_eTrgtBitness;
						});

				return bit;
			}
			set
			{
				AppBitnessWrapper w = value;
				if (w == null)
				{
					return;
				}
				_ACSConfig.m_eTrgtBitness = w.Bitness;
				GuiController.CurrentController.ProjectDataChanged = true;
				NotifyPropertyChanged("TrgtBitness");
			}
		}
		#endregion Properties

		#region INotifyPropertyChanged interface method
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged for bound views and does nothing when there are no subscribers.
		/// </summary>
		public void NotifyPropertyChanged(string info)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}
		#endregion INotifyPropertyChanged interface method

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the ACSMigrationConfigWrapper class.
		/// </summary>
		public ACSMigrationConfigWrapper(ACSMigrationConfig oACSConfig, ACSDefinition oACSDef, ObservableCollection<AppBitnessWrapper> AvailableValues)
		{
			_ACSDef = oACSDef;
			_ACSConfig = oACSConfig;
			FillVersionNames();

			TrgtBitnessValues = AvailableValues;
			//Initialize
			try
			{
				// First throws when no offered value matches the stored bitness, so the catch
				// falls back to the first offered value. Each path goes through the TrgtBitness
				// setter, which writes the bitness back and marks project data changed even during
				// construction.
				TrgtBitness =
					AvailableValues.First(delegate(AppBitnessWrapper o)
					{
						return o.Bitness == _ACSConfig.m_eTrgtBitness;
					});
			}
			catch
			{
				try
				{
					TrgtBitness = AvailableValues[0];
				}
				catch
				{
					// Reached when the offered list is empty or null. The placeholder carries
					// uninitialized bitness and is not added to TrgtBitnessValues.
					TrgtBitness = new AppBitnessWrapper(GUIResource.TargetBitness_NoSelectionMade, ConstCommons.Bitness.uninitialized);
				}
			}
		}
		#endregion Constructor



		public void FillVersionNames()
		{
			SrcVerNames = new ObservableCollection<VersionNameWrapper>();
			TrgtVerNames = new ObservableCollection<VersionNameWrapper>();

			// Internal entries are added, first in each list, only when the definition has more
			// than one version. With versions V1 and V2 the source list is the internal entry, V1,
			// V2; with only V1 it is just V1.
			if (_ACSDef.m_dVerDefs.Count > 1)
			{
				SrcVerNames.Add(new VersionNameWrapper(GUIResource.CollectorItemSrcVerNewest, true));
				TrgtVerNames.Add(new VersionNameWrapper(GUIResource.CollectorItemTrgtVerSame, true));
			}

			// Both lists get the same names in dictionary key order. The source setter sorts by
			// comparer instead, so the two orders can differ.
			foreach (string verName in _ACSDef.m_dVerDefs.Keys)
			{
				SrcVerNames.Add(new VersionNameWrapper(verName, false));
				TrgtVerNames.Add(new VersionNameWrapper(verName, false));
			}

		}
	}
}
