// Stand-in for the SimpleAPI ad service: prints what it would do.
public static class SimpleAPI
{
	public static void ShowAd () => System.Console.WriteLine ("SimpleAPI: ad shown");
	public static void CacheAd () => System.Console.WriteLine ("SimpleAPI: ad cached");
}
