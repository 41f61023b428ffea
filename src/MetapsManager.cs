/*
 * Reached through Singleton; both methods have empty bodies and return at once.
 */
using UnityEngine;

/// <summary>
/// 広告（オファーウォールとインストール計測）の窓口。
/// 広告は出さず、報告もしない。
/// </summary>
public class MetapsManager : Singleton<MetapsManager>
{
	public void SendInstallReport()
	{
	}

	public void ShowOfferWall(string transactionId)
	{
	}
}
