/*
 * Holds the Android client's network settings as static state: fixed base addresses, the revision
 * string, timeouts and clock-gap limits, plus server URLs that other code assigns at runtime. Most
 * URLs are built on every read by joining those runtime bases with page names, the region string
 * or the revision, so they follow later changes to the bases. UrlApiServer must be set before
 * SetupApiBase is called. UrlWebServer and UrlAssetBundleServer must be set before the properties
 * built from them are read, because C# treats a null string in concatenation as empty. The MISP
 * class builds an OpenID Connect authorization request with a fresh nonce and hands it to the
 * system browser.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Security.Cryptography;

namespace Network
{
	/// <summary>
	/// ネットワークの設定を定義
	/// </summary>
	public static class NetworkDefine
	{
		/** アプリケーション情報 */
		public static Dictionary<string, AppInfo> AppInfos = null;

		/** ステージングサーバかどうか */
		public static readonly bool IS_STAGE_SERVER = false;

		/// <summary>
		/// Read only in the debug-build branch of UrlAppInfo, and only when IS_STAGE_SERVER is
		/// false.
		/// </summary>
		public static readonly bool IS_LOCAL_SERVER = true;

        /// <summary>
        /// Feeds both USER_AGENT and the app-info file name. With "1.6.0" these give
        /// "CT/Android/1.6.0" and "android_app_1.6.0.txt".
        /// </summary>
        public static readonly string RevisionNumber = "1.6.0";

        /// <summary>
        /// These bases are joined directly to a file name with no separator added, so each must
        /// keep its trailing slash.
        /// </summary>
        public static readonly string UrlAppInfoRelease = "https://appinfo.example/env/prod/";
        public static readonly string UrlAppInfoStaging = "https://appinfo.example/env/stag/";
        public static readonly string UrlAppInfoDevelop = "https://appinfo-dev.example/env/dev/";
        public static readonly string UrlAppInfoPromo = "https://appinfo-dev.example/env/promo/";
            
        public static readonly string UrlAppInfoSandbox = "http://app-versions.game.example/sandbox/";
        public static readonly string UrlAppInfoLocal = "http://app-versions.game.example/local/";

        /** Local用のサーバ */
        public static string UrlLocalServer = "http://ct.localhost/";

        /** 公式サイト(ユーザーサポート用URL一覧ページ) */
        public static string UrlOfficial = "http://www.game.example/";
        
        /** ゲーム内でのサーバ */
        /** サンドボックス */
        private static readonly string UrlSandboxServer = "http://sb.game.example/";
        /** 検証 */
        private static readonly string UrlReleaseServer = "https://release.game.example/";
        /** 配信 */
        private static readonly string UrlApplyServer = "http://apply.game.example/";

		/** プロモバースサーバ */
		private static readonly string UrlPromoServer = "http://promo.game.example//";

        /** ゲームアプリ URL Scheme */
        public static string URLScheme = "clutchtime://";

		/** APIのバージョン */
		public static readonly string URL_API_VER = "api/";
		/** APIのベースURL
		 * UrlApiServerからSetupApiBase()で更新
		 **/
		public static string URL_API_BASE = null;

        /** ゲームクライアント端末種別 */
        public static int CLIENT_TYPE = 2;
        /** ゲームクライアント端末種別の文字列 */
        private static readonly string CLIENT_NAME = "Android";

		#region ===== API/APP_INFOのサーバ系の設定 ============
		/** APIのベースURL */
		public static string UrlApiServer { get; set; }
		#endregion

		#region ===== AssetBundleのサーバ系の設定 ============
		/** AssetBundleのベースURL */
		public static string UrlAssetBundleServer{ get; set; }
		#endregion

		#region ===== WebViewのサーバ系の設定 ============
		/** WebViewのベースURL */
		public static string UrlWebServer{ get; set; }
		#endregion

		#region ===== MSServicesのサーバ系の設定 ============
		/** MSServicesのベースURL */
		public static string UrlMispServer{ get; set; }
		#endregion

		#region ===== Storeのサーバ系の設定 ============
		/** StoreのベースURL */
		public static string UrlStore{ get; set; }
		#endregion
		#region ===== 送受信用timeout設定 ===================================
		/// <summary> 送受信用timeout値.</summary>
		public static int TIMEOUT_READ_WRITE = 60000;

		/// <summary> 接続用timeout値.</summary>
		public static int TIMEOUT_OPEN_STREAM = 60000;
		#region ===== デバッグその他の設定 ============
		/** フル機能が有効かどうか */
		public static bool FullFunctionEnabled { get; set; }
		#endregion

		/** User Agent */
		public static readonly string USER_AGENT = ("CT/"+CLIENT_NAME+"/"+RevisionNumber);



		/** Android Root check */
		public static bool CheckRoot { get; set;}

		/** Android cheat tool check */
		public static bool CheckCheatCSV { get; set;}

		/** TOS PopUp view enable
		*　
		* true  : TOSPopUp View Enable
		* false : TOSPopUp View Disable
		*/
		public static bool EnableTOSPopup { get; set;}

		/** Fox */
		public static string UrlFox{ get; set;}



		/// <summary> サーバ時間とローカル時間のずれがどこまで許されるか.</summary>
		public static readonly TimeSpan	LIMIT_SERVER_TIME_GAP = new TimeSpan( 0, 2, 0 );

		/// <summary> 現在時刻とframeが受け取った時刻のずれがどこまで許されるか ※ベンチマークスコアを送る際のチェックに使用.</summary>
		public static readonly TimeSpan	LIMIT_PREV_FRAME_TIME_GAP = new TimeSpan( 0, 0, 10 );
		#endregion

		#region api app_info url
		/// <summary>
		/// Built on each read from the build type and the two flags. A debug build with
		/// IS_STAGE_SERVER false takes the develop base plus "android_app_1.6.0.txt". Any non-debug
		/// build always takes the release base and ignores both flags.
		/// </summary>
		public static string UrlAppInfo {
			get {
				string UrlStaging = null;
				string debugAppInfoName = "dummy.txt";
                // The file name carries the revision, so each client revision reads its own
                // app-info file.
                debugAppInfoName = "android_app_" + RevisionNumber + ".txt";
                // Unity sets isDebugBuild for development builds and in the editor.
                if (UnityEngine.Debug.isDebugBuild) {
					if (IS_STAGE_SERVER) {
						/** ステージング */
						UrlStaging = UrlAppInfoStaging + debugAppInfoName;
						return UrlStaging;
					}
					else if (IS_LOCAL_SERVER) {
						/** ローカルのサーバ */
						return UrlAppInfoDevelop + debugAppInfoName;
					}
					/** デバッグ */
					return UrlAppInfoDevelop + debugAppInfoName;
				}
				/** リリース */
				return UrlAppInfoRelease + "android_app_" + RevisionNumber + ".txt";
			}
		}
		#endregion

		#region web view url
		/// <summary>
		/// Passes the region as a lang query parameter. For page "p" and region R this gives
		/// UrlWebServer + "p.html?lang=" + R.
		/// </summary>
		private static string CombineRedirectUrl(string page)
		{
			return UrlWebServer + page + ".html?lang=" + MasterDataManager.RegionString;
		}

		/// <summary>
		/// Puts the region in the path instead. For page "help" and region R this gives
		/// UrlWebServer + R + "/help.html". Each page property below calls this on every read, so
		/// it follows the current UrlWebServer and region.
		/// </summary>
		public static string CombineStaticUrl(string page)
		{
			return UrlWebServer + MasterDataManager.RegionString + "/" + page + ".html";
		}

		/** ドラフト */
		public static string DraftNews_url(string page)
		{
			// No ".html" is appended here, so the caller's page string must already include any
			// extension or query.
			return UrlWebServer + MasterDataManager.RegionString + "/" + page;
		}

		/** スペシャルマッチ */
		public static string SpecialMatchRanking_url(string page)
		{
			// Built the same way as DraftNews_url: the page is appended exactly as the caller
			// passes it.
			return UrlWebServer + MasterDataManager.RegionString + "/" + page;
		}
		#endregion

		#region url
		/// <summary>「お知らせ」</summary>
		public static string UrlNews { get { return CombineStaticUrl("announce"); } }
		
		/// <summary>「運営からのお知らせ」</summary>
		public static string UrlAnnounce { get { return CombineStaticUrl("announce"); } }

		/// <summary>チャンピオンシップ</summary>
		public static string UrlChampionship { get { return CombineStaticUrl("championship"); } }

		/// <summary>クエスト</summary>
		public static string UrlQuest { get { return CombineStaticUrl("quest"); } }

		/// <summary>「遊びかたヘルプ」</summary>
		public static string UrlHelp { get { return CombineStaticUrl("help"); } }
		
		/// <summary>チャンピオンシップ = 遊びかた・ヘルプ</summary>
		public static string UrlHelpChampionship { get { return CombineStaticUrl("help_championship"); } }
		
		/// <summary>クエスト = 遊びかた・ヘルプ</summary>
		public static string UrlHelpQuest { get { return CombineStaticUrl("help_quest"); } }

		/// <summary>フレンドリーマッチ = 遊びかた・ヘルプ</summary>
		public static string UrlHelpFriendlyMatch { get { return CombineStaticUrl("help_friendlymatch"); } }

		/// <summary>選手の形成 = 遊びかた・ヘルプ（旧：名称変更） </summary>
		public static string UrlHelpTeamOrganization { get { return CombineStaticUrl("help_team_organization"); } }

		/// <summary>成長 = 遊びかた・ヘルプ </summary>
		public static string UrlHelpBreakThrough { get { return CombineStaticUrl("help_limitbreak"); } }

		/// <summary>任務 = 遊びかた・ヘルプ </summary>
		public static string UrlHelpMission { get { return CombineStaticUrl("help_mission"); } }

		/// <summary>交換 = 遊びかた・ヘルプ </summary>
		public static string UrlHelpTrade { get { return CombineStaticUrl("help_trade"); } }

		/// <summary>特徴覚醒 = 遊びかた・ヘルプ </summary>
		public static string UrlHelpStats { get { return CombineStaticUrl("help_stats"); } }		

		/// <summary>強化 = 遊びかた・ヘルプ </summary>
		public static string UrlHelpEnhance { get { return CombineStaticUrl("help_enhance"); } }

		/// <summary>アリーナ = 遊びかた・ヘルプ </summary>
		public static string UrlHelpArena { get { return CombineStaticUrl("help_rankingmatch"); } }

		/// <summary>コンボスキル = 遊びかた・ヘルプ </summary>
		public static string UrlHelpCombo { get { return CombineStaticUrl("help_combo"); } }

		/// <summary>殿堂入りランキング</summary>
		public static string UrlPastRanking
		{
			get
			{
				// The page comes from the PAST_RANKING_URL game constant, used as a format
				// template. string.Format throws FormatException if the template refers to any
				// index above {0}.
				string page = DataBase.ManagerBase<DataBase.GameConstants, DataBase.GameConstantData>.Get("PAST_RANKING_URL").stringValue;
				// The user id fills {0}. A template with no placeholder comes through unchanged.
				page = string.Format(page, NetworkManager.Instance.UserId);
				return UrlWebServer + MasterDataManager.RegionString + "/" + page;
			}
		}

		#region ナビバー
		/// <summary>Credits ※webサイト</summary>
		public static string UrlCredits { get { return CombineStaticUrl("credit"); } }

		/// <summary>Copyright ※webサイト</summary>
		public static string UrlCopyright { get { return CombineStaticUrl("copyright"); } }

		/// <summary>利用規約</summary>
		public static string UrlTerms { get { return CombineStaticUrl("tos"); } }

		/// <summary>プライバシポリシー</summary>
		public static string UrlPolicy { get { return CombineStaticUrl("policy"); } }

		/// <summary>ドラフト一覧</summary>
		public static string DraftNews { get { return CombineStaticUrl("draft_news"); } }


		/// <summary>Fox表示</summary>
		public static string UrlFms { get { return CombineStaticUrl("fms_android"); } }

		/// <summary>Fox非表示</summary>
		public static string UrlAsct { get { return CombineStaticUrl("asct_android"); } }
		#endregion
		
		/// <summary>事前登録ページ</summary>
		public static string UrlPreRegistration { get { return CombineStaticUrl("pre_registration"); } }
		#endregion

		/// <summary>事前登録キャンペーンの応募状態 (pre_open_campaign_status). Any other value: no entry found.</summary>
		public static class PreOpenCampaignStatus
		{
			/// <summary>正常終了</summary>
			public const int OK = 1;
			/// <summary>キャンペーン期間外</summary>
			public const int REFUSAL = 2;
		}

		#region functions
		/// <summary>
		/// リリースサーバーを使用しているか
		/// </summary>
		/// <returns></returns>
		public static bool IsUseReleaseServerURL()
		{
			// Gives the same answer as the release branch of UrlAppInfo: every non-debug build
			// counts as using the release server.
			return !UnityEngine.Debug.isDebugBuild;
		}

		/// <summary>
		/// timeout値をセットアップ
		/// </summary>
		public static void SetupTimeOutValue()
		{
		}


		/// <summary>
		/// API系のBaseURLをセットアップ
		/// </summary>
		public static void SetupApiBase()
		{
            // Must run after UrlApiServer is assigned. If UrlApiServer is "S/", the result is
            // "S/api/". If it is still null, the result is just "api/".
            URL_API_BASE = UrlApiServer + URL_API_VER;
		}
		#endregion
	}

	/// <summary>
	///  各種素材のURL
	/// </summary>
	public static class AssetBundle
	{
		/// <summary>アセットバンドルの一覧のURL</summary>
		static public string Url { get { return NetworkDefine.UrlAssetBundleServer; } }
		/// <summary>
		/// The list file sits at the root of the asset bundle server, so UrlAssetBundleServer needs
		/// its trailing slash.
		/// </summary>
		static public string UrlCsv { get { return NetworkDefine.UrlAssetBundleServer + "android_assetbundles.csv"; } }
	}

	/// <summary>
	/// 昇順降順
	/// APIで渡す値なので 1,2で固定
	/// </summary>
	public static class Order
	{
		/// <summary>昇順</summary>
		public static int Ascending = 1;		

		/// <summary>降順</summary>
		public static int Descending = 2;
	}

	/// <summary>GooglePlay結合テスト環境はテストパブリックキー、本番環境は本番用のパブリックキー</summary>
	public static class GooglePlay
	{
		/// <summary>
		/// Chosen on each read: debug builds get the test key and all other builds get the
		/// production key.
		/// </summary>
		public static string PublicKey {
			get {
				if(UnityEngine.Debug.isDebugBuild) {
					return "YOUR_GOOGLE_PLAY_TEST_PUBLIC_KEY";
				}
				// 本番環境
				return "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
			}
		}
	}

	public static class MISP
	{
		public static readonly string UrlRelease = "https://connect.example/";
		public static readonly string UrlStaging = "http://st-auth.example/";
		public static readonly string UrlDevelop = "http://dev-auth.example/";

		public static readonly string ClientId = "YOUR_CLIENT_ID";
		/// <summary>
		/// Sent as the OAuth state parameter, which the server returns unchanged on redirect. This
		/// lets the caller tell whether a save, load or gacha action started the request.
		/// </summary>
		public static readonly string StateSave = "save";
		public static readonly string StateLoad = "load";
		public static readonly string StateGacha = "gacha";

		public static string Url {
			get {
				return NetworkDefine.UrlMispServer;
			}
		}

		/// <summary>
		/// Replaced by every AuthorizationRequest call, so only the latest request's nonce is kept.
		/// OpenID Connect echoes the nonce in the returned ID token.
		/// </summary>
		public static string Nonce { get; private set;}

		public static void AuthorizationRequest(string state) {
			// A new 8-character value is drawn from Utility.GetRandomString for each request.
			Nonce = Utility.GetRandomString(8);

			// "%20" is an encoded space, so this asks for both an ID token and an access token.
			// The redirect URI is the app's own scheme plus "misp", so the browser returns to the
			// app.
			var url = Url + "connect/authorization?response_type=id_token%20token&scope=openid" + 
				"&client_id="+ClientId+"&state="+state+"&redirect_uri=" + NetworkDefine.URLScheme +"misp&nonce="+Nonce;

			// Saved tokens are added only when both the access token and the ID token are
			// non-empty. If either is missing, a plain request is sent.
			if(!string.IsNullOrEmpty(SaveDataManager.Data.mispAccessToken) 
				&& !string.IsNullOrEmpty(SaveDataManager.Data.mispIdToken)) {
				url += "&access_token="+SaveDataManager.Data.mispAccessToken + "&id_token="+SaveDataManager.Data.mispIdToken;
			}

			// This hands the URL to the OS and returns at once. The result comes back later
			// through the redirect URI, not as a return value.
			Application.OpenURL(url);
		}
	}

}
