/*
 * Draws and drives the form's image-based buttons and window controls, and also removes an adapter
 * entry from the context menu and keeps the pan/tilt indicator current. Each button keeps its
 * current image in a bmp* field. MouseDown swaps in the pressed "_p" image, MouseUp puts back the
 * normal "_n" image, and the Paint handler draws whichever image the field holds. MouseMove with
 * the left button held handles a drag off the button by restoring the normal image; for the option
 * and key buttons it also sends the matching release to m_interphoneLogic once. The maximise and
 * reduce clicks swap the form's Region between two rounded shapes and hide or show the first set
 * of window buttons, and timer1 redraws the pan/tilt image only when pantiltState changes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using log4net;

using PCApp.Logic;

namespace PCApp.Forms
{
	public partial class OperationForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Write-only property: assigning a message forwards it to MsgTextSet, and the last value
		/// is kept in showMsg so repeated assignments do nothing.
		/// </summary>
		public string ShowMsg
		{
			set
			{
				// Skips the update when the new text equals the stored one, so setting the same
				// message repeatedly causes no redraw; a null value is compared like any other.
				if(value == showMsg) return;
				showMsg = value;
				// The field is updated before MsgTextSet runs, so any code reached from there that
				// reads showMsg already sees the new text.
				MsgTextSet(value);
			}
		}

        /// <summary>
        /// Context-menu handler that returns an adapter slot to its empty defaults, saves the whole
        /// adapter list and resets the slot's NIC name in m_interphoneLogic. Nothing is changed
        /// when no item is selected, when the selected item's status is anything other than
        /// Disconnected, Idle or Offline, or when the user cancels the confirmation.
        /// </summary>
        private void OnClickDeleteContextMenu(object sender, System.EventArgs e)
        {
           	// Without a selected item there is nothing to check or delete, so the handler returns
           	// silently.
           	if(s_currentSelectIpAdapterListItem == null)
           		return;
           		
            // The item that gets cleared is the control the context menu was opened on, taken from
            // SourceControl; the status checks below read s_currentSelectIpAdapterListItem
            // instead.
            IpAdapterListItem tItem = (IpAdapterListItem)contextMenuStrip1.SourceControl;
                        
            // Deletion is refused while a connection is in any state except Disconnected, Idle or
            // Offline; an error is shown and nothing is changed.
            if(s_currentSelectIpAdapterListItem.StatusIconNo != ConnectionStatus.Disconnected &&
               s_currentSelectIpAdapterListItem.StatusIconNo != ConnectionStatus.Idle &&
               s_currentSelectIpAdapterListItem.StatusIconNo != ConnectionStatus.Offline)
            {
            	ErrMsg.ShowErrMessage(this,ErrorCode.adaptorDeleteErr);
            	return;
            }
            // The question text comes from the hidden labelDelMsg control, and the dialog has an
            // empty title; any result other than OK aborts the deletion.
            string delMsg = labelDelMsg.Text;
            string delTitle = "";
            if(DialogResult.OK != MessageBox.Show(delMsg,
            									  delTitle,
												  MessageBoxButtons.OKCancel,
												  MessageBoxIcon.Question))
            {
            	return;
            }

            // The status check runs again after the modal dialog closes, so a status change while
            // the question was open still blocks the deletion.
            if(s_currentSelectIpAdapterListItem.StatusIconNo != ConnectionStatus.Disconnected &&
               s_currentSelectIpAdapterListItem.StatusIconNo != ConnectionStatus.Idle &&
               s_currentSelectIpAdapterListItem.StatusIconNo != ConnectionStatus.Offline)
		    {
		    	ErrMsg.ShowErrMessage(this,ErrorCode.adaptorDeleteErr);
            	return;                
		    }

            // Each field is put back to a fixed literal default, leaving the slot as an empty,
            // unconfigured entry.
            tItem.BackColor = Color.White;
            tItem.SetIpAddress("");
            tItem.SetAdapterName("");
            tItem.UserId = "";
            tItem.UserPass = "";
            // WAN and PC ports are reset in pairs to the same literal values: 10000 for SIP, 20002
            // for voice and 30002 for video.
            tItem.sipWanPort = "10000";
            tItem.voiceWanPort = "20002";
            tItem.videoWanPort = "30002";
            tItem.sipPcPort = "10000";
            tItem.voicePcPort = "20002";
            tItem.videoPcPort = "30002";
            tItem.macAddress = "";
            tItem.upnpConnectType = NatTravarsalType.UPnP;
            tItem.PcIpAddress = "";
            tItem.wanIpAddress = "";
            tItem.nic = "";
            tItem.SipPassWord = "";
            tItem.portNum = "5060";
            tItem.webPortNum = "443";

            // clear SSL certificate
            tItem.keyFilePath = "";

            // RegFlag is set to true on the cleared slot; what the flag drives is handled outside
            // this file.
            tItem.RegFlag = true;

            // The selection is dropped before saving and repainting, so later handlers see no
            // selected item.
            s_currentSelectIpAdapterListItem = null;
            // Writes every entry of adpterList, the cleared one included, so the stored
            // configuration matches the reset fields.
            confData.IpAdapterConfigSaveAll(adpterList);
			// Repaints picSensor so it reflects the cleared slot.
			picSensor.Invalidate();
            // Uses the cleared item's ConnectionID, so the NIC name is reset for the same slot
            // whose fields were just emptied.
            m_interphoneLogic.ResetNicName(tItem.ConnectionID);
		}

        #region Operate MouseEvent

        #region OPTION
        /// <summary>
        /// While the left button is held and the pointer leaves the option button's bounds, the
        /// image goes back to its unpressed form, and on a live connection that has a key file a
        /// pending left press is released by calling Option(id, false) once. Both bound checks can
        /// run in the same event. An early return when there is no connection skips the final
        /// refresh of the sender.
        /// </summary>
        private void picOption_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only a drag with the left button counts; hovering or other buttons leave the image
            // unchanged.
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Negative coordinates mean the pointer has left through the left or top edge.
                if( e.X < 0 || e.Y < 0 )
                {
                    // option_sw picks the unpressed image: the "_on" variant while the option is
                    // switched on, the plain one otherwise.
                    if(option_sw)
                        bmpOption = PCApp.Properties.Resources._4_OPTION_BUTTON_n_on;
                    else
                        bmpOption = PCApp.Properties.Resources._4_OPTION_BUTTON_n;

                    #region 対面鍵回避
                    // Refresh paints at once rather than waiting as Invalidate would, so the
                    // unpressed image shows before the call to m_interphoneLogic.
                    picOption.Refresh();

                    // A ConnectionId() of -1 is treated as no connection, so only the image is
                    // restored and nothing is sent.
                    if (ConnectionId() == -1)
                    {
                        return;
                    }

                    // The release is sent only when the selected item has a non-empty keyFilePath
                    // and option_musebutton still records a left press. Resetting that flag on the
                    // next line makes the release go out once per press, even though MouseMove
                    // keeps firing while the pointer stays outside.
                    if (s_currentSelectIpAdapterListItem.keyFilePath != null && s_currentSelectIpAdapterListItem.keyFilePath.Length != 0 && option_musebutton == MouseButtons.Left)
                    {
                        // The false argument is passed here as the release that matches the
                        // earlier press.
                        m_interphoneLogic.Option(ConnectionId(), false);
                        option_musebutton = MouseButtons.None;
                    }
                    #endregion
                }
                // A pointer past the width or height has left through the right or bottom edge; a
                // point exactly on the edge (e.X == Width) is not counted. The body repeats the
                // top/left branch.
                if( e.Y > ((System.Windows.Forms.PictureBox)sender).Height || e.X > ((System.Windows.Forms.PictureBox)sender).Width)
                {
                    if(option_sw)
                        bmpOption = PCApp.Properties.Resources._4_OPTION_BUTTON_n_on;
                    else
                        bmpOption = PCApp.Properties.Resources._4_OPTION_BUTTON_n;

                    #region 対面鍵回避
                    picOption.Refresh();

                    if (ConnectionId() == -1)
                    {
                        return;
                    }

                    if (s_currentSelectIpAdapterListItem.keyFilePath != null && s_currentSelectIpAdapterListItem.keyFilePath.Length != 0 && option_musebutton == MouseButtons.Left)
                    {
                        m_interphoneLogic.Option(ConnectionId(), false);
                        option_musebutton = MouseButtons.None;
                    }
                    #endregion
                }
            }
            ((System.Windows.Forms.PictureBox)sender).Refresh();
        }
        #endregion

        #region KEY
        /// <summary>
        /// Same drag-off handling as the option button but for the key button: restores the key
        /// image chosen by key_sw and, on a live connection with a key file, calls Unlock(id,
        /// false) once and clears key_mousebutton. Unlike the option handler there is no extra
        /// refresh at the end.
        /// </summary>
        private void picKey_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if( e.X < 0 || e.Y < 0 )
                {
                    if(key_sw)
                        bmpKey = PCApp.Properties.Resources._5_KEY_BUTTON_n_on;
                    else
                        bmpKey = PCApp.Properties.Resources._5_KEY_BUTTON_n;

                    #region 対面鍵回避
                    ((System.Windows.Forms.PictureBox)sender).Refresh();

                    if (ConnectionId() == -1)
                    {
                        return;
                    }

                    // As with the option button, key_mousebutton must still hold Left, so the
                    // unlock release is sent at most once per press.
                    if (s_currentSelectIpAdapterListItem.keyFilePath != null && s_currentSelectIpAdapterListItem.keyFilePath.Length != 0 && key_mousebutton == MouseButtons.Left)
                    {
                        m_interphoneLogic.Unlock(ConnectionId(), false);
                        key_mousebutton = MouseButtons.None;
                    }
                    #endregion
                }
                if( e.Y > ((System.Windows.Forms.PictureBox)sender).Height || e.X > ((System.Windows.Forms.PictureBox)sender).Width)
                {
                    if(key_sw)
                        bmpKey = PCApp.Properties.Resources._5_KEY_BUTTON_n_on;
                    else
                        bmpKey = PCApp.Properties.Resources._5_KEY_BUTTON_n;

                    #region 対面鍵回避
                    ((System.Windows.Forms.PictureBox)sender).Refresh();

                    if (ConnectionId() == -1)
                    {
                        return;
                    }

                    // In this branch the flag is cleared before Unlock is called; the other branch
                    // clears it afterwards.
                    if (s_currentSelectIpAdapterListItem.keyFilePath != null && s_currentSelectIpAdapterListItem.keyFilePath.Length != 0 && key_mousebutton == MouseButtons.Left)
                    {
                        key_mousebutton = MouseButtons.None;
                        m_interphoneLogic.Unlock(ConnectionId(), false);
                    }
                    #endregion
                }
            }
        }
        #endregion

        #region ADJUST ボタン
        /// <summary>
        /// Restores the adjust button's normal image when a left-button drag leaves its bounds on
        /// any edge, and Invalidate queues the repaint. No command is sent.
        /// </summary>
        private void picAdjust_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if( e.X < 0 || e.Y < 0 )
                {
                    bmpAdjust = PCApp.Properties.Resources._6_ADJUSTBUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
                if( e.Y > ((System.Windows.Forms.PictureBox)sender).Height || e.X > ((System.Windows.Forms.PictureBox)sender).Width)
                {
                    bmpAdjust = PCApp.Properties.Resources._6_ADJUSTBUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
            }
        }
        #endregion

        #region ZOOM WIDE
        /// <summary>
        /// Same drag-off image restore for the zoom-wide button; there is no other effect.
        /// </summary>
        private void picZoomW_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if( e.X < 0 || e.Y < 0 )
                {
                    bmpZoomW = PCApp.Properties.Resources._12_ZOOM_WIDE_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
                if( e.Y > ((System.Windows.Forms.PictureBox)sender).Height || e.X > ((System.Windows.Forms.PictureBox)sender).Width)
                {
                    bmpZoomW = PCApp.Properties.Resources._12_ZOOM_WIDE_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
            }
        }
        #endregion

        #region CALL
        /// <summary>
        /// Same drag-off image restore for the call button; there is no other effect.
        /// </summary>
        private void picCall_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if( e.X < 0 || e.Y < 0 )
                {
                    bmpCall = PCApp.Properties.Resources._7_CALL_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
                if( e.Y > ((System.Windows.Forms.PictureBox)sender).Height || e.X > ((System.Windows.Forms.PictureBox)sender).Width)
                {
                    bmpCall = PCApp.Properties.Resources._7_CALL_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
            }
        }
        #endregion

        #region MONITOR
        /// <summary>
        /// Same drag-off image restore for the monitor button; there is no other effect.
        /// </summary>
        private void picMonitor_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if( e.X < 0 || e.Y < 0 )
                {
                    bmpMonitor = PCApp.Properties.Resources._8_MONITOR_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
                if( e.Y > ((System.Windows.Forms.PictureBox)sender).Height || e.X > ((System.Windows.Forms.PictureBox)sender).Width)
                {
                    bmpMonitor = PCApp.Properties.Resources._8_MONITOR_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
            }
        }
        #endregion

        #region PLAY
        /// <summary>
        /// Drag-off handling for the play button: restores the image and also clears
        /// play_mousebutton, so a press that leaves the button is no longer recorded as pending.
        /// </summary>
        private void picPlay_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if( e.X < 0 || e.Y < 0 )
                {
                    // While play_sw is set, the normal image is the "_off" variant rather than
                    // "_n".
                    if(play_sw)
                        bmpPlay = PCApp.Properties.Resources._14_PLAY_BUTTON_off;
                    else
                    bmpPlay = PCApp.Properties.Resources._14_PLAY_BUTTON_n;

                    // play_mousebutton is cleared even when no press was recorded; it is only ever
                    // set to None here.
                    play_mousebutton = MouseButtons.None;

                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
                if( e.Y > ((System.Windows.Forms.PictureBox)sender).Height || e.X > ((System.Windows.Forms.PictureBox)sender).Width)
                {
                    if(play_sw)
                        bmpPlay = PCApp.Properties.Resources._14_PLAY_BUTTON_off;
                    else
                    bmpPlay = PCApp.Properties.Resources._14_PLAY_BUTTON_n;
                    play_mousebutton = MouseButtons.None;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
            }
        }
        #endregion

        #region PCSETTING
        /// <summary>
        /// Drag-off restore for the PC setting button, the counterpart of its MouseUp, for when the
        /// release happens outside the control.
        /// </summary>
        private void picPcSetting_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if( e.X < 0 || e.Y < 0 )
                {
                    bmpPcSetting = PCApp.Properties.Resources._15_PC_SETTING_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
                if( e.Y > ((System.Windows.Forms.PictureBox)sender).Height || e.X > ((System.Windows.Forms.PictureBox)sender).Width)
                {
                    bmpPcSetting = PCApp.Properties.Resources._15_PC_SETTING_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
            }
        }
        #endregion

        /// <summary>
        /// Drag-off restore for the down button's normal image.
        /// </summary>
        private void picDown_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if( e.X < 0 || e.Y < 0 )
                {
                    bmpDown = PCApp.Properties.Resources._17_DOWN_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
                if( e.Y > ((System.Windows.Forms.PictureBox)sender).Height || e.X > ((System.Windows.Forms.PictureBox)sender).Width)
                {
                    bmpDown = PCApp.Properties.Resources._17_DOWN_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
            }
        }

        /// <summary>
        /// Drag-off restore for the up button's normal image.
        /// </summary>
        private void picUp_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if( e.X < 0 || e.Y < 0 )
                {
                    bmpUp = PCApp.Properties.Resources._18_UP_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
                if( e.Y > ((System.Windows.Forms.PictureBox)sender).Height || e.X > ((System.Windows.Forms.PictureBox)sender).Width)
                {
                    bmpUp = PCApp.Properties.Resources._18_UP_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
            }
        }

        #region SETTING
        /// <summary>
        /// Drag-off restore for the settings button's normal image.
        /// </summary>
        private void picSettings_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if( e.X < 0 || e.Y < 0 )
                {
                    bmpSetting = PCApp.Properties.Resources._19_SETTING_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }

                if( e.Y > ((System.Windows.Forms.PictureBox)sender).Height || e.X > ((System.Windows.Forms.PictureBox)sender).Width)
                {
                    bmpSetting = PCApp.Properties.Resources._19_SETTING_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
            }
        }
        #endregion

        #region MINA ボタン
        /// <summary>
        /// Drag-off restore for the first minimise button's normal image.
        /// </summary>
        private void picMinA_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if( e.X < 0 || e.Y < 0 )
                {
                    bmpMinA = PCApp.Properties.Resources._21_1_MIN_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
                if( e.Y > ((System.Windows.Forms.PictureBox)sender).Height || e.X > ((System.Windows.Forms.PictureBox)sender).Width)
                {
                    bmpMinA = PCApp.Properties.Resources._21_1_MIN_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
            }
        }

        /// <summary>
        /// Draws the current minimise image onto the control with the key color made transparent.
        /// </summary>
        private void picMinA_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // MakeTransparent changes the bitmap in place, so it runs on every paint; this also
            // covers an image field that was just swapped for another resource.
            bmpMinA.MakeTransparent(traColor);
            // The image is stretched to the control's full client size, whatever the bitmap's own
            // size is.
            e.Graphics.DrawImage(bmpMinA, 0, 0, ((System.Windows.Forms.PictureBox)sender).Size.Width, ((System.Windows.Forms.PictureBox)sender).Size.Height);
        }
        #endregion

        #region MAX ボタン
        /// <summary>
        /// Drag-off restore for the maximise button's normal image.
        /// </summary>
        private void picMaxA_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if( e.X < 0 || e.Y < 0 )
                {
                    bmpMaxA = PCApp.Properties.Resources._24_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
                if( e.Y > ((System.Windows.Forms.PictureBox)sender).Height || e.X > ((System.Windows.Forms.PictureBox)sender).Width)
                {
                    bmpMaxA = PCApp.Properties.Resources._24_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
            }
        }
        /// <summary>
        /// Paints the maximise image with traColor made transparent and stretched to the control.
        /// </summary>
        private void picMaxA_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            bmpMaxA.MakeTransparent(traColor);
            e.Graphics.DrawImage(bmpMaxA, 0, 0, ((System.Windows.Forms.PictureBox)sender).Size.Width, ((System.Windows.Forms.PictureBox)sender).Size.Height);
        }
        #endregion

        #region CLOSE ボタン
        /// <summary>
        /// Drag-off restore for the first close button's normal image.
        /// </summary>
        private void picCloseA_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if( e.X < 0 || e.Y < 0 )
                {
                    bmpCloseA = PCApp.Properties.Resources._23_1_CLOSE_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
                if( e.Y > ((System.Windows.Forms.PictureBox)sender).Height || e.X > ((System.Windows.Forms.PictureBox)sender).Width)
                {
                    bmpCloseA = PCApp.Properties.Resources._23_1_CLOSE_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
            }
        }
        /// <summary>
        /// Paints the first close image with traColor made transparent and stretched to the
        /// control.
        /// </summary>
        private void picCloseA_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            bmpCloseA.MakeTransparent(traColor);
            e.Graphics.DrawImage(bmpCloseA, 0, 0, ((System.Windows.Forms.PictureBox)sender).Size.Width, ((System.Windows.Forms.PictureBox)sender).Size.Height);
        }
        #endregion

        #region MINB ボタン
        /// <summary>
        /// Drag-off restore for the second minimise button's normal image.
        /// </summary>
        private void picMinB_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if( e.X < 0 || e.Y < 0 )
                {
                    bmpMinB = PCApp.Properties.Resources._21_2_MIN_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
                if( e.Y > ((System.Windows.Forms.PictureBox)sender).Height || e.X > ((System.Windows.Forms.PictureBox)sender).Width)
                {
                    bmpMinB = PCApp.Properties.Resources._21_2_MIN_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
            }
        }
        /// <summary>
        /// Paints the second minimise image with traColor made transparent and stretched to the
        /// control.
        /// </summary>
        private void picMinB_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            bmpMinB.MakeTransparent(traColor);
            e.Graphics.DrawImage(bmpMinB, 0, 0, ((System.Windows.Forms.PictureBox)sender).Size.Width, ((System.Windows.Forms.PictureBox)sender).Size.Height);
        }
        #endregion

        #region REDUCE ボタン
        /// <summary>
        /// Drag-off restore for the reduce button's normal image.
        /// </summary>
        private void picReduce_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if( e.X < 0 || e.Y < 0 )
                {
                    bmpReduce = PCApp.Properties.Resources._22_MIN_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
                if( e.Y > ((System.Windows.Forms.PictureBox)sender).Height || e.X > ((System.Windows.Forms.PictureBox)sender).Width)
                {
                    bmpReduce = PCApp.Properties.Resources._22_MIN_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
            }
        }
        /// <summary>
        /// Paints the reduce image with traColor made transparent and stretched to the control.
        /// </summary>
        private void picReduce_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            bmpReduce.MakeTransparent(traColor);
            e.Graphics.DrawImage(bmpReduce, 0, 0, ((System.Windows.Forms.PictureBox)sender).Size.Width, ((System.Windows.Forms.PictureBox)sender).Size.Height);
        }
        #endregion

        #region CLOSEB ボタン
        /// <summary>
        /// Drag-off restore for the second close button's normal image.
        /// </summary>
        private void picCloseB_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if( e.X < 0 || e.Y < 0 )
                {
                    bmpCloseB = PCApp.Properties.Resources._23_2_CLOSE_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
                if( e.Y > ((System.Windows.Forms.PictureBox)sender).Height || e.X > ((System.Windows.Forms.PictureBox)sender).Width)
                {
                    bmpCloseB = PCApp.Properties.Resources._23_2_CLOSE_BUTTON_n;
                    ((System.Windows.Forms.PictureBox)sender).Invalidate();
                }
            }
        }
        /// <summary>
        /// Paints the second close image with traColor made transparent and stretched to the
        /// control.
        /// </summary>
        private void picCloseB_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            bmpCloseB.MakeTransparent(traColor);
            e.Graphics.DrawImage(bmpCloseB, 0, 0, ((System.Windows.Forms.PictureBox)sender).Size.Width, ((System.Windows.Forms.PictureBox)sender).Size.Height);
        }
        #endregion

        #endregion


        #region MouseEvent

        /// <summary>
        /// Shows the pressed image only for the left button, matching the MouseMove handlers, which
        /// also react only to a held left button.
        /// </summary>
        private void picPcSetting_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            bmpPcSetting = PCApp.Properties.Resources._15_PC_SETTING_BUTTON_p;
            ((System.Windows.Forms.PictureBox)sender).Invalidate();
        }

        /// <summary>
        /// Restores the normal image on a left release; the setting action itself is not started
        /// here.
        /// </summary>
        private void picPcSetting_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            bmpPcSetting = PCApp.Properties.Resources._15_PC_SETTING_BUTTON_n;
            ((System.Windows.Forms.PictureBox)sender).Invalidate();
        }


        /// <summary>
        /// Unlike the window buttons, this paint does not call MakeTransparent, so the bitmap is
        /// drawn as is, stretched to the control.
        /// </summary>
        private void picPcSetting_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            e.Graphics.DrawImage(bmpPcSetting, 0, 0, ((System.Windows.Forms.PictureBox)sender).Size.Width, ((System.Windows.Forms.PictureBox)sender).Size.Height);
        }

        /// <summary>
        /// Left press shows the down button's pressed image.
        /// </summary>
        private void picDown_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            bmpDown = PCApp.Properties.Resources._17_DOWN_BUTTON_p;
            ((System.Windows.Forms.PictureBox)sender).Invalidate();
        }

        /// <summary>
        /// There is no button check here, so releasing any mouse button restores the normal down
        /// image.
        /// </summary>
        private void picDown_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
			bmpDown = PCApp.Properties.Resources._17_DOWN_BUTTON_n;
			((System.Windows.Forms.PictureBox)sender).Invalidate();
        }

        /// <summary>
        /// Draws the current down image without transparency, stretched to the control.
        /// </summary>
        private void picDown_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            e.Graphics.DrawImage(bmpDown, 0, 0, ((System.Windows.Forms.PictureBox)sender).Size.Width, ((System.Windows.Forms.PictureBox)sender).Size.Height);
        }

        /// <summary>
        /// Left press shows the up button's pressed image.
        /// </summary>
        private void picUp_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            bmpUp = PCApp.Properties.Resources._18_UP_BUTTON_p;
            ((System.Windows.Forms.PictureBox)sender).Invalidate();
        }

        /// <summary>
        /// Like the down button, any mouse button release restores the normal up image.
        /// </summary>
        private void picUp_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
			bmpUp = PCApp.Properties.Resources._18_UP_BUTTON_n;
			((System.Windows.Forms.PictureBox)sender).Invalidate();
        }

        /// <summary>
        /// Draws the current up image without transparency, stretched to the control.
        /// </summary>
        private void picUp_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            e.Graphics.DrawImage(bmpUp, 0, 0, ((System.Windows.Forms.PictureBox)sender).Size.Width, ((System.Windows.Forms.PictureBox)sender).Size.Height);
        }

        /// <summary>
        /// Left press shows the settings button's pressed image.
        /// </summary>
        private void picSettings_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            bmpSetting = PCApp.Properties.Resources._19_SETTING_BUTTON_p;
            ((System.Windows.Forms.PictureBox)sender).Invalidate();
        }

        /// <summary>
        /// Only a left release restores the normal settings image; a right release leaves the
        /// pressed image in place.
        /// </summary>
        private void picSettings_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }

            bmpSetting = PCApp.Properties.Resources._19_SETTING_BUTTON_n;
            ((System.Windows.Forms.PictureBox)sender).Invalidate();
        }

        /// <summary>
        /// Draws the current settings image without transparency, stretched to the control.
        /// </summary>
        private void picSettings_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            e.Graphics.DrawImage(bmpSetting, 0, 0, ((System.Windows.Forms.PictureBox)sender).Size.Width, ((System.Windows.Forms.PictureBox)sender).Size.Height);
        }

        /// <summary>
        /// Minimises the form. The handler does not check which mouse button caused the click.
        /// </summary>
        private void picMinA_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            #region 縮小の仕方修正
            this.WindowState = FormWindowState.Minimized;
            #endregion 縮小の仕方修正
        }


        /// <summary>
        /// Left press shows the first minimise button's pressed image.
        /// </summary>
        private void picMinA_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            bmpMinA = PCApp.Properties.Resources._21_1_MIN_BUTTON_p;
            ((System.Windows.Forms.PictureBox)sender).Invalidate();
        }


        /// <summary>
        /// Left release restores the first minimise button's normal image.
        /// </summary>
        private void picMinA_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            bmpMinA = PCApp.Properties.Resources._21_1_MIN_BUTTON_n;
            ((System.Windows.Forms.PictureBox)sender).Invalidate();
        }

        #region MAXボタンクリック処理

        /// <summary>
        /// Switches the form to its larger outline by clipping it to a rounded rectangle the size
        /// of max, then hides the minimise, maximise and close buttons of the first set.
        /// picReduce_MouseClick does the reverse.
        /// </summary>
        private void picMaxA_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
        	// Regionを変更する。
        	Size cornerRect = new Size(26, 20);
            // The 26 by 20 size is handed to CreateRoundedRectangleForm as its corner argument
            // together with the max dimensions.
            GraphicsPath path1 = CreateRoundedRectangleForm(max.Width, max.Height, cornerRect);
            // The old Region is held until the new one is assigned, so the form never refers to a
            // disposed region.
            Region oldRegion = this.Region;
            this.Region = new Region(path1);
            path1.Dispose();
            // The old region is disposed once it is no longer in use; on the first switch it may
            // be null.
            if (oldRegion != null) oldRegion.Dispose();
            this.Invalidate();

            // The first set of window buttons is hidden in this larger outline, so clicks have to
            // go to the second set (MinB, Reduce, CloseB).
            picMaxA.Hide();
            picMinA.Hide();
            picCloseA.Hide();

            // Refresh repaints the form at once, after the Invalidate above and after the buttons
            // are hidden.
            this.Refresh();

        }

        #endregion
 
        /// <summary>
        /// Left press shows the maximise button's pressed image.
        /// </summary>
        private void picMaxA_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            bmpMaxA = PCApp.Properties.Resources._24_BUTTON_p;
            ((System.Windows.Forms.PictureBox)sender).Invalidate();
        }


        /// <summary>
        /// Left release restores the maximise button's normal image.
        /// </summary>
        private void picMaxA_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            bmpMaxA = PCApp.Properties.Resources._24_BUTTON_n;
            ((System.Windows.Forms.PictureBox)sender).Invalidate();

        }
        /// <summary>
        /// Closes the form from the first close button. The tray icon is disposed before Close so
        /// it is removed even if closing is cancelled or delayed.
        /// </summary>
        private void picCloseA_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            notifyIcon1.Dispose();

            Close();
        }

        /// <summary>
        /// Left press shows the first close button's pressed image.
        /// </summary>
        private void picCloseA_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            bmpCloseA = PCApp.Properties.Resources._23_1_CLOSE_BUTTON_p;
            ((System.Windows.Forms.PictureBox)sender).Invalidate();
        }


        /// <summary>
        /// Left release restores the first close button's normal image.
        /// </summary>
        private void picCloseA_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            bmpCloseA = PCApp.Properties.Resources._23_1_CLOSE_BUTTON_n;
            ((System.Windows.Forms.PictureBox)sender).Invalidate();
        }

        /// <summary>
        /// Minimises the form from the second set of window buttons, whatever mouse button was
        /// clicked.
        /// </summary>
        private void picMinB_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            #region 縮小の仕方修正
            this.WindowState = FormWindowState.Minimized;
            #endregion 縮小の仕方修正
        }


        /// <summary>
        /// Left press shows the second minimise button's pressed image.
        /// </summary>
        private void picMinB_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            bmpMinB = PCApp.Properties.Resources._21_2_MIN_BUTTON_p;
            ((System.Windows.Forms.PictureBox)sender).Invalidate();
        }


        /// <summary>
        /// Left release restores the second minimise button's normal image.
        /// </summary>
        private void picMinB_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            bmpMinB = PCApp.Properties.Resources._21_2_MIN_BUTTON_n;
            ((System.Windows.Forms.PictureBox)sender).Invalidate();
        }

        /// <summary>
        /// Returns the form to its smaller rounded outline, the size of min, and shows the first
        /// set of window buttons again. The region swap and disposal follow the same order as in
        /// picMaxA_MouseClick.
        /// </summary>
        private void picReduce_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {	
            Size cornerRect =new Size(26, 20);
            // Uses the same 26 by 20 corner size as the maximised outline, so only the overall
            // size changes between the two states.
            GraphicsPath path2 = CreateRoundedRectangleForm(min.Width, min.Height, cornerRect);
            Region oldRegion = this.Region;
            this.Region = new Region(path2);
            path2.Dispose();
            if (oldRegion != null) oldRegion.Dispose();
            this.Invalidate();

            // Showing the first set again restores the buttons hidden by picMaxA_MouseClick.
            picMaxA.Show();
            picMinA.Show();
            picCloseA.Show();
        }


        /// <summary>
        /// Left press shows the reduce button's pressed image.
        /// </summary>
        private void picReduce_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            bmpReduce = PCApp.Properties.Resources._22_MIN_BUTTON_p;
            ((System.Windows.Forms.PictureBox)sender).Invalidate();
        }

        /// <summary>
        /// Left release restores the reduce button's normal image.
        /// </summary>
        private void picReduce_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            bmpReduce = PCApp.Properties.Resources._22_MIN_BUTTON_n;
            ((System.Windows.Forms.PictureBox)sender).Invalidate();
        }

        /// <summary>
        /// Closes the form from the second close button, disposing the tray icon first as the first
        /// close button does.
        /// </summary>
        private void picCloseB_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
			// Any exception from disposing or closing is caught and discarded, so this click never
			// raises an error to the caller.
			try
			{
				notifyIcon1.Dispose();
				Close();
			}
			catch(Exception)
			{
			}
        }


        /// <summary>
        /// Left press shows the second close button's pressed image.
        /// </summary>
        private void picCloseB_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            bmpCloseB = PCApp.Properties.Resources._23_2_CLOSE_BUTTON_p;
            ((System.Windows.Forms.PictureBox)sender).Invalidate();
        }

        /// <summary>
        /// Left release restores the second close button's normal image.
        /// </summary>
        private void picCloseB_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if(e.Button != System.Windows.Forms.MouseButtons.Left)
            {
                return;
            }
            bmpCloseB = PCApp.Properties.Resources._23_2_CLOSE_BUTTON_n;
            ((System.Windows.Forms.PictureBox)sender).Invalidate();
        }
        #endregion


        #region Timer
  		/// <summary>
  		/// Polls pantiltState on each tick and changes the pan/tilt image only when the value
  		/// differs from the last one shown. For example, Up followed by Up does nothing, while Up
  		/// followed by Left picks the left image and repaints picPanTilt.
  		/// </summary>
  		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// pantiltStateSince remembers the last state applied, so a tick with no change skips
			// both the lookup and the repaint.
			if(pantiltStateSince != pantiltState)
			{
				// The remembered value is updated before the image is chosen, so the next tick
				// compares against this state.
				pantiltStateSince = pantiltState;
					switch(pantiltState)
					{
						case (int)PanTiltDirectionType.Down: // 下
							bmpPantilt = PCApp.Properties.Resources._11_PAN_TILT_D;
							break;
						case (int)PanTiltDirectionType.Up: // 上
							bmpPantilt = PCApp.Properties.Resources._11_PAN_TILT_U;
							break;
						case (int)PanTiltDirectionType.Right: // 右
							bmpPantilt = PCApp.Properties.Resources._11_PAN_TILT_R;
							break;
						case (int)PanTiltDirectionType.Left: // 左
							bmpPantilt = PCApp.Properties.Resources._11_PAN_TILT_L;
							break;
						case (int)PanTiltDirectionType.LeftDown: // 左下
							bmpPantilt = PCApp.Properties.Resources._11_PAN_TILT_LD;
							break;
						case (int)PanTiltDirectionType.LeftUp: // 左上
							bmpPantilt = PCApp.Properties.Resources._11_PAN_TILT_LU;
							break;
						case (int)PanTiltDirectionType.RightDown: // 右下
							bmpPantilt = PCApp.Properties.Resources._11_PAN_TILT_RD;
							break;
						case (int)PanTiltDirectionType.RightUp: // 右上
							bmpPantilt = PCApp.Properties.Resources._11_PAN_TILT_RU;
							break;
						// Any value that is not one of the eight directions, including a neutral
						// or unknown state, shows the normal image.
						default:
							bmpPantilt = PCApp.Properties.Resources._11_PAN_TILT_n;
							break;
					}
					// Only picPanTilt is invalidated, and only after a change, so idle ticks cause
					// no painting.
					picPanTilt.Invalidate();
			}
		}
		#endregion

		#region -- Paint --
		/// <summary>
		/// Paints the icon image with traColor made transparent and stretched to the control's
		/// size.
		/// </summary>
		private void picIcon_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            bmpIcon.MakeTransparent(traColor);
            e.Graphics.DrawImage(bmpIcon, 0, 0, ((System.Windows.Forms.PictureBox)sender).Size.Width, ((System.Windows.Forms.PictureBox)sender).Size.Height);
		}

		/// <summary>
		/// Paints the title image with traColor made transparent and stretched to the control's
		/// size.
		/// </summary>
		private void picTitle_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
            bmpTitle.MakeTransparent(traColor);
            e.Graphics.DrawImage(bmpTitle, 0, 0, ((System.Windows.Forms.PictureBox)sender).Size.Width, ((System.Windows.Forms.PictureBox)sender).Size.Height);
		}
		#endregion
	}
}
