// Stand-in for the Swrve analytics SDK: the rewards reported with a store purchase
public class IapRewards
{
    public IapRewards(string currencyName, long amount) { }
}
