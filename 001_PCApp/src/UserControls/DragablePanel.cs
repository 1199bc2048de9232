using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace UserControls
{
	public class DragablePanel : Panel 
	{
		protected override void WndProc( ref Message m )
		{
			if( m.Msg == WM_NCLBUTTONDOWN )
			{
				SetForegroundWindow( this.FindForm().Handle );
			}
			
			base.WndProc( ref m );
		}

		[ DllImport( "user32" ) ]
		public static extern bool SetForegroundWindow( IntPtr hWnd );

		const int WM_NCLBUTTONDOWN = 0xA1;
	}
}
