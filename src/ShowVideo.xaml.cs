/*
 * Window that, once constructed, subscribes a static handler to the default manager's
 * "Notification_CheckPoints" notifications; the handler casts each report's CHECKPOINT entry to
 * PMCheckPointType.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using PeerMedia;

namespace DraveRia
{
    /// <summary>
    /// ShowVideo.xaml 的互動邏輯
    /// </summary>
    public partial class ShowVideo : Window
    {
        public ShowVideo()
        {
            this.InitializeComponent();

            NotificationManagerManaged defaultManager = NotificationManagerManaged.defaultNotificationManager();
            defaultManager.AddNotification("Notification_CheckPoints", ConnectShowVideo);
        }
        private static void ConnectShowVideo(Dictionary<string, object> theData)
        {
            // A missing CHECKPOINT key or a value of another type makes this line throw.
            PMCheckPointType checkPointType = (PMCheckPointType)theData["CHECKPOINT"];
        }
    }
}
