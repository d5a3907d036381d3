/*
 * Drives the ban list dialog reached from the pop-up warning's ban button and checks its list box
 * against the bans in the registry. After the dialog closes, Started shows whether the pop-up that
 * raised the warning reached a new WatchIE process.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SHDocVw;
using WatchIECSharp;
using Xunit;

namespace WatchIE.Tests
{
  public class BannedSitesTests : Scenario
  {
    static string[] Listed(frmBanned banned)
    {
      return Find<ListBox>(banned, "lstBanned").Items.Cast<string>().ToArray();
    }

    /// <summary>
    /// Banning the pop-up's own host, ads.example.com, means nothing starts; banning another host
    /// leaves the pop-up allowed, so it reaches a new process. Clicking OK twice with the same host
    /// must still list it once.
    /// </summary>
    [Theory]
    [InlineData("ads.example.com", new string[0])]
    [InlineData("tracker.example.net", new[] { Popup })]
    public void OkBansTheHostInTheBoxOnceAndThePopupIsCheckedAgain(string typed, string[] started)
    {
      SetBans("old.example.org");
      Run(new string[0],
        () => Browser().OpenNewWindow(Popup),
        () => Click(Open<frmWarning>(), "banButton"),
        () =>
        {
          // The box opens filled with the pop-up's host.
          Assert.Equal("ads.example.com", Find<TextBox>(Open<frmBanned>(), "edtBan").Text);
          Assert.Equal(new[] { "old.example.org" }, Listed(Open<frmBanned>()));
          Find<TextBox>(Open<frmBanned>(), "edtBan").Text = typed;
          Click(Open<frmBanned>(), "okButton");
        },
        () => Click(Open<frmBanned>(), "okButton"),
        () =>
        {
          Assert.Equal(new[] { "old.example.org", typed }, Listed(Open<frmBanned>()));
          // Registry value names are compared after sorting, because their order is not relied on;
          // the list box is checked in the order hosts were added.
          Assert.Equal(new[] { "old.example.org", typed }.OrderBy(h => h), Bans().OrderBy(h => h));
          Assert.Equal("Close", Find<Button>(Open<frmBanned>(), "cancelButton").Text);
          Click(Open<frmBanned>(), "cancelButton");
        },
        () => Assert.Single(Application.OpenForms.OfType<InternetExplorerClass>()),
        () => Browser().Close());
      Assert.Equal(started, Started);
    }

    [Fact]
    public void ClickOnRemoveRemovesTheSelectedBanAndItIsScreenedAgain()
    {
      SetBans("ads.example.com", "tracker.example.net");
      string removed = null;
      Run(new string[0],
        () => Browser().OpenNewWindow("http://news.example.org/"),
        () => Click(Open<frmWarning>(), "banButton"),
        () => Click(Find<ListBox>(Open<frmBanned>(), "lstBanned"), 6),
        () =>
        {
          // The click 6 pixels below the list's top picks a row. Which host was removed is read
          // back from the selection, so the test does not depend on which row that was.
          removed = (string) Find<ListBox>(Open<frmBanned>(), "lstBanned").SelectedItem;
          Click(Open<frmBanned>(), "removeButton");
        },
        () =>
        {
          string[] kept = new[] { "ads.example.com", "tracker.example.net" }.Where(h => h != removed).ToArray();
          Assert.Equal(kept, Listed(Open<frmBanned>()));
          Assert.Equal(kept, Bans());
          // With its row gone nothing is selected, so Remove is disabled, and it must stay
          // disabled after the list and then the text box are clicked.
          Assert.False(Find<Button>(Open<frmBanned>(), "removeButton").Enabled);
          Click(Open<frmBanned>(), "lstBanned");
        },
        () => Click(Open<frmBanned>(), "edtBan"),
        () =>
        {
          Assert.False(Find<Button>(Open<frmBanned>(), "removeButton").Enabled);
          Click(Open<frmBanned>(), "cancelButton");
        },
        () => Browser().OpenNewWindow("http://" + removed + "/pop.html"),
        () => Click(Open<frmWarning>(), "noButton"),
        () => Browser().Close());
      // Only the first pop-up starts a process: the removed host is prompted for again and refused
      // with No.
      Assert.Equal(new[] { "http://news.example.org/" }, Started);
    }
  }
}
