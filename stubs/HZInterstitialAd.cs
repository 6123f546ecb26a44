// Stand-in for the interstitial ads SDK: no ad is shown; each call is written as a line.
public class HZInterstitialAd
{
	public static void show(string placement)
	{
		System.Console.WriteLine("HZInterstitialAd.show " + placement);
	}
}
