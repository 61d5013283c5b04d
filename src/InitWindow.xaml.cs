/*
 * Starts the application. It allows only one running instance, detects the OS, reads display and
 * time-zone settings from the current user's registry key, makes sure the settings folder exists,
 * and then creates and shows the setup window. Static fields hold paths, sizes, the shared
 * PanelForm and the setup windows, and the other forms read them through this class. The window
 * itself is hidden right after its XAML loads.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Security.AccessControl;
using System.IO;
using System.Security.Principal;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace DraveRia
{
    /// <summary>
    /// InitWindow.xaml 的互動邏輯
    /// </summary>
    public partial class InitWindow : Window
    {
        public static string RegKey = "Software\\Renmelio\\ScreenShare";
        public static string UIFolder = System.Windows.Forms.Application.StartupPath +  "\\UI\\Default\\";
        public static string BackgroundSkin = UIFolder + "\\Background.png";


        public static string SettingFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Renmelio" + "\\ScreenShare\\";
        public static string StartFolder = Directory.GetCurrentDirectory();
        /// <summary>
        /// Created by the static initializer, so it exists before GmailSetting and SetupWindow call
        /// GetLanuageString on it.
        /// </summary>
        public static PanelForm MainPanel = new PanelForm();
        public static SetupWindow SetupWindowSF;
        public static AdvancedOptions AdvanceSetupSF;


        public static int FormWidth = 450;
        public static int FormHeight = 253;
        public static String HostName = Environment.MachineName;

        public static int SetupWidth = 569;
        public static int SetupHeight = 600;

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetTimeZoneInformation(out TimeZoneInformation lpTimeZoneInformation);
        public static string TimeZoneOffset = "0:00";
        Mutex m;
        public InitWindow()
        {
            #region Check Already Open
            // A named mutex marks a running instance. If opening it succeeds, another instance
            // exists and this process exits; any error other than "cannot be opened" also exits.
            var IsMutexOpened = true;
            try
            {
                m = Mutex.OpenExisting("DraveRia_MUX");
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                IsMutexOpened = false;
            }
            catch
            {
                Environment.Exit(0);
            }

            if (!IsMutexOpened)
            {
                bool createdNew;
                // The new mutex is kept in the field m, so the name stays taken while this window
                // exists.
                m = new Mutex(true, "DraveRia_MUX", out createdNew);
                // Another instance may create the mutex between the open check and this line.
                if (!createdNew)
                {
                    Environment.Exit(0);
                }
            }
            else
            {
                Environment.Exit(0);
            }
            #endregion

            // 以隱藏模式先啟動主畫面
            InitializeComponent();
            this.Hide();

            #region OSCHECK
            System.OperatingSystem osInfo = Environment.OSVersion;
            // Major version 6 sets isXP to false and every other major version sets it to true.
            // isXP then supplies the default for the Transparent setting.
            if (osInfo.Version.Major == 6)
            {
                MainPanel.isXP = false;
            }
            else
            {
                MainPanel.isXP = true;
            }
            #endregion
            #region Regkey
            RegistryKey myKey = Registry.CurrentUser.OpenSubKey(InitWindow.RegKey, true);
            if (myKey != null)
            {
                MainPanel.isTranspatent = Convert.ToBoolean(myKey.GetValue("Transparent", !MainPanel.isXP));

                TimeZoneOffset = Convert.ToString(myKey.GetValue("TimeZone", ""));

                // A stored value such as "UTC+8:00" is cut to the text after the first '+', giving
                // "8:00". A value without '+' is kept as it is, and an empty one falls back to the
                // system offset.
                if (TimeZoneOffset.Contains("+"))
                {
                    string[] TimeZones = TimeZoneOffset.Split('+');
                    TimeZoneOffset = TimeZones[1];
                }


                if (TimeZoneOffset == string.Empty)
                {
                    GetTimeZoneOffset();
                }

                // When MainPanel.CountryCode equals 81, the offset is forced to "0:00", overriding
                // both the registry value and the system value.
                if (MainPanel.CountryCode == 81)
                {
                    TimeZoneOffset = "0:00";
                }


                UIFolder = Convert.ToString(myKey.GetValue("UIFolder", System.Windows.Forms.Application.StartupPath + "\\UI\\Default\\"));
                BackgroundSkin = UIFolder + "\\" + Convert.ToString(myKey.GetValue("BackgroundSkin", "Background.png"));

                // A missing skin folder resets both the folder and the background to the defaults.
                // A folder that exists but lacks the named background falls back to Background.png
                // in that folder.
                if (!Directory.Exists(UIFolder))
                {
                    UIFolder = System.Windows.Forms.Application.StartupPath + "\\UI\\Default\\";
                    BackgroundSkin = UIFolder + "\\Background.png";
                }

                if (!File.Exists(BackgroundSkin))
                {
                    BackgroundSkin = UIFolder + "\\Background.png";
                }
                myKey.Close();
            }
            else
            {
                // On the first run the key is missing, so the offset comes from the system.
                GetTimeZoneOffset();
            }
            #endregion


            // The folder must exist before SetupWindow is built, because its GmailSetting reads
            // setting.ini and posts a log path inside it.
            if (!Directory.Exists(SettingFolder))
            {
                Directory.CreateDirectory(SettingFolder);
            }

            // Constructing SetupWindow also constructs GmailSetting, which creates the player and
            // starts the LAN login.
            SetupWindowSF = new SetupWindow();
            SetupWindowSF.Show();
            AdvanceSetupSF = new AdvancedOptions();
        }

        private void GetTimeZoneOffset()
        {
            TimeZoneInformation tzi;
            GetTimeZoneInformation(out tzi);

            try
            {
                // The "zzz" format gives a signed offset. "+08:00" becomes "08:00" after the
                // split, while "-05:00" keeps its sign. Any exception leaves TimeZoneOffset
                // unchanged.
                string TimeZone = String.Format("{0:zzz}", DateTime.Now);
                if (TimeZone.Contains("+"))
                {
                    string[] TimeZones = TimeZone.Split('+');
                    TimeZone = TimeZones[1];
                }
                TimeZoneOffset = TimeZone;
            }
            catch
            {
            }
        }

        public struct SYSTEMTIME
        {
            public short wYear;
            public short wMonth;
            public short wDayOfWeek;
            public short wDay;
            public short wHour;
            public short wMinute;
            public short wSecond;
            public short wMilliseconds;
        }

        /// <summary>
        /// The sequential Unicode layout with 32-character name buffers mirrors the Win32
        /// TIME_ZONE_INFORMATION structure that GetTimeZoneInformation fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TimeZoneInformation
        {
            public Int32 bias;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string standardName;
            SYSTEMTIME standardDate;
            public Int32 standardBias;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string daylightName;
            SYSTEMTIME daylightDate;
            public Int32 daylightBias;
        }
    }
}
