/*
 * Brings the panel's containing form to the foreground through user32 when it receives a
 * non-client left-button-down message.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace PCApp.Forms
{
	public partial class DragablePanel : Panel 
	{
		private void BringFormForward( ref Message m )
		{
			if( m.Msg == WM_NCLBUTTONDOWN )
			{
				SetForegroundWindow( this.FindForm().Handle );
			}
		}

		[ DllImport( "user32" ) ]
		public static extern bool SetForegroundWindow( IntPtr hWnd );

		/// <summary>
		/// Windows message id for a left-button press outside the client area.
		/// </summary>
		const int WM_NCLBUTTONDOWN = 0xA1;
	}
}
