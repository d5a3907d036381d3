using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SHDocVw;
using Microsoft.Win32;

namespace WatchIECSharp
{
	/// <summary>
	/// Hidden form that launches Internet Explorer and screens its pop-up windows.
	/// </summary>
	public partial class frmWatchIE : System.Windows.Forms.Form
	{
		/// <summary>
		/// Main browser window; its Quit event ends the application.
		/// </summary>
		private InternetExplorer IE;
		/// <summary>
		/// Latest pop-up browser. Only one is tracked, so a second pop-up replaces the reference
		/// before the first is screened.
		/// </summary>
		private InternetExplorer IEx;
		private System.Windows.Forms.Button launchButton;
	
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public frmWatchIE()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
  		launchButton_AttachHandlers();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
		  launchButton_DetachHandlers();
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      this.launchButton = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // launchButton
      // 
      this.launchButton.Location = new System.Drawing.Point(56, 88);
      this.launchButton.Name = "launchButton";
      this.launchButton.Size = new System.Drawing.Size(144, 32);
      this.launchButton.TabIndex = 0;
      this.launchButton.Text = "Launch";
      // 
      // frmWatchIE
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(292, 266);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                   this.launchButton});
      this.Name = "frmWatchIE";
      this.ShowInTaskbar = false;
      this.Text = "WatchIE";
      this.ResumeLayout(false);

    }
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args) 
		{
      // args[0] is the pop-up URL when this process was started by another instance for an allowed
      // pop-up.
      if (args.Length > 0)
      {
        Utilities.OpenSite = args[0];
        Utilities.SitePassed = true;
      }
			Application.Run(new frmWatchIE());
		}

    protected void launchButton_Click(object sender, System.EventArgs e)
    {
      // Launch starts a fresh browser that goes to the home page, not to any URL passed on the
      // command line.
      IE = new InternetExplorerClass();
      IE_AttachHandlers();
      IE.GoHome();
      IE.Visible = true;
      this.Visible = false;
    }

    protected override void OnLoad(EventArgs e)
    {
      // Create the Browser
      IE = new InternetExplorerClass();
      IE_AttachHandlers();
      // Empty placeholders for Navigate's optional by-ref COM arguments.
      object oFlags = new object();
      object oTargetFrameName = new object();
      object oPostData = new object();
      object oHeaders = new object();
      // Open the Site if one was passed in
      if (Utilities.SitePassed == true)
      {
        IE.Navigate(Utilities.OpenSite, ref oFlags, ref oTargetFrameName, ref oPostData, ref oHeaders);
        // Cleared so a later launch does not reopen the same site.
        Utilities.SitePassed = false;
      }
      else
      {
        IE.GoHome();
      }
      // Make the Browser Visible
      IE.Visible = true;
      // Brings the browser in front of this hidden form.
      Utilities.SetForegroundWindow(IE.HWND);
      // Read the Banned List
      Utilities.ReadBans();
    }

    /// <summary>
    /// Keeps the host form hidden whenever Windows activates it.
    /// </summary>
    protected override void OnActivated(EventArgs e)
    {
      this.Visible = false;
    }

    /// <summary>
    /// Handing IEx back through ppDisp makes the pop-up load into a browser this form watches, so
    /// its NavigateComplete2 can screen it.
    /// </summary>
    protected void IE_NewWindow2(ref object ppDisp, ref bool Cancel)
    {
      // Create the Browser
      IEx = new InternetExplorerClass();
      IEx_AttachHandlers();
      ppDisp = IEx;
      IEx.Visible = true;
    }

    protected void IE_OnQuit()
    {
      IE.Visible = false;
      IE_DetachHandlers();
      Application.Exit();
    }

    protected void IEx_NavigateComplete2(object pDisp, ref object URL)
    {
      bool blockPopup = false;
      // Hidden until the user has decided about the pop-up.
      IEx.Visible = false;
      // Get the host of the URL used in the possible Popup
      string strHost = Utilities.ParseURL(String.Concat("", URL));
      // frmBanned reads this host to fill its Ban box.
      Utilities.CurPopup = strHost;
      // Check the Banned List
      if (Utilities.IsBanned(strHost))
        blockPopup = true;
      else
      {
        // Confirm that the Popup should be allowed
        frmWarning frmW = new frmWarning();
        // Shows the full URL, while bans are matched on the host only.
        frmW.setText(IE.LocationURL + " is trying to open a new browser window for \n" + URL + ".");
        // -1 stays when the dialog is closed without a button; that value matches no branch below,
        // so blockPopup stays false.
        frmW.Tag = -1;
        // Bring this window to the foreground
        Utilities.SetForegroundWindow(this.Handle.ToInt32());
        frmW.ShowDialog();
        // Get the response from the pop-up warning box
        int ans = (int) frmW.Tag;
        frmW.Dispose();
        if (ans==0)
          blockPopup = false;
        else if (ans==1)
          blockPopup = true;
        else if (ans==2)
        {
          // The ban list may have changed in frmBanned, so it is checked again.
          if (Utilities.IsBanned(strHost)) blockPopup = true;
          else blockPopup = false;
        }
      }
      // If we are ok with a popup then start a new
      // instance of ourselves and send it the URL
      if (!blockPopup) System.Diagnostics.Process.Start(Application.ExecutablePath, "\"" + String.Concat("", URL).Replace("\"", "%22") + "\"");
      // Close the window because we don't need it anymore
      IEx.Quit();
      // The pop-up window is always closed here; only a new process shows the page.
      IEx = null;
    }

    protected void IEx_OnQuit()
    {
      IEx.Visible = false;
      IEx_DetachHandlers();
      IEx = null;
    }

    protected void launchButton_AttachHandlers() 
    {
      this.launchButton.Click += new System.EventHandler( this.launchButton_Click );
    }

    protected void launchButton_DetachHandlers() 
    {
      this.launchButton.Click -= new System.EventHandler( this.launchButton_Click );
    }

    protected void IE_AttachHandlers() 
    {
      IE.NewWindow2 += new DWebBrowserEvents2_NewWindow2EventHandler( this.IE_NewWindow2 );
      IE.OnQuit += new DWebBrowserEvents2_OnQuitEventHandler( this.IE_OnQuit );
    }

    protected void IE_DetachHandlers() 
    {
      IE.NewWindow2 -= new DWebBrowserEvents2_NewWindow2EventHandler( this.IE_NewWindow2 );
      IE.OnQuit -= new DWebBrowserEvents2_OnQuitEventHandler( this.IE_OnQuit );
    }

    protected void IEx_AttachHandlers() 
    {
      IEx.NavigateComplete2 += new DWebBrowserEvents2_NavigateComplete2EventHandler( this.IEx_NavigateComplete2 );
      IEx.OnQuit += new DWebBrowserEvents2_OnQuitEventHandler( this.IEx_OnQuit );
    }

    protected void IEx_DetachHandlers() 
    {
      IEx.NavigateComplete2 -= new DWebBrowserEvents2_NavigateComplete2EventHandler( this.IEx_NavigateComplete2 );
      IEx.OnQuit -= new DWebBrowserEvents2_OnQuitEventHandler( this.IEx_OnQuit );
    }
  }
}
