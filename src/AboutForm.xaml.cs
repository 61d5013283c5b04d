using System.Reflection;
using System.Windows;

namespace DraveRia
{
    /// <summary>
    /// AboutForm.xaml 的互動邏輯
    /// </summary>
    public partial class AboutForm : Window
    {
        public AboutForm()
        {
            InitializeComponent();
            ResetLanguage();
        }

        /// <summary>
        /// The radio band is the one PanelForm last got from the receiver.
        /// </summary>
        public void ResetLanguage()
        {
            this.Title = InitWindow.MainPanel.GetLanuageString("Info", "Information");
            lbProductName.Content = InitWindow.SetupWindowSF.lbProductName.Content;
            lbVersion.Content = InitWindow.MainPanel.GetLanuageString("Version", "Version") + ": " + Assembly.GetExecutingAssembly().GetName().Version;
            lbRadioBand.Content = InitWindow.MainPanel.GetLanuageString("RadioBand", "Radio Band") + ": " + InitWindow.MainPanel.RadioBand;
        }
    }
}
