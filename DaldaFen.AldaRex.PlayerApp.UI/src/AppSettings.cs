/*
 * Holds the player app's persisted settings as one lazily created object that is read from and
 * written to an XML file in the settings folder. The Instance getter builds a FileManager around
 * LoadFromFile and SaveToFile, takes the loaded object from it and then runs SetDefaultValues to
 * fill the values the file left empty. Each bindable property keeps its value in the BindableBase
 * property store, so setting it raises change notifications for bound views. Save writes the
 * current instance back. IsLatestSettings and FirstHTSetup use the FileManager that Instance
 * creates, so Instance must be read before either of them is called.
 */
using DevExpress.Mvvm;
using DaldaFen.AldaRex.CRM.Domain.Ex.Security;
using DaldaFen.AldaRex.PlayerApp.UI.Business;
using DaldaFen.AldaRex.PlayerApp.UI.Business.FileManager;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels._Common;
using HandHistories.Objects.GameDescription;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;

namespace DaldaFen.AldaRex.PlayerApp.UI
{
    /// <summary>
    /// The root element of the file is named StartupData, so renaming it here would stop existing
    /// settings files from loading.
    /// </summary>
    [Serializable]
    [XmlRoot("StartupData")]
    public class AppSettings : BindableBase
    {
        /// <summary>
        /// One entry of ReservationsSettings; XmlSerializer writes its public fields as child
        /// elements, and changing them raises no notification.
        /// </summary>
        public class ReservationSettings
        {
            public string Name;
            public bool Track;
            public bool Manual;
            public List<string> Folders;
        }

        /// <summary>
        /// Fallback values that the constructor or SetDefaultValues assigns when a setting is
        /// missing.
        /// </summary>
        private static string _defaultPartyPokerSiteMirror = "partypoker.com";
        /// <summary>
        /// Chooses the update manifest by process bitness: a 64-bit process gets the x64 address,
        /// any other process gets the x32 one.
        /// </summary>
        private static string _defaultCheckForUpdateUrl = Environment.Is64BitProcess ? "https://tracker-updates.example/soft/HyperTracker_Update_x64.xml" : "https://tracker-updates.example/soft/HyperTracker_Update_x32.xml";

        /// <summary>
        /// Local addresses of the web API, of the WCF data service and of the Winamax account API,
        /// used until the settings file names others.
        /// </summary>
        private static string _defaultApiUrl = "http://127.0.0.1:5080";
        private static string _defaultDataServiceUrl = "http://127.0.0.1:5080/HyperTrackerServiceData.svc";
        private static string _defaultWinamaxApiUrl = "http://127.0.0.1:5090";

        /// <summary>
        /// Full path of the settings file handed to FileManager; its folder comes from AppGlobal.
        /// </summary>
        static string _filePath = Path.Combine(AppGlobal.SETTINGS_FOLDER_PATH, "HyperTrackerSettings.xml");

        /// <summary>
        /// Created on the first read of Instance and shared by every caller after that.
        /// </summary>
        static AppSettings _instance;
        /// <summary>
        /// Stays null until Instance is first read; IsLatestSettings and FirstHTSetup dereference
        /// it directly.
        /// </summary>
        static FileManager<AppSettings> _fileManager;

        /// <summary>
        /// XmlSerializer calls this parameterless constructor before it copies in the elements
        /// found in the file, so the values set here remain only for elements the file lacks.
        /// </summary>
        public AppSettings()
        {
            // A fresh instance has no LastStartupDate yet, so this branch supplies first-run
            // values; a LastStartupDate loaded from the file is assigned only after the
            // constructor returns.
            if(!LastStartupDate.HasValue)
            {
                PartyPokerMirrorUrl = _defaultPartyPokerSiteMirror;
                this.CheckForUpdateUrl = _defaultCheckForUpdateUrl;

                // The rake-back values are set only here, because SetDefaultValues cannot test
                // these non-nullable decimals for absence.
                RoomSettingsPokerStarsRakeBack = 0.06m;
                RoomSettingsPartyPokerRakeBack = 0.7m;
                RoomSettingsWinamaxRakeBack = 0.21m;

                // Only these two upload flags get a value here; SetDefaultValues later fills WXHH
                // and GGHH as well, but SendToServerIPHH can stay null.
                SendToServerPSHH = true;
                SendToServerPPHH = true;
            }
        }

