using System;
using Network;

namespace GameDataEnum
{
	/// <summary>
	/// サーバの result_code を StatusCode にする
	/// </summary>
	public static class StatusCodeUtil
	{
		/// <summary>クライアントの知らない値（クライアント側の値を含む）は StatusCode.Non</summary>
		public static StatusCode Change(int code)
		{
			if (code < (int)StatusCode.Non && Enum.IsDefined(typeof(StatusCode), code))
			{
				return (StatusCode)code;
			}
			return StatusCode.Non;
		}
	}
}
