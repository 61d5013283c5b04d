/*
 * Runs an options window that turns user choices into named notifications for the shared
 * NotificationManagerManaged and stores the UI language in the registry. Each Apply handler builds
 * a fresh string-keyed dictionary from the current controls and posts it; the encoder-option
 * handlers also send a bit mask, with one bit set for each option that was filled in. The
 * constructor wires the handlers, shows or hides the debug tabs from InitWindow.MainPanel.Debug,
 * and fills the language list from Lang.ini. It then applies the background colour, font sizes and
 * localized captions. Hour, minute and second boxes update public fields as the user types, and
 * Times copies start and stop values from the main panel onto labels via the dispatcher.
 */
namespace DraveRia
{
    using TalviVel;
    using Microsoft.Win32;
    using PeerMedia;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Threading;

    public partial class AdvancedOptions : Window
    {
        /// <summary>
        /// Last values parsed from the hour, minute and second boxes. The constructor sets them to
        /// 0, and a failed parse leaves the previous value in place.
        /// </summary>
        public int sethour;
        public int setminutes;
        public int setsec;
        /// <summary>
        /// Value posted for both encoder and filter names whenever no specific hardware pipeline is
        /// chosen.
        /// </summary>
        public string VSCONFIG_DEFAULT = "Default";
        /// <summary>
        /// Notification names used by the Apply handlers. They are public instance fields, so other
        /// code could change them before posting.
        /// </summary>
        public string PM_VSP_CONFIG_VSVIDEOENCODER_NAME = "PM_VSP_VSVideoEncoder_Name";
        public string PM_VSP_CONFIG_VSPFILTER_NAME = "PM_VSP_VSPFilter_Name";
        public string DESKTOP_WIN_OPTIONS_DISABLE_AERO = "Desktop_Win_Options_DisableAero";
        public string DESKTOP_WIN_OPTIONS_DISABLE_HWACCEL = "Desktop_Win_Options_HW_Accel";

        public AdvancedOptions()
        {
            // Named controls are only created by InitializeComponent, so it must run before any
            // handler is attached or property set below.
            InitializeComponent();
            this.brBase.MouseLeftButtonDown += new MouseButtonEventHandler(this.brBase_MouseLeftButtonDown);
            this.btClose.Click += new RoutedEventHandler(this.btClose_Click);
            this.btnPerformanceApply.Click += new RoutedEventHandler(this.btnPerformanceApply_Click);
            this.btnEncoderOptionsApply.Click += new RoutedEventHandler(this.btnEncoderOptionsApply_Click);
            this.btnEO_Apply.Click += new RoutedEventHandler(this.btnEO_Apply_Click);
            this.btnLangApply.Click += new RoutedEventHandler(this.btnLangApply_Click);
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("VALUE", true);
            // Posts true for the hardware-acceleration option each time the window is built,
            // before the user can change anything.
            NotificationManagerManaged.defaultNotificationManager().PostNotification(this.DESKTOP_WIN_OPTIONS_DISABLE_HWACCEL, dictionary);
            if (InitWindow.MainPanel.Debug)
            {
                this.grDebug.Visibility = Visibility.Visible;
                this.tbAdvancedEncoderOptions.Visibility = Visibility.Visible;
                this.tbEncoderOptions.Visibility = Visibility.Visible;
            }
            else
            {
                this.grDebug.Visibility = Visibility.Collapsed;
                this.tbAdvancedEncoderOptions.Visibility = Visibility.Collapsed;
                this.tbEncoderOptions.Visibility = Visibility.Collapsed;
            }
            // Lang.ini lists languages in section "List": "Count" gives how many, and keys
            // "1".."Count" give the names. With Count=3, keys "1", "2" and "3" are read.
            GetIniFile file = new GetIniFile(System.Windows.Forms.Application.StartupPath + @"\Language\Lang.ini");
            // A missing Count gives 1, so the list holds at least one entry, and a missing name
            // key becomes "English". If Count is 0 or below, the loop adds nothing.
            int count = file.GetIntValue("List", "Count", 1);
            for (int i = 0; i < count; i++)
            {
                string languageName = file.GetStrValue("List", (i + 1).ToString(), "English");
                this.cbLanguage.Items.Add(languageName);
                // Preselects the language the main panel is using. If several entries match, the
                // last one wins; if none match, nothing is selected and btnLangApply_Click does
                // nothing until the user picks one.
                if (InitWindow.MainPanel.Language == languageName)
                {
                    this.cbLanguage.SelectedIndex = i;
                }
            }
            file.Dispose();
            this.sethour = 0;
            this.setminutes = 0;
            this.setsec = 0;
            // Captions are set last so localized strings replace the text set in the XAML.
            this.ChangeLocation();
            this.ChangeFontSize();
            this.ResetLanguage();
        }

