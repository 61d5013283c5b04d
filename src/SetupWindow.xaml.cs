/*
 * Builds the tabbed setup window that hosts the discovery form and the account-login form. Both
 * child forms are created together with this window. Their root grids are moved into the tabs'
 * scroll viewers when a tab is selected. The constructor then applies the optional Position.ini
 * layout from the UI folder, the localized tab headers, the font sizes and the logo image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using TalviVel;


namespace DraveRia
{
    /// <summary>
    /// SetupWindow.xaml 的互動邏輯
    /// </summary>
    public partial class SetupWindow : Window
    {
        /// <summary>
        /// Field initializers run before the constructor body, so creating this window already runs
        /// the GmailSetting constructor, including starting the player and its LAN login.
        /// </summary>
        public GmailSetting GmailSettingSF = new GmailSetting();
        public DiscoveryForm DiscoverySF = new DiscoveryForm();


        public SetupWindow()
        {
            InitializeComponent();
            tcSetup.SelectionChanged += new SelectionChangedEventHandler(tcSetup_SelectionChanged);
            brBase.MouseLeftButtonDown += new MouseButtonEventHandler(brBase_MouseLeftButtonDown);

            ChangeLocation();
            ResetLanguage();
            ChangeFontSize();
            LoadImage();
        }

        void brBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Lets the window be moved by dragging its base border with the left mouse button.
            this.DragMove();
        }



        void tcSetup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event, so selection changes in combo boxes inside the
            // hosted grids also bubble up here. The switch then reapplies the current tab.
            if (tcSetup != null)
            {
                try
                {
                    // Index 0 (Discovery) hosts DiscoverySF.grBase and index 1 (Server Setting)
                    // GmailSettingSF.grBase in their scroll viewers. Exceptions are swallowed.
                    switch (tcSetup.SelectedIndex)
                    {
                        case 0:
                            tbDiscoveryServer.Foreground = Brushes.Blue;
                            tbGmailSetting.Foreground = Brushes.Black;
                            svDiscoveryServer.Content = DiscoverySF.grBase;
                            break;
                        case 1:
                            tbGmailSetting.Foreground = Brushes.Blue;
                            tbDiscoveryServer.Foreground = Brushes.Black;
                            svGmailSetup.Content = GmailSettingSF.grBase;
                            break;
                    }
                }
                catch
                {
                }
            }
        }

        public void ChangeFontSize()
        {
            tbGmailSetting.FontSize = 12;
            tbDiscoveryServer.FontSize = 12;
            lbProductName.FontSize = 12;
        }

        /// <summary>
        /// The logo always comes from UI\Default under the base directory, not from the
        /// configurable UIFolder. Any exception while loading it is ignored.
        /// </summary>
        public void LoadImage()
        {
            try
            {
                Uri uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Company_logo_name.png", UriKind.Absolute);
                ImageSource ImageSrc = new BitmapImage(uriSource);
                imCompanyLogo.Source = ImageSrc;
            }
            catch
            {
            }
        }

        public void ResetLanguage()
        {
            tbGmailSetting.Header = InitWindow.MainPanel.GetLanuageString("ServerSetting", "Server Setting");
            tbDiscoveryServer.Header = InitWindow.MainPanel.GetLanuageString("Discovery", "Discovery");
        }

        public void ChangeLocation()
        {

            // Without Position.ini the XAML layout is kept. One colour, "#FFF0F0F0" by default,
            // paints the border, the grid and the tab control. A single try covers every step, so
            // a colour that cannot be converted also skips the logo size, margin and title.
            if (!System.IO.File.Exists(InitWindow.UIFolder + "\\Position.ini"))
            {
                return;
            }

            GetIniFile getIniFile = new GetIniFile(InitWindow.UIFolder + "\\Position.ini");
            try {
                BrushConverter bc = new BrushConverter();
                string Backgroundcolor = getIniFile.GetStrValue("Company", "Color", "#FFF0F0F0");
                brBase.Background = (System.Windows.Media.Brush)bc.ConvertFrom(Backgroundcolor);
                grBase.Background = (System.Windows.Media.Brush)bc.ConvertFrom(Backgroundcolor);
                tcSetup.Background = (System.Windows.Media.Brush)bc.ConvertFrom(Backgroundcolor);
                imCompanyLogo.Height = getIniFile.GetIntValue("Company", "Height", 30);
                imCompanyLogo.Width = getIniFile.GetIntValue("Company", "Width", 113);
                imCompanyLogo.Margin = new Thickness(getIniFile.GetIntValue("Company", "Left", 10), getIniFile.GetIntValue("Company", "Top", 4), 0, 0);
                lbProductName.Content = getIniFile.GetStrValue("Company", "Title", "ViVA ScreenShare");
            }
            catch
            {
            }
            getIniFile.Dispose();
        }
    }
}