        public static AppSettings Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The load and save delegates let FileManager read and write this type without
                    // knowing its XML format.
                    _fileManager = new FileManager<AppSettings>(_filePath, LoadFromFile, SaveToFile, 2);
                    _instance = _fileManager.Get;
                    // Runs after loading, so blank strings and unset nullable values from the file
                    // are replaced before any caller reads them.
                    _instance.SetDefaultValues();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Like the other bindable properties, the value lives in the BindableBase store under the
        /// property name, and setting a different value raises PropertyChanged.
        /// </summary>
        public DateTime? LastStartupDate
        {
            get { return GetProperty(() => LastStartupDate); }
            set { SetProperty(() => LastStartupDate, value); }
        }
        public DateTime? CurrentSessionBeginDate
        {
            get { return GetProperty(() => CurrentSessionBeginDate); }
            set { SetProperty(() => CurrentSessionBeginDate, value); }
        }
        public DateTime? SessionTabBeginDate
        {
            get { return GetProperty(() => SessionTabBeginDate); }
            set { SetProperty(() => SessionTabBeginDate, value); }
        }
        public DateTime? SessionTabEndDate
        {
            get { return GetProperty(() => SessionTabEndDate); }
            set { SetProperty(() => SessionTabEndDate, value); }
        }

        public bool IsLogin
        {
            get { return GetProperty(() => IsLogin); }
            set { SetProperty(() => IsLogin, value); }
        }

        public bool? RememberMe
        {
            get { return GetProperty(() => RememberMe); }
            set { SetProperty(() => RememberMe, value); }
        }

        /// <summary>
        /// Nullable so that SetDefaultValues can tell a flag that is missing from the file (null)
        /// from one the user turned off (false).
        /// </summary>
        public bool? SendToServerPSHH
        {
            get { return GetProperty(() => SendToServerPSHH); }
            set { SetProperty(() => SendToServerPSHH, value); }
        }

        public bool? SendToServerWXHH
        {
            get { return GetProperty(() => SendToServerWXHH); }
            set { SetProperty(() => SendToServerWXHH, value); }
        }

        public bool? SendToServerIPHH
        {
            get { return GetProperty(() => SendToServerIPHH); }
            set { SetProperty(() => SendToServerIPHH, value); }
        }
        public bool? SendToServerPPHH
        {
            get { return GetProperty(() => SendToServerPPHH); }
            set { SetProperty(() => SendToServerPPHH, value); }
        }

        public bool? SendToServerGGHH
        {
            get { return GetProperty(() => SendToServerGGHH); }
            set { SetProperty(() => SendToServerGGHH, value); }
        }

        public bool? IsHideScreennameChecked
        {
            get { return GetProperty(() => IsHideScreennameChecked); }
            set { SetProperty(() => IsHideScreennameChecked, value); }
        }

        public string Username
        {
            get { return GetProperty(() => Username); }
            set { SetProperty(() => Username, value); }
        }

        /// <summary>
        /// Window position and size; SetDefaultValues fills any of them that are null with 100,
        /// 150, 820 and 660.
        /// </summary>
        public double? LocationX
        {
            get { return GetProperty(() => LocationX); }
            set { SetProperty(() => LocationX, value); }
        }
        public double? LocationY
        {
            get { return GetProperty(() => LocationY); }
            set { SetProperty(() => LocationY, value); }
        }
        public double? WindowWidth
        {
            get { return GetProperty(() => WindowWidth); }
            set { SetProperty(() => WindowWidth, value); }
        }
        public double? WindowHeight
        {
            get { return GetProperty(() => WindowHeight); }
            set { SetProperty(() => WindowHeight, value); }
        }

