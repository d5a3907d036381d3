/*
 * Shared static state and helpers for the pop-up watcher. ParseURL reduces an http URL to its
 * host, and IsBanned checks a host against BanSites. The ban list is kept as value names under
 * HKCU\Software\WatchIE, and AppendBan and RemoveBan write that key and then call ReadBans, so
 * BanSites matches the key after either change.
 */
using System;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace WatchIECSharp
{
  public class Utilities
  {
    public static bool SitePassed = false;
    public static String OpenSite = "";
    /// <summary>
    /// Host of the pop-up currently being checked; frmBanned copies it into its text box on load.
    /// </summary>
    public static String CurPopup;
    /// <summary>
    /// Starts empty so IsBanned returns false before ReadBans has run.
    /// </summary>
    public static String[] BanSites = new String[0];

    [DllImport("user32.dll")]
    public static extern int SetForegroundWindow(int hwnd);

    public static String ParseURL(String strURL)
    {
      int i_Port = 0;
      String strResource;
      String strHost = "";

      if (strURL.ToLower().StartsWith("http://")) {
        // A URL that ends with its host gets the '/' after it
        if (strURL.IndexOf("/", 7) < 0) strURL += "/";
        // Looking for a '/' directly after the host name
        if (strURL.Substring(7,1).CompareTo("/") == 0) {
          // No Host Name
          strHost = strURL.Substring(8);
          strResource = "/";
        } else {
          strHost = strURL.Substring(7, strURL.IndexOf("/", 8)-7);
          strResource = strURL.Substring(strURL.IndexOf("/", 8)+1);
        }

        // Check for Port
        if (strHost.IndexOf(":")>=0) {
          // Convert.ToInt32 throws if the text after ':' is not a number.
          i_Port = Convert.ToInt32(strHost.Substring(strHost.IndexOf(":") + 1));
          strHost = strHost.Substring(0, strHost.IndexOf(":"));
        }

        // Default Port
        if (i_Port == 0) i_Port = 80;
      } else
        System.Windows.Forms.MessageBox.Show("Malformed URL","WatchIE");
      return strHost;
    }

    public static Boolean IsBanned(String Site_URL)
    {
      foreach (String banSite in BanSites)
        if (banSite.Equals(Site_URL))
          return true;
      return false;
    }

    public static void ReadBans()
    {
      // Write access is requested because CreateSubKey creates the WatchIE key on first run.
      RegistryKey software = Registry.CurrentUser.OpenSubKey("Software", true);
      RegistryKey subKey = software.CreateSubKey("WatchIE");
      BanSites = subKey.GetValueNames();
      subKey.Close();
      software.Close();
    }

    public static void AppendBan(String Site_URL)
    {
      RegistryKey software = Registry.CurrentUser.OpenSubKey("Software", true);
      RegistryKey subKey = software.CreateSubKey("WatchIE");
      subKey.SetValue(Site_URL, Site_URL);
      subKey.Close();
      software.Close();
      ReadBans();
    }

    public static void RemoveBan(String Site_URL)
    {
      RegistryKey software = Registry.CurrentUser.OpenSubKey("Software", true);
      RegistryKey subKey = software.CreateSubKey("WatchIE");
      subKey.DeleteValue(Site_URL);
      subKey.Close();
      software.Close();
      ReadBans();
    }

  }
}
