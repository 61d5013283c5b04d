/*
 * Hosts the account-login part of the setup UI and owns the media player object that other classes
 * reach through static fields. The constructor registers notification handlers, posts the log file
 * path, creates and starts the player, logs into the LAN domain and fills the account drop-down
 * from setting.ini. The login button either logs out of the Jingle domain or saves the typed
 * account name and logs in. Status changes come back as notifications, which update the static
 * isLogined and isAccountError flags and are then passed to the UI thread to refresh the status
 * label, the button and the discovery form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using PeerMedia;
using System.Security.AccessControl;
using Microsoft.Win32;
using TalviVel;


namespace DraveRia
{
    /// <summary>
    /// GmailSetting.xaml 的互動邏輯
    /// </summary>
    public partial class GmailSetting : Window
    {
        /// <summary>
        /// Static so that Play and other classes can reach the one player. It stays null until a
        /// GmailSetting has been constructed.
        /// </summary>
        public static PMPlayerManaged m_pPMPlayer = null;
        private BelongingsManagerManaged m_pBelongingsManager = null;

        /// <summary>
        /// Shared login state written by OnJingleDomainStatusChange. isLogined decides whether the
        /// button logs in or out. isAccountError is set on Failed and cleared only on LoggedIn, so
        /// a LoggedOut that follows a failure shows the account error instead of resetting the
        /// discovery form.
        /// </summary>
        public static bool isLogined = false;
        public static bool isAccountError = false;

        public static CommandManagerManaged m_pCommandManager = null;

        /// <summary>
        /// Holds the names parsed from the comma-separated Gmail/Account INI value. It can contain
        /// empty entries, and every loop over it skips them.
        /// </summary>
        public string[] GmailAccountList;
        public string LogPath;
        private string SaveAccount;

        #region Define Notification Constants
        /// <summary>
        /// Each notification name is also passed to LoginDomain as that domain's status channel, so
        /// its state changes reach the handler registered under the same name in the constructor.
        /// </summary>
        public String PM_NOTIFICATION_DOMAIN_STATUS_CHANGE = "PM_Notification_Domain_Status_Changed";
        public String LIVEDOMAIN_LAN = "LiveDomain_Lan";
        public String PM_NOTIFICATION_JINGLEDOMAIN_STATUS_CHANGE = "PM_Notification_JingleDomain_Status_Changed";
        public String LIVEDOMAIN_JINGLE = "LiveDomain_Jingle";
        public String TestUserName = "testaccount@mail.example";
        public String TestUserPassword = "YOUR_PASSWORD";
        #endregion
        public GmailSetting()
        {
            InitializeComponent();


            // The handlers are registered before either LoginDomain call, so status notifications
            // raised by those logins already have a receiver.
            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
            notificationManager.AddNotification(PM_NOTIFICATION_DOMAIN_STATUS_CHANGE, new NotificationHandler(OnLanDomainStatusChange));
            notificationManager.AddNotification(PM_NOTIFICATION_JINGLEDOMAIN_STATUS_CHANGE, new NotificationHandler(OnJingleDomainStatusChange));
            notificationManager.AddNotification("Notification_CheckPoints", new NotificationHandler(ConnectShowVideo));

            LogPath = InitWindow.SettingFolder + "PMPlayer.log";
            Dictionary<System.String, Object> theData = new Dictionary<System.String, Object>();
            theData.Add("VALUE", LogPath);
            String theNotification = "PM_Player_Config_LogFile";
            notificationManager.PostNotification(theNotification, theData);

            // The player is initialized before its managers are fetched and before the LAN login.
            // That login uses the TestUserName and TestUserPassword fields and reports to
            // OnLanDomainStatusChange.
            m_pPMPlayer = new PMPlayerManaged();
            m_pPMPlayer.Init();
            m_pBelongingsManager = m_pPMPlayer.GetBelongingsManager();
            m_pCommandManager = m_pPMPlayer.GetCommandManager();
            m_pPMPlayer.LoginDomain(LIVEDOMAIN_LAN, TestUserName, TestUserPassword, PM_NOTIFICATION_DOMAIN_STATUS_CHANGE);

            // The saved checkbox state is applied before the Checked and Unchecked handlers are
            // attached, so restoring it does not write the same value back to the registry. If the
            // key is missing, the box keeps its XAML state.
            RegistryKey myKey = Registry.CurrentUser.OpenSubKey(InitWindow.RegKey, true);
            if (myKey != null)
            {
                cbSaveLoginData.IsChecked = Convert.ToBoolean(myKey.GetValue("SaveGmailAccount", false));
                myKey.Close();
            }
            cbSaveLoginData.Checked += new RoutedEventHandler(cbSaveLoginData_Checked);
            cbSaveLoginData.Unchecked += new RoutedEventHandler(cbSaveLoginData_Unchecked);
            btLogin.Click += new RoutedEventHandler(btLogin_Click);

            GetIniFile getIniFile = new GetIniFile(InitWindow.SettingFolder + "setting.ini");
            string INIValue = getIniFile.GetStrValue("Gmail", "Account", string.Empty);
            GmailAccountList = INIValue.Split(',');
            for (int i = 0; i < GmailAccountList.Length; i++)
            {
                if (GmailAccountList[i] != "")
                {
                    cbGmailUseName.Items.Add(GmailAccountList[i]);
                }
            }

            m_pPMPlayer.StartService();
            ResetLanguage();
            ChangeFontSize();
            getIniFile.Dispose();
        }

        /// <summary>
        /// The button works as a toggle. When logged in, it only requests a logout; the caption
        /// changes back later, when the LoggedOut notification arrives.
        /// </summary>
        void btLogin_Click(object sender, RoutedEventArgs e)
        {
            if (isLogined == true)
            {
                m_pPMPlayer.LogoutDomain(LIVEDOMAIN_JINGLE);
            }
            else
            {
                // Only the account name is written to the INI file, never the password. A name
                // that is already listed, or an empty name, leaves the value untouched, but
                // UpdateFile is still called.
                if (cbSaveLoginData.IsChecked == true)
                {
                    SetInifile SetIni = new SetInifile(InitWindow.SettingFolder + "setting.ini");

                    bool IsInList = false;
                    if (cbGmailUseName.Text != "")
                    {
                        for (int i = 0; i < GmailAccountList.Length; i++)
                        {
                            if (GmailAccountList[i] != "")
                            {
                                if (cbGmailUseName.Text == GmailAccountList[i])
                                {
                                    IsInList = true;
                                    break;
                                }
                            }
                        }

                        // The INI value is rebuilt from the non-empty existing entries plus the
                        // typed name. With the list "a,b" and the typed name "c", SaveAccount
                        // becomes "a,b,c", GmailAccountList is replaced by its split, and "c" is
                        // added to the drop-down so later clicks find it.
                        if (IsInList == false)
                        {
                            for (int i = 0; i < GmailAccountList.Length; i++)
                            {
                                if ((GmailAccountList[i] != "") && (GmailAccountList[i] != cbGmailUseName.Text))
                                {
                                    SaveAccount += GmailAccountList[i] + ",";
                                }
                            }
                            if (cbGmailUseName.Text != "")
                            {
                                GmailAccountList = null;
                                SaveAccount = SaveAccount + cbGmailUseName.Text;
                                GmailAccountList = SaveAccount.Split(',');
                                cbGmailUseName.Items.Add(cbGmailUseName.Text);
                            }
                            SetIni.SetStrValue("Gmail", "Account", SaveAccount);
                            SaveAccount = string.Empty;
                        }
                    }

                    SetIni.UpdateFile();
                }
                // Login uses whatever the fields contain, even an empty name. Progress arrives in
                // OnJingleDomainStatusChange.
                m_pPMPlayer.LoginDomain(LIVEDOMAIN_JINGLE, cbGmailUseName.Text, txGmailPasswd.Password, PM_NOTIFICATION_JINGLEDOMAIN_STATUS_CHANGE);
            }
        }

        /// <summary>
        /// This handler and cbSaveLoginData_Checked both store the current IsChecked value under
        /// SaveGmailAccount. Nothing is written when the registry key is missing.
        /// </summary>
        void cbSaveLoginData_Unchecked(object sender, RoutedEventArgs e)
        {
            RegistryKey myKey = Registry.CurrentUser.OpenSubKey(InitWindow.RegKey, true);
            if (myKey != null)
            {
                myKey.SetValue("SaveGmailAccount", cbSaveLoginData.IsChecked);
                myKey.Close();
            }
        }

        void cbSaveLoginData_Checked(object sender, RoutedEventArgs e)
        {
            RegistryKey myKey = Registry.CurrentUser.OpenSubKey(InitWindow.RegKey, true);
            if (myKey != null)
            {
                myKey.SetValue("SaveGmailAccount", cbSaveLoginData.IsChecked);
                myKey.Close();
            }
        }

        #region Internal Methods
        /// <summary>
        /// Depends on the static player that the GmailSetting constructor assigns.
        /// </summary>
        public static void Play(BelongingsRecordManaged Record)
        {
            m_pPMPlayer.PlayMedia(Record);
        }
        #endregion

        #region LanDomain Notification Receiver
        /// <summary>
        /// The LAN domain only drives scanning: scanning starts on LoggedIn and stops on
        /// LoggingOut. Other states are ignored and no UI is touched.
        /// </summary>
        private void OnLanDomainStatusChange(Dictionary<String, Object> theData)
        {
            PMDomainStatus Status = (PMDomainStatus)theData["STATE"];
            switch (Status)
            {
                case PMDomainStatus.LoggedIn:
                    m_pBelongingsManager.StartScanBelongings();
                    break;
                case PMDomainStatus.LoggingOut:
                    m_pBelongingsManager.StopScanBelongings();
                    break;
            }
        }
        #endregion

        #region Update
        private delegate void UpdateJingleStatusDelegate(PMDomainStatus Status);
        /// <summary>
        /// Runs on the UI thread through UpdateJingleStatus. The button is disabled during
        /// LoggingIn and LoggingOut and re-enabled with the matching caption when a final state
        /// arrives.
        /// </summary>
        private void UpdateJingleStatusAction(PMDomainStatus Status)
        {
            switch (Status)
            {
                case PMDomainStatus.LoggingIn:
                    InitWindow.MainPanel.lbServerStatus.Content = InitWindow.MainPanel.GetLanuageString("Connecting", "Connecting");
                    InitWindow.MainPanel.lbServerStatus.Foreground = Brushes.Goldenrod;
                    btLogin.IsEnabled = false;
                    break;
                case PMDomainStatus.LoggedIn:
                    InitWindow.MainPanel.lbServerStatus.Content = InitWindow.MainPanel.GetLanuageString("Connected", "Connected");
                    InitWindow.MainPanel.lbServerStatus.Foreground = Brushes.Blue;
                    btLogin.Content = InitWindow.MainPanel.GetLanuageString("Logout", "Logout");
                    btLogin.IsEnabled = true;
                    break;
                case PMDomainStatus.LoggedOut:
                    // A normal logout clears the discovered servers and the selection controls on
                    // the discovery form and drops MainPanel.Record. After a failed login, the
                    // same LoggedOut state leaves all of that in place and only reports the
                    // account error.
                    if (isAccountError == false)
                    {
                        InitWindow.MainPanel.lbServerStatus.Content = InitWindow.MainPanel.GetLanuageString("Disconnected", "Disconnected");
                        InitWindow.MainPanel.lbServerStatus.Foreground = Brushes.Red;

                        InitWindow.SetupWindowSF.DiscoverySF.ServerRecord.Clear();
                        InitWindow.SetupWindowSF.DiscoverySF.cbSelectServer.Items.Clear();
                        InitWindow.SetupWindowSF.DiscoverySF.cbSelectServer.IsEnabled = true;
                        InitWindow.SetupWindowSF.DiscoverySF.lbWantedFeature.Visibility = Visibility.Collapsed;
                        InitWindow.SetupWindowSF.DiscoverySF.cbWantedFeature.Visibility = Visibility.Collapsed;
                        InitWindow.SetupWindowSF.DiscoverySF.btSetting.Content = InitWindow.MainPanel.GetLanuageString("Setting", "Setting");
                        InitWindow.SetupWindowSF.DiscoverySF.btSetting.Visibility = Visibility.Collapsed;
                        InitWindow.MainPanel.Record = null;
                    }
                    else
                    {
                        InitWindow.MainPanel.lbServerStatus.Content = InitWindow.MainPanel.GetLanuageString("AccountError", "Account error");
                        InitWindow.MainPanel.lbServerStatus.Foreground = Brushes.Red;
                    }
                    btLogin.Content = InitWindow.MainPanel.GetLanuageString("Login", "Login");
                    btLogin.IsEnabled = true;
                    break;
                case PMDomainStatus.LoggingOut:
                    InitWindow.MainPanel.lbServerStatus.Content = InitWindow.MainPanel.GetLanuageString("Disconnecting", "Disconnecting");
                    InitWindow.MainPanel.lbServerStatus.Foreground = Brushes.Goldenrod;
                    btLogin.IsEnabled = false;
                    break;
                case PMDomainStatus.Failed:
                    InitWindow.MainPanel.lbServerStatus.Content = InitWindow.MainPanel.GetLanuageString("AccountError", "Account error");
                    InitWindow.MainPanel.lbServerStatus.Foreground = Brushes.Red;
                    btLogin.Content = InitWindow.MainPanel.GetLanuageString("Login", "Login");
                    btLogin.IsEnabled = true;
                    break;
            }
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the notifying thread waits until the UI change has
        /// been applied.
        /// </summary>
        public void UpdateJingleStatus(PMDomainStatus Status)
        {
            this.Dispatcher.Invoke(new UpdateJingleStatusDelegate(UpdateJingleStatusAction), Status);
        }

        /// <summary>
        /// The flags and scanning are updated before the UI call, because UpdateJingleStatusAction
        /// reads isAccountError when it handles LoggedOut.
        /// </summary>
        private void OnJingleDomainStatusChange(Dictionary<String, Object> theData)
        {
            PMDomainStatus Status = (PMDomainStatus)theData["STATE"];
            switch (Status)
            {
                case PMDomainStatus.LoggingIn:
                    UpdateJingleStatus(Status);
                    break;
                case PMDomainStatus.LoggedIn:
                    isLogined = true;
                    isAccountError = false;
                    m_pBelongingsManager.StartScanBelongings();
                    UpdateJingleStatus(Status);
                    break;
                case PMDomainStatus.LoggedOut:
                    isLogined = false;
                    UpdateJingleStatus(Status);
                    break;
                case PMDomainStatus.LoggingOut:
                    m_pBelongingsManager.StopScanBelongings();
                    UpdateJingleStatus(Status);
                    break;
                case PMDomainStatus.Failed:
                    isAccountError = true;
                    UpdateJingleStatus(Status);
                    break;
            }
        }
        #endregion
        /// <summary>
        /// Acts only on the Request_New_Origin_Source_URL checkpoint and ignores every other type.
        /// </summary>
        private void ConnectShowVideo(Dictionary<String, Object> theData)
        {
            PMCheckPointType CheckPointType = (PMCheckPointType)theData["CHECKPOINT"];
            if (CheckPointType == PMCheckPointType.Request_New_Origin_Source_URL)
            {
                MessageBox.Show("Lost Connect", "Connect Error", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                // Takes the user back to the setup window: streaming stops, the main panel hides,
                // the server list and login code are cleared, and scanning is stopped and started
                // again.
                Action showAction = delegate()
                {
                    InitWindow.MainPanel.StopStreaming();
                    InitWindow.MainPanel.Hide();
                    InitWindow.SetupWindowSF.Show();
                    InitWindow.SetupWindowSF.DiscoverySF.ServerRecord.Clear();
                    InitWindow.SetupWindowSF.DiscoverySF.cbSelectServer.Items.Clear();
                    InitWindow.SetupWindowSF.DiscoverySF.tbLoginCode.Text = "";
                    m_pBelongingsManager.StopScanBelongings();
                    m_pBelongingsManager.StartScanBelongings();
                };
                // The message box above blocks this thread until it is dismissed, and only then is
                // the reset queued. At ApplicationIdle priority it waits for pending
                // higher-priority dispatcher work.
                this.Dispatcher.Invoke(showAction, System.Windows.Threading.DispatcherPriority.ApplicationIdle, null);
            }
        }


        public void ChangeFontSize()
        {
            lbGmailUserName.FontSize = 12;
            lbGmailPasswd.FontSize = 12;
            cbSaveLoginData.FontSize = 12;
            btLogin.FontSize = 12;
            cbGmailUseName.FontSize = 12;
            txGmailPasswd.FontSize = 12;
        }

        public void LoadImage()
        {

        }

        /// <summary>
        /// The Login caption set here is also restored by UpdateJingleStatusAction after a logout
        /// or a failure.
        /// </summary>
        public void ResetLanguage()
        {
            lbGmailUserName.Content = InitWindow.MainPanel.GetLanuageString("GmailUserName", "User Name");
            lbGmailPasswd.Content = InitWindow.MainPanel.GetLanuageString("GmailPasswd", "Password");
            cbSaveLoginData.Content = InitWindow.MainPanel.GetLanuageString("SaveAccount", "Save Account");
            btLogin.Content = InitWindow.MainPanel.GetLanuageString("Login", "Login");
        }
    }
}