        /// <summary>
        /// Not written to the file. Only PasswordHash is saved, and this property converts to and
        /// from it on every access.
        /// </summary>
        [XmlIgnore]
        public string Password
        {
            get
            {
                // Blank or whitespace-only stored text yields an empty password without calling
                // Decrypt.
                if (!String.IsNullOrWhiteSpace(PasswordHash))
                {
                    string pasHash = EncryptionHelper.Decrypt(PasswordHash);

                    return pasHash;
                }

                return string.Empty;
            }
            set
            {
                // Null, empty or whitespace input is stored as an empty string, which the getter
                // reads back as empty; any other input is stored as EncryptionHelper.Encrypt
                // output.
                PasswordHash = String.IsNullOrWhiteSpace(value) ? string.Empty : EncryptionHelper.Encrypt(value);
            }
        }

        /// <summary>
        /// Written to the file in place of Password; it holds EncryptionHelper output that the
        /// Password getter decrypts.
        /// </summary>
        public string PasswordHash
        {
            get { return GetProperty(() => PasswordHash); }
            set { SetProperty(() => PasswordHash, value); }
        }

        /// <summary>
        /// Rake-back values are not nullable, so a missing element keeps the constructor value; the
        /// three rake-back properties the constructor skips start at zero.
        /// </summary>
        public decimal RoomSettingsPokerStarsRakeBack
        {
            get { return GetProperty(() => RoomSettingsPokerStarsRakeBack); }
            set { SetProperty(() => RoomSettingsPokerStarsRakeBack, value); }
        }

        public decimal RoomSettingsPartyPokerRakeBack
        {
            get { return GetProperty(() => RoomSettingsPartyPokerRakeBack); }
            set { SetProperty(() => RoomSettingsPartyPokerRakeBack, value); }
        }

        public decimal RoomSettingsWinamaxRakeBack
        {
            get { return GetProperty(() => RoomSettingsWinamaxRakeBack); }
            set { SetProperty(() => RoomSettingsWinamaxRakeBack, value); }
        }

        public decimal RoomSettingsIPokerRakeBack
        {
            get { return GetProperty(() => RoomSettingsIPokerRakeBack); }
            set { SetProperty(() => RoomSettingsIPokerRakeBack, value); }
        }

        public decimal RoomSettingsGGPokerokRakeBack
        {
            get { return GetProperty(() => RoomSettingsGGPokerokRakeBack); }
            set { SetProperty(() => RoomSettingsGGPokerokRakeBack, value); }
        }

        public decimal RoomSettingsOtherRakeBack
        {
            get { return GetProperty(() => RoomSettingsOtherRakeBack); }
            set { SetProperty(() => RoomSettingsOtherRakeBack, value); }
        }

        /// <summary>
        /// Track and Manual flags get no default anywhere, so they stay false until the file or the
        /// user sets them.
        /// </summary>
        public bool RoomSettingsPokerStarsTrack
        {
            get { return GetProperty(() => RoomSettingsPokerStarsTrack); }
            set { SetProperty(() => RoomSettingsPokerStarsTrack, value); }
        }

        public bool RoomSettingsPartyPokerTrack
        {
            get { return GetProperty(() => RoomSettingsPartyPokerTrack); }
            set { SetProperty(() => RoomSettingsPartyPokerTrack, value); }
        }

        public bool RoomSettingsWinamaxTrack
        {
            get { return GetProperty(() => RoomSettingsWinamaxTrack); }
            set { SetProperty(() => RoomSettingsWinamaxTrack, value); }
        }

        public bool RoomSettingsIPokerTrack
        {
            get { return GetProperty(() => RoomSettingsIPokerTrack); }
            set { SetProperty(() => RoomSettingsIPokerTrack, value); }
        }

        public bool RoomSettingsGGPokerokTrack
        {
            get { return GetProperty(() => RoomSettingsGGPokerokTrack); }
            set { SetProperty(() => RoomSettingsGGPokerokTrack, value); }
        }

        public bool RoomSettingsPokerStarsManual
        {
            get { return GetProperty(() => RoomSettingsPokerStarsManual); }
            set { SetProperty(() => RoomSettingsPokerStarsManual, value); }
        }

