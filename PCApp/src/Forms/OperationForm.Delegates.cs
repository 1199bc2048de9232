/*
 * Declares two private void delegate types for OperationForm: SetVideoImageCallback takes an Image
 * and UpdateTaskBarIconCallBack takes a TaskBarBgColor, so methods with those single-argument
 * signatures can be wrapped and passed around.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Management;
using Microsoft.Win32;
using PCApp.Commons;
using PCApp.Logic;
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
        private delegate void SetVideoImageCallback(Image image);
        private delegate void UpdateTaskBarIconCallBack(TaskBarBgColor color);
        #endregion
    } // class OperationForm
}// namespace PCApp.Forms
