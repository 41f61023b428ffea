/*
 * Downloads operation data, following the same steps as the master data request. Binary reception
 * is requested for a URL with the user_id query. The reply supplies a local zip path, whose file
 * hash must equal GameStateManager.OperationDataHash. Only then is every zip entry unpacked into
 * Datas. A mismatch fails the message with Path already set.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Network
{
	/// <summary>
	/// オペレーションデータ取得
	/// </summary>
	public class MessageAppGetOperationData : Message
	{
		public MessageAppGetOperationData(Message.CallbackSuccess callback, Message.CallbackError callbackError = null)
			: base(Network.Command.AppGetOperationData, callback, callbackError) {

		}

		/// <summary>
		/// オペレーションデータzipのパス
		/// </summary>
		public string Path
		{
			get;
			private set;
		}
		/// <summary>
		/// オペレーションデータの内容
		/// </summary>
		public Dictionary<string, string> Datas
		{
			get;
			private set;
		}

		#region メッセージ
		/// <summary>
		/// パスを取得
		/// </summary>
		protected override bool SendContent(ref string url, ref IDictionary data)
		{
			url = GetUrlWithBaseParam(this.Command);
			// Must be set inside SendContent; Send passes isBinaryReceive to the manager only
			// after this returns.
			this.isBinaryReceive = true;
			return true;
		}

		/// <summary>
		/// zipからオペレーションデータを取得
		/// </summary>
		protected override bool CallbackNetworkContent(bool success, IDictionary data, StatusCode statusCode)
		{
			if (!success)
			{
				return false;
			}
			string path;
			if (!GetData(data, "path", out path))
			{
				return false;
			}
			this.Path = path;

			//パスが取得出来たら取得したデータのハッシュ値チェック
			string fileHash = Utility.GetFileHash(path);
			GameStateManager manager = GameStateManager.Instance;
			// Compared with the hash held by GameStateManager. The base class updates its
			// NeedOperationDataUpdate flag only after this method returns.
			if ( manager.OperationDataHash != fileHash)
			{
				//ハッシュと違ったら終了
				return false;
			}

			//存在していたら中身のデータを手に入れる
			var datas = new Dictionary<string, string>();
			//現在のプラットフォームはWin,iPhone,AndroidでStreamの挙動が違う
			//Win環境： StreamReaderでは日本語のshift-jisデータの取得処理が上手く行かず、文字化けするため別の読み込み方を使用
			//iPhone環境：Winでは文字化けするプラットフォームでは、「csv」ファイルと読み込んだ際にデータ取得が失敗する為、「.csv」で判別して回避
			using (var fileStream = System.IO.File.Open(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
			{
				using (var zipInputStream = new Zip.ZipInputStream(fileStream))
				{
					// Entries are read in 512 KiB chunks and stored as UTF-8 text, keyed by file
					// name without ".csv". An entry name seen twice keeps the later content.
					byte[] buffer = new byte[512 * 1024];
					int size;
					Zip.ZipEntry entry;
					while ((entry = zipInputStream.GetNextEntry()) != null)
					{
						using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
						{
							while ((size = zipInputStream.Read(buffer, 0, buffer.Length)) > 0)
							{
								ms.Write(buffer, 0, size);
							}
							var key = entry.FileName.Replace(".csv", string.Empty);
							datas[key] = System.Text.Encoding.UTF8.GetString(ms.ToArray());
							Debug.Log(key + ": " + datas[key]);
						}
					}
				}
			}
			this.Datas = datas;

			return true;
		}
		#endregion //メッセージ
	}
}
