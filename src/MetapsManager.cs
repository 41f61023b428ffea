using UnityEngine;

/// <summary>
/// 広告（オファーウォールとインストール計測）の窓口。
/// 広告は出さず、頼まれたことを覚えておく。
/// </summary>
public class MetapsManager : Singleton<MetapsManager>
{
	/// <summary>インストールを報告したか</summary>
	public bool IsInstallReported { get; private set; }

	/// <summary>最後にオファーウォールを開いた時の取引 ID</summary>
	public string OfferWallTransactionId { get; private set; }

	public void SendInstallReport()
	{
		IsInstallReported = true;
	}

	public void ShowOfferWall(string transactionId)
	{
		OfferWallTransactionId = transactionId;
	}
}
