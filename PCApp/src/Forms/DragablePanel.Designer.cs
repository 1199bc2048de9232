namespace PCApp.Forms
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using PCApp.Properties;

    public partial class DragablePanel : Panel
    {
        private IContainer components;
        private Panel panel1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();

            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(24)))), ((int)(((byte)(255)))), ((int)(((byte)(0)))));
            this.panel1.BackgroundImage = Resources._25_BACKIMAGE_MIN;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";

            this.panel1.Size = new System.Drawing.Size(390, 717);
            this.panel1.TabIndex = 0;
            this.ResumeLayout(false);

        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            BringFormForward(ref m);
            base.WndProc(ref m);

            if (m.Msg == 0x84)
            {
                if (m.Result.ToInt32() == 0x1)
                {
                    m.Result = ((System.IntPtr)(-1));
                }
            }
        }

        public DragablePanel()
        {
            this.InitializeComponent();
        }
    }
}
