/*
 * Checks the two helpers directly, without Scenario, setting Utilities.BanSites by hand rather
 * than through the registry.
 */
using WatchIECSharp;
using Xunit;

namespace WatchIE.Tests
{
  public class UtilitiesTests
  {
    [Fact]
    public void ParseURLGivesTheHostWithoutItsPort()
    {
      Assert.Equal("ads.example.com", Utilities.ParseURL("http://ads.example.com:8080/pop.html"));
      Assert.Equal("ads.example.com", Utilities.ParseURL("HTTP://ads.example.com/"));
      Assert.Equal("ads.example.com", Utilities.ParseURL("http://ads.example.com"));
    }

    [Fact]
    public void IsBannedMatchesTheWholeHostExactly()
    {
      // Matching is exact and case-sensitive: neither another letter case nor a subdomain counts.
      Utilities.BanSites = new[] { "ads.example.com" };
      Assert.True(Utilities.IsBanned("ads.example.com"));
      Assert.False(Utilities.IsBanned("ADS.example.com"));
      Assert.False(Utilities.IsBanned("news.ads.example.com"));
    }
  }
}
