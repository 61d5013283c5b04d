/*
 * Runs a borderless control panel window for one remote media session. Image buttons start, pause
 * and stop playback through GmailSetting.m_pPMPlayer. Menus and buttons send named commands such
 * as SetResolution, SetAudioVolume and SetAspectRatio through GmailSetting.m_pCommandManager to
 * the device held in Record. Replies come back in the On... callbacks, which update the shared
 * fields isMute, Volume_num, RadioBand and CurnRatio and push control changes onto the window's
 * dispatcher. The constructor works in a fixed order: it resolves the language from the registry,
 * applies the Position.ini layout and feature flags, then loads text and images, and two
 * alternating timers can cycle streaming on and off when Debug is set.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using PeerMedia;
using TalviVel;
using Microsoft.Win32;
using System.IO;
using System.Runtime.CompilerServices;

namespace DraveRia
{
    /// <summary>
    /// Interaction logic for PanelForm.xaml
    /// </summary>
    public partial class PanelForm : System.Windows.Window
    {
        
        public bool isXP;
        public bool isTranspatent;
        public int CountryCode;
        /// <summary>
        /// Set together with IsVideoMode by the two encoder menu handlers, and always to the
        /// opposite value; imSetup_MouseLeftButtonDown reads only IsVideoMode when it resends the
        /// profile.
        /// </summary>
        public bool IsPresentationMode = true;
        /// <summary>
        /// Drives the clock label once per second; it is started in the constructor and left
        /// running for the life of the window.
        /// </summary>
        protected DispatcherTimer Timer;
        /// <summary>
        /// In the debug play cycle this timer ends a playing phase: its tick stops streaming and
        /// then starts StopTimer.
        /// </summary>
        protected DispatcherTimer PlayTimer;
        /// <summary>
        /// Ends a stopped phase of the debug cycle: its tick restarts streaming and then starts
        /// PlayTimer, so the two timers take turns and only one runs at a time.
        /// </summary>
        protected DispatcherTimer StopTimer;
        /// <summary>
        /// True only while media is flowing; false when paused or stopped. It picks the Play or
        /// Pause picture on hover and sends StartStreaming into its pause branch when true.
        /// </summary>
        public bool isPlayStreaming = false;
        public bool isSetup = false;
        /// <summary>
        /// The device every command and PlayMedia is sent to. StartStreaming does nothing while it
        /// is null, and it overwrites m_Port and m_WantedFeature on this object before each fresh
        /// start.
        /// </summary>
        public BelongingsRecordManaged Record;
        /// <summary>
        /// Base name of the .lng file under the Language folder used by GetLanuageString; it stays
        /// null if the registry key under InitWindow.RegKey cannot be opened.
        /// </summary>
        public string Language;
        public bool IsVideoMode = false;
        /// <summary>
        /// Set to true by the Extend menu and to false by the Mirror menu.
        /// </summary>
        public bool m_bExtendedMode;
        /// <summary>
        /// Aspect ratio index last chosen for the device, starting at 4. The resolution handlers
        /// compare against it so that SetAspectRatio is sent only when the ratio changes; the
        /// values used are 2, 3 and 4.
        /// </summary>
        public int CurnRatio = 4;
        /// <summary>
        /// Outcome of the last CheckLoginCode reply, set in OnReturnCheckCode.
        /// </summary>
        public bool isAccept = false;
        /// <summary>
        /// Local copy of the device volume. The volume buttons keep it between 1 and 30, but a
        /// "Volume" reply overwrites it with whatever value the device reports.
        /// </summary>
        public int Volume_num = 0;
        /// <summary>
        /// Local mute state. The mute button flips it and a "Mute" reply sets it; it decides
        /// whether the mute button shows Mute.png or Mute_P.png.
        /// </summary>
        public bool isMute = false;
        /// <summary>
        /// Text form of the band from the last GetRadioBand reply: "2.4 GHz", "5 GHz" or an empty
        /// string for any other code.
        /// </summary>
        public string RadioBand = "2.4 GHz";
        public bool isEnableIntel;
        public bool isDisableWin7Aero;
        /// <summary>
        /// Counters of the debug play cycle. Each timer tick increments one of them and then calls
        /// InitWindow.AdvanceSetupSF.Times().
        /// </summary>
        public long Stoptimes;
        public long Starttimes;
        /// <summary>
        /// True from the start of a PlayMedia attempt until StopStreaming runs; StartStreaming uses
        /// it to choose between a fresh PlayMedia call and ResumeMedia.
        /// </summary>
        public bool isStartStreaming = false;
        /// <summary>
        /// Copied into lbLoginCode each time the window becomes visible.
        /// </summary>
        public string m_loginCode;
        /// <summary>
        /// Loaded from the registry value "Debug", false when absent. When true it enables the
        /// timed play cycle and keeps the advanced settings visible while streaming.
        /// </summary>
        public bool Debug;
        /// <summary>
        /// This flag and the next three start with these defaults, but ChangeLocation overwrites
        /// all four from Position.ini whenever that file exists.
        /// </summary>
        public bool isAllowAdvanceSetting = true;
        public bool isAllowSetResolution = false;
        public bool isWebPageSetup = false;
        public bool isConfiguration = true;
        /// <summary>
        /// The About window opened from this panel. Each request closes the current one and creates
        /// a new one, so at most one is open from here.
        /// </summary>
        private AboutForm af = null;

        /// <summary>
        /// Wires each image button's enter, leave and click handlers, creates the timers and
        /// resolves the language, then applies layout, text and images. The visibility checks at
        /// the end must stay after ChangeLocation, because that call sets the flags they read.
        /// </summary>
        public PanelForm()
        {

            

            // Must run before any handler is attached, because the named controls such as brBase
            // and imPlay are created by it.
            InitializeComponent();

            
            // brBase is the surface the user drags to move the borderless window.
            brBase.MouseLeftButtonDown += new MouseButtonEventHandler(brBase_MouseLeftButtonDown);
            brBase.MouseLeave += new MouseEventHandler(brBase_MouseLeave);

            imPlay.MouseEnter += new MouseEventHandler(imPlay_MouseEnter);
            imPlay.MouseLeave += new MouseEventHandler(imPlay_MouseLeave);
            imPlay.MouseLeftButtonDown += new MouseButtonEventHandler(imPlay_MouseLeftButtonDown);

            imSetup.MouseEnter += new MouseEventHandler(imSetup_MouseEnter);
            imSetup.MouseLeave += new MouseEventHandler(imSetup_MouseLeave);
            imSetup.MouseLeftButtonDown += new MouseButtonEventHandler(imSetup_MouseLeftButtonDown);

            imAbout.MouseEnter += new MouseEventHandler(imAbout_MouseEnter);
            imAbout.MouseLeave += new MouseEventHandler(imAbout_MouseLeave);
            imAbout.MouseLeftButtonDown += new MouseButtonEventHandler(imAbout_MouseLeftButtonDown);

            imMin.MouseEnter += new MouseEventHandler(imMin_MouseEnter);
            imMin.MouseLeave += new MouseEventHandler(imMin_MouseLeave);
            imMin.MouseLeftButtonDown += new MouseButtonEventHandler(imMin_MouseLeftButtonDown);

            imClose.MouseLeftButtonDown += new MouseButtonEventHandler(imClose_MouseLeftButtonDown);
            imClose.MouseEnter += new MouseEventHandler(imClose_MouseEnter);
            imClose.MouseLeave += new MouseEventHandler(imClose_MouseLeave);

            this.LocationChanged += new EventHandler(PanelForm_LocationChanged);
            // Closing the window ends the whole process; see PanelForm_Closed.
            this.Closed += new EventHandler(PanelForm_Closed);

            imStop.MouseEnter += new MouseEventHandler(imStop_MouseEnter);
            imStop.MouseLeave += new MouseEventHandler(imStop_MouseLeave);
            imStop.MouseLeftButtonDown += new MouseButtonEventHandler(imStop_MouseLeftButtonDown);

            imMute.MouseEnter += new MouseEventHandler(imMute_MouseEnter);
            imMute.MouseLeave += new MouseEventHandler(imMute_MouseLeave);
            imMute.MouseLeftButtonDown += new MouseButtonEventHandler(imMute_MouseLeftButtonDown);

            imVolumeUp.MouseEnter += new MouseEventHandler(imVolumeUp_MouseEnter);
            imVolumeUp.MouseLeave += new MouseEventHandler(imVolumeUp_MouseLeave);
            imVolumeUp.MouseLeftButtonDown += new MouseButtonEventHandler(imVolumeUp_MouseLeftButtonDown);

            imVolumeDown.MouseEnter += new MouseEventHandler(imVolumeDown_MouseEnter);
            imVolumeDown.MouseLeave += new MouseEventHandler(imVolumeDown_MouseLeave);
            imVolumeDown.MouseLeftButtonDown += new MouseButtonEventHandler(imVolumeDown_MouseLeftButtonDown);

            // Every time the panel is shown it refreshes mute, volume, radio band and aspect ratio
            // from the device.
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(PanelForm_IsVisibleChanged);

            // Both cycle timers default to five minutes and are not started here;
            // imPlay_MouseLeftButtonDown may replace their intervals and starts the cycle.
            PlayTimer = new DispatcherTimer();
            PlayTimer.Interval = new TimeSpan(0, 5, 0);
            PlayTimer.Tick += new EventHandler(PlayTimer_Tick);

            StopTimer = new DispatcherTimer();
            StopTimer.Interval = new TimeSpan(0, 5, 0);
            StopTimer.Tick += new EventHandler(StopTimer_Tick);

            Timer = new DispatcherTimer();
            Timer.Interval = new TimeSpan(0, 0, 1);
            Timer.Tick += new EventHandler(Timer_Tick);
            // Started at once so the clock label updates every second from construction onward.
            Timer.Start();

            // Both counters are still zero at this point, so these lines always print zero.
            System.Console.WriteLine("Starttimes = {0}", Starttimes);
            System.Console.WriteLine("StopTimes = {0}", Stoptimes);

            // Opened writable. If the key does not exist, rk is null and neither language branch
            // runs, leaving Language null.
            RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(InitWindow.RegKey, true);

            if (rk != null)
            {
                // No stored language yet, so the code derives one from the system language
                // setting.
                if (rk.GetValue("Language") == null)
                {
                    // Fallback code used when the system value cannot be read. The empty catch
                    // below covers a missing HKLM key or value, where GetValue or ToString would
                    // throw on null.
                    String DeviceLanguage = "0409";
                    try
                    {
                        RegistryKey lcid = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Nls\\Language");
                        DeviceLanguage = lcid.GetValue("Default").ToString();
                        lcid.Close();
                    }
                    catch
                    {
                        
                    }
                    // Lang.ini maps the system code, used as the key in its Language section, to a
                    // language name, with "English" as the fallback. Nothing is written back to
                    // the registry here, so this lookup repeats on each launch until the value is
                    // stored elsewhere.
                    GetIniFile getIniFile = new GetIniFile(System.Windows.Forms.Application.StartupPath + "\\Language\\Lang.ini");
                    Language = getIniFile.GetStrValue("Language", DeviceLanguage, "English");
                    getIniFile.Dispose();
                    
                }
                else
                {
                    // A stored Language value takes precedence over the system setting.
                    Language = Convert.ToString(rk.GetValue("Language", "English"));
                }
                rk.Close();

            }
            // Second open of the same key, only to read Debug; a missing value converts to false.
            RegistryKey rkdebbug = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(InitWindow.RegKey, true);
            if (rkdebbug != null)
            {
                Debug = System.Convert.ToBoolean(rkdebbug.GetValue("Debug", false));
                rkdebbug.Close();
            }
            // Reads Position.ini, which sets the window layout and the isAllow... and
            // isConfiguration flags that the lines below depend on.
            ChangeLocation();
           
            // Needs Language to be set by the registry step above, otherwise every header falls
            // back to its English default.
            ResetLanguage();
            ChangeFontSize();
            // Images are applied after layout, so the pictures fill the sizes ChangeLocation just
            // set.
            LoadImage();
            this.KeyDown += new KeyEventHandler(PanelForm_KeyDown);

            // This flag may have just been changed by Position.ini, which is why this check comes
            // after ChangeLocation.
            if (isAllowAdvanceSetting)
            {
                MenuAdvanceSetting.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                MenuAdvanceSetting.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (isConfiguration)
            {
                webConfiguration.Visibility = System.Windows.Visibility.Visible;

            }
            else
            {
                webConfiguration.Visibility = System.Windows.Visibility.Collapsed;
            }

        }

        private bool m_bCalStat = false;
        /// <summary>
        /// Ctrl+A toggles a statistics flag on the device. Each press flips m_bCalStat and sends
        /// the new value, so the first press sends true, the second false, the third true again.
        /// </summary>
        private void PanelForm_KeyDown(object sender, KeyEventArgs e)
        {
            // Only the left Ctrl key counts; Right Ctrl with A does nothing.
            if (e.Key == Key.A && e.KeyboardDevice.IsKeyDown(Key.LeftCtrl))
            {
                if (m_bCalStat == false)
                {
                    m_bCalStat = true;
                }
                else
                {
                    m_bCalStat = false;
                }

                string commandName = "PMS_Command_Cal_Statistics";

                Dictionary<string, object> parameter = new Dictionary<string, object>();
                parameter["Cal_Statistics"] = m_bCalStat;

                // Sent through the authorized command path with OnReturnSetRes as the callback,
                // which ignores the reply.
                GmailSetting.m_pCommandManager.IssueAuthorizedCommand(Record, commandName, parameter, new CommandHandler(OnReturnSetRes));
            }
        }

        /// <summary>
        /// Ends the stopped phase of the debug cycle.
        /// </summary>
        void StopTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so it cannot fire again while streaming plays; PlayTimer takes over
            // below.
            StopTimer.Stop();
            // StopStreaming cleared isPlayStreaming and isStartStreaming, so this call takes the
            // fresh-start branch and calls PlayMedia again.
            StartStreaming();

            Starttimes++;
            InitWindow.AdvanceSetupSF.Times();
            System.Console.WriteLine("Starttimes = {0}", Starttimes);
            // Starts the next playing phase; for example, with a 30-second interval the stream
            // stops 30 seconds from now.
            PlayTimer.Start();

        }

        /// <summary>
        /// Ends the playing phase of the debug cycle: it stops the stream, counts the stop, and
        /// hands over to StopTimer.
        /// </summary>
        void PlayTimer_Tick(object sender, EventArgs e)
        {
            PlayTimer.Stop();
            StopStreaming();
            Stoptimes++;
            InitWindow.AdvanceSetupSF.Times();
            System.Console.WriteLine("StopTimes = {0}", Stoptimes);
            StopTimer.Start();
        }

        /// <summary>
        /// IsVisibleChanged fires on both show and hide, so the check limits the refresh to
        /// showing.
        /// </summary>
        void PanelForm_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible == true)
            {
                lbLoginCode.Content = m_loginCode;
                // getAudioMute, getAudioVolume and getRadioBand reply through OnReturnGetRes;
                // initRatio replies through OnInitRatio, which sends an aspect ratio without
                // opening the menu.
                getAudioMute(0);
                getAudioVolume(0);
                getRadioBand(0);
                initRatio();
                // Holds the calling thread for two seconds after the queries are issued, before
                // the show continues.
                Thread.Sleep(2000);
            }
            
        }

        /// <summary>
        /// Environment.Exit ends the process with code 0, so closing this window, rather than
        /// hiding it, terminates the application together with its other windows.
        /// </summary>
        void PanelForm_Closed(object sender, EventArgs e)
        {
            System.Environment.Exit(0);
        }

        void PanelForm_LocationChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// DragMove lets the user move the borderless window with the left button. It throws if the
        /// button is no longer pressed when it runs, and the empty catch ignores that.
        /// </summary>
        void brBase_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
                
            }
            catch
            {
            }
        }

        void brBase_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Shows the pressed picture, then minimizes; the hover pictures return through the enter
        /// and leave handlers.
        /// </summary>
        private void imMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Min_P.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uri);
            imMin.Source = imageSource;
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void imMin_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Min.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uri);
            imMin.Source = imageSource;
        }

        /// <summary>
        /// Each image button follows the same pattern: the _O picture on enter, the plain picture
        /// on leave and the _P picture on click, all loaded from the UI\Default folder under the
        /// application base directory.
        /// </summary>
        private void imMin_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Min_O.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uri);
            imMin.Source = imageSource;
        }

        /// <summary>
        /// Shows the pressed About picture and opens a new About window.
        /// </summary>
        private void imAbout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\About_P.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uri);
            imAbout.Source = imageSource;

            if (af == null)
            {
                af = new AboutForm();
            }
            else
            {
                // A closed WPF window cannot be shown again, so the old form is closed and a fresh
                // instance takes its place, which also leaves at most one open.
                af.Close();
                af = null;
                af = new AboutForm();
            }
            af.Show();
        }

        private void imAbout_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\About.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uri);
            imAbout.Source = imageSource;
        }

        private void imAbout_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\About_O.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uri);
            imAbout.Source = imageSource;
        }

        /// <summary>
        /// The close button does not close the window. It stops a started session, hides the main
        /// panel and shows the setup window, so the process keeps running; only a real Close
        /// reaches PanelForm_Closed and exits.
        /// </summary>
        private void imClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Exit_P.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uri);
            imClose.Source = imageSource;

            // StopStreaming runs only for a started session, paused or playing; an idle panel just
            // hides.
            if (isStartStreaming)
            {
                StopStreaming();
            }
            InitWindow.MainPanel.Hide();
            InitWindow.SetupWindowSF.Show();
        }

        private void imClose_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Exit.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uri);
            imClose.Source = imageSource;
        }

        private void imClose_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Exit_O.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uri);
            imClose.Source = imageSource;
        }

        /// <summary>
        /// Lowers the volume by one step and sends it, unless that would take it below 1.
        /// </summary>
        private void imVolumeDown_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeDown_P.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uri);
            imVolumeDown.Source = imageSource;

            // Allows the decrement only when the result stays above zero. From 2 it goes to 1 and
            // is sent; from 1 the test gives 0 > 0, false, so nothing is sent and 1 is the lowest
            // value these buttons reach.
            if (this.Volume_num - 1 > 0)
            {
                this.Volume_num--;
                // The local value changes before the device answers, and OnReturnSetRes ignores
                // the reply, so a rejected command leaves Volume_num out of step until the next
                // "Volume" reply.
                setAudioVolume(Volume_num);
            }
            System.Console.WriteLine("Volume = {0}", Volume_num);
        }

        private void imVolumeDown_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeDown.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uri);
            imVolumeDown.Source = imageSource;
        }

        private void imVolumeDown_MouseEnter(object sender, MouseEventArgs e)
        {    Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeDown_O.png", UriKind.Absolute);
             ImageSource imageSource = new BitmapImage(uri);
             imVolumeDown.Source = imageSource;
        }

        /// <summary>
        /// Raises the volume by one step and sends it, unless that would pass 30.
        /// </summary>
        private void imVolumeUp_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {    Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeUp_P.png", UriKind.Absolute);
             ImageSource imageSource = new BitmapImage(uri);
             imVolumeUp.Source = imageSource;
             // From 29 the test is 30 < 31, so it steps to 30 and sends; from 30 the test is 31 <
             // 31, false, so 30 is the highest value these buttons reach.
             if (this.Volume_num + 1 < 31)
             {
                 this.Volume_num++;
                 setAudioVolume(Volume_num);
             }
             System.Console.WriteLine("Volume = {0}", Volume_num);
            
        }

        private void imVolumeUp_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeUp.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uri);
            imVolumeUp.Source = imageSource;
        }

        private void imVolumeUp_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeUp_O.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uri);
            imVolumeUp.Source = imageSource;
        }

        /// <summary>
        /// Toggles mute. When muted it sends 0 and shows Mute.png; otherwise it sends 1 and shows
        /// Mute_P.png, which then stands for the muted state.
        /// </summary>
        private void imMute_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri uri;
            if (isMute == true)
            {
                setAudioMute(0);
                uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute.png", UriKind.Absolute);
                isMute = false;
            }
            else
            {
                setAudioMute(1);
                uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute_P.png", UriKind.Absolute);
                isMute = true;
            }
            ImageSource imageSource = new BitmapImage(uri);
            imMute.Source = imageSource;
        }

        /// <summary>
        /// Unlike the other buttons, leaving restores the picture that matches isMute rather than
        /// one fixed picture.
        /// </summary>
        private void imMute_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uri;
            if (isMute == true)
            {
                uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute_P.png", UriKind.Absolute);
            }
            else
            {
                uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute.png", UriKind.Absolute);
            }
            ImageSource imageSource = new BitmapImage(uri);
            imMute.Source = imageSource;
        }

        /// <summary>
        /// The hover picture is the same in both states; the state only shows again on leave.
        /// </summary>
        private void imMute_MouseEnter(object sender, MouseEventArgs e)
        {    
            Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute_O.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uri);
            imMute.Source = imageSource;
        }

        /// <summary>
        /// Resends the encoder profile that matches the current mode, marks the active mode item in
        /// red, then asks the device for output type and resolution. The menu itself opens later,
        /// when the "Res" reply reaches OnReturnGetRes and sets LeftClickMenu.IsOpen.
        /// </summary>
        private void imSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\setup_O.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uri);
            imSetup.Source = imageSource;
            // Places the popup menu relative to this window.
            this.LeftClickMenu.PlacementTarget = this;

            if (this.IsVideoMode == true)
            {
                // Video mode posts profile 3 and presentation mode posts profile 2, the same
                // values the two mode menu items post.
                int mode = 3; //VS_ENCODE: {"Auto", "Presentation", "Video", "VOIP"}
                Dictionary<string, object> obj = new Dictionary<string, object>();
                obj.Add("VALUE", mode);
                string NotifyName = "PM_VS_VideoEncoder_Profile";
                NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
                notificationManager.PostNotification(NotifyName, obj);

                MenuVideoMode.Foreground = new SolidColorBrush(Colors.Red);
                MenuPresentationMode.Foreground = new SolidColorBrush(Colors.Black);


            }
            else
            {
                int mode = 2; //VS_ENCODE: {"Auto", "Presentation", "Video", "VOIP"}
                Dictionary<string, object> obj = new Dictionary<string, object>();
                obj.Add("VALUE", mode);
                string NotifyName = "PM_VS_VideoEncoder_Profile";
                NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
                notificationManager.PostNotification(NotifyName, obj);

                MenuPresentationMode.Foreground = new SolidColorBrush(Colors.Red);
                MenuVideoMode.Foreground = new SolidColorBrush(Colors.Black);
            }

            // Both replies go to OnReturnGetRes: "Type" chooses whether the HDMI or the VGA
            // resolution submenu is visible, and "Res" highlights the current resolution and opens
            // the menu.
            getOutputType(1);
            getResolution(1);
            

        }

        /// <summary>
        /// Shows setup_D.png instead of the plain picture while isSetup is true.
        /// </summary>
        private void imSetup_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isSetup == false)
            {
                Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\setup.png", UriKind.Absolute);
                ImageSource imageSource = new BitmapImage(uri);
                imSetup.Source = imageSource;
            }
            else
            {
                Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\setup_D.png", UriKind.Absolute);
                ImageSource imageSource = new BitmapImage(uri);
                imSetup.Source = imageSource;
            }
        }

        private void imSetup_MouseEnter(object sender, MouseEventArgs e)
        {
            if (isSetup == false)
            {
                Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\setup_O.png", UriKind.Absolute);
                ImageSource imageSource = new BitmapImage(uri);
                imSetup.Source = imageSource;
            }
            else
            {
                Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\setup_O.png", UriKind.Absolute);
                ImageSource imageSource = new BitmapImage(uri);
                imSetup.Source = imageSource;
            }
        }
        /// <summary>
        /// Posts encoder profile 2 at once through the default notification manager, then records
        /// presentation mode so the next setup click resends the same profile.
        /// </summary>
        private void MenuPresentationMode_MouseLeftButtonDown(object sender,RoutedEventArgs e)
        {
            int mode = 2; //VS_ENCODE: {"Auto", "Presentation", "Video", "VOIP"}
            Dictionary<string, object> obj = new Dictionary<string, object>();
            obj.Add("VALUE", mode);
            string NotifyName = "PM_VS_VideoEncoder_Profile";
            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
            notificationManager.PostNotification(NotifyName, obj);
            IsPresentationMode = true;
            IsVideoMode = false;
            MenuPresentationMode.Foreground = new SolidColorBrush(Colors.Red);
            MenuVideoMode.Foreground = new SolidColorBrush(Colors.Black);

        }
       /// <summary>
       /// Posts encoder profile 3 and records video mode, the counterpart of the presentation
       /// handler above.
       /// </summary>
       private void MenuVideoMode_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            int mode = 3; //VS_ENCODE: {"Auto", "Presentation", "Video", "VOIP"}
            Dictionary<string, object> obj = new Dictionary<string, object>();
            obj.Add("VALUE", mode);
            string NotifyName = "PM_VS_VideoEncoder_Profile";
            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
            notificationManager.PostNotification(NotifyName, obj);
            IsPresentationMode = false;
            IsVideoMode = true;
            MenuVideoMode.Foreground = new SolidColorBrush(Colors.Red);
            MenuPresentationMode.Foreground = new SolidColorBrush(Colors.Black);

        }
        /// <summary>
        /// Acts as a play/pause toggle through StartStreaming, whose header text alternates between
        /// Play and Pause.
        /// </summary>
        private void MenuPlay_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            StartStreaming();
        }

        private void MenuStop_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            StopStreaming();
        }


        /// <summary>
        /// Posts PM_Desktop_Extended with true as its VALUE.
        /// </summary>
        private void MenuExtend_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            m_bExtendedMode = true;
            
            Dictionary<string, object> obj = new Dictionary<string, object>();
            obj.Add("VALUE", m_bExtendedMode);
            string NotifyName = "PM_Desktop_Extended";
            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
            notificationManager.PostNotification(NotifyName, obj);
        }

        /// <summary>
        /// Clears m_bExtendedMode and posts encoder profile 1; unlike Extend, this handler posts
        /// the encoder profile notification, not PM_Desktop_Extended.
        /// </summary>
        private void MenuMirror_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            m_bExtendedMode = false;
            int mode = 1;
            Dictionary<string, object> obj = new Dictionary<string, object>();
            obj.Add("VALUE", mode);
            string NotifyName = "PM_VS_VideoEncoder_Profile";
            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
            notificationManager.PostNotification(NotifyName, obj);
        }

        /// <summary>
        /// Same About handling as the About button, without the picture change.
        /// </summary>
        private void MenuInformation_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (af == null)
            {
                af = new AboutForm();
            }
            else
            {
                af.Close();
                af = null;
                af = new AboutForm();

            }
            af.Show();
        }

        /// <summary>
        /// Same steps as the close button: stop a started session, hide the main panel, show the
        /// setup window.
        /// </summary>
        private void MenuExit_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (isStartStreaming)
            {
                StopStreaming();
            }
            InitWindow.MainPanel.Hide();
            InitWindow.SetupWindowSF.Show();
        }

        /// <summary>
        /// Each resolution item sends its own index, 1 to 15 in menu order, then sends an aspect
        /// ratio only if the ratio differs from CurnRatio, pausing two seconds between the two
        /// commands. For example, with CurnRatio at 2, choosing NTSC sends index 1, sets CurnRatio
        /// to 4, waits and sends ratio 4; choosing PAL next sends index 2 and no ratio.
        /// </summary>
        private void r_NTSC_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(1);
            if (CurnRatio != 4)
            {
                CurnRatio = 4;
                Thread.Sleep(2000);
                setAspectRatio(4);
            }
        }

        private void r_PAL_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(2);
            if (CurnRatio != 4)
            {
                CurnRatio = 4;
                Thread.Sleep(2000);
                setAspectRatio(4);
            }
        }

        private void r_480P_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(3);
            if (CurnRatio != 4)
            {
                CurnRatio = 4;
                Thread.Sleep(2000);
                setAspectRatio(4);
            }
        }

        private void r_576P_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(4);
            if (CurnRatio != 4)
            {
                CurnRatio = 4;
                Thread.Sleep(2000);
                setAspectRatio(4);
            }
        }

        private void r_720P_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(5);
            if (CurnRatio != 4)
            {
                CurnRatio = 4;
                Thread.Sleep(2000);
                setAspectRatio(4);
            }
        }

        private void r_720P_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(6);
            if (CurnRatio != 4)
            {
                CurnRatio = 4;
                Thread.Sleep(2000);
                setAspectRatio(4);
            }
        }

        private void r_1080i_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(7);
            if (CurnRatio != 4)
            {
                CurnRatio = 4;
                Thread.Sleep(2000);
                setAspectRatio(4);
            }
        }

        private void r_1080i_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(8);
            if (CurnRatio != 4)
            {
                CurnRatio = 4;
                Thread.Sleep(2000);
                setAspectRatio(4);
            }
        }

        private void r_1080P_50_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(9);
            if (CurnRatio != 4)
            {
                CurnRatio = 4;
                Thread.Sleep(2000);
                setAspectRatio(4);
            }
        }

        private void r_1080P_60_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(10);
            if (CurnRatio != 4)
            {
                CurnRatio = 4;
                Thread.Sleep(2000);
                setAspectRatio(4);
            }
        }

        /// <summary>
        /// Indexes 11, 12 and 14 use ratio 2, index 13 uses ratio 3, and every other index uses
        /// ratio 4; OnReturnGetRes and OnInitRatio use the same mapping.
        /// </summary>
        private void r_800X600_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(11);
            if (CurnRatio != 2)
            {
                CurnRatio = 2;
                Thread.Sleep(2000);
                setAspectRatio(2);
            }
        }

        /// <summary>
        /// Choosing this right after 800X600 sends only index 12, since CurnRatio is already 2.
        /// </summary>
        private void r_1024X768_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(12);
            if (CurnRatio != 2)
            {
                CurnRatio = 2;
                Thread.Sleep(2000);
                setAspectRatio(2);
            }
        }

        /// <summary>
        /// The only item that uses ratio 3.
        /// </summary>
        private void r_1280X800_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(13);
            if (CurnRatio != 3)
            {
                CurnRatio = 3;
                Thread.Sleep(2000);
                setAspectRatio(3);
            }
        }

        private void r_1280X1024_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(14);
            if (CurnRatio != 2)
            {
                CurnRatio = 2;
                Thread.Sleep(2000);
                setAspectRatio(2);
            }
        }

        /// <summary>
        /// Index 15 returns to ratio 4, so after a VGA item such as 1024X768 it sends both the
        /// resolution and a ratio change.
        /// </summary>
        private void r_1366X768_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            setResolution(15);
            if (CurnRatio != 4)
            {
                CurnRatio = 4;
                Thread.Sleep(2000);
                setAspectRatio(4);
            }
        }
        /// <summary>
        /// Opens the device's web page in the default browser. isWebPageSetup, taken from
        /// Position.ini, picks admin.html when true and setup.html otherwise.
        /// </summary>
        private void webConfiguration_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (isWebPageSetup == false)
            { 
               // The address comes from InitWindow.MainPanel.Record rather than from this window's
               // own Record field.
               System.Diagnostics.Process.Start("http://" + InitWindow.MainPanel.Record.m_Address + "/remote/setup.html");
            }
            else
            {
                System.Diagnostics.Process.Start("http://" + InitWindow.MainPanel.Record.m_Address + "/remote/admin.html");
               
            }
        }
        /// <summary>
        /// Opens the device's remote page in the default browser.
        /// </summary>
        private void webRemote_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://" + InitWindow.MainPanel.Record.m_Address + "/remote");
        }
        private void AdvanceSetting_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            InitWindow.AdvanceSetupSF.Show();
        }
        /// <summary>
        /// Starts or toggles playback. With Debug on and a nonzero time in the advanced setup
        /// window, it also starts the automatic stop/start cycle.
        /// </summary>
        private void imPlay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            StartStreaming();
            // For example, with sethour 0, setminutes 0 and setsec 30, both timers get 30 seconds:
            // the stream stops 30 seconds after this click, restarts 30 seconds later, and so on
            // until a start fails.
            if(Debug == true)
              if (InitWindow.AdvanceSetupSF.sethour != 0 || InitWindow.AdvanceSetupSF.setminutes != 0 || InitWindow.AdvanceSetupSF.setsec != 0)
              {
                  PlayTimer.Interval = new TimeSpan(InitWindow.AdvanceSetupSF.sethour, InitWindow.AdvanceSetupSF.setminutes, InitWindow.AdvanceSetupSF.setsec);
                  StopTimer.Interval = new TimeSpan(InitWindow.AdvanceSetupSF.sethour, InitWindow.AdvanceSetupSF.setminutes, InitWindow.AdvanceSetupSF.setsec);
                  // Only PlayTimer is started here; StopTimer is started by PlayTimer's tick.
                  PlayTimer.Start();
              }
        }

        /// <summary>
        /// Chooses Play.png when nothing is flowing and Pause.png while playing, so the button
        /// shows the action the next click takes.
        /// </summary>
        private void imPlay_MouseLeave(object sender, MouseEventArgs e)
        {
            if (isPlayStreaming == false)
            {
                Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Play.png", UriKind.Absolute);
                ImageSource imageSource = new BitmapImage(uri);
                imPlay.Source = imageSource;
            }
            else
            {

                Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Pause.png", UriKind.Absolute);
                ImageSource imageSource = new BitmapImage(uri);
                imPlay.Source = imageSource;
            }
        }

        private void imPlay_MouseEnter(object sender, MouseEventArgs e)
        {
            if (isPlayStreaming == false)
            {
                Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Play_O.png", UriKind.Absolute);
                ImageSource imageSource = new BitmapImage(uri);
                imPlay.Source = imageSource;
            }
            else
            {

                Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Pause_O.png", UriKind.Absolute);
                ImageSource imageSource = new BitmapImage(uri);
                imPlay.Source = imageSource;
            }
        }

        /// <summary>
        /// A three-state toggle. When idle it calls PlayMedia, when started but paused it calls
        /// ResumeMedia, and when playing it calls SuspendMedia. A null Record makes the first two
        /// states do nothing.
        /// </summary>
        public void StartStreaming()
        {
            if (isPlayStreaming == false)
            {
                if (Record != null)
                {
                    Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Play_P.png", UriKind.Absolute);
                    ImageSource imageSource = new BitmapImage(uri);
                    imPlay.Source = imageSource;
                    // While playing the menu offers Pause, because the next call takes the pause
                    // branch.
                    MenuPlay.Header = GetLanuageString("Pause", "Pause");

                    if (isStartStreaming == false)
                    {
                        // Both flags are set before PlayMedia; on failure StopStreaming below
                        // clears them again.
                        isPlayStreaming = true;
                        isStartStreaming = true;
                        // Fixed port and feature values written into Record before every fresh
                        // start.
                        Record.m_Port = 6618;
                        Record.m_WantedFeature = 4u;

                        PMPlayerError retError;
                        
                       
                        retError = GmailSetting.m_pPMPlayer.PlayMedia(Record);
                      

                        // On any error both cycle timers stop, so a failed start in the debug
                        // cycle ends the cycle.
                        if (retError != PMPlayerError.Error_NoError)
                        {
                            //Error Code
                            PlayTimer.Stop();
                            StopTimer.Stop();
                            string strRetError;
                            // Default text for any code not listed below. A listed code adds its
                            // enum name and a suffix; for example, Error_PeerUnreachable gives
                            // "Error Code :Error_PeerUnreachable-PeerUnreachable".
                            strRetError = "Error";
                            switch (retError)
                            {
                                case PMPlayerError.Error_AuthenticationFailed:
                                    strRetError = "Error Code :" + retError.ToString() + "-AuthenticationFailed";
                                    break;
                                case PMPlayerError.Error_Command_HandlerNotFound:
                                    strRetError = "Error Code :" + retError.ToString() + "-Command_HandlerNotFound";
                                    break;
                                case PMPlayerError.Error_Command_ParseError:
                                    strRetError = "Error Code :" + retError.ToString() + "-Command_ParseError";
                                    break;
                                case PMPlayerError.Error_FeatureNotSupport:
                                    strRetError = "Error Code :" + retError.ToString() + "-FeatureNotSupport";
                                    break;
                                case PMPlayerError.Error_OtherError:
                                    strRetError = "Error Code :" + retError.ToString() + "-OtherError";
                                    break;
                                case PMPlayerError.Error_PeerNotAccept:
                                    strRetError = "Error Code :" + retError.ToString() + "-PeerNotAccept";
                                    break;
                                case PMPlayerError.Error_PeerUnreachable:
                                    strRetError = "Error Code :" + retError.ToString() + "-PeerUnreachable";
                                    break;
                                default:
                                    break;
                            }
                            // The message box is modal, so StopStreaming and the reset run only
                            // after the user dismisses it.
                            System.Windows.MessageBox.Show(strRetError);
                            // No session started, so the panel goes back to its stopped state.
                            StopStreaming();
                            return;
                        }
                        // Outside debug mode the advanced settings menu and window are hidden
                        // while a session runs; StopStreaming restores only the menu item.
                        if (Debug == false)
                        {
                            MenuAdvanceSetting.Visibility = Visibility.Collapsed;
                            InitWindow.AdvanceSetupSF.Visibility = Visibility.Collapsed;
                        }
                        // A missing or unreadable Connecting_logo.png must not abort a start that
                        // has already succeeded, so failures here are ignored.
                        try
                        {
                            Uri uritrying = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Connecting_logo.png", UriKind.Absolute);
                            // Switches the status picture to the connecting logo.
                            ImageSource imageSourcetrying = new BitmapImage(uritrying);                            imConnectStatus.Source = imageSourcetrying;
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // Resuming a paused session keeps the Pause picture and header that the
                        // start step set.
                        isPlayStreaming = true;
                        GmailSetting.m_pPMPlayer.ResumeMedia();
                    }
                }
            }
            else
            {
                // Pause branch: shows the Pause pressed picture and sets the menu back to Play,
                // since the next call resumes.
                isPlayStreaming = false;
                Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Pause_P.png", UriKind.Absolute);
                ImageSource imageSource = new BitmapImage(uri);
                imPlay.Source = imageSource;
                MenuPlay.Header = GetLanuageString("Play", "Play");
                GmailSetting.m_pPMPlayer.SuspendMedia();

            }
        }
        private void imStop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            StopStreaming();
        }
        /// <summary>
        /// Tears down the session in any state without checking the flags. It calls StopMedia,
        /// clears both flags, resets the Play picture and header, and shows the disconnected logo.
        /// </summary>
        public void StopStreaming()
        {
            // Stop_O.png stays on the stop button until the mouse leaves it.
            Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Stop_O.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uri);
            imStop.Source = imageSource;

            GmailSetting.m_pPMPlayer.StopMedia();
            isPlayStreaming = false;
            isStartStreaming = false;
            uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Play.png", UriKind.Absolute);
            imageSource = new BitmapImage(uri);
            imPlay.Source = imageSource;
            MenuPlay.Header = GetLanuageString("Play", "Play");
            // Restores the advanced settings menu item that a non-debug start hid, but only when
            // Position.ini allows advanced settings.
            if (isAllowAdvanceSetting)
            {
                MenuAdvanceSetting.Visibility = Visibility.Visible;
            }
            // As with the connecting logo, failures loading Disconnect_logo.png are ignored.
            try
            {
                Uri uritrying = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Disconnect_logo.png", UriKind.Absolute);
                ImageSource imageSourcetrying = new BitmapImage(uritrying);
                imConnectStatus.Source = imageSourcetrying;
            }
            catch
            {
            }

        }

        private void imStop_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Stop.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uri);
            imStop.Source = imageSource;
        }

        private void imStop_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Stop_O.png", UriKind.Absolute);
            ImageSource imageSource = new BitmapImage(uri);
            imStop.Source = imageSource;
        }

        void Timer_Tick(object sender, EventArgs e)
        {
            SetClock();
        }

        /// <summary>
        /// Formats the time with ToShortTimeString, which follows the current culture.
        /// </summary>
        public void SetClock()
        {
            lbTimeNow.Content = DateTime.Now.ToShortTimeString();
        }

        /// <summary>
        /// Fixed font sizes applied in code after InitializeComponent, so they replace any sizes
        /// set in the XAML.
        /// </summary>
        public void ChangeFontSize()
        {
            lbAddress.FontSize = 12;
            lbServerName.FontSize = 12;
            lbServerStatus.FontSize = 10;
            lbStatus.FontSize = 10;
            lbTimeNow.FontSize = 9;

        }

        /// <summary>
        /// Loads the starting pictures. An exception from any of the first seven images skips every
        /// image after it, including logo and volume pictures. The two inner try blocks let the
        /// logo pair and the mute and volume trio fail without affecting the rest.
        /// </summary>
        public void LoadImage()
        {
            try
            {
                Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Background.png", UriKind.Absolute);
                ImageSource imageSource = new BitmapImage(uri);
                imBackground.Source = imageSource;

                uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Play.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                imPlay.Source = imageSource;

                uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Setup.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                imSetup.Source = imageSource;

                uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\About.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                imAbout.Source = imageSource;

                uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Min.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                imMin.Source = imageSource;

                uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\Exit.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                imClose.Source = imageSource;

                uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Stop.png", UriKind.Absolute);
                imageSource = new BitmapImage(uri);
                imStop.Source = imageSource;

                // The company logo and the disconnected status picture are loaded as one group; a
                // failure in the first also skips the second.
                try
                {
                    uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Company_logo.png", UriKind.Absolute);
                    imageSource = new BitmapImage(uri);
                    imLogo.Source = imageSource;

                    uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Disconnect_logo.png", UriKind.Absolute);
                    imageSource = new BitmapImage(uri);
                    imConnectStatus.Source = imageSource;
                }
                catch
                {
                }

                // Mute, volume-up and volume-down pictures load together; a failure in one skips
                // the ones after it.
                try
                {
                    uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute.png", UriKind.Absolute);
                    imageSource = new BitmapImage(uri);
                    imMute.Source = imageSource;

                    uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeUp.png", UriKind.Absolute);
                    imageSource = new BitmapImage(uri);
                    imVolumeUp.Source = imageSource;

                    uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\VolumeDown.png", UriKind.Absolute);
                    imageSource = new BitmapImage(uri);
                    imVolumeDown.Source = imageSource;
                }
                catch
                {
                }

            }
            catch
            {
            }

        }

        /// <summary>
        /// Refreshes text on this panel, the setup window and the advanced setup window, for use
        /// after Language changes.
        /// </summary>
        public void ResetAllLanguage()
        {

            ResetLanguage();
            InitWindow.SetupWindowSF.ResetLanguage();
            InitWindow.AdvanceSetupSF.ResetLanguage();
        }

        /// <summary>
        /// Applies translated text to every menu header and status label, using the given English
        /// text when no translation exists. It also sets the server status label to the
        /// Disconnected text.
        /// </summary>
        public void ResetLanguage()
        {
            MenuPanel.Header = GetLanuageString("PanelControl", "Panel Control");
            MenuWebPage.Header = GetLanuageString("WebPage", "Web Page");
            MenuInfo.Header = GetLanuageString("Info", "Information");
            MenuExit.Header = GetLanuageString("Exit", "Exit");
            MenuHDMIResolution.Header = GetLanuageString("HDMI", "HDMI Resolution");
            MenuVGAResolution.Header = GetLanuageString("VGA", "VGA Resolution");
            webConfiguration.Header = GetLanuageString("Configuration", "Configuration");
            webRemote.Header = GetLanuageString("Remote", "Remote");
            MenuPlay.Header = GetLanuageString("Play", "Play");
            MenuStop.Header = GetLanuageString("Stop", "Stop");
            MenuAdvanceSetting.Header = GetLanuageString("Advance", "Advance Setting");
            lbStatus.Content = GetLanuageString("Status", "Server Status");
            lbServerStatus.Content = GetLanuageString("Disconnected", "Disconnected");
            

        }


        /// <summary>
        /// Looks up index in the Language section of the current .lng file and falls back to
        /// Defaultstring when the file is missing or the entry is empty. For example, with Language
        /// "English" and index "Play", it reads the Play key from Language\English.lng under the
        /// startup path.
        /// </summary>
        public String GetLanuageString(string index, string Defaultstring)
        {

            // The file is checked and opened again on every call, so changing Language takes
            // effect on the next lookup without a reload step.
            if (File.Exists(System.Windows.Forms.Application.StartupPath + "\\Language\\" + Language + ".lng"))
            {

                GetIniFile getIniFile = new GetIniFile(System.Windows.Forms.Application.StartupPath + "\\Language\\" + Language + ".lng");
                String LanguageString = getIniFile.GetStrValue("Language", index, String.Empty);
                // An entry that exists but is empty is treated like a missing one and gets the
                // default text.
                if (LanguageString == String.Empty)
                {
                    LanguageString = Defaultstring;
                }
                return LanguageString;
            }

            return Defaultstring;
        }



        /// <summary>
        /// Applies window size, button sizes and positions, and feature flags from Position.ini in
        /// the UI folder, using the defaults in each call when an entry is absent.
        /// </summary>
        public void ChangeLocation()
        {


            // Without Position.ini the XAML layout and the field defaults remain: configuration
            // and advanced settings allowed, resolution menus and the admin web page off.
            if (!File.Exists(InitWindow.UIFolder + "\\Position.ini"))
            {
                return;
            }


            GetIniFile reader = new GetIniFile(InitWindow.UIFolder + "\\Position.ini");
            // One try block covers every setting, so an exception stops all settings after it,
            // while reader.Dispose below still runs.
            try
            {//Background
                // The window defaults to 450 by 200 when Background has no Width or Height.
                this.Width = reader.GetIntValue("Background", "Width", 450);
                this.Height = reader.GetIntValue("Background", "Height", 200);


                

                //ConnectionStatus
                this.imConnectStatus.Height = reader.GetIntValue("ConnectStatus", "Height", 80);
                this.imConnectStatus.Width = reader.GetIntValue("ConnectStatus", "Width", 80);
                // Only Left and Top come from the file; the right and bottom margins are always 0,
                // so controls are placed from the top-left corner.
                this.imConnectStatus.Margin = new System.Windows.Thickness(reader.GetIntValue("ConnectStatus", "Left", 314), reader.GetIntValue("ConnectStatus", "Top", 58), 0, 0);

               //Mute
                if (Convert.ToBoolean(reader.GetIntValue("Mute", "Visible", 1)))
                {
                    imMute.Visibility = Visibility.Visible;
                }
                else
                {
                    imMute.Visibility = Visibility.Collapsed;
                }
                this.imMute.Height = reader.GetIntValue("Mute", "Height", 100);
                this.imMute.Width = reader.GetIntValue("Mute", "Width", 50);
                this.imMute.Margin = new System.Windows.Thickness(reader.GetIntValue("Mute", "Left", 274), reader.GetIntValue("Mute", "Top", 48), 0, 0);


                //VolumeUp
                if (Convert.ToBoolean(reader.GetIntValue("VolumeUp", "Visible", 1)))
                {
                    imVolumeUp.Visibility = Visibility.Visible;
                }
                else
                {
                    imVolumeUp.Visibility = Visibility.Collapsed;
                }
                this.imVolumeUp.Height = reader.GetIntValue("VolumeUp", "Height", 50);
                this.imVolumeUp.Width = reader.GetIntValue("VolumeUp", "Width", 50);
                this.imVolumeUp.Margin = new System.Windows.Thickness(reader.GetIntValue("VolumeUp", "Left", 385), reader.GetIntValue("VolumeUp", "Top", 48), 0, 0);

                //VolumeDown
                if (Convert.ToBoolean(reader.GetIntValue("VolumeDown", "Visible", 1)))
                {
                    imVolumeDown.Visibility = Visibility.Visible;
                }
                else
                {
                    imVolumeDown.Visibility = Visibility.Collapsed;
                }
                this.imVolumeDown.Height = reader.GetIntValue("VolumeDown", "Height", 50);
                this.imVolumeDown.Width = reader.GetIntValue("VolumeDown", "Width", 50);
                this.imVolumeDown.Margin = new System.Windows.Thickness(reader.GetIntValue("VolumeDown", "Left", 385), reader.GetIntValue("VolumeDown", "Top", 98), 0, 0);



                //imStop
                this.imStop.Height= reader.GetIntValue("Stop", "Height", 50);
                this.imStop.Width =reader.GetIntValue("Stop", "Width", 100);
                this.imStop.Margin = new System.Windows.Thickness(reader.GetIntValue("Stop", "Left", 305), reader.GetIntValue("Stop", "Top", 129), 0, 0);

                //imPlay
                this.imPlay.Height =reader.GetIntValue("Play", "Height", 50);
                this.imPlay.Width = reader.GetIntValue("Play", "Width", 100);
                this.imPlay.Margin = new System.Windows.Thickness(reader.GetIntValue("Play", "Left", 305), reader.GetIntValue("Play", "Top", 17), 0, 0);

                //imSetup
                this.imSetup.Height= reader.GetIntValue("Setup", "Height", 35);
                this.imSetup.Width = reader.GetIntValue("Setup", "Width", 35);
                this.imSetup.Margin = new System.Windows.Thickness(reader.GetIntValue("Setup", "Left", 222), reader.GetIntValue("Setup", "Top", 104), 0, 0);

                //imAbout
                this.imAbout.Height = reader.GetIntValue("About", "Height", 35);
                this.imAbout.Width = reader.GetIntValue("About", "Width", 35);
                this.imAbout.Margin = new System.Windows.Thickness(reader.GetIntValue("About", "Left", 186), reader.GetIntValue("About", "Top", 104), 0, 0);

                  //imMin
                this.imMin.Height= reader.GetIntValue("Min", "Height", 12);
                this.imMin.Width = reader.GetIntValue("Min", "Width", 12);
                this.imMin.Margin = new System.Windows.Thickness(reader.GetIntValue("Min", "Left", 243), reader.GetIntValue("Min", "Top", 59), 0, 0);

                    //imClose
                this.imClose.Height= reader.GetIntValue("Close", "Height", 12);
                this.imClose.Width = reader.GetIntValue("Close", "Width", 12);
                this.imClose.Margin = new System.Windows.Thickness(reader.GetIntValue("Close", "Left", 255), reader.GetIntValue("Close", "Top", 59), 0, 0);

                //Resolution
                if (reader.GetIntValue("Setup", "Resolution", 0) == 0)
                {
                    isAllowSetResolution = false;
                }
                else 
                {
                    isAllowSetResolution = true;
                }

                //WebPage 
                if (reader.GetIntValue("Setup", "WebPage", 0) == 0)
                {
                    isWebPageSetup = false;
                }
                else
                {
                    isWebPageSetup = true;
                }
                //Configuration
                if (reader.GetIntValue("Setup", "Configuration", 1) == 0)
                {
                    isConfiguration = false;
                }
                else
                {
                    isConfiguration = true;
                }

                //Setup - Advance
                if (reader.GetIntValue("Setup", "Advance", 1) == 0)
                {
                    isAllowAdvanceSetting = false;
                }
                else
                {
                    isAllowAdvanceSetting = true;
                }

                //imLogo
                if (Convert.ToBoolean(reader.GetIntValue("Logo", "Visible", 1)) == true)
                {
                    imLogo.Visibility = Visibility.Visible;
                }
                else
                {
                    imLogo.Visibility = Visibility.Collapsed;
                }

                 //lbLoginCode
                    if (Convert.ToBoolean(reader.GetIntValue("LoginCode", "Visible", 0)) == true)
                    {
                        lbLoginCode.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        lbLoginCode.Visibility = Visibility.Collapsed;
                    }
            }
            catch
            {
            }
            // Runs after the catch, so the reader is released even when a setting fails to apply.
            reader.Dispose();
        }

        /// <summary>
        /// Sends a CheckIPAddress command with the given index; OnCommandTestRes only prints the
        /// reply pairs.
        /// </summary>
        private void checkIPAddress(int rRes)
        {
            string commandName = "CheckIPAddress";

            Dictionary<string, object> parameter = new Dictionary<string, object>();
            parameter["Index"] = rRes;

            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(Record, commandName, parameter, new CommandHandler(OnCommandTestRes));
        }

        /// <summary>
        /// The index is one of 1 to 15 as sent by the resolution menu items; the reply goes to
        /// OnReturnSetRes and is ignored.
        /// </summary>
        private void setResolution(int rRes)
        {
            string commandName = "SetResolution";

            Dictionary<string, object> parameter = new Dictionary<string, object>();
            parameter["Index"] = rRes;
            
            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(Record, commandName, parameter, new CommandHandler(OnReturnSetRes));
        }

        /// <summary>
        /// imMute_MouseLeftButtonDown passes 1 to mute and 0 to unmute.
        /// </summary>
        private void setAudioMute(int rMute)
        {
            string commandName = "SetAudioMute";

            Dictionary<string, object> parameter = new Dictionary<string, object>();
            parameter["Index"] = rMute;

            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(Record, commandName, parameter, new CommandHandler(OnReturnSetRes));
        }

        /// <summary>
        /// The getters send an empty parameter dictionary; their reply keys are handled by
        /// OnReturnGetRes.
        /// </summary>
        private void getAudioMute(int rMute)
        {
            string commandName = "GetAudioMute";

            Dictionary<string, object> parameter = new Dictionary<string, object>();

            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(Record, commandName, parameter, new CommandHandler(OnReturnGetRes));
        }

        private void getAudioVolume(int rVolume)
        {
            string commandName = "GetAudioVolume";

            Dictionary<string, object> parameter = new Dictionary<string, object>();

            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(Record, commandName, parameter, new CommandHandler(OnReturnGetRes));
        }
        private void setAudioVolume(int rVolume)
        {
            string commandName = "SetAudioVolume";

            Dictionary<string, object> parameter = new Dictionary<string, object>();
            parameter["Index"] = rVolume;

            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(Record, commandName, parameter, new CommandHandler(OnReturnSetRes));
        }
        private void getOutputType(int rRes)
        {
            string commandName = "GetOutputType";

            Dictionary<string, object> parameter = new Dictionary<string, object>();
           
            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(Record, commandName, parameter, new CommandHandler(OnReturnGetRes));
        }

        private void getResolution(int rRes)
        {
            string commandName = "GetResolution";

            Dictionary<string, object> parameter = new Dictionary<string, object>();

            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(Record, commandName, parameter, new CommandHandler(OnReturnGetRes));
        }

        /// <summary>
        /// Sends the same GetResolution command as getResolution but replies to OnInitRatio, so the
        /// resolution only sets the aspect ratio and does not highlight items or open the menu.
        /// </summary>
        private void initRatio()
        {
            string commandName = "GetResolution";

            Dictionary<string, object> parameter = new Dictionary<string, object>();

            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(Record, commandName, parameter, new CommandHandler(OnInitRatio));
        }

        /// <summary>
        /// The ratio index is 2, 3 or 4 as chosen by the resolution mapping.
        /// </summary>
        private void setAspectRatio(int rRatio)
        {
            string commandName = "SetAspectRatio";

            Dictionary<string, object> parameter = new Dictionary<string, object>();
            parameter["Index"] = rRatio;

            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(Record, commandName, parameter, new CommandHandler(OnReturnSetRes));
        }

        private void getRadioBand(int rBand)
        {
            string commandName = "GetRadioBand";

            Dictionary<string, object> parameter = new Dictionary<string, object>();

            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(Record, commandName, parameter, new CommandHandler(OnReturnGetRes));
        }

        /// <summary>
        /// Asks the device to check the login code; the result arrives asynchronously in isAccept
        /// through OnReturnCheckCode.
        /// </summary>
        public void CheckLoginCode()
        {
            string commandName = "CheckLoginCode";

            Dictionary<string, object> parameter = new Dictionary<string, object>();

            GmailSetting.m_pCommandManager.IssueAuthorizedCommand(Record, commandName, parameter, new CommandHandler(OnReturnCheckCode));
        }

        /// <summary>
        /// Callback for every set command. It ignores the reply, so local state such as Volume_num
        /// or isMute, changed before sending, is never rolled back here.
        /// </summary>
        private void OnReturnSetRes(Dictionary<string,object> InData, Dictionary<string,object> OutData)
        {
            
        }

        private void OnCommandTestRes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            System.Console.WriteLine();
            foreach (KeyValuePair<string, object> pair in InData)
            {
                System.Console.WriteLine("Key = {0}, Value = {1}", pair.Key, pair.Value);
                
            }
        }

        /// <summary>
        /// Handles replies to every getter. One reply may carry several of the keys Type, Mute,
        /// Volume, RadioBand and Res, and each pair is handled in enumeration order. The values are
        /// unboxed with (int), so a value of another type throws InvalidCastException.
        /// </summary>
        private void OnReturnGetRes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            System.Console.WriteLine();
            foreach (KeyValuePair<string, object> pair in InData)
            {
                System.Console.WriteLine("Key = {0}, Value = {1}", pair.Key, pair.Value);
                if (pair.Key == "Type")
                {
                    // Type 0 selects the VGA resolution submenu and any other value selects HDMI,
                    // but both stay hidden unless Position.ini allowed setting the resolution.
                    if ((int)pair.Value == 0)
                    {
                        // Dispatcher.Invoke runs the change on the window's own thread, which WPF
                        // controls require if the reply arrives on another thread, and waits until
                        // it is done.
                        this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                             delegate
                             {
                                 if (isAllowSetResolution)
                                 {
                                     MenuHDMIResolution.Visibility = Visibility.Collapsed;
                                     MenuVGAResolution.Visibility = Visibility.Visible;
                                 }
                                 else
                                 {
                                     MenuHDMIResolution.Visibility = Visibility.Collapsed;
                                     MenuVGAResolution.Visibility = Visibility.Collapsed;
                                 }
                             }));

                    }
                    else
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                             delegate
                             {
                                 if (isAllowSetResolution)
                                 {
                                    MenuHDMIResolution.Visibility = Visibility.Visible;
                                    MenuVGAResolution.Visibility = Visibility.Collapsed;
                                 }
                                 else
                                 {
                                     MenuHDMIResolution.Visibility = Visibility.Collapsed;
                                     MenuVGAResolution.Visibility = Visibility.Collapsed;
                                 }
                             }));
                        
                    }
                }
                else if (pair.Key == "Mute")
                {
                    // Mute 0 means unmuted and anything else means muted. isMute is set directly,
                    // and only the picture change goes through the dispatcher.
                    if ((int)pair.Value == 0)
                    {
                        isMute = false;
                        this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                             delegate
                             {
                                 Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute.png", UriKind.Absolute);
                                 ImageSource imageSource = new BitmapImage(uri);
                                 imMute.Source = imageSource;
                             }));
                        
                    }
                    else
                    {
                        isMute = true;
                        this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                             delegate
                             {
                                 Uri uri = new Uri(System.AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Playback\Mute_P.png", UriKind.Absolute);
                                 ImageSource imageSource = new BitmapImage(uri);
                                 imMute.Source = imageSource;
                             }));
                    }
                }
                else if (pair.Key == "Volume")
                {
                    // Stored without a range check, so the next volume button click starts from
                    // the device's value.
                    Volume_num = (int)pair.Value;
                }
                else if (pair.Key == "RadioBand")
                {
                    // Band code 2 is shown as 2.4 GHz and 5 as 5 GHz; any other code leaves
                    // RadioBand as an empty string.
                    if ((int)pair.Value == 2)
                    {
                        RadioBand = "2.4 GHz";
                    }
                    else if ((int)pair.Value == 5)
                    {
                        RadioBand = "5 GHz";
                    }
                    else
                    {
                        RadioBand = "";
                    }
                }
                else if (pair.Key == "Res")
                {
                    // Resets all fifteen resolution items to black and opens the menu before the
                    // current one is highlighted. A value outside 1 to 15 leaves the menu open
                    // with nothing highlighted and the ratio unchanged.
                    this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                             delegate
                             {
                                 r_NTSC.Foreground = new SolidColorBrush(Colors.Black);
                                 r_PAL.Foreground = new SolidColorBrush(Colors.Black);
                                 r_480P.Foreground = new SolidColorBrush(Colors.Black);
                                 r_576P.Foreground = new SolidColorBrush(Colors.Black);
                                 r_720P_50.Foreground = new SolidColorBrush(Colors.Black);
                                 r_720P_60.Foreground = new SolidColorBrush(Colors.Black);
                                 r_1080i_50.Foreground = new SolidColorBrush(Colors.Black);
                                 r_1080i_60.Foreground = new SolidColorBrush(Colors.Black);
                                 r_1080P_50.Foreground = new SolidColorBrush(Colors.Black);
                                 r_1080P_60.Foreground = new SolidColorBrush(Colors.Black);
                                 r_800X600.Foreground = new SolidColorBrush(Colors.Black);
                                 r_1024X768.Foreground = new SolidColorBrush(Colors.Black);
                                 r_1280X800.Foreground = new SolidColorBrush(Colors.Black);
                                 r_1280X1024.Foreground = new SolidColorBrush(Colors.Black);
                                 r_1366X768.Foreground = new SolidColorBrush(Colors.Black);
                                 LeftClickMenu.IsOpen = true;
                             }));
                    // Colours the matching item red and, as in the click handlers, sends a new
                    // aspect ratio only when it differs from CurnRatio, without the two-second
                    // pause. For example, a reply of 13 while CurnRatio is 4 marks 1280X800 and
                    // sends ratio 3.
                    switch ((int)pair.Value)
                    {
                        case 1:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                r_NTSC.Foreground = new SolidColorBrush(Colors.Red);
                                if (CurnRatio != 4)
                                {
                                    CurnRatio = 4;
                                    setAspectRatio(4);
                                }
                            }));
                            break;
                        case 2:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                r_PAL.Foreground = new SolidColorBrush(Colors.Red);
                                if (CurnRatio != 4)
                                {
                                    CurnRatio = 4;
                                    setAspectRatio(4);
                                }
                            }));
                            break;
                        case 3:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                r_480P.Foreground = new SolidColorBrush(Colors.Red);
                                if (CurnRatio != 4)
                                {
                                    CurnRatio = 4;
                                    setAspectRatio(4);
                                }
                            }));
                            break;
                        case 4:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                r_576P.Foreground = new SolidColorBrush(Colors.Red);
                                if (CurnRatio != 4)
                                {
                                    CurnRatio = 4;
                                    setAspectRatio(4);
                                }
                            }));
                            break;
                        case 5:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                r_720P_50.Foreground = new SolidColorBrush(Colors.Red);
                                if (CurnRatio != 4)
                                {
                                    CurnRatio = 4;
                                    setAspectRatio(4);
                                }
                            }));
                            break;
                        case 6:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                r_720P_60.Foreground = new SolidColorBrush(Colors.Red);
                                if (CurnRatio != 4)
                                {
                                    CurnRatio = 4;
                                    setAspectRatio(4);
                                }
                            }));
                            break;
                        case 7:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                r_1080i_50.Foreground = new SolidColorBrush(Colors.Red);
                                if (CurnRatio != 4)
                                {
                                    CurnRatio = 4;
                                    setAspectRatio(4);
                                }
                            }));
                            break;
                        case 8:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                r_1080i_60.Foreground = new SolidColorBrush(Colors.Red);
                                if (CurnRatio != 4)
                                {
                                    CurnRatio = 4;
                                    setAspectRatio(4);
                                }
                            }));
                             break;
                        case 9:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                r_1080P_50.Foreground = new SolidColorBrush(Colors.Red);
                                if (CurnRatio != 4)
                                {
                                    CurnRatio = 4;
                                    setAspectRatio(4);
                                }
                            }));
                             break;
                         case 10:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                r_1080P_60.Foreground = new SolidColorBrush(Colors.Red);
                                if (CurnRatio != 4)
                                {
                                    CurnRatio = 4;
                                    setAspectRatio(4);
                                }
                            }));
                             break;
                        case 11:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                r_800X600.Foreground = new SolidColorBrush(Colors.Red);
                                if (CurnRatio != 2)
                                {
                                    CurnRatio = 2;
                                    setAspectRatio(2);
                                }
                            }));
                             break;
                        case 12:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                r_1024X768.Foreground = new SolidColorBrush(Colors.Red);
                                if (CurnRatio != 2)
                                {
                                    CurnRatio = 2;
                                    setAspectRatio(2);
                                }
                            }));
                            break;
                        case 13:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                r_1280X800.Foreground = new SolidColorBrush(Colors.Red);
                                if (CurnRatio != 3)
                                {
                                    CurnRatio = 3;
                                    setAspectRatio(3);
                                }
                            }));
                            break;
                        case 14:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                r_1280X1024.Foreground = new SolidColorBrush(Colors.Red);
                                if (CurnRatio != 2)
                                {
                                    CurnRatio = 2;
                                    setAspectRatio(2);
                                }
                            }));
                            break;
                        case 15:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                r_1366X768.Foreground = new SolidColorBrush(Colors.Red);
                                if (CurnRatio != 4)
                                {
                                    CurnRatio = 4;
                                    setAspectRatio(4);
                                }
                            }));
                            break;

                    }
                }
            }
        }

        /// <summary>
        /// Callback for initRatio. It maps the reported resolution to its aspect ratio using the
        /// same table as OnReturnGetRes, but always sends that ratio, even when CurnRatio already
        /// holds it, and changes no menu items.
        /// </summary>
        private void OnInitRatio(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            System.Console.WriteLine();
            foreach (KeyValuePair<string, object> pair in InData)
            {
                System.Console.WriteLine("Key = {0}, Value = {1}", pair.Key, pair.Value);
                if (pair.Key == "Res")
                {
                    switch ((int)pair.Value)
                    {
                        // Indexes 1 to 10 and 15 give ratio 4, indexes 11, 12 and 14 give 2, and
                        // 13 gives 3; any other value sends nothing.
                        case 1:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                CurnRatio = 4;
                                setAspectRatio(4);
                            }));
                            break;
                        case 2:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                CurnRatio = 4;
                                setAspectRatio(4);
                            }));
                            break;
                        case 3:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                CurnRatio = 4;
                                setAspectRatio(4);
                            }));
                            break;
                        case 4:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                CurnRatio = 4;
                                setAspectRatio(4);
                            }));
                            break;
                        case 5:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                CurnRatio = 4;
                                setAspectRatio(4);
                            }));
                            break;
                        case 6:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                CurnRatio = 4;
                                setAspectRatio(4);
                            }));
                            break;
                        case 7:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                CurnRatio = 4;
                                setAspectRatio(4);
                            }));
                            break;
                        case 8:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                CurnRatio = 4;
                                setAspectRatio(4);
                            }));
                            break;
                        case 9:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                CurnRatio = 4;
                                setAspectRatio(4);
                            }));
                            break;
                        case 10:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                CurnRatio = 4;
                                setAspectRatio(4);
                            }));
                            break;
                        case 11:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                CurnRatio = 2;
                                setAspectRatio(2);
                            }));
                            break;
                        case 12:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                CurnRatio = 2;
                                setAspectRatio(2);
                            }));
                            break;
                        case 13:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                CurnRatio = 3;
                                setAspectRatio(3);
                            }));
                            break;
                        case 14:
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                CurnRatio = 2;
                                setAspectRatio(2);
                            }));
                            break;
                        case 15:
                             this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(
                            delegate
                            {
                                CurnRatio = 4;
                                setAspectRatio(4);
                            }));
                            break;

                    }
                }
            }
        }

        /// <summary>
        /// Decides login acceptance from the reply keys. isAccept starts false and is rewritten for
        /// every pair, true for "Login" and false for any other key, so the final value comes from
        /// the last pair enumerated; an empty reply leaves it false.
        /// </summary>
        private void OnReturnCheckCode(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            isAccept = false;
            foreach (KeyValuePair<string, object> pair in InData)
            {
                if (pair.Key == "ErrorCode" )
                {
                    isAccept = false;
                   
                }
                else if(pair.Key == "Login")
                {
                    
                    isAccept = true;
                }
                else
                {
                    isAccept = false;
                }

            } 
        }
    }

    
}
