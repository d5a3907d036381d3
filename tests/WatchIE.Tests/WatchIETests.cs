/*
 * Runs WatchIE's Main and checks what happens at start-up, when the page asks for a pop-up, and on
 * Launch. Pop-ups answered with OK are expected in Started as a new WatchIE process; refused or
 * banned ones leave it empty.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SHDocVw;
using WatchIECSharp;
using Xunit;

namespace WatchIE.Tests
{
  public class WatchIETests : Scenario
  {
    [Fact]
    public void StartOpensHomePageReadsBansAndEndsWithTheBrowser()
    {
      SetBans("ads.example.com");
      // Emptying the list in memory first means the later IsBanned check can only pass if Main
      // reloaded the bans from the registry.
      Utilities.BanSites = new String[0];
      Run(new string[0],
        () =>
        {
          Assert.Equal("about:blank", Browser().LocationURL);
          Assert.True(Browser().Visible);
          Assert.True(Utilities.IsBanned("ads.example.com"));
        },
        () => Browser().Close());
    }

    [Fact]
    public void StartWithUrlOpensTheBrowserThere()
    {
      // The browser reports the URL in canonical form, with its trailing slash.
      Run(new[] { "http://www.example.org/" },
        () => Assert.Equal("http://www.example.org/", Browser().LocationURL),
        () => Browser().Close());
    }

    [Theory]
    [InlineData("okButton", new[] { Popup })]
    [InlineData("noButton", new string[0])]
    public void PopupIsShownByANewInstanceOnlyAfterOK(string answer, string[] started)
    {
      Run(new string[0],
        () => Browser().OpenNewWindow(Popup),
        () =>
        {
          // The pop-up's browser, the last one opened, stays hidden while the warning asks. The
          // warning names the opener's page, about:blank, and the pop-up URL.
          Assert.False(Application.OpenForms.OfType<InternetExplorerClass>().Last().Visible);
          Assert.Equal("about:blank is trying to open a new browser window for \n" + Popup + ".",
            Find<Label>(Open<frmWarning>(), "txtWarning").Text);
          Click(Open<frmWarning>(), answer);
        },
        () => Assert.Single(Application.OpenForms.OfType<InternetExplorerClass>()),
        () => Browser().Close());
      Assert.Equal(started, Started);
    }

    [Fact]
    public void BannedPopupIsClosedWithoutPrompt()
    {
      SetBans("ads.example.com");
      Run(new string[0],
        () => Browser().OpenNewWindow(Popup),
        () =>
        {
          Assert.Empty(Application.OpenForms.OfType<frmWarning>());
          Assert.Single(Application.OpenForms.OfType<InternetExplorerClass>());
        },
        () => Browser().Close());
      Assert.Empty(Started);
    }

    [Fact]
    public void UrlThatIsNotHttpIsCalledMalformedBeforeThePrompt()
    {
      // An https URL first brings up a plain message titled WatchIE, and only after it is
      // dismissed does the usual warning appear.
      Run(new string[0],
        () => Browser().OpenNewWindow("https://ads.example.com/pop.html"),
        () =>
        {
          Assert.Empty(Application.OpenForms.OfType<frmWarning>());
          // frmWatchIE is left out so that Single finds only the message.
          Form message = Application.OpenForms.Cast<Form>().Single(f => f.Text == "WatchIE" && !(f is frmWatchIE));
          Click(message.Controls.OfType<Button>().Single(), 0);
        },
        () => Click(Open<frmWarning>(), "noButton"),
        () => Browser().Close());
    }

    [Fact]
    public void LaunchOpensAFreshBrowserAtHomeAndHidesWatchIE()
    {
      // Bringing frmWatchIE to the front makes sure the xdotool click at screen coordinates lands
      // on its button rather than on the browser.
      Run(new[] { "http://www.example.org/" },
        () => Open<frmWatchIE>().BringToFront(),
        () => Click(Open<frmWatchIE>(), "launchButton"),
        () =>
        {
          // The new browser is the last one opened. Closing it must let Main return, or Run's
          // final timer fails the test.
          Assert.Equal("about:blank", Application.OpenForms.OfType<InternetExplorerClass>().Last().LocationURL);
          Assert.False(Open<frmWatchIE>().Visible);
        },
        () => Application.OpenForms.OfType<InternetExplorerClass>().Last().Close());
    }
  }
}
