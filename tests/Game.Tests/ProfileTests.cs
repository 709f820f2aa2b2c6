using System.Linq;
using Xunit;

public class ProfileTests
{
    [Fact]
    public void NewProfileHasMexicoOpenThousandVoicesAndOneOfEachBoost()
    {
        var profile = TestGame.NewProfile();

        Assert.Equal(new[] { "Mexico" }, profile.GameStatData.OpenedCountries);
        Assert.Equal(1000, profile.AccountManager.Voices);
        Assert.Equal(profile.PersistentData.Boosts.Select(boost => boost.Name), profile.BoostManager.AllBoosts.Select(boost => boost.Name));
        Assert.All(profile.BoostManager.AllBoosts, boost => Assert.Equal(1, boost.Count.IntValue));
    }
}