        public bool RoomSettingsOtherTrack
        {
            get { return GetProperty(() => RoomSettingsOtherTrack); }
            set { SetProperty(() => RoomSettingsOtherTrack, value); }
        }

        /// <summary>
        /// Folder lists stay null when the file has no element for them, because neither the
        /// constructor nor SetDefaultValues creates them.
        /// </summary>
        public List<string> RoomSettingsPartyPokerFolders
        {
            get { return GetProperty(() => RoomSettingsPartyPokerFolders); }
            set { SetProperty(() => RoomSettingsPartyPokerFolders, value); }
        }


        public List<string> RoomSettingsWinamaxFolders
        {
            get { return GetProperty(() => RoomSettingsWinamaxFolders); }
            set { SetProperty(() => RoomSettingsWinamaxFolders, value); }
        }

        public List<string> RoomSettingsIPokerFolders
        {
            get { return GetProperty(() => RoomSettingsIPokerFolders); }
            set { SetProperty(() => RoomSettingsIPokerFolders, value); }
        }

        public List<string> RoomSettingsPokerStartsComFolders
        {
            get { return GetProperty(() => RoomSettingsPokerStartsComFolders); }
            set { SetProperty(() => RoomSettingsPokerStartsComFolders, value); }
        }



        public List<string> RoomSettingsGGPokerokFolders
        {
            get { return GetProperty(() => RoomSettingsGGPokerokFolders); }
            set { SetProperty(() => RoomSettingsGGPokerokFolders, value); }
        }



        public string PartyPokerMirrorUrl
        {
            get { return GetProperty(() => PartyPokerMirrorUrl); }
            set { SetProperty(() => PartyPokerMirrorUrl, value); }
        }

        public string CheckForUpdateUrl
        {
            get { return GetProperty(() => CheckForUpdateUrl); }
            set { SetProperty(() => CheckForUpdateUrl, value); }
        }

        /// <summary>
        /// Base address of the web API that PlayerProfile talks to.
        /// </summary>
        public string ApiUrl
        {
            get { return GetProperty(() => ApiUrl); }
            set { SetProperty(() => ApiUrl, value); }
        }

        /// <summary>
        /// Endpoint address of the WCF data service (HyperTrackerServiceDataClient, WCFProxyHelper).
        /// </summary>
        public string DataServiceUrl
        {
            get { return GetProperty(() => DataServiceUrl); }
            set { SetProperty(() => DataServiceUrl, value); }
        }

        /// <summary>
        /// Base address of the Winamax account API (WinamaxApiClient).
        /// </summary>
        public string WinamaxApiUrl
        {
            get { return GetProperty(() => WinamaxApiUrl); }
            set { SetProperty(() => WinamaxApiUrl, value); }
        }

        /// <summary>
        /// A plain auto-property: it is serialized like the others, but replacing the list raises
        /// no change notification.
        /// </summary>
        public List<ReservationSettings> ReservationsSettings { get; set; }

        /// <summary>
        /// Holds MessageTypeEnum values as ints; when the list is missing, SetDefaultValues fills
        /// it with every value of that enum.
        /// </summary>
        public List<int> VisibleNotificationTypes
        {
            get { return GetProperty(() => VisibleNotificationTypes); }
            set { SetProperty(() => VisibleNotificationTypes, value); }
        }

        public bool? NeedOpenChangeLog
        {
            get { return GetProperty(() => NeedOpenChangeLog); }
            set { SetProperty(() => NeedOpenChangeLog, value); }
        }

        public bool? ClearMemorySession
        {
            get { return GetProperty(() => ClearMemorySession); }
            set { SetProperty(() => ClearMemorySession, value); }
        }

        public bool? ClearMemoryHandHistory
        {
            get { return GetProperty(() => ClearMemoryHandHistory); }
            set { SetProperty(() => ClearMemoryHandHistory, value); }
        }

        #region xml

