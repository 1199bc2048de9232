/*
 * Handles the main window's button clicks, list selection, sensor display and sensor alarms. A
 * left click on a list item selects it, or clears the selection when the item is already selected,
 * and the option, key and talk button images are then brought in line with the item's stored
 * state. Sensor reports from the interphone logic set a per-item sensor message with a priority
 * bit, raise the alarm, may enlarge the window and may auto-select the item. A thread-pool timer
 * later stops the alarm sound. Several command buttons use short WinForms timers as lockouts, and
 * a click is ignored while its timer is still enabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PCApp.Connections;
using System.Diagnostics;
using System.Threading;

using PCApp.Properties;
using PCApp.Logic;
using PCApp.Util;
using PCApp.Util.Player;

namespace PCApp.Forms
{
	public partial class OperationForm : Form
	{
		/// <summary>
		/// Maps 1 to 12 onto three-letter English month abbreviations, so 3 gives MAR. Any other
		/// value returns an empty string.
		/// </summary>
		private string monthCnv(int month)
		{
			string imonth = "";
			switch (month)
			{
				case 1: imonth = "JAN"; break;
				case 2: imonth = "FEB"; break;
				case 3: imonth = "MAR"; break;
				case 4: imonth = "APR"; break;
				case 5: imonth = "MAY"; break;
				case 6: imonth = "JUN"; break;
				case 7: imonth = "JUL"; break;
				case 8: imonth = "AUG"; break;
				case 9: imonth = "SEP"; break;
				case 10: imonth = "OCT"; break;
				case 11: imonth = "NOV"; break;
				case 12: imonth = "DEC"; break;
			}
			return imonth;
		}

		#region フォームの描画 --------------------------------------------------------
		private void picSensor_Paint(object sender, PaintEventArgs e)
		{
			// Makes traColor transparent in the background bitmap before stretching it over the
			// whole picture box.
			bmpSensor.MakeTransparent(traColor);
			e.Graphics.DrawImage(bmpSensor, 0, 0, ((PictureBox)sender).Size.Width,
				((PictureBox)sender).Size.Height);

			Font myFont = new Font("MS UI Gothic", 12);
			String date = "";
			// Pads the two-letter UI language to three characters, so en becomes "en ". That is
			// why each case label below ends in a space.
			String culture = String.Format("{0,-3}", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName);
			switch (culture)
			{
				// English order is month name, day, year: for month 3 and day 5 the text starts
				// MAR/5/ and ends with the year.
				case "en ":
					date = monthCnv(System.DateTime.Now.Month) + "/";
					date = date + System.DateTime.Now.Day.ToString() + "/";
					date = date + System.DateTime.Now.Year.ToString();
					break;
				// Japanese order is numeric year/month/day, without leading zeros.
				case "ja ":
					date = System.DateTime.Now.Year.ToString() + "/";
					date = date + System.DateTime.Now.Month.ToString() + "/";
					date = date + System.DateTime.Now.Day.ToString();
					break;
				// These languages use day, month name, year, for example 5/MAR/ followed by the
				// year. Any language not listed leaves the date empty.
				case "fr ":
				case "es ":
				case "de ":
				case "nl ":
				case "it ":
					date = System.DateTime.Now.Day.ToString() + "/";
					date = date + monthCnv(System.DateTime.Now.Month) + "/";
					date = date + System.DateTime.Now.Year.ToString();
					break;
			}
			// The date is drawn even when nothing is selected; only the sensor row below needs a
			// selected item.
			e.Graphics.DrawString(date, myFont, Brushes.Gray, 200, 12);

			if (s_currentSelectIpAdapterListItem == null)
			{
				return;
			}

			Font sensorFontGray = new Font("MS UI Gothic", 12, FontStyle.Bold);
			Font sensorFontGreen = new Font("MS UI Gothic", 12, FontStyle.Bold);

			e.Graphics.DrawString("SENSOR", myFont, Brushes.Black, 12, 12);
			// Sensor digits sit 20 pixels apart starting at x 100, with M at 180. An active sensor
			// is drawn with the SensorLit brush and an idle one in gray.
			if (s_currentSelectIpAdapterListItem.Sensor1)
				e.Graphics.DrawString("1", sensorFontGreen, SensorLit, 100, 12);
			else
				e.Graphics.DrawString("1", sensorFontGreen, Brushes.Gray, 100, 12);

			if (s_currentSelectIpAdapterListItem.Sensor2)
				e.Graphics.DrawString("2", sensorFontGreen, SensorLit, 120, 12);
			else
 				e.Graphics.DrawString("2", sensorFontGray, Brushes.Gray, 120, 12);


			if (s_currentSelectIpAdapterListItem.Sensor3)
				e.Graphics.DrawString("3", sensorFontGreen, SensorLit, 140, 12);
			else
				e.Graphics.DrawString("3", sensorFontGray, Brushes.Gray, 140, 12);


			if (s_currentSelectIpAdapterListItem.Sensor4)
				e.Graphics.DrawString("4", sensorFontGreen, SensorLit, 160, 12);
			else
				e.Graphics.DrawString("4", sensorFontGray, Brushes.Gray, 160, 12);


			if (s_currentSelectIpAdapterListItem.SensorM)
				e.Graphics.DrawString("M", sensorFontGreen, SensorLit, 180, 12);
			else
				e.Graphics.DrawString("M", sensorFontGray, Brushes.Gray, 180, 12);

		}

		#endregion

		#region イベント
		/// <summary>
		/// Mouse handler for a list item, also called with a synthetic left click from the
		/// connection status handler. It resets every item's background, highlights the clicked
		/// one, and then either deselects or selects it.
		/// </summary>
		private void OnClickListItem(object sender, MouseEventArgs e)
		{
			ResetAllAdapterListItemBkColor();
			IpAdapterListItem clickedItem = ((IpAdapterListItem)sender);
			clickedItem.BackColor = Color.FromArgb(0xcc, 0xe8, 0xff);

			// Clicking an item acknowledges its T10 message, which the Online status handler
			// otherwise keeps.
			if (clickedItem.msgId == ConnectionMessageId.T10)
			{
				clickedItem.msgId = ConnectionMessageId.None;
			}

			// Only a left click on the item that is already selected deselects it. A click with
			// another button on that item, or any click on a different item, falls through to
			// selection.
			if ((e.Button == MouseButtons.Left) && (s_currentSelectIpAdapterListItem != null) &&
			   (s_currentSelectIpAdapterListItem.GetNo() == clickedItem.GetNo()))
			{
				clickedItem.BackColor = Color.White;
				s_currentSelectIpAdapterListItem = null;
				key_mousebutton = MouseButtons.None;
				option_musebutton = MouseButtons.None;
				// With -1 and no selection, both handlers turn the option and key button images
				// off without touching any item.
				InterphoneLogic_OptionStatusChanged(-1, false);
				InterphoneLogic_UnlockStatusChanged(-1, false);
				ShowMsg = "";
			}
			else
			{
				// Selection copies the item's stored option_sw and lock_sw into the form buttons,
				// makes the item the active connection in the interphone logic, and shows its
				// message.
				s_currentSelectIpAdapterListItem = clickedItem;
				option_musebutton = MouseButtons.None;
				key_mousebutton = MouseButtons.None;
				InterphoneLogic_OptionStatusChanged(clickedItem.ConnectionID, clickedItem.option_sw); 
				InterphoneLogic_UnlockStatusChanged(clickedItem.ConnectionID, clickedItem.lock_sw);
				m_interphoneLogic.Select(clickedItem.ConnectionID);
				ShowSensorMessage();
			}
			// This runs after either branch, so the talk button and the pseudo-talk mute follow
			// the new selection, or clear when there is none.
			pseudoPressTalk();
			picSensor.Invalidate();
		}

		/// <summary>
		/// Uses the same select-or-deselect logic as OnClickListItem, but leaves T10, the message
		/// line and the talk button alone. The sensor handler calls it to jump to an alarming
		/// adapter.
		/// </summary>
		private void OnClickListItemAlarm(object sender, MouseEventArgs e)
		{
			ResetAllAdapterListItemBkColor();
			IpAdapterListItem clickedItem = ((IpAdapterListItem)sender);
			clickedItem.BackColor = Color.FromArgb(0xcc, 0xe8, 0xff);

			if ((e.Button == MouseButtons.Left) && (s_currentSelectIpAdapterListItem != null) &&
			   (s_currentSelectIpAdapterListItem.GetNo() == clickedItem.GetNo()))
			{
				clickedItem.BackColor = Color.White;
				s_currentSelectIpAdapterListItem = null;
				option_musebutton = MouseButtons.None;
				key_mousebutton = MouseButtons.None;
				InterphoneLogic_OptionStatusChanged(-1, false);
				InterphoneLogic_UnlockStatusChanged(-1, false);
			}
			else
			{
				s_currentSelectIpAdapterListItem = clickedItem;
				option_musebutton = MouseButtons.None;
				key_mousebutton = MouseButtons.None;
				InterphoneLogic_OptionStatusChanged(clickedItem.ConnectionID, clickedItem.option_sw); 
            	InterphoneLogic_UnlockStatusChanged(clickedItem.ConnectionID, clickedItem.lock_sw);
				m_interphoneLogic.Select(clickedItem.ConnectionID);
            }
			picSensor.Invalidate();
		}

		/// <summary>
		/// Repaints the sensor strip on every tick, which keeps the date current, and blinks the
		/// play button while playStartFlag is set.
		/// </summary>
		private void timerPlay_Tick(object sender, EventArgs e)
		{
			picSensor.Invalidate();

			if (playStartFlag == false)
			{
				return;
			}

			// Flipping play_sw on each tick alternates the off image with the normal or pressed
			// image, which makes the button blink.
			play_sw = !play_sw;

			if (play_mousebutton == MouseButtons.Left)
			{
				// ボタン点滅中、ボタンを押すと消灯
				if (play_sw)
				{
					bmpPlay = Resources._14_PLAY_BUTTON_p_off;
				}
				else
				{
					bmpPlay = Resources._14_PLAY_BUTTON_p;
				}
			}
			else
			{
				// ボタン点滅
				if (play_sw)
				{
					bmpPlay = Resources._14_PLAY_BUTTON_off;
				}
				else
				{
					bmpPlay = Resources._14_PLAY_BUTTON_n;
				}
			}
			picPlay.Invalidate();
		}

		/// <summary>
		/// Opens the playback window beside the main form, or brings the existing window forward.
		/// </summary>
		private void picPlay_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}

			// Clears the blink request that automatic recording sets.
			playStartFlag = false;

			// Runs the record button's mouse-up handler with this event before the player opens.
			picRec_MouseUp(picRec, e);

			if (m_playForm == null)
			{
				m_playForm = new PlayingForm(
						recordDirectoryPath,
						new MjpgPlayer.ImageShowEventHandler(PlayingForm_ImageShowEventHandler),
						this);
				// While TopPriorityCallId holds a call id, the new player starts with playback
				// disabled.
				if (TopPriorityCallId != -1)
				{
					m_playForm.PlayingEnable = false;
				}
				m_playForm.FormClosed += new FormClosedEventHandler(playForm_FormClosed);
				m_playForm.StartPosition = FormStartPosition.Manual;
				// Centres the player vertically on this form and clamps its top at 0, so it never
				// starts above the screen.
				int y = (this.Height - m_playForm.Height) / 2;
				y += this.Location.Y;
				if (y < 0)
				{
					y = 0;
				}
				// For the side, take a 1920-pixel screen, Location.X 1200 and min.Width 390:
				// mainPos is 1395, past the 960 midpoint, so the player goes to the left at X
				// minus its own width. Otherwise it is placed at min.Width plus X.
				int mainPos = min.Width / 2 + Location.X;
				int screenwidth = Screen.GetBounds(this).Width;
				if (screenwidth / 2 < mainPos)
				{
					m_playForm.Location = new Point(Location.X - m_playForm.Width, y);
				}
				else
				{
					m_playForm.Location = new Point(min.Width + Location.X, y);
				}
				m_playForm.Show();
			}
			else
			{
				m_playForm.Activate();
			}
		}

		/// <summary>
		/// Dropping the reference lets the next play click create a fresh player.
		/// </summary>
		public void playForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			m_playForm = null;
		}

		/// <summary>
		/// Opens the settings dialog modally. OK applies the chime volume; Retry applies it and
		/// then offers a restart.
		/// </summary>
		private void picPcSetting_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			DialogResult result;
			SettingForm form = new SettingForm(confData);
			result = form.ShowDialog(this);
			if (result == DialogResult.OK)
			{
				soundmanager.setVolume(confData.SettingData.chimeVol);
			}
			else if (result == DialogResult.Retry)
			{
				soundmanager.setVolume(confData.SettingData.chimeVol);
				// If the user confirms the restart notice, the tray icon is hidden and this form
				// closes.
				if (ErrMsg.ShowErrMessageResult(this.Owner, ErrorCode.AppRestartInfo) == DialogResult.OK)
				{
					notifyIcon1.Visible = false;
					Close();
				}
			}
		}

		/// <summary>
		/// Asks the logic to monitor the current connection. The click is ignored when
		/// ConnectionId() is -1 or the selected adapter is Offline or Idle.
		/// </summary>
		private void picMonitor_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			if(ConnectionId() == -1)
			{
				return;
			}
			if(s_currentSelectIpAdapterListItem.StatusIconNo == ConnectionStatus.Offline)
			{
				return;
			}
			if(s_currentSelectIpAdapterListItem.StatusIconNo == ConnectionStatus.Idle)
			{
				return;
			}
			// This is a single-adapter action, so any call-all state is cleared first.
			callAllFlag = false;
			m_interphoneLogic.Monitor(ConnectionId());
		}

		/// <summary>
		/// With no connection and nothing selected, this starts a call to all adapters; with a
		/// connection, it calls that one. callBtnTimer locks the button until its tick stops it.
		/// </summary>
		private void picCall_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			if (callBtnTimer.Enabled)
			{
				return;
			}
			if (ConnectionId() == -1)
			{
				// An item is selected but ConnectionId() gave -1, so neither a single call nor a
				// call-all is made.
				if (s_currentSelectIpAdapterListItem != null)
				{
					return;
				}
				callAllFlag = true;
				soundmanager.StartCallTone2();
				callBtnTimer.Start();
				m_interphoneLogic.BeginCallAll();
			}
			else
			{
				// 単体着信
				callAllFlag = false;
				// The lockout timer starts before Call, so the button stays locked even if the
				// call throws.
				try
				{
					callBtnTimer.Start();
					m_interphoneLogic.Call(ConnectionId());
				}
				catch (SipConnectionException ex)
				{
					// Only error code 486 gets a response: the error sound plays and labelT10 is
					// shown with the adapter name filled in. Other codes are ignored here.
					if (ex.ErrorCode == 486)
					{
						IpAdapterListItem target = getAdapterList(ConnectionId());
						soundmanager.StartError();
						ShowMsg = string.Format(labelT10.Text, target.GetAdapterName());
					}
				}
			}
		}

		/// <summary>
		/// Sends an adjust request for the current connection; clicks are ignored while
		/// AdjustBtnTimer runs.
		/// </summary>
		private void picAdjust_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			if(ConnectionId() == -1)
			{
				return;
			}
			if (AdjustBtnTimer.Enabled)
			{
				return;
			}
			AdjustBtnTimer.Start();
			m_interphoneLogic.Adjust(ConnectionId());
		}

		private void picOption_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
				return;
		}

		/// <summary>
		/// Sends a wide-zoom request, with the same connection check and lockout pattern as adjust.
		/// </summary>
		private void picZoomW_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			if (ConnectionId() == -1)
			{
				return;
			}
			if (zoomBtnTimer.Enabled)
			{
				return;
			}
			zoomBtnTimer.Start();
			m_interphoneLogic.ZoomWide(ConnectionId());
		}

		public delegate void SetMsgTextCallBack(String message);

		/// <summary>
		/// Sets the message label from any thread. Off the UI thread, the method re-enters itself
		/// through a blocking Invoke.
		/// </summary>
		public void MsgTextSet(String message)
		{
			if (this.InvokeRequired)
			{
				SetMsgTextCallBack stcb = new SetMsgTextCallBack(MsgTextSet);

				this.Invoke(stcb, new object[] { message });
			}
			else
			{
				MsgLabel.Text = message;
				this.Invalidate();
			}
		}

		private delegate void SetMaxWindowCallBack();

		/// <summary>
		/// Restores and enlarges the window for an event, but only when the eventMax setting is on.
		/// It can be called from any thread through Invoke.
		/// </summary>
		private void MaxWindow()
		{
			if (confData.SettingData.eventMax == false)
			{
				return;
			}
			if (this.InvokeRequired)
			{
				SetMaxWindowCallBack smwcb = new SetMaxWindowCallBack(MaxWindow);
				this.Invoke(smwcb,null);
			}
			else
			{
				this.WindowState = FormWindowState.Normal;
				Size ellipse = new Size(26, 20);
				// The clip region becomes a rounded rectangle of the max size with 26 by 20
				// corners, replacing any earlier region.
				System.Drawing.Drawing2D.GraphicsPath region =
					CreateRoundedRectangleForm(
					max.Width,
					max.Height,
					ellipse);

				this.Region = new Region(
				region);

				picMaxA.Hide();
				picMinA.Hide();
				picCloseA.Hide();
				this.Invalidate();
				this.BringToFront();
				// Besides BringToFront and Activate, SetForegroundWindow asks Windows to put this
				// window in front of other applications.
				SetForegroundWindow(this.Handle);
				this.Activate();
			}
		}

		/// <summary>
		/// Moves the selected item one place down by swapping both its screen position and its list
		/// slot with the next item, then saves the whole list. The last item cannot move down.
		/// </summary>
		private void picDown_MouseClick(object sender, MouseEventArgs e)
		{
			if(e.Button != MouseButtons.Left)
			{
				return;
			}
			if (s_currentSelectIpAdapterListItem == null)
			{
				return;
			}

			IpAdapterListItem endItem = adpterList[adpterList.Count - 1];
			if (s_currentSelectIpAdapterListItem.Equals(endItem))
			{
				return;
			}
			// Positions are swapped first so the two items visibly trade places, and the neighbour
			// is repainted.
			Point tmpP=s_currentSelectIpAdapterListItem.Location ;
			int no = adpterList.LastIndexOf(s_currentSelectIpAdapterListItem);
			int swapNo = no + 1;
			(adpterList[no]).Location = (adpterList[swapNo]).Location;
			(adpterList[swapNo]).Location = tmpP;
			(adpterList[swapNo]).Invalidate();
			// The list swap keeps adpterList in the same order as the screen before the whole list
			// is passed to IpAdapterConfigSaveAll.
			IpAdapterListItem tmp = s_currentSelectIpAdapterListItem;
			adpterList[no] = adpterList[swapNo];
			adpterList[swapNo] = tmp;
			confData.IpAdapterConfigSaveAll(adpterList);
		}

		/// <summary>
		/// Mirror of picDown_MouseClick that swaps with the previous item. The first item cannot
		/// move up.
		/// </summary>
		private void picUp_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			if(s_currentSelectIpAdapterListItem == null)
			{
				return;
			}

			IpAdapterListItem endItem = adpterList[0];
			if (s_currentSelectIpAdapterListItem.Equals(endItem))
			{
				return;
			}
			Point tmpP = s_currentSelectIpAdapterListItem.Location;
			int no = adpterList.LastIndexOf(s_currentSelectIpAdapterListItem);
			int swapNo = no - 1;
			(adpterList[no]).Location = (adpterList[swapNo]).Location;
			(adpterList[swapNo]).Location = tmpP;
			(adpterList[swapNo]).Invalidate();
			IpAdapterListItem tmp = s_currentSelectIpAdapterListItem;
			adpterList[no] = adpterList[swapNo];
			adpterList[swapNo] = tmp;
			confData.IpAdapterConfigSaveAll(adpterList);
		}

		/// <summary>
		/// Opens the selected adapter's web page in Internet Explorer. Nothing happens for a
		/// Disconnected or Idle adapter.
		/// </summary>
		private void picSettings_MouseClick(object sender, MouseEventArgs e)
		{
			if (e.Button != MouseButtons.Left)
			{
				return;
			}
			if(s_currentSelectIpAdapterListItem == null)
			{
				return;
			}
			IpAdapterListItem selectItem = s_currentSelectIpAdapterListItem;
			if(selectItem.StatusIconNo == ConnectionStatus.Disconnected)
			{
				return;
			}
			if (selectItem.StatusIconNo == ConnectionStatus.Idle)
			{
				return;
			}
			confData.IpAdapterConfigSaveAll(adpterList);
			AccountInfo info = selectItem.GetUserAccount(false);
			// Builds an https address from the account's server IP and the item's webPortNum.
			string url = "https://" + info.serverIpAddress + ":"
				+ selectItem.webPortNum.ToString() + "/cgi-bin/index.cgi";
			string password = System.Web.HttpUtility.UrlEncode(info.passWord);
			string encodeUserName = System.Web.HttpUtility.UrlEncode(info.userName);
			// User name and password are URL-encoded and appended as query parameters only when
			// the encoded user name is not empty; otherwise the bare page opens.
			if (encodeUserName.Length > 0)
			{
				url = url + "?login_name=" + encodeUserName;
				url = url + "&password=" + password;

				url = url + "&menutype=0"; // 一般ツリー
				
			}
			Process.Start("iexplore.exe", url);
		}

		/// <summary>
		/// Records an option state on the adapter with this connection id. The form's option button
		/// is then updated only if that adapter is the selection; with no selection, the button is
		/// forced off.
		/// </summary>
		private void InterphoneLogic_OptionStatusChanged(int connectionId, bool optionStatus)
		{
			if (connectionId != -1)
			{
				IpAdapterListItem item = getAdapterList(connectionId);
				if (item != null)
				{
					item.option_sw = optionStatus;
				}
			}

			// For example, id 5 arriving while id 7 is selected updates item 5 and returns without
			// repainting, while id -1 with no selection turns the button off.
			if (s_currentSelectIpAdapterListItem == null)
			{
				optionStatus = false;
			}
			else
			{
				if (s_currentSelectIpAdapterListItem.ConnectionID != connectionId)
				{
					return;
				}

			}

			this.option_sw = optionStatus;
			// Four images cover the on and off states, each with or without the left button held
			// on the control.
			if (this.option_sw == true)
			{
				if (this.option_musebutton == MouseButtons.Left)
				{
					this.bmpOption = Resources._4_OPTION_BUTTON_p_on;
				}
				else
				{
					this.bmpOption = Resources._4_OPTION_BUTTON_n_on;
				}
			}
			else
			{
				if (this.option_musebutton == MouseButtons.Left)
				{
					this.bmpOption = Resources._4_OPTION_BUTTON_p;
				}
				else
				{
					this.bmpOption = Resources._4_OPTION_BUTTON_n;
				}
			}
			this.picOption.Invalidate();
		}

		/// <summary>
		/// Follows the same pattern as the option handler, for the lock state and the key button:
		/// store the state on the matching item, then repaint only for the selected item, or force
		/// the button off when nothing is selected.
		/// </summary>
		private void InterphoneLogic_UnlockStatusChanged(int connectionId,
			bool status)
		{

			if (connectionId != -1)
			{
				IpAdapterListItem item = getAdapterList(connectionId);
				if (item != null)
				{
					item.lock_sw = status;
				}
			}

			if (s_currentSelectIpAdapterListItem == null)
			{
				status = false;
			}
			else
			{
				if (s_currentSelectIpAdapterListItem.ConnectionID != connectionId)
				{
					return;
				}

			}

			this.key_sw = status;
			if (this.key_sw == true)
			{
				if (this.key_mousebutton == MouseButtons.Left)
				{
					this.bmpKey = Resources._5_KEY_BUTTON_p;
				}
				else
				{
					this.bmpKey = Resources._5_KEY_BUTTON_n_on;
				}
			}
			else
			{
				if (this.key_mousebutton == MouseButtons.Left)
				{
					this.bmpKey = Resources._5_KEY_BUTTON_n_p;
				}
				else
				{
					this.bmpKey = Resources._5_KEY_BUTTON_n;
				}
			}
			this.picKey.Invalidate();
		}

		/// <summary>
		/// Turns a sensor report into the item's alarm state and message. A sensor that has just
		/// turned on gets a Priority message id. A sensor that was already on sets its plain id
		/// only when no priority id has been set yet.
		/// </summary>
		private void InterphoneLogic_SensorInfoChanged(int connectionid,
			SensorInfo sensorInfo)
		{
			// lockObjSensorChange serialises reports, so two reports never interleave their
			// updates to sensorMsgId and the sensor flags.
			lock (this.lockObjSensorChange)
			{
				IpAdapterListItem item = getAdapterList(connectionid);

				bool sensorFlag = false;
				bool sendBalloonFlag = false;
				// Keeps the previous message id so that an ongoing priority message survives a
				// report with no new trigger.
				SensorMessageId tmpId = item.sensorMsgId;

				item.sensorMsgId = SensorMessageId.None;
				// Sensors are examined in the order M, 4, 3, 2, 1, and later checks overwrite
				// earlier ones, so the lowest-numbered newly triggered sensor wins. Example: M
				// already on and 2 newly on gives PrioritySensor02; sensor 1 already on then
				// leaves it unchanged, because the priority bit is set.
				if (sensorInfo.sensorM == true)
				{
					sensorFlag = true;
					if (item.SensorM == false)
					{
						sendBalloonFlag = true;
						item.sensorMsgId = SensorMessageId.PrioritySensorM;
					}
					else
					{
						item.sensorMsgId = SensorMessageId.SensorM;
					}
				}
				if (sensorInfo.sensor4 == true)
				{
					sensorFlag = true;
					if (item.Sensor4 == false)
					{
						sendBalloonFlag = true;
						item.sensorMsgId = SensorMessageId.PrioritySensor04;
					}
					else
					{
						if ((item.sensorMsgId & SensorMessageId.Priority) != SensorMessageId.Priority)
						{
							item.sensorMsgId = SensorMessageId.Sensor04;
						}
					}
				}
				if (sensorInfo.sensor3 == true)
				{
					sensorFlag = true;
					if (item.Sensor3 == false)
					{
						sendBalloonFlag = true;
						item.sensorMsgId = SensorMessageId.PrioritySensor03;
					}
					else
					{
						if ((item.sensorMsgId & SensorMessageId.Priority) != SensorMessageId.Priority)
						{
							item.sensorMsgId = SensorMessageId.Sensor03;
						}
					}
				}
				if (sensorInfo.sensor2 == true)
				{
					sensorFlag = true;
					if (item.Sensor2 == false)
					{
						sendBalloonFlag = true;
						item.sensorMsgId = SensorMessageId.PrioritySensor02;
					}
					else
					{
						if ((item.sensorMsgId & SensorMessageId.Priority) != SensorMessageId.Priority)
						{
							item.sensorMsgId = SensorMessageId.Sensor02;
						}
					}
				}
				if (sensorInfo.sensor1 == true)
				{
					sensorFlag = true;
					if (item.Sensor1 == false)
					{
						sendBalloonFlag = true;
						item.sensorMsgId = SensorMessageId.PrioritySensor01;
					}
					else
					{
						if ((item.sensorMsgId & SensorMessageId.Priority) != SensorMessageId.Priority)
						{
							item.sensorMsgId = SensorMessageId.Sensor01;
						}
					}
				}
				// No sensor is active: clear this item's alarm flag and message, and stop the
				// alarm sound only if no adapter still has AlarmFlag set.
				if (sensorFlag == false)
				{
					item.AlarmFlag = false;

					item.sensorMsgId = SensorMessageId.None;

					bool alarmCheck = true;
					foreach (IpAdapterListItem tmp in adpterList)
					{
						if (tmp.AlarmFlag == true)
						{
							alarmCheck = false;
						}
					}
					if (alarmCheck)
					{
						StopAlarm(-1);
					}
				}
				else
				{
					// A new trigger raises the alarm, enlarges the window when that setting is on,
					// and may auto-select the item.
					if (sendBalloonFlag)
					{
						if ((item.sensorMsgId & SensorMessageId.Priority) !=
							SensorMessageId.Priority)
						{
							item.sensorMsgId = item.sensorMsgId | SensorMessageId.Priority;
						}
						StartAlarm(item.ConnectionID);
						item.AlarmFlag = true;
						MaxWindow();
						// Auto-selection happens only for an Online item that is not already
						// selected, and only while no adapter is Connected, Trying, Ringing or
						// Getcall, so a call in progress keeps the focus.
						if (item.StatusIconNo == ConnectionStatus.Online)
						{
							if (s_currentSelectIpAdapterListItem == null)
							{
								if (statusFind(new ConnectionStatus[] { 
								ConnectionStatus.Connected, ConnectionStatus.Trying,
								ConnectionStatus.Ringing, ConnectionStatus.Getcall}) == false)
								{
									MouseEventArgs m = new MouseEventArgs(MouseButtons.Left,
									1, 1, 1, 1);
									OnClickListItemAlarm(item, m);
								}

							}
							else
							{
								if (!s_currentSelectIpAdapterListItem.Equals(item))
								{
									if (statusFind(new ConnectionStatus[] { 
									ConnectionStatus.Connected, ConnectionStatus.Trying, ConnectionStatus.Ringing, ConnectionStatus.Getcall}) == false)
									{
										MouseEventArgs m2 = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 1);
										OnClickListItemAlarm(item, m2);
									}
								}
							}
						}
						// With balloons enabled, labelB03 is shown for 10 * 1000 ms, that is 10
						// seconds.
						if (confData.SettingData.eventBalloon)
						{
							notifyIcon1.BalloonTipText = labelB03.Text;
							ShowBalloonTip(10 * 1000);
						}
					}
					else
					{
						// Only sensors that were already on are active: if the previous id was
						// above Priority, the priority bit is put back on the newly chosen id so
						// the message keeps its rank.
						if ((tmpId > SensorMessageId.Priority) &&
							((item.sensorMsgId & SensorMessageId.Priority) != SensorMessageId.Priority))
						{
							item.sensorMsgId = item.sensorMsgId | SensorMessageId.Priority;
						}
					}
				}

				// The stored sensor flags are updated last, because the checks above compare the
				// report with the previous values.
				item.SetSensor1(sensorInfo.sensor1);
				item.SetSensor2(sensorInfo.sensor2);
				item.SetSensor3(sensorInfo.sensor3);
				item.SetSensor4(sensorInfo.sensor4);
				item.SetSensorM(sensorInfo.sensorM);

				picSensor.Invalidate();
				item.Invalidate();

				ShowSensorMessage();
			}
		}

		//センサー着信
		private void StartAlarm(int connectionId)
		{
			// Starts the alarm sound when eventChkSound is on, but first waits for calls to end.
			if (confData.SettingData.eventChkSound == true)
			{
				// Tries up to 10 times, 200 ms apart, about 2 seconds on the calling thread, for
				// no adapter to be in a call state. If one still is after the tenth try, no alarm
				// sound starts.
				for (int i = 0; i < 10; i++)
				{
					if (statusFind(new ConnectionStatus[] { 
					ConnectionStatus.Connected, ConnectionStatus.Trying,
					ConnectionStatus.Ringing, ConnectionStatus.Getcall}) == false)
					{
						soundmanager.StartAlarm(connectionId);

						// With AlarmRingTime -1, the sound starts but no stop timer is set.
						if (getAdapterList(connectionId).AlarmRingTime == -1)
						{
							break;
						}

						// Any earlier timer is disposed, so only one stop timer exists. The new
						// one first fires after 30 seconds and then every 30 seconds, with the
						// connection id as its state.
						if (m_alarmRingTimer != null)
						{
							m_alarmRingTimer.Dispose();
							m_alarmRingTimer = null;
						}
						m_alarmRingTimer = new System.Threading.Timer(AlarmRingTimerCallback,
							connectionId,
							30 * 1000,	// 30秒後にスタート
							30 * 1000); // 30秒間隔でチェックする
				
						break;
					}
					else
					{
						Thread.Sleep(200);
					}
				}
			}
		}

		/// <summary>
		/// Runs on a thread-pool thread from m_alarmRingTimer. It clears the triggering adapter's
		/// AlarmFlag, then stops the sound unless a sensor-valid adapter that is still alarming has
		/// AlarmRingTime -1. In that case it returns and checks again next period.
		/// </summary>
		private void AlarmRingTimerCallback(object state)
		{

			int connectionId = (int)state;

			getAdapterList(connectionId).AlarmFlag = false;

			foreach (IpAdapterListItem adapter in adpterList)
			{
				if (adapter.SensorValid == false)
				{
					continue;
				}

				if (adapter.AlarmFlag == false)
				{
					continue;
				}

				if (adapter.AlarmRingTime == -1)
				{
					return;
				}
			}
			
			soundmanager.StopAlarm(null);

			if (m_alarmRingTimer != null)
			{
				m_alarmRingTimer.Dispose();
				m_alarmRingTimer = null;
			}
		}

		/// <summary>
		/// Shows the overall state as the taskbar button's progress bar. NONE clears the bar; the
		/// other colours fill it to 100 of 100 in the normal, paused or error state, which Windows
		/// draws green, yellow and red. Any exception from the taskbar calls is discarded.
		/// </summary>
		private void UpdateTaskBarIconBackgroundColor(TaskBarBgColor color)
		{
			try
			{
				switch (color)
				{
					case TaskBarBgColor.NONE:
						mTaskbarList.SetProgressValue(this.Handle, 0, 100);
						mTaskbarList.SetProgressState(this.Handle, TBPFLAG.TBPF_NOPROGRESS);
						break;
					case TaskBarBgColor.GREEN:
						mTaskbarList.SetProgressValue(this.Handle, 100, 100);
						mTaskbarList.SetProgressState(this.Handle, TBPFLAG.TBPF_NORMAL);
						break;
					case TaskBarBgColor.YELLOW:
						mTaskbarList.SetProgressValue(this.Handle, 100, 100);
						mTaskbarList.SetProgressState(this.Handle, TBPFLAG.TBPF_PAUSED);
						break;
					case TaskBarBgColor.RED:
						mTaskbarList.SetProgressValue(this.Handle, 100, 100);
						mTaskbarList.SetProgressState(this.Handle, TBPFLAG.TBPF_ERROR);
						break;
					default: break;
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion
	}
}
