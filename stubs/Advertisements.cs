// Stand-in for the ads service (UnityEngine.Advertisements): it shows no ad and prints a line.
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static void Show()
		{
			Console.WriteLine("[ads stand-in] Advertisement.Show: no ad is shown");
		}
	}
}