        /// <summary>
        /// Saves the chosen language under the app's registry key and switches the running UI to
        /// it.
        /// </summary>
        private void btnLangApply_Click(object sender, RoutedEventArgs e)
        {
            // With no language selected, Apply does nothing.
            if (this.cbLanguage.SelectedItem == null)
            {
                return;
            }
            // Opened writable because SetValue needs it. If the key does not exist, OpenSubKey
            // returns null and only the in-memory language changes, so the choice is not kept for
            // the next start.
            RegistryKey key = Registry.CurrentUser.OpenSubKey(InitWindow.RegKey, true);
            if (key != null)
            {
                key.SetValue("Language", this.cbLanguage.SelectedItem);
                key.Close();
            }
            // Updated before ResetAllLanguage so that GetLanuageString lookups made during the
            // refresh use the new language.
            InitWindow.MainPanel.Language = this.cbLanguage.SelectedItem.ToString();
            InitWindow.MainPanel.ResetAllLanguage();
        }

        /// <summary>
        /// Sets captions through GetLanuageString, whose second argument is the text used when no
        /// translation is found. Only these eight controls are localized here; the debug and
        /// encoder tabs keep their XAML text.
        /// </summary>
        public void ResetLanguage()
        {
            this.cbHwEncoder.Content = InitWindow.MainPanel.GetLanuageString("HardwareEncoder", "Use Hardware Encoder");
            this.cbDisableAero.Content = InitWindow.MainPanel.GetLanuageString("DisableAero", "Disable Win7 Aero");
            this.btnPerformanceApply.Content = InitWindow.MainPanel.GetLanuageString("Apply", "Apply");
            this.btClose.Content = InitWindow.MainPanel.GetLanuageString("Close", "Close");
            this.tbPerformance.Header = InitWindow.MainPanel.GetLanuageString("Performance", "Performance");
            this.tbMultiLanguage.Header = InitWindow.MainPanel.GetLanuageString("Language", "Language");
            this.lbLanguage.Content = InitWindow.MainPanel.GetLanuageString("Language", "Language");
            this.btnLangApply.Content = InitWindow.MainPanel.GetLanuageString("Apply", "Apply");
        }

        /// <summary>
        /// Gives the listed controls a fixed 12-point size, whatever the XAML set. Controls not
        /// named here keep their own sizes.
        /// </summary>
        public void ChangeFontSize()
        {
            this.cbHwEncoder.FontSize = 12.0;
            this.cbDisableAero.FontSize = 12.0;
            this.btnPerformanceApply.FontSize = 12.0;
            this.btClose.FontSize = 12.0;
            this.tbPerformance.FontSize = 12.0;
            this.tbMultiLanguage.FontSize = 12.0;
            this.lbLanguage.FontSize = 12.0;
            this.btnLangApply.FontSize = 12.0;
            this.cbLanguage.FontSize = 12.0;
        }

