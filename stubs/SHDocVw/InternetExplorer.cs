// Stand-in for Internet Explorer's automation library (SHDocVw), a host program these machines lack:
// only what WatchIE uses. InternetExplorerClass is a bare browser window that renders no page; its
// title shows where it is. A text box and a "New window" button let a person make the page open a
// pop-up for a typed URL, as a page's window.open would.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SHDocVw
{
  public delegate void DWebBrowserEvents2_NewWindow2EventHandler(ref object ppDisp, ref bool Cancel);
  public delegate void DWebBrowserEvents2_NavigateComplete2EventHandler(object pDisp, ref object URL);
  public delegate void DWebBrowserEvents2_OnQuitEventHandler();

  public interface InternetExplorer
  {
    bool Visible { get; set; }
    int HWND { get; }
    String LocationURL { get; }
    void GoHome();
    void Navigate(String URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers);
    void Quit();
    event DWebBrowserEvents2_NewWindow2EventHandler NewWindow2;
    event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;
    event DWebBrowserEvents2_OnQuitEventHandler OnQuit;
  }

  public class InternetExplorerClass : Form, InternetExplorer
  {
    private TextBox edtURL = new TextBox();
    private Button newWindowButton = new Button();
    private String locationURL = "";

    public event DWebBrowserEvents2_NewWindow2EventHandler NewWindow2;
    public event DWebBrowserEvents2_NavigateComplete2EventHandler NavigateComplete2;
    public event DWebBrowserEvents2_OnQuitEventHandler OnQuit;

    public InternetExplorerClass()
    {
      this.edtURL.Location = new Point(8, 8);
      this.edtURL.Size = new Size(280, 20);
      this.newWindowButton.Location = new Point(296, 6);
      this.newWindowButton.Size = new Size(88, 24);
      this.newWindowButton.Text = "New window";
      this.newWindowButton.Click += delegate { OpenNewWindow(this.edtURL.Text); };
      this.ClientSize = new Size(392, 240);
      this.Controls.AddRange(new Control[] { this.edtURL, this.newWindowButton });
    }

    public int HWND
    {
      get { return this.Handle.ToInt32(); }
    }

    public String LocationURL
    {
      get { return locationURL; }
    }

    public void GoHome()
    {
      object none = null;
      Navigate("about:blank", ref none, ref none, ref none, ref none);
    }

    /// <summary>
    /// Reports the URL in the canonical form a browser gives it, as http://host/ for http://host.
    /// </summary>
    public void Navigate(String URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
    {
      locationURL = new Uri(URL).AbsoluteUri;
      this.Text = locationURL;
      object url = locationURL;
      if (NavigateComplete2 != null) NavigateComplete2(this, ref url);
    }

    public void Quit()
    {
      this.Close();
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      base.OnFormClosed(e);
      if (OnQuit != null) OnQuit();
    }

    /// <summary>
    /// What the page's window.open does: asks for the new window, then loads URL into the browser
    /// handed back, unless the request was cancelled.
    /// </summary>
    public void OpenNewWindow(String URL)
    {
      object ppDisp = null;
      bool Cancel = false;
      if (NewWindow2 != null) NewWindow2(ref ppDisp, ref Cancel);
      InternetExplorer popup = ppDisp as InternetExplorer;
      object none = null;
      if (!Cancel && popup != null) popup.Navigate(URL, ref none, ref none, ref none, ref none);
    }
  }
}