    /// <summary>
    /// Goes through Instance, so it creates and loads the settings first if nothing has read
    /// Instance yet, then writes the in-memory values.
    /// </summary>
    public static void Save()
        {
            _fileManager.Save(Instance);
        }

    /// <summary>
    /// Uses _fileManager directly, and that field is null until Instance has been read.
    /// </summary>
    public static bool IsLatestSettings()
        {
            return _fileManager.CheckFirstFileExist();
        }
    /// <summary>
    /// Also needs Instance to have been read first, for the same reason.
    /// </summary>
    public static bool FirstHTSetup()
        {
            return _fileManager.FirstFileInPC();
        }

        #endregion

        /// <summary>
        /// The serializer is given BindableBase and CHSetup as extra types. LoadFromFile uses the
        /// same list, and the two lists must match so that written files can be read back.
        /// </summary>
        private static void SaveToFile(string filePath, AppSettings source)
        {
            Type[] extraTypes = new Type[] { typeof(BindableBase), typeof(CHSetup) };

            var serializer = new XmlSerializer(typeof(AppSettings), extraTypes);

            // Passing false makes StreamWriter overwrite the file instead of appending to it.
            using (TextWriter writer = new StreamWriter(filePath, false))
            {
                serializer.Serialize(writer, source);
            }
        }

        /// <summary>
        /// Throws when the file is missing or its XML does not match the type; this method handles
        /// neither case.
        /// </summary>
        private static AppSettings LoadFromFile(string filePath)
        {
            Type[] extraTypes = new Type[] { typeof(BindableBase), typeof(CHSetup) };

            var serializer = new XmlSerializer(typeof(AppSettings), extraTypes);

            using (TextReader reader = new StreamReader(filePath))
            {
                return (AppSettings)serializer.Deserialize(reader);
            }
        }

        /// <summary>
        /// Only fills gaps and leaves any value already present, including false or zero. For
        /// example, a file whose ApiUrl element holds only spaces gets the local default address,
        /// while a file with a real address keeps it.
        /// </summary>
        private void SetDefaultValues()
        {
            if (string.IsNullOrWhiteSpace(PartyPokerMirrorUrl))
            {
                PartyPokerMirrorUrl = _defaultPartyPokerSiteMirror;
            }

            if (string.IsNullOrWhiteSpace(CheckForUpdateUrl))
            {
                CheckForUpdateUrl = _defaultCheckForUpdateUrl;
            }

            if (string.IsNullOrWhiteSpace(ApiUrl))
            {
                ApiUrl = _defaultApiUrl;
            }

            if (string.IsNullOrWhiteSpace(DataServiceUrl))
            {
                DataServiceUrl = _defaultDataServiceUrl;
            }

            if (string.IsNullOrWhiteSpace(WinamaxApiUrl))
            {
                WinamaxApiUrl = _defaultWinamaxApiUrl;
            }

            // Null here means the element was missing from the file; a false value read from the
            // file is kept.
            if (!SendToServerPSHH.HasValue)
            {
                SendToServerPSHH = true;
            }

            if (!SendToServerPPHH.HasValue)
            {
                SendToServerPPHH = true;
            }

            if (!SendToServerWXHH.HasValue)
            {
                SendToServerWXHH = true;
            }

            if (!SendToServerGGHH.HasValue)
            {
                SendToServerGGHH = true;
            }

            // An empty list read from the file is not null, so it is kept as it is.
            if (VisibleNotificationTypes == null)
            {
                VisibleNotificationTypes = Enum.GetValues(typeof(MessageTypeEnum)).Cast<int>().ToList();
            }

            if (!NeedOpenChangeLog.HasValue)
            {
                NeedOpenChangeLog = true;
            }

            // Size and position default independently, so a file with only WindowWidth still gets
            // the default height and location.
            if (!WindowHeight.HasValue)
            {
                WindowHeight = 660;
            }

            if (!WindowWidth.HasValue)
            {
                WindowWidth = 820;
            }

            if (!LocationX.HasValue)
            {
                LocationX = 100;
            }

            if (!LocationY.HasValue)
            {
                LocationY = 150;
            }
        }
    }
}