        /// <summary>
        /// Sends three notifications in a fixed order: encoder name, filter name, then the Aero
        /// flag. The message box says the change applies at the next connection.
        /// </summary>
        private void btnPerformanceApply_Click(object sender, RoutedEventArgs e)
        {
            string filterName = this.VSCONFIG_DEFAULT;
            string encoderName = this.VSCONFIG_DEFAULT;
            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
            // IsChecked is a nullable bool, so the comparison with true treats both unchecked and
            // indeterminate as off.
            if (this.cbHwEncoder.IsChecked == true)
            {
                // When the box is checked but the selection is neither of the two known items,
                // both names stay "Default", the same as choosing the none item.
                if (this.cbHwEncoderSelection.SelectedItem == this.itemHwEncoder_None)
                {
                    filterName = this.VSCONFIG_DEFAULT;
                    encoderName = this.VSCONFIG_DEFAULT;
                }
                else if (this.cbHwEncoderSelection.SelectedItem == this.itemHwEncoder_Intel)
                {
                    filterName = "VSP_Filter_IPPNV12";
                    encoderName = "VideoStream_Encoder_Video_MFX264";
                }
            }
            else
            {
                filterName = this.VSCONFIG_DEFAULT;
                encoderName = this.VSCONFIG_DEFAULT;
            }
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("VALUE", encoderName);
            notificationManager.PostNotification(this.PM_VSP_CONFIG_VSVIDEOENCODER_NAME, dictionary);
            // A new dictionary is made for each post because adding "VALUE" twice to one
            // dictionary would throw.
            dictionary = new Dictionary<string, object>();
            dictionary.Add("VALUE", filterName);
            notificationManager.PostNotification(this.PM_VSP_CONFIG_VSPFILTER_NAME, dictionary);
            dictionary = new Dictionary<string, object>();
            if (this.cbDisableAero.IsChecked == true)
            {
                dictionary.Add("VALUE", true);
            }
            else
            {
                dictionary.Add("VALUE", false);
            }
            notificationManager.PostNotification(this.DESKTOP_WIN_OPTIONS_DISABLE_AERO, dictionary);
            MessageBox.Show(InitWindow.MainPanel.GetLanuageString("Information", "Will take effect at next connection."), "", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Sends the OEM encoder option set. Flags bit 0x4000 marks that a profile is present and
        /// bit 2 marks a bitrate. For example, Main with bitrate "2000" posts Profile 2, BitRate
        /// 2000 and Flags 0x4002.
        /// </summary>
        private void btnEO_Apply_Click(object sender, RoutedEventArgs e)
        {
            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            uint flags = 0;
            // If the selection is not the none item and matches none of the four known items, the
            // profile bit is still set but no profile key is added.
            if (this.cbEO_Profile.SelectedItem != this.itmEOProfile_None)
            {
                flags |= 0x4000;
                if (this.cbEO_Profile.SelectedItem == this.itmEOProfile_Baseline)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Profile", 1);
                }
                else if (this.cbEO_Profile.SelectedItem == this.itmEOProfile_Main)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Profile", 2);
                }
                else if (this.cbEO_Profile.SelectedItem == this.itmEOProfile_High)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Profile", 3);
                }
                else if (this.cbEO_Profile.SelectedItem == this.itmEOProfile_High10)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Profile", 4);
                }
            }
            // Only empty text counts as "not set". Text that is not a whole number in Int32 range
            // makes Convert.ToInt32 throw, so nothing is posted.
            if (this.tbEO_BitRate.Text != "")
            {
                flags |= 2;
                dictionary.Add("PM_VS_VideoEncoder_Option_BitRate", Convert.ToInt32(this.tbEO_BitRate.Text));
            }
            // Flags is added as a boxed uint, not an int, so whoever reads it gets that type.
            dictionary.Add("PM_VS_VideoEncoder_Option_Flags", flags);
            notificationManager.PostNotification("PM_VS_VideoEncoder_OptionSet_OEM", dictionary);
            MessageBox.Show(InitWindow.MainPanel.GetLanuageString("Information", "Will take effect at next connection."), "", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Builds the full option set from the debug encoder tab. Every filled-in field sets its
        /// own bit: 1 rate control, 2 bitrate, 4 QP, 8 ip factor, 0x10 pb factor, 0x20 rf constant,
        /// 0x40 VBV buffer, 0x80 VBV max rate, 0x100 intra refresh, 0x200 deblocking, 0x400 sliced
        /// threads, 0x800 thread count, 0x1000 tune, 0x2000 preset and 0x4000 profile.
        /// </summary>
        private void btnEncoderOptionsApply_Click(object sender, RoutedEventArgs e)
        {
            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            uint flags = 0;
            if (this.cbProfile.SelectedItem != this.itmProfile_None)
            {
                flags |= 0x4000;
                if (this.cbProfile.SelectedItem == this.itmProfile_baseline)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Profile", 1);
                }
                else if (this.cbProfile.SelectedItem == this.itmProfile_main)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Profile", 2);
                }
                else if (this.cbProfile.SelectedItem == this.itmProfile_high)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Profile", 3);
                }
                else if (this.cbProfile.SelectedItem == this.itmProfile_high10)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Profile", 4);
                }
            }
            // Speed codes 1 to 5 follow the order ultrafast, superfast, veryfast, faster, fast.
            // Any other selected item sets the preset bit without a speed value.
            if (this.cbPreset.SelectedItem != this.itmPreset_None)
            {
                flags |= 0x2000;
                if (this.cbPreset.SelectedItem == this.itmPreset_ultrafast)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Speed", 1);
                }
                else if (this.cbPreset.SelectedItem == this.itmPreset_superfast)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Speed", 2);
                }
                else if (this.cbPreset.SelectedItem == this.itmPreset_veryfast)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Speed", 3);
                }
                else if (this.cbPreset.SelectedItem == this.itmPreset_faster)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Speed", 4);
                }
                else if (this.cbPreset.SelectedItem == this.itmPreset_fast)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Speed", 5);
                }
            }
            // For example, zerolatency together with QP "23" posts Tune 8 and QP 23, with Flags
            // 0x1000 | 4 = 0x1004.
            if (this.cbTune.SelectedItem != this.itmTune_None)
            {
                flags |= 0x1000;
                if (this.cbTune.SelectedItem == this.itmTune_film)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Tune", 1);
                }
                else if (this.cbTune.SelectedItem == this.itmTune_animation)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Tune", 2);
                }
                else if (this.cbTune.SelectedItem == this.itmTune_grain)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Tune", 3);
                }
                else if (this.cbTune.SelectedItem == this.itmTune_stillimage)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Tune", 4);
                }
                else if (this.cbTune.SelectedItem == this.itmTune_psnr)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Tune", 5);
                }
                else if (this.cbTune.SelectedItem == this.itmTune_ssim)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Tune", 6);
                }
                else if (this.cbTune.SelectedItem == this.itmTune_fastdecode)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Tune", 7);
                }
                else if (this.cbTune.SelectedItem == this.itmTune_zerolatency)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_Tune", 8);
                }
            }
            if (this.cbModelSelection.SelectedItem != this.itmRCMode_None)
            {
                flags |= 1;
                // The codes do not follow the order of the branches: CQP is 0, CRF is 1 and ABR is
                // 2.
                if (this.cbModelSelection.SelectedItem == this.itmRCMode_CQP)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_RateControl", 0);
                }
                else if (this.cbModelSelection.SelectedItem == this.itmRCMode_ABR)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_RateControl", 2);
                }
                else if (this.cbModelSelection.SelectedItem == this.itmRCMode_CRF)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_RateControl", 1);
                }
            }
            if (this.tbBitRate.Text != "")
            {
                flags |= 2;
                dictionary.Add("PM_VS_VideoEncoder_Option_BitRate", Convert.ToInt32(this.tbBitRate.Text));
            }
            if (this.tbQP.Text != "")
            {
                flags |= 4;
                dictionary.Add("PM_VS_VideoEncoder_Option_QP", Convert.ToInt32(this.tbQP.Text));
            }
            if (this.tbIpratio.Text != "")
            {
                flags |= 8;
                // float.Parse uses the current culture, so the decimal separator it accepts
                // depends on the system locale. Text it cannot parse throws before anything is
                // posted.
                dictionary.Add("PM_VS_VideoEncoder_Option_ip_factor", float.Parse(this.tbIpratio.Text));
            }
            if (this.tbPbratio.Text != "")
            {
                flags |= 0x10;
                dictionary.Add("PM_VS_VideoEncoder_Option_pb_factor", float.Parse(this.tbPbratio.Text));
            }
            if (this.tbVBVMaxRate.Text != "")
            {
                flags |= 0x80;
                dictionary.Add("PM_VS_VideoEncoder_Option_vbv_max_bitrate", Convert.ToInt32(this.tbVBVMaxRate.Text));
            }
            if (this.tbVBVBufferSize.Text != "")
            {
                flags |= 0x40;
                dictionary.Add("PM_VS_VideoEncoder_Option_vbv_buffer_size", Convert.ToInt32(this.tbVBVBufferSize.Text));
            }
            if (this.tbCRF.Text != "")
            {
                flags |= 0x20;
                dictionary.Add("PM_VS_VideoEncoder_Option_rf_constant", float.Parse(this.tbCRF.Text));
            }
            if (this.tbIntraRefresh.Text != "")
            {
                flags |= 0x100;
                dictionary.Add("PM_VS_VideoEncoder_Option_intra_refresh", Convert.ToInt32(this.tbIntraRefresh.Text));
            }
            if (this.tbDeblocking.Text != "")
            {
                flags |= 0x200;
                dictionary.Add("PM_VS_VideoEncoder_Option_deblocking", Convert.ToInt32(this.tbDeblocking.Text));
            }
            if (this.tbThread.Text != "")
            {
                flags |= 0x800;
                dictionary.Add("PM_VS_VideoEncoder_Option_nThread", Convert.ToInt32(this.tbThread.Text));
            }
            // The value is sent as an int, 1 or 0, not as a bool. As with the other combo boxes,
            // an item that matches neither branch sets bit 0x400 with no value.
            if (this.cbUseSlicedThread.SelectedItem != this.itmSliceThread_None)
            {
                flags |= 0x400;
                if (this.cbUseSlicedThread.SelectedItem == this.itmSliceThread_True)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_bSliceThread", 1);
                }
                else if (this.cbUseSlicedThread.SelectedItem == this.itmSliceThread_False)
                {
                    dictionary.Add("PM_VS_VideoEncoder_Option_bSliceThread", 0);
                }
            }
            // Flags is added last, once every optional field has added its bit. If nothing is
            // filled in, it is 0.
            dictionary.Add("PM_VS_VideoEncoder_Option_Flags", flags);
            notificationManager.PostNotification("PM_VS_VideoEncoder_OptionSet_PMPlayer", dictionary);
            MessageBox.Show(InitWindow.MainPanel.GetLanuageString("Information", "Will take effect at next connection."), "", MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// Only hides the window, so the same instance and its field values remain and it can be
        /// shown again.
        /// </summary>
        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            base.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Lets the user drag the borderless window by its base border.
        /// </summary>
        private void brBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws InvalidOperationException if the left button is no longer down
                // when it runs; the empty catch ignores that.
                base.DragMove();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only sets the background brush here, from the "Color" value in section "Company" of
        /// Position.ini. The default is "#FFF0F0F0", and the window keeps its XAML background when
        /// the file is missing.
        /// </summary>
        public void ChangeLocation()
        {
            if (File.Exists(InitWindow.UIFolder + @"\Position.ini"))
            {
                GetIniFile file = new GetIniFile(InitWindow.UIFolder + @"\Position.ini");
                try
                {
                    // If the string is not a colour BrushConverter can read, the exception is
                    // swallowed and the background stays as it was.
                    this.brBase.Background = (Brush) new BrushConverter().ConvertFrom(file.GetStrValue("Company", "Color", "#FFF0F0F0"));
                }
                catch
                {
                }
                file.Dispose();
            }
        }

        /// <summary>
        /// Any text in Int16 range is accepted, with no check against clock limits. "75" stores 75,
        /// while "abc", empty text or "40000" leave sethour unchanged.
        /// </summary>
        private void tbHour_TextChanged(object sender, TextChangedEventArgs e)
        {
            short value;
            if (short.TryParse(this.tbHour.Text, out value))
            {
                this.sethour = value;
            }
        }

        private void tbMinute_TextChanged(object sender, TextChangedEventArgs e)
        {
            short value;
            if (short.TryParse(this.tbMinute.Text, out value))
            {
                this.setminutes = value;
            }
        }

        private void tbSec_TextChanged(object sender, TextChangedEventArgs e)
        {
            short value;
            if (short.TryParse(this.tbSec.Text, out value))
            {
                this.setsec = value;
            }
        }

        /// <summary>
        /// Can be called from any thread. Dispatcher.Invoke runs the update on the UI thread at
        /// ApplicationIdle priority and blocks the caller until it has run.
        /// </summary>
        public void Times()
        {
            base.Dispatcher.Invoke(new Action(delegate {
                this.lbFinalStartTimes.Content = InitWindow.MainPanel.Starttimes;
                this.lbFinalStopTimes.Content = InitWindow.MainPanel.Stoptimes;
            }), DispatcherPriority.ApplicationIdle);
        }
    }
}
