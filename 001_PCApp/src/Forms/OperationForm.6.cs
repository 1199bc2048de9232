using System;
using System.Drawing;
using System.Windows.Forms;
using System.Management;
using Microsoft.Win32;
using Seraphim.Devices.Audio;
using Seraphim.Devices.Audio.Extensions;
using Seraphim.Devices.Video.Dshow;
using PCApp.Commons;
using PCApp.Logic;
using PCApp.Exceptions;
using PCApp.Logic.DeviceAdapter;
using VideoConverter;
using JANUS.Streaming;
using System.Drawing.Drawing2D;
using PCApp.Util.Recorder;
using PCApp.Util.UPnP;

namespace PCApp.Forms
{
    /// <summary>
    /// OperationForm
    /// </summary>
    public partial class OperationForm : Form
    {
        #region Delegate function.
        private delegate void SetVideoImageCallback(Image iamge);
        private delegate void SetMsgTextCallBack(string text);
        private delegate void UpdateTaskBarIconCallBack(TaskBarBgColor color);
        private delegate void SetMaxWindowCallBack();
        #endregion
    } // class OperationForm
}// namespace PCApp.Forms
