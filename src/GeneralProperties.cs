/*
 * Holds the general application settings and exports them for composition. Its settings control is
 * built once in the constructor and handed out by GetControl. BaseUnit and AngleFormat are typed
 * views over boxed object fields, and each object setter raises change notifications for both
 * property names. The sound paths default to a Sounds folder next to the executing assembly. The
 * Browsable(false) string properties are plain storage and raise no change notification.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Reflection;
using System.Windows.Controls;
using WELNEVEL.Framework.Rawe.Core;
using WELNEVEL.SystemEx.Localization;

namespace WELNEVEL.NAVIS.Commons
{
    [Export]
    public class GeneralProperties
        : APluginProperties<GeneralProperties>
    {
        private object _baseUnitObject;
        private object _angleFormatObject;
        private bool _isDockingEnabled;
        private UserControl _control;
        private string _soundAisAlarm;
        private string _soundArrivalNotification;

	/// <summary>
	/// Defaults are assigned before the control is created, so the control receives an instance
	/// whose unit, angle format and sound paths are already set.
	/// </summary>
	public GeneralProperties()
        {
            BaseUnit = BaseUnits.Nautil;
            AngleFormat = AngleFormats.ArcMinutes;

            // EscapedCodeBase is parsed as a Uri and its LocalPath is used, which decodes escapes
            // such as %20 into a file-system path. If GetDirectoryName returns null, the sound
            // properties stay null.
            var directoryName = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
            if (directoryName != null)
            {
                var path = Path.Combine(directoryName, "Sounds");

                SoundArrivalNotification = Path.Combine(path, "notify.wav");
                SoundAisAlarm = Path.Combine(path, "Ringin.wav");
            }

            _control = new GeneralPropertiesUI(this);

            ApplicationTheme = "W8";
        }

        public override IPluginInfo GetPluginInfo()
        {
            return null;
        }

        /// <summary>
        /// Every call returns the same control instance created in the constructor.
        /// </summary>
        public override UserControl GetControl()
        {
            return _control;
        }

        private string _redmineUri;
        private string _redmineProjectIdentifier;
        private string _redmineCrashReporter;
        private string _redmineBBReporter;
        private string _redminePasswd;
        private string _mainWindowTitle;
        private string _applicationTheme;
        /// <summary>
        /// These properties store only their backing field and raise no PropertyChanged, so bound
        /// views do not refresh when they change.
        /// </summary>
        [Browsable(false)]
        public string RedmineUri { get => _redmineUri; set => _redmineUri = value; }
        [Browsable(false)]
        public string RedmineProjectIdentifier { get => _redmineProjectIdentifier; set => _redmineProjectIdentifier = value; }
        [Browsable(false)]
        public string RedmineCrashReporter { get => _redmineCrashReporter; set => _redmineCrashReporter = value; }
        [Browsable(false)]
        public string RedmineBBReporter { get => _redmineBBReporter; set => _redmineBBReporter = value; }
        [Browsable(false)]
        public string RedminePasswd { get => _redminePasswd; set => _redminePasswd = value; }
        [Browsable(false)]
        public string MainWindowTitle { get => _mainWindowTitle; set => _mainWindowTitle = value; }
        [Browsable(false)]
        public string ApplicationTheme { get => _applicationTheme; set => _applicationTheme = value; }

        [Browsable(false)]
        public object BaseUnitObject
        {
            get { return _baseUnitObject; }
            set
            {
                _baseUnitObject = value;

                // BaseUnit reads this field, so both names are raised and bindings to either
                // property update.
                OnPropertyChanged(() => BaseUnitObject);
                OnPropertyChanged(() => BaseUnit);
            }
        }

        [Browsable(false)]
        public object AngleFormatObject
        {
            get { return _angleFormatObject; }
            set
            {
                _angleFormatObject = value;

                // AngleFormat reads this field, so both names are raised and bindings to either
                // property update.
                OnPropertyChanged(() => AngleFormatObject);
                OnPropertyChanged(() => AngleFormat);
            }
        }

        public bool IsDockingEnabled
        {
            get { return _isDockingEnabled; }
            set
            {
                _isDockingEnabled = value;

                OnPropertyChanged(() => IsDockingEnabled);
            }
        }


        [LocalizedDisplayName("units", typeof(TH))]
        [LocalizedDescription("units_description", typeof(TH))]
        public BaseUnits BaseUnit
        {
            get
            {
                // When nothing is stored, the getter falls back to the first entry of
                // Enum.GetValues, which lists members by underlying value, so the lowest-valued
                // BaseUnits member is returned.
                if (BaseUnitObject == null)
                {
                    return (BaseUnits)Enum.GetValues(typeof(BaseUnits)).GetValue(0);
                }

                // The object setter accepts any value, so a stored object that is not a BaseUnits
                // throws InvalidCastException here.
                return (BaseUnits)BaseUnitObject;
            }
            set
            {
                // The enum is boxed and routed through BaseUnitObject, so one assignment raises
                // both notifications.
                BaseUnitObject = value;
            }
        }

        [LocalizedDisplayName("angle_format", typeof(TH))]
        [LocalizedDescription("angle_format_description", typeof(TH))]
        public AngleFormats AngleFormat
        {
            get
            {
                if (AngleFormatObject == null)
                {
                    // The fallback is the lowest-valued AngleFormats member, chosen the same way
                    // as for BaseUnit.
                    return (AngleFormats)Enum.GetValues(typeof(AngleFormats)).GetValue(0);
                }

                return (AngleFormats)AngleFormatObject;
            }
            set
            {
                AngleFormatObject = value;
            }
        }

        /// <summary>
        /// The same resource key is used for both the display name and the description.
        /// </summary>
        [LocalizedDisplayName("P_SOUND_ARRIVAL", typeof(TH))]
        [LocalizedDescription("P_SOUND_ARRIVAL", typeof(TH))]
        public string SoundArrivalNotification
        {
            get { return _soundArrivalNotification; }
            set
            {
                _soundArrivalNotification = value;
                OnPropertyChanged(() => SoundArrivalNotification);
            }
        }

        [LocalizedDisplayName("P_SOUND_AIS_ALARM", typeof(TH))]
        [LocalizedDescription("P_SOUND_AIS_ALARM", typeof(TH))]
        public string SoundAisAlarm
        {
            get { return _soundAisAlarm; }
            set { _soundAisAlarm = value;
                OnPropertyChanged(() => SoundAisAlarm);
            }
        }
    }
}
