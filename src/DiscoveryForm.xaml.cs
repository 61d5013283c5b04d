/*
 * Lets the user pick a server found by discovery and log in to it. Scan reports from the default
 * notification manager arrive in OnBelongingsScanReport. Each one becomes a
 * BelongingsRecordManaged that is added to or removed from both ServerRecord and cbSelectServer,
 * which stay parallel by index. Choosing an entry copies that record into InitWindow.MainPanel.
 * Connect then sets the login code, calls CheckLoginCode, waits one second, and either shows
 * MainPanel or shows a warning. Labels are read from InitWindow.MainPanel, so that panel must
 * exist before this window is built.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using System.Collections;
using System.Windows.Threading;

using PeerMedia;
using System.Threading;

namespace DraveRia
{
    /// <summary>
    /// DiscoveryForm.xaml 的互動邏輯
    /// </summary>
	public partial class DiscoveryForm : Window
	{
		/// <summary>
		/// Wraps NewVideoAction so that ConnectShowVideo can pass it to Dispatcher.Invoke.
		/// </summary>
		private delegate void NewVideoDelegate();

		/// <summary>
		/// Must be assigned before ConnectShowVideo runs, because NewVideoAction calls Show on it.
		/// </summary>
		public ShowVideo m_pShowVideo;
		/// <summary>
		/// Of these notification names, the constructor subscribes only to
		/// PM_NOTIFICATION_BELONGINGS_SCAN_STATUS.
		/// </summary>
		public string PM_NOTIFICATION_DOMAIN_STATUS_CHANGE = "PM_Notification_Domain_Status_Changed";
		public string LIVEDOMAIN_LAN = "LiveDomain_Lan";
		public string PM_NOTIFICATION_JINGLEDOMAIN_STATUS_CHANGE = "PM_Notification_JingleDomain_Status_Changed";
		public string PM_NOTIFICATION_BELONGINGS_SCAN_STATUS = "PM_Notification_Belongings_Scan_Status";
		public string LIVEDOMAIN_JINGLE = "LiveDomain_Jingle";
		public string TestUserName = "testuser@mail.example";
		public string TestUserPassword = "<password>";
        public static DiscoveryForm m_pThis;
        public static bool isLogined = false;
        
		#region Belongings List
		private enum DiscoveryWay
		{
			DC_MANUAL, //手動搜尋 
			DC_Lan,
			DC_Jingle
		};


        /// <summary>
        /// Holds BelongingsRecordManaged entries in the same order as cbSelectServer.Items. A combo
        /// box index is therefore used directly as an index into this list, and both must be
        /// changed together.
        /// </summary>
        public ArrayList ServerRecord = new ArrayList();

		#endregion

		public DiscoveryForm()
		{
			this.InitializeComponent();

			cbSelectServer.SelectionChanged += new SelectionChangedEventHandler(cbSelectServer_SelectionChanged);

			
			// The server detail grid starts hidden.
			this.grServerDetial.Visibility = Visibility.Hidden;
			
            NotificationManagerManaged defaultManager = NotificationManagerManaged.defaultNotificationManager();
			// Every scan report from the default manager is routed to OnBelongingsScanReport.
			// Combo box updates on that path go through Dispatcher.Invoke.
			defaultManager.AddNotification(PM_NOTIFICATION_BELONGINGS_SCAN_STATUS, OnBelongingsScanReport);
            
			btConnect.Click += new RoutedEventHandler(btConnect_Click);
			btSetting.Click += new RoutedEventHandler(btSetting_Click);
            btClose.Click += new RoutedEventHandler(btClose_Click);
			// ResetLanguage and ChangeFontSize run last, after all controls are initialized.
			ResetLanguage();
			ChangeFontSize();
		}

        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            // Ends the whole process with exit code 0, not just this window.
            Environment.Exit(0);
        }

		#region Discovery

		private void btSetting_Click(object sender, RoutedEventArgs e)
		{

		}

        private void NewVideoAction()
        {
            m_pShowVideo.Show();
        }

        private void ConnectShowVideo()
        {
            // Dispatcher.Invoke runs NewVideoAction on this window's UI thread and blocks until it
            // has finished.
            this.Dispatcher.Invoke(new NewVideoDelegate(NewVideoAction));
        }
        
		/// <summary>
		/// 按鈕事件：btConnect
		/// 流程1：載入該使用者選中的伺服器資料(MainPanel.Record=ServerRecord[cbSelectServer.SelectedIndex])
		/// 流程2：判斷該伺服器是否屬於需輸入登入碼的伺服器(MainPanel.Record.m_Password=tbLoginCode.Text)
		/// 流程3：登入
		/// 流程4：登入結果反應
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btConnect_Click(object sender, RoutedEventArgs e)
		{
			// With no discovered servers, the click does nothing.
			if (cbSelectServer.Items.Count > 0)
			{
				// 流程1：載入該使用者選中的伺服器資料(MainPanel.Record=ServerRecord[cbSelectServer.SelectedIndex])
				InitWindow.MainPanel.Record = (BelongingsRecordManaged)ServerRecord[cbSelectServer.SelectedIndex];
				// 流程2：判斷該伺服器是否屬於需輸入登入碼的伺服器(MainPanel.Record.m_Password=tbLoginCode.Text)
                InitWindow.MainPanel.Record.m_Password = tbLoginCode.Text;
                
                
				// 流程3：登入(MainPanel.CheckLoginCode())
				InitWindow.MainPanel.CheckLoginCode();
				// Gives CheckLoginCode one second before isAccept is read.
				System.Threading.Thread.Sleep(1000);
				// 流程4：登入結果反應
				if (InitWindow.MainPanel.isAccept)
				{
					// The accepted code is kept in MainPanel.m_loginCode.
					InitWindow.MainPanel.m_loginCode = tbLoginCode.Text;
                    InitWindow.MainPanel.Show();
                    
                    // Hides the setup window once the main panel is shown.
                    InitWindow.SetupWindowSF.Hide();

				}
				else
				{
					MessageBox.Show(InitWindow.MainPanel.GetLanuageString("LoginError",
												"Login Fail! Please check login code again."), "",
												MessageBoxButton.OK, MessageBoxImage.Warning);
				}
			}
		}
		// event - cbSelectServer_SelectionChanged
		private void cbSelectServer_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// SelectedIndex is -1 when the selection is cleared, and then the main panel is left
			// unchanged.
			if (this.cbSelectServer.SelectedIndex != -1)
			{
					BelongingsRecordManaged theRecord = (BelongingsRecordManaged)this.ServerRecord[this.cbSelectServer.SelectedIndex];
					InitWindow.MainPanel.Record = theRecord;
					InitWindow.MainPanel.lbServerName.Content = theRecord.m_Name;
					InitWindow.MainPanel.lbAddress.Content = theRecord.m_Address;
			}
		}

		/// <summary>
		/// 從wrapper中取得目前連線到Server的訊息
		/// 流程一：若目前wrapper傳回的連線狀態是尋找(1)，則將伺服器資料載入讓使用者選擇
		/// 流程一-1：取出該伺服器的資料，並將此訊息載入listbox中，其中cbSelectServer.Items.Add(theRecord.m_Name);是用來顯示伺服器列表
		/// 流程二：若目前wrapper傳回的連線狀態是遺失連線(0)，則將伺服器資料從列表中刪除
		/// 流程二-1：取出該伺服器的資料，並將此訊息載入listbox中刪除，其中cbSelectServer.Items.Remove(theRecord.m_Name);是用來顯示伺服器列表
		/// </summary>
		/// <param name="theData">theData用來儲存目前連線的伺服器訊息</param>
		private void OnBelongingsScanReport(Dictionary<string, object> theData)
		{
			BelongingsRecordManaged theRecord = new BelongingsRecordManaged();
			// Each key below must be present and hold exactly the boxed type being cast to, or the
			// lookup or cast throws. The three ports use Convert.ToUInt16 instead, so any
			// convertible numeric value from 0 to 65535 is accepted and larger values throw
			// OverflowException.
			int Status = (int)theData["Status"];
			theRecord.m_bValid = true;
			theRecord.m_SupportedFeatures = (uint)theData["m_SupportedFeatures"];
			theRecord.m_WantedFeature = (uint)theData["m_WantedFeature"];
			theRecord.m_Name = (string)theData["m_Name"];
			theRecord.m_Password = (string)theData["m_Password"];
			theRecord.m_Address = (string)theData["m_Address"];
			theRecord.m_Options = (string)theData["m_Options"];
			theRecord.m_Port = (int)theData["m_Port"];
			theRecord.m_DeviceType = (int)theData["m_DeviceType"];
			theRecord.m_DiscoveringState = (BelongingsState)theData["m_DiscoveringState"];
			theRecord.m_CommWay = (PeerMedia.DiscoveryWay)theData["m_CommWay"];
			theRecord.m_UID = (IntPtr)theData["m_UID"];
			theRecord.m_UIDLength = (int)theData["m_UIDLength"];
			theRecord.m_MAC = (IntPtr)theData["m_MAC"];
			theRecord.m_MACLength = (int)theData["m_MACLength"];
            theRecord.jid = (string)theData["jid"];
            theRecord.serverType = (string)theData["serverType"];
            theRecord.xmppSupport = (bool)theData["xmppSupport"];
            theRecord.xfOptions = (int)theData["xfOptions"];
            theRecord.wanIP = (uint)theData["wanIP"];
            theRecord.wanAuthPort = Convert.ToUInt16(theData["wanAuthPort"]);
            theRecord.wanAudioPort = Convert.ToUInt16(theData["wanAudioPort"]);
            theRecord.wanVideoPort = Convert.ToUInt16(theData["wanVideoPort"]);
            theRecord.DomainHandle = (IntPtr)theData["DomainHandle"];

            /// 流程一：若目前wrapper傳回的連線狀態是尋找(1)，則將伺服器資料載入讓使用者選擇
			if (theRecord.m_DiscoveringState == BelongingsState.DS_FOUND)
			{
					// Only DS_FOUND and DS_LOST change the list; reports in any other state are
					// ignored.
					addBelongingRecord(theRecord);
				}
				/// 流程二：若目前wrapper傳回的連線狀態是遺失連線(0)，則將伺服器資料從列表中刪除
				else if (theRecord.m_DiscoveringState == BelongingsState.DS_LOST)
				{
					delBelongingRecord(theRecord);
				}
		}

        private void addBelongingRecord(BelongingsRecordManaged record)
        {
            // Manually added records skip all three filters below.
            if (record.m_CommWay != PeerMedia.DiscoveryWay.DC_MANUAL)
            {
                // Duplicates are rejected as defined by CheckServerExist.
                if (true == CheckServerExist(record))
                {
                    return;
                }
                // A discovered server whose name equals this machine's host name, ignoring case,
                // is not listed.
                if ((record.m_Name.ToLower() == InitWindow.HostName.ToLower()))
                {
                    return;
                }
                // A discovered server is listed only if its feature mask is exactly 7. For such
                // records the branch below always sets m_WantedFeature to 1.
                if (record.m_SupportedFeatures != 7u)
                {
                    return;
                }
            }

          // A record with mask 0 is never listed. Masks 2 and 3 select feature 2, and any other
          // nonzero mask selects 1. For example, a manual record with mask 3 gets 2, and one with
          // mask 5 gets 1.
          if (record.m_SupportedFeatures > 0u)
          {
              if (record.m_SupportedFeatures == 2u ||
                  record.m_SupportedFeatures == 3u)
              {
                  record.m_WantedFeature = 2u;
              }
              else
              {
                  record.m_WantedFeature = 1u;
              }
              // The record is appended on the calling thread, while its name is appended to the
              // combo box on the UI thread. Both stay at the same index as long as every add and
              // remove goes through these methods.
              ServerRecord.Add(record);
              // Selecting index 0 fires cbSelectServer_SelectionChanged, which loads the first
              // record into MainPanel.
              this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle,
                  new Action(delegate()
                  {
                      cbSelectServer.Items.Add(record.m_Name);
                      cbSelectServer.SelectedIndex = 0;
                  }));
          }
      }

        private void delBelongingRecord(BelongingsRecordManaged record)
        {
            // Manual records are never removed by a lost report.
            if (record.m_CommWay != PeerMedia.DiscoveryWay.DC_MANUAL)
            { 
                for (int i = 0; i < ServerRecord.Count; i++)
                {
                    BelongingsRecordManaged rec = (BelongingsRecordManaged)ServerRecord[i];
                    // Jingle entries match by jid, and LAN entries match by address.
                    if (record.m_CommWay == PeerMedia.DiscoveryWay.DC_Jingle)
                    {
                        if (record.jid == rec.jid)
                        {
                            // Invoke is synchronous, so the delegate runs with the current value
                            // of i and removes the same index from both lists.
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle,
                                new Action(delegate()
                                {
                                    ServerRecord.Remove(ServerRecord[i]);
                                    cbSelectServer.Items.RemoveAt(i);
                                    // When entries remain, the first one is reselected. When the
                                    // list is empty, the setting button is hidden as well.
                                    if (cbSelectServer.Items.Count > 0)
                                    {
                                        cbSelectServer.SelectedIndex = 0;
                                        lbWantedFeature.Visibility = Visibility.Hidden;
                                        cbWantedFeature.Visibility = Visibility.Hidden;
                                        btSetting.Content = InitWindow.MainPanel.GetLanuageString("Setting", "Setting");
                                        cbSelectServer.IsEnabled = true;
                                    }
                                    else
                                    {
                                        lbWantedFeature.Visibility = Visibility.Hidden;
                                        cbWantedFeature.Visibility = Visibility.Hidden;
                                        btSetting.Content = InitWindow.MainPanel.GetLanuageString("Setting", "Setting");
                                        cbSelectServer.IsEnabled = true;
                                        btSetting.Visibility = Visibility.Hidden;
                                    }
                                }));
                        }
                    }
                    else if (record.m_CommWay == PeerMedia.DiscoveryWay.DC_Lan)
                    {
                        if (record.m_Address == rec.m_Address )
                        {
                            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle,
                                new Action(delegate()
                                {
                                    ServerRecord.Remove(ServerRecord[i]);
                                    cbSelectServer.Items.RemoveAt(i);
                                    cbSelectServer.SelectedIndex = 0;
                                }));
                        }
                    }

                }
            }
        }

        private bool CheckServerExist(BelongingsRecordManaged record)
        {
            
            // Returns true as soon as one stored record matches, and false for an empty list.
            for (int i = 0; i < ServerRecord.Count; i++)
            {
                BelongingsRecordManaged rec = (BelongingsRecordManaged)ServerRecord[i];
                if (record.m_CommWay == PeerMedia.DiscoveryWay.DC_Jingle)
                {
                    if (record.jid == rec.jid)
                    {
                        return true;
                    }
                }
                else if (record.m_CommWay == PeerMedia.DiscoveryWay.DC_Lan)
                {
                    if (record.m_Address == rec.m_Address)
                    {
                        return true;
                    }
                }
                
                // A stored LAN record with the same name also counts as a match, whatever the new
                // record's discovery way is.
                if (record.m_Name == rec.m_Name && rec.m_CommWay == PeerMedia.DiscoveryWay.DC_Lan)
                {
                    return true;
                }
                   
            }
            return false;
        }

		#endregion

		#region ChangeFontSize
		/// <summary>
		/// Applies a fixed 12-point size to the form's labels, combo boxes and buttons.
		/// </summary>
		public void ChangeFontSize()
		{
			lbSelectServer.FontSize = 12;
			lbWantedFeature.FontSize = 12;
			cbSelectServer.FontSize = 12;
			cbWantedFeature.FontSize = 12;
			btSetting.FontSize = 12;
			lbLoginCode.FontSize = 12;

			btClose.FontSize = 12;
			btConnect.FontSize = 12;
			cbSelectServer.FontSize = 12;
		}
		#endregion

		#region Image Change
		public void LoadImage()
		{
		}
		#endregion

		#region Language
		/// <summary>
		/// Each call passes a lookup key and an English text to MainPanel.GetLanuageString.
		/// </summary>
		public void ResetLanguage()
		{
			lbSelectServer.Content = InitWindow.MainPanel.GetLanuageString("SelectServer",
											"Select Server");
			lbLoginCode.Content = InitWindow.MainPanel.GetLanuageString("LoginCode",
											"Login Code");
			btConnect.Content = InitWindow.MainPanel.GetLanuageString("OK", "OK");
			btClose.Content = InitWindow.MainPanel.GetLanuageString("Exit", "Exit");
		}
		#endregion
	}
}
