using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;
using System.Text;
using System.Text.RegularExpressions;

using System.Net.Sockets;

//! ネットワーク連携用のスクリプト
public class NetworkUtility : MonoBehaviour
{
	// enum定義
	#region ===ENUM_URL===
	//! URL指定用のリスト
	/*!
	パッケージ内でサーバとやり取りするURLはここで指定する。
	原則としてこの般で定義したアイテムはクライアント側で
	各サーバを区別することはせず、UtilityNetwork側でリストを参照して
	URLを決定する。
	WebサーバとAPIサーバの区別はUtilityNetwork側(URL_Listの登録でも)で
	する。
	全てこの列挙型で定義したIndexで参照する。
	*/
	public enum TypeURL
	{
		URL_NewsDetail,				//!< [Web]テレビ告知の詳細表示用のURL（接続方式GET、引数[TW]）
		URL_AdMob,					//!< [Web]AdMob登録情報取得用のURL（接続方式GET、引数[TW]）
		URL_TrophyInfo,				//!< [Web]Trophy登録情報取得用のURL（接続方式GET、引数[TW]）
		URL_TrophyAchieveInfo,		//!< [Web]Trophy達成状況取得用のURL（接続方式GET、引数[TW]）
		URL_GameInitiate,			//!< [API]ゲーム開始用のURL（引数POST[TW]）
		URL_TrophyAchieveRegist,	//!< [API]Trophy達成情報登録用のURL（引数POST[TW]）
		URL_GameScoreSend,			//!< [API]ゲーム内スコア送信用のURL（引数POST[TW]）
		URL_InputCoordinationCode,	//!< [Web]引継ぎコード入力用のURL
		URL_LinkUrl,				//!< UrlバインディングのURL
		URL_StoreMyApp,				//!< 自身のappli_id参照の、自STOREの自appのダイレクトURL（フッタVer用）
		URL_StorePortalApp,			//!< ポータルアプリappli_id参照の、該当STOREの該当appのダイレクトURL
		URL_UserPolicy,				//!< 利用規約URL
		URL_UserPolicy2,			//!< 利用規約URL
		URL_AdMob_au,				//!< au用[Web]AdMob登録情報取得用のURL（接続方式GET、引数[TW]）
		URL_UserPolicy1_au,			//!< au用利用規約URL
		URL_UserPolicy2_au,			//!< au用利用規約URL
		URL_StoreMyAppURL,			//!< 自STOREの自appのURLを取得
		URL_ActOnSpecCommTrans,		//!< 特商法URL
		URL_Support,				//!< サポートURL
	}
	#endregion
		
	// メンバ定義
	#region ===MEMBER===
	//! アプリID
	private const string m_appID = "8";
	//! WWWには指定が必要な値
	private const string m_realm = "Please Enter Your Password";
	//! WWWには指定が必要な値
	private const string m_userName = "";
	//! WWWには指定が必要な値
	private const string m_userPassword = "";
	
	//! パッケージ名
	private static string	m_pkgName		= "com.elrira.spmoja008";
	//! JAVAリンクを暗黙で使用しているメソッドで活用。メソッドは使用されている関数を参照のこと
	private static string	m_urlRoot		= "https://portal.example";
	//! 各対応URL
	private static Dictionary<string, string> m_urlList;
	
	//! シングルトンインスタンス
	private static NetworkUtility mInstance = null;
	
	//! アプリバージョン
	public string m_ApplicationVersion;
	#endregion
	
	// プロパティ定義
	#region ===PROPERTY===
	public static bool FlagServerTest {
		get {
			return false;
		}
	}
	
	//! アプリID取得
	static public string AppliID {
		get { return m_appID; }
	}
	
	//! urlのリストに指定されたURLを返す
	public static string GetURL (TypeURL tu)
	{
		if(tu == TypeURL.URL_Support) {
			return string.Empty + m_urlList[ TypeURL.URL_Support.ToString() ];
		}
		
		if(tu == TypeURL.URL_UserPolicy || tu == TypeURL.URL_UserPolicy2 || 
			tu == TypeURL.URL_UserPolicy1_au || tu == TypeURL.URL_UserPolicy2_au)
		{
			if(m_urlRoot != null && m_urlRoot.IndexOf("http") == 0)
			{
				if(GlobalGameData.LoadIsAuSmartPass()) {
					return string.Empty + m_urlRoot + m_urlList[ TypeURL.URL_UserPolicy1_au.ToString() ];
				}
				return string.Empty + m_urlRoot + m_urlList[ TypeURL.URL_UserPolicy.ToString() ];
			}
			else
			{
				if(GlobalGameData.LoadIsAuSmartPass()) {
					return string.Empty + m_urlList[ TypeURL.URL_UserPolicy2_au.ToString() ];
				}
				return string.Empty + m_urlList[ TypeURL.URL_UserPolicy2.ToString() ];
			}
		}
		
		// それぞれ絶対URLで定義
		if(tu == TypeURL.URL_LinkUrl || tu == TypeURL.URL_StorePortalApp || tu == TypeURL.URL_StoreMyApp)
		{
			return string.Empty + m_urlList[ tu.ToString() ];
		}
		
		if(tu == TypeURL.URL_AdMob || tu == TypeURL.URL_AdMob_au) {
			if(GlobalGameData.LoadIsAuSmartPass()) {
				return string.Empty + m_urlRoot + m_urlList[ TypeURL.URL_AdMob_au.ToString() ];
			}
			return string.Empty + m_urlRoot + m_urlList[ TypeURL.URL_AdMob.ToString() ];
		}
		
		// URL取得でルートアドレスをつける
		if(tu == TypeURL.URL_StoreMyAppURL)
		{
			return string.Empty + m_urlRoot + m_urlList[ TypeURL.URL_StoreMyAppURL.ToString() ];
		}
		
		// デフォルトはルートアドレスをつけて返す
		return string.Empty + m_urlRoot + m_urlList[ tu.ToString() ];
	}
	
	//! シングルトンインスタンスを参照するプロパティ
	static public NetworkUtility Instance {
		// get呼び出し
		get { return mInstance; }
	}
	#endregion
	
	#region ===Static Integer===
	//! 要求用ヘッダ生成
	static public Hashtable CreateRequestHeader(int contentLength)
	{
		return CreateRequestHeader(m_realm, string.Empty, string.Empty, contentLength);
	}
	
	//! 要求用ヘッダ生成
	static public Hashtable CreateRequestHeader(string realm, string userName, string userPassword, int contentLength)
	{
		Hashtable header = new Hashtable();
		
		header.Add("X-App-Id", m_appID);
		header.Add("X-App-Version", GetApplicationVersion());
		header.Add("X-Platform", GetPlatform());
		header.Add("X-Model", GetModel());
		header.Add("X-Device-Id", GetDeviceID());
		header.Add("X-Hash-Id", GetHashID());
		string userAgent = "op11/" +
							GetApplicationVersion() +
							" ( " +
							"Android" + " " + GetPlatform() + "; " +
							"ja-jp" + "; " +
							GetModel() +
							" )" ;
		header.Add("User-Agent", userAgent);
		header.Add("Content-Type", "text/plain");
		header.Add("Content-Length", contentLength);
		
		return header;
	}
	
	//! サーバエラー文字列からエラーコード抽出
	static public int ConvertErrorCode(string errorStr)
	{
		if(errorStr == null) return 0;
		if(string.Empty == errorStr) return 0;

		Regex reg = new Regex("[0-9]+");
		Match m=reg.Match(errorStr);
		if(m.Success){
			try {
				return System.Int32.Parse(m.Value);
			} catch(Exception e) {
				return System.Int32.MaxValue;
			}
		}
		else
		{
			return System.Int32.MinValue;
		}
	}
	#endregion
	
	#region ===ConvertRequestMethod (JAVASCRIPT STRING)===
	//! お知らせの取得リクエスト生成
	static public string ConvertRequestToNewsDetail(int news_id)
	{
		// Json作成
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("news_id", news_id);

		return json.print();
	}
	
	//! Trophy取得リクエスト生成
	static public string ConvertRequestToTrophyInfo()
	{
		// Json作成
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("appli_id", m_appID);
		
		return json.print();
	}
	
	//! Trophy達成状況取得リクエスト生成
	static public string ConvertRequestToTrophyAchieve()
	{
		// Json作成
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("appli_id", m_appID);
		
		return json.print();
	}
	
	//! Trophy達成状況登録リクエスト生成
	static public string ConvertRequestToTrophyRegist(int puzzle_id, int[] achieve_id)
	{
		// Json作成
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("appli_id", m_appID);
		json.AddField("puzzle_id", puzzle_id);
		
		JSONObject listJson = new JSONObject(JSONObject.Type.ARRAY);
		for(int i = 0; i < achieve_id.Length; i++)
		{
			JSONObject childJson = new JSONObject(JSONObject.Type.OBJECT);
			childJson.AddField("achieve_id", achieve_id[i]);
			listJson.Add(childJson);
		}
		json.AddField("list", listJson);
		
		return json.print();
	}
	
	//! スコア送信リクエスト生成
	static public string ConvertRequestToScoreSend(int score)
	{
		// Json作成
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("appli_id", m_appID);
		json.AddField("score", score);
		
		return json.print();
	}
	
	//! ダウンロードURL取得リクエスト生成
	static public string ConvertRequestToDLURL()
	{
		// Json作成
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("appli_id", m_appID);
		return json.print();
	}
    #endregion
	
	#region ===ConvertResponseMethod (ResponseData)===
	//! ビー連の初期設定情報の変換レスポンス
	static public string ConvertResponseToLinkUrl_Setup(string str)
	{
		string urlRoot = string.Empty;
		JSONObject head = new JSONObject(str);
		if(head != null && head.type == JSONObject.Type.OBJECT)
		{
			JSONObject urlField = head.GetField("url");
			if(urlField != null && urlField.type == JSONObject.Type.STRING)
			{
				urlRoot = urlField.str;
				m_urlRoot = urlField.str;
			}
		}
		return urlRoot;
	}
	
	//! ビー連の広告を取得した場合の変換レスポンス（リスト）
	static public ResponseAdmobInfo[] ConvertResponseToAdmobInfo(string str)
	{
		ResponseAdmobInfo[] retArray = null;
		
		JSONObject head = new JSONObject(str);
		if (head == null)
			return null;
		if (head.type == JSONObject.Type.OBJECT)
		{
			JSONObject lists = head.GetField("list");
			if(lists == null)
				return null;
			if (lists.type == JSONObject.Type.ARRAY)
			{
				retArray = new ResponseAdmobInfo[lists.list.Count];
				int index = 0;
				foreach (JSONObject json in lists.list)
				{
					retArray[index] = new ResponseAdmobInfo();
					if(json.type == JSONObject.Type.OBJECT)
					{
						JSONObject fidID			= json.GetField("admob_id");
						JSONObject fidURL			= json.GetField("admob_url");
						JSONObject fidLinkImage		= json.GetField("admob_image_url");
						
						// まともなデータなら
						if(fidID == null || fidURL == null || fidLinkImage == null)
						{
							// 欠けたデータは空のまま
						}
						else if(	fidID.type			== JSONObject.Type.NUMBER	&&
							fidURL.type			== JSONObject.Type.STRING	&&
							fidLinkImage.type	== JSONObject.Type.STRING	)
						{
							retArray[index].id					= (int)fidID.n;
							retArray[index].url					= fidURL.str;
							retArray[index].imageUrl			= fidLinkImage.str;
						}
						else if(fidID.type			== JSONObject.Type.STRING	&&
								fidURL.type			== JSONObject.Type.STRING	&&
								fidLinkImage.type	== JSONObject.Type.STRING	)
						{
							retArray[index].id					= 0;
							// 念のため　失敗しても値を保存しない
							try {
								retArray[index].id					= System.Int32.Parse(fidID.str);
							} catch(Exception e) {}
							retArray[index].url					= fidURL.str;
							retArray[index].imageUrl			= fidLinkImage.str;
						}
					}
					index++;
				}
				return retArray;
			}
		}
		return null;
	}

	//! お知らせ情報の変換レスポンス
	static public ResponseNewsDetailInfo ConvertResponseToNewsDetail(string str)
	{
		ResponseNewsDetailInfo retObj = null;
		
		JSONObject head = new JSONObject(str);
		if (head == null) return null;
		
		JSONObject fidTitle = head.GetField("title");
		JSONObject fidBody = head.GetField("body");
		JSONObject fidURL = head.GetField("url");
		
		// 最低限のデータがあるなら
		if( fidTitle != null && fidTitle.type == JSONObject.Type.STRING && 
			fidBody != null && fidBody.type == JSONObject.Type.STRING)
		{
			retObj = new ResponseNewsDetailInfo();
			retObj.title = fidTitle.str;
			retObj.body = fidBody.str;
			
			if(fidURL == null || fidURL.type != JSONObject.Type.STRING)
			{
				retObj.url = null;
			}
			else
			{
				retObj.url = fidURL.str;
			}
		}
		
		return retObj;
	}

	//! トロフィ情報の変換レスポンス（パズルリスト）
	static public ResponseTrophyInfo ConvertResponseToTrophyInfo(string str)
	{
		ResponseTrophyInfo retObj = null;
		
		JSONObject head = new JSONObject(str);
		
		// 最低限のデータがあるなら(以下お約束
		JSONObject fidAppName = head.GetField("appli_name");
		if(fidAppName != null && fidAppName.type == JSONObject.Type.STRING){
		
			retObj = new ResponseTrophyInfo();
			retObj.appName = fidAppName.str;
			
			JSONObject fidPuzzleInfo = head.GetField("puzzle_list");
			if(fidPuzzleInfo != null && fidPuzzleInfo.type == JSONObject.Type.ARRAY)
			{
				retObj.puzzleList = new ResponseTrophyPuzzleInfo[fidPuzzleInfo.list.Count];
				
				int index = 0;
				foreach(JSONObject puzzleJson in fidPuzzleInfo.list)
				{
					ResponseTrophyPuzzleInfo retPuzzle = new ResponseTrophyPuzzleInfo();
					retObj.puzzleList[index] = retPuzzle;
					
					JSONObject fidPuzzleID = puzzleJson.GetField("puzzle_id");
					JSONObject fidPuzzleName = puzzleJson.GetField("puzzle_name");
					JSONObject fidPuzzleImage = puzzleJson.GetField("image_url");
					JSONObject fidPuzzleComp = puzzleJson.GetField("comp_flag");
					JSONObject fidPuzzleUp = puzzleJson.GetField("up_date");
					JSONObject fidPuzzleTextList = puzzleJson.GetField("achieve_text_list");
					
					if(fidPuzzleID != null)
					{
						if(fidPuzzleID.type == JSONObject.Type.NUMBER || fidPuzzleID.type == JSONObject.Type.STRING)
						{
							if(fidPuzzleName != null && fidPuzzleName.type == JSONObject.Type.STRING &&
								fidPuzzleImage != null && fidPuzzleImage.type == JSONObject.Type.STRING &&
								fidPuzzleComp != null)
							{
								if(fidPuzzleComp.type == JSONObject.Type.NUMBER || fidPuzzleComp.type == JSONObject.Type.STRING)
								{
									if(fidPuzzleUp != null)
									{
										if(fidPuzzleUp.type == JSONObject.Type.NUMBER || fidPuzzleUp.type == JSONObject.Type.STRING)
										{
											if(fidPuzzleTextList != null && fidPuzzleTextList.type == JSONObject.Type.ARRAY)
											{
												if(fidPuzzleID.type == JSONObject.Type.NUMBER)
												{
													retPuzzle.puzzleID = (int)fidPuzzleID.n;
												}
												else
												{
													retPuzzle.puzzleID = 0;
													// 念のため　失敗しても値を保存しない
													try {
														retPuzzle.puzzleID = System.Int32.Parse(fidPuzzleID.str);
													} catch(Exception e) {}
												}
												retPuzzle.puzzleName = fidPuzzleName.str;
												retPuzzle.imageURL = fidPuzzleImage.str;
												
												if(fidPuzzleComp.type == JSONObject.Type.NUMBER)
												{
													retPuzzle.compFlag = ((int)fidPuzzleComp.n == 0) ? false : true;
												}
												else
												{
													retPuzzle.compFlag = false;
													// 念のため　失敗しても値を保存しない
													try {
														retPuzzle.compFlag = (System.Int32.Parse(fidPuzzleComp.str) == 0) ? false : true;
													} catch(Exception e) {}
												}
												if(fidPuzzleUp.type == JSONObject.Type.NUMBER)
													retPuzzle.update = System.DateTime.ParseExact(((long)(fidPuzzleUp.n)).ToString(), "yyyyMMddHHmmss", null);
												else
													retPuzzle.update = System.DateTime.ParseExact(fidPuzzleUp.str, "yyyyMMddHHmmss", null);
												
												retPuzzle.achieveText = new string[fidPuzzleTextList.list.Count];
												int achieveTextIndex = 0;
												foreach(JSONObject achieveTextJson in fidPuzzleTextList.list)
												{
													JSONObject fidAchieveText = achieveTextJson.GetField("achieve_text");
													if(fidAchieveText != null && fidAchieveText.type == JSONObject.Type.STRING)
													{
														retPuzzle.achieveText[achieveTextIndex] = fidAchieveText.str;
													}
													achieveTextIndex++;
												}
											}
										}
									}
								}
							}
						}
					}
					
					index++;
				}
			}
			else
			{
				retObj = null;
			}
		}
		return retObj;
	}
	
	//! トロフィ情報の変換レスポンス（制覇済みリスト）
	static public ResponseTrophyAchieveInfo[] ConvertResponseToTrophyAchieve(string str)
	{
		ResponseTrophyAchieveInfo[] retObj = null;
		
		JSONObject head = new JSONObject(str);
		
		JSONObject fidPuzzleInfo = head.GetField("puzzle_list");
		if(fidPuzzleInfo != null && fidPuzzleInfo.type == JSONObject.Type.ARRAY)
		{
			retObj = new ResponseTrophyAchieveInfo[fidPuzzleInfo.list.Count];
			
			int index = 0;
			foreach(JSONObject puzzleJson in fidPuzzleInfo.list)
			{
				retObj[index] = new ResponseTrophyAchieveInfo();
				
				JSONObject fidPuzzleID = puzzleJson.GetField("puzzle_id");
				JSONObject fidAchieveIDList = puzzleJson.GetField("achieve_id_list");
				
				if(fidPuzzleID != null)
				{
					if(fidPuzzleID.type == JSONObject.Type.NUMBER || fidPuzzleID.type == JSONObject.Type.STRING){
						if(fidAchieveIDList != null && fidAchieveIDList.type == JSONObject.Type.ARRAY)
						{
							if(fidPuzzleID.type == JSONObject.Type.NUMBER)
							{
								retObj[index].puzzleID = (int)fidPuzzleID.n;
							}
							else
							{
								retObj[index].puzzleID = 0;
								// 念のため　失敗しても値を保存しない
								try {
									retObj[index].puzzleID = System.Int32.Parse(fidPuzzleID.str);
								} catch(Exception e) {}
							}
							
							retObj[index].achieveID = new int[fidAchieveIDList.list.Count];
							retObj[index].achieveConfFlag = new bool[fidAchieveIDList.list.Count];
							int innerIndex = 0;
							foreach(JSONObject achieveIDListJson in fidAchieveIDList.list)
							{
								JSONObject fidAchieveID = achieveIDListJson.GetField("achieve_id");
								JSONObject fidAchieveConfFlag = achieveIDListJson.GetField("achieve_conf_flag");
								if(fidAchieveID != null)
								{
									if(fidAchieveID.type == JSONObject.Type.NUMBER || fidAchieveID.type == JSONObject.Type.STRING)
									{
										if(fidAchieveConfFlag != null)
										{
											if(fidAchieveConfFlag.type == JSONObject.Type.NUMBER || fidAchieveConfFlag.type == JSONObject.Type.STRING)
											{
												if(fidAchieveID.type == JSONObject.Type.NUMBER)
													retObj[index].achieveID[innerIndex] = (int)fidAchieveID.n;
												else
												{
													retObj[index].achieveID[innerIndex] = 0;
													// 念のため　失敗しても値を保存しない
													try {
														retObj[index].achieveID[innerIndex] = System.Int32.Parse(fidAchieveID.str);
													} catch(Exception e) {}
												}
												
												if(fidAchieveConfFlag.type == JSONObject.Type.NUMBER)
												{
													retObj[index].achieveConfFlag[innerIndex] = ((int)fidAchieveConfFlag.n == 0) ? false : true;
												}
												else
												{
													retObj[index].achieveConfFlag[innerIndex] = false;
													// 念のため　失敗しても値を保存しない
													try {
														retObj[index].achieveConfFlag[innerIndex] = (System.Int32.Parse(fidAchieveConfFlag.str) == 0) ? false : true;
													} catch(Exception e) {}
												}
											}
										}
									}
								}
								innerIndex++;
							}
						}
					}
				}
				index++;
			}
		}
		
		return retObj;
	}
	
	//! ゲーム開始レスポンスの変換
	static public ResponseGameInitiateInfo ConvertResponseToGameInitiate(string str)
	{
		ResponseGameInitiateInfo retObj = null;
		
		JSONObject head = new JSONObject(str);
		
		if (head != null && head.type == JSONObject.Type.OBJECT)
		{
			JSONObject fidRegistStatus = head.GetField("regist_status");
			JSONObject fidHashID = head.GetField("hash_id");
			JSONObject fidLinkStatus = head.GetField("serial_code_status");
			
			retObj = new ResponseGameInitiateInfo();
			
			if( fidRegistStatus != null )
			{
				if( fidRegistStatus.type == JSONObject.Type.NUMBER )
				{
					if( (int)fidRegistStatus.n == 0 )
					{
						retObj.registStatus = false;
					}
					else
					if( (int)fidRegistStatus.n == 1 )
					{
						retObj.registStatus = true;
					}
				}
				else
				if(fidRegistStatus.type == JSONObject.Type.STRING)
				{
					int regist = 0;
					try{
						regist = System.Int32.Parse(fidRegistStatus.str);
					}catch(Exception e){
						if(Debug.isDebugBuild) Debug.Log("net GameInitiate: int.parse Exception: " + e.Message);
					}
					if( regist == 0 )
					{
						retObj.registStatus = false;
					}
					else
					if( regist == 1 )
					{
						retObj.registStatus = true;
					}
				}
			}
			if( fidHashID != null )
			{
				if( fidHashID.type == JSONObject.Type.STRING )
				{
					retObj.hashID = fidHashID.str;
				}
			}
			if( fidLinkStatus != null )
			{
				if( fidLinkStatus.type == JSONObject.Type.NUMBER )
				{
					if( (int)fidLinkStatus.n == 0 ){
						retObj.bookLink = false;
					}
					else
					if( (int)fidLinkStatus.n == 1 ){
						retObj.bookLink = true;
					}
				}
			}
		}

		return retObj;
	}
	
	//! ダウンロードURL取得レスポンスの変換
	static public ResponseDownloadURLInfo ConvertResponseToDlURLInfo(string str)
	{
		ResponseDownloadURLInfo ret = new ResponseDownloadURLInfo();
		
		JSONObject head = new JSONObject(str);
		if (head == null)
			return null;

		if (head.type == JSONObject.Type.OBJECT)
		{
			JSONObject fidDlUrl = head.GetField("dl_url");
			if( fidDlUrl == null)
				return null;
			if( fidDlUrl.type == JSONObject.Type.STRING )
			{
				ret.downloadURL = fidDlUrl.str;
				return ret;
			}
		}
		return null;
	}
	#endregion
	
	// 基本メソッド
	#region ===METHOD_BASE===
	//! 文字列をあらかじめBase64変換する
	/*!
	@param inText 変換する文字列
	*/
	static public string EncodeBase64(string inText)
	{
		byte[] bytesToEncode = Encoding.UTF8.GetBytes(inText);
		string ret = System.Convert.ToBase64String(bytesToEncode);
		if(Debug.isDebugBuild) Debug.Log("Base64 Encoded : " + ret);

		return ret;
	}

	//! 文字列をデコードする
	/*!
	@param inBase64 デコードしたいBase64エンコードされた文字列
	*/
	static public string DecodeBase64(string inBase64)
	{
		byte[] bytesToDecode = System.Convert.FromBase64String(inBase64);
		string ret = Encoding.UTF8.GetString(bytesToDecode);
		if(Debug.isDebugBuild)Debug.Log("Base64 Decoded : " + ret);

		return ret;
	}
	
	//! stringからbyte配列に変換
	static public byte[] StringToBytes(string str)
	{
		return Encoding.UTF8.GetBytes(str);
	}
	
	//! byteからstringに変換
	static public string BytesToString(byte[] b)
	{
		return Encoding.UTF8.GetString(b);
	}
	
	//! UTF16からUTF8に変換
	/*!
	@param utf16String UTF16の文字列
	@return UTF8の文字列
	*/
	static public string Utf16ToUtf8(string utf16String) 
	{
        string utf8String = string.Empty;

        // Unicode(UTF16)のバイト配列を得る
        byte[] utf16Bytes = Encoding.Unicode.GetBytes(utf16String);

        // Unicode(UTF16)のバイト配列からUTF-8のバイト配列を得る
        byte[] utf8Bytes = Encoding.Convert(Encoding.Unicode, Encoding.UTF8, utf16Bytes);

        // バイト配列を1バイトずつ取り出し、一文字ずつ
        // Unicode文字としてUTF-8文字列に追加する
        for (int i = 0; i < utf8Bytes.Length; i++)
        {
            // 1バイト分のデータを取り出す
            byte[] bData = new byte[] { utf8Bytes[i], 0x00 };
            // Unicode文字に変換する
            utf8String += BitConverter.ToChar(bData, 0);
        }

        // 変換したUTF-8文字列を返す
        return utf8String;
	}
	
	// Platformを返す
	static public string GetPlatform()
	{
		#if UNITY_ANDROID
			return "Android";
		#else
			return "Android";
		#endif
	}
	
	// 端末モデル名を返す
	static public string GetModel()
	{
		return SystemInfo.deviceModel;
	}
	
	// 各プラットフォームのidを返す
	static public string GetDeviceID()
	{
		if(Application.platform == RuntimePlatform.Android){
			AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject context_obj = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			
			AndroidJavaClass pkg_Player = new AndroidJavaClass(m_pkgName + ".PkgCtrl");
			string ret = pkg_Player.CallStatic<string>("GetAndroidID", context_obj);
			context_obj.Dispose();
			pkg_Player.Dispose();
			cls_UnityPlayer.Dispose();
			return string.Empty + ret;
		}
		
		if(SystemInfo.deviceUniqueIdentifier != null && string.Empty != SystemInfo.deviceUniqueIdentifier)
		{
			return SystemInfo.deviceUniqueIdentifier;
		}
		
		return string.Empty;
	}
	
	// アプリバージョンを返す
	static public string GetApplicationVersion()
	{
		AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject context_obj = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		AndroidJavaClass pkg_Player = new AndroidJavaClass(m_pkgName + ".PkgCtrl");
		string ret =  pkg_Player.CallStatic<string>("GetAppVer", context_obj);
		context_obj.Dispose();
		pkg_Player.Dispose();
		cls_UnityPlayer.Dispose();
		return ret;
	}
	
	// PF付与のハッシュIDを返す
	static public string GetHashID()
	{
		AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject context_obj = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		AndroidJavaClass pkg_Player = new AndroidJavaClass("com.elrira.spmoja008.PkgCtrl");
		string ret =  pkg_Player.CallStatic<string>("GetSpmojaHashID", context_obj);
		
		context_obj.Dispose();
		pkg_Player.Dispose();
		cls_UnityPlayer.Dispose();
		return ret;
	}
	
	// 引継ぎ後にPF付与のハッシュIDを設定する
	static public void SetHashID(string str)
	{
		AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject context_obj = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		AndroidJavaClass pkg_Player = new AndroidJavaClass("com.elrira.spmoja008.PkgCtrl");
		pkg_Player.CallStatic("SetSpmojaHashID", context_obj, str);
		
		context_obj.Dispose();
		pkg_Player.Dispose();
		cls_UnityPlayer.Dispose();
	}
	
	// PF付与のハッシュIDを返す
	static public string GetHashID_Account()
	{
		AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject context_obj = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		AndroidJavaClass pkg_Player = new AndroidJavaClass("com.elrira.spmoja008.PkgCtrl");
		string ret =  pkg_Player.CallStatic<string>("GetAccountName", context_obj);
		
		context_obj.Dispose();
		pkg_Player.Dispose();
		cls_UnityPlayer.Dispose();
		return ret;
	}
	
	// 端末内情報とローカルの情報が違っていたらtrue
	static public bool CompareHashID()
	{
		string ret =  GetHashID();
		string account_ret =  GetHashID_Account();
		
		if( ret != account_ret)
		{
			return true;
		}
		
		return false;
	}
	
	// NGUIのボタンを生成して返す
	static public T CreateNguiButton<T>(Transform parent, string name, Texture2D tex, float px, float py, float pz, out GameObject panel) where T : MonoBehaviour
	{
		GameObject panelInstance = new GameObject("panel_" + name);
		panel = panelInstance;
		
		if(parent != null)
		{
			panelInstance.transform.parent = parent;
		}

		panelInstance.transform.localPosition = new Vector3(0, 0, pz);
		panelInstance.transform.localRotation = Quaternion.identity;
		panelInstance.transform.localScale = Vector3.one;
		
		GameObject btnBase = new GameObject("button_" + name);
		btnBase.transform.parent = panelInstance.transform;
		btnBase.transform.localPosition = new Vector3(px, py, 0);
		btnBase.transform.localRotation = Quaternion.identity;
		btnBase.transform.localScale = Vector3.one;
		
		BoxCollider collder = btnBase.AddComponent<BoxCollider>();
		UIButton uibutton = btnBase.AddComponent<UIButton>();
		T functionClass = btnBase.AddComponent<T>();
		
		UIButtonScale scale = btnBase.AddComponent<UIButtonScale>();
		scale.tweenTarget = btnBase.transform;
		scale.hover = new Vector3(1.0f, 1.0f, 1.0f);
		scale.pressed = new Vector3(0.98f, 0.98f, 0.98f);
		scale.duration = 0.05f;
		
		UIButtonOffset offset =btnBase.AddComponent<UIButtonOffset>();
		offset.tweenTarget = btnBase.transform;
		offset.hover = new Vector3(0, 0, 0);
		offset.pressed = new Vector3(0, -2, 0);
		offset.duration  = 0.05f;
		
		GameObject backGround = new GameObject("Background");
		backGround.transform.parent = btnBase.transform;
		backGround.transform.localPosition =  Vector3.zero;
		backGround.transform.localRotation = Quaternion.identity;
		backGround.transform.localScale = Vector3.one;
		
		UITexture background = backGround.AddComponent<UITexture>();
		background.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		background.material.mainTexture = tex;
		background.MakePixelPerfect();
		
		collder.size = new Vector3(tex.width, tex.height, 1.0f);
		uibutton.tweenTarget = background.gameObject;
		
		return functionClass;
	}
	
	// ボタン情報の後づけの変更
	static public void ChgTexNguiButton(GameObject panel, string name, Texture2D tex, float maxWidth, float maxHeight)
	{
		Transform btnBase = panel.transform.Find("button_" + name);
		if(btnBase == null) return;
		
		Transform background = btnBase.Find("Background");
		if(background == null) return;
		
		BoxCollider collider = btnBase.gameObject.GetComponent<BoxCollider>();
		UITexture uitexture = background.gameObject.GetComponent<UITexture>();
		
		if(collider == null || uitexture == null) return;
		
		// テクスチャ情報取得
		float width = tex.width;
		float height = tex.height;
		
		// 指定範囲以下のサイズなら
		if (maxWidth > 0 && maxHeight > 0)
		{
			try
			{
				// 基準は横縦いずれか大きい方に縮小
				float rateWidth = maxWidth / width;
				float rateHeight = maxHeight / height;
				
				if (rateWidth < rateHeight)
				{
					width *= rateWidth;
					height *= rateWidth;
				}
				else
				{
					width *= rateHeight;
					height *= rateHeight;
				}
			}
			catch(Exception e)
			{
				// 失敗したので初期化
				width = tex.width;
				height = tex.height;
			}
		}
		
		uitexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		uitexture.material.mainTexture = tex;
		uitexture.MakePixelPerfect();
		
		background.localScale = new Vector3(width, height, 1.0f);
		collider.size = new Vector3(width, height, 1.0f);
	}
	
	//あぷり情報の取得
	static public int GetApplicationVersionCode()
	{
		AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject context_obj = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		AndroidJavaClass pkg_Player = new AndroidJavaClass(m_pkgName + ".PkgCtrl");
		int ret =  pkg_Player.CallStatic<int>("GetAppVerCode", context_obj);
		context_obj.Dispose();
		pkg_Player.Dispose();
		cls_UnityPlayer.Dispose();
		return ret;
	}
	#endregion
	
	// メソッド
	#region ===METHOD_ORIGINAL===
	static NetworkUtility()
	{
		//! URLのリストを初期化
		Dictionary<string, string> temp = new Dictionary<string, string>();
		temp.Add(TypeURL.URL_NewsDetail.ToString(), 				"/appi/game/news_info_detail.php");
		temp.Add(TypeURL.URL_AdMob.ToString(), 						"/appi/admob_info.php");
		temp.Add(TypeURL.URL_TrophyInfo.ToString(), 				"/appi/trophy_puzzle_info.php");
		temp.Add(TypeURL.URL_TrophyAchieveInfo.ToString(), 			"/appi/trophy_puzzle_achieve_info.php");
		temp.Add(TypeURL.URL_GameInitiate.ToString(), 				"/appi/game/game_initiate.php");
		temp.Add(TypeURL.URL_TrophyAchieveRegist.ToString(), 		"/appi/game/trophy_puzzle_achieve_regist.php");
		temp.Add(TypeURL.URL_GameScoreSend.ToString(), 				"/appi/game/game_score_send.php");
		temp.Add(TypeURL.URL_InputCoordinationCode.ToString(), 		"/link_appli/link_appli_input.php");
		
		temp.Add(TypeURL.URL_LinkUrl.ToString(), 					"https://portal.example/appi/env_switch.php");
		temp.Add(TypeURL.URL_StoreMyApp.ToString(), 				"market://details?id=jp.co.cytalor.DORBEVAN0139");
		temp.Add(TypeURL.URL_StorePortalApp.ToString(), 			"market://details?id=com.elrira.spmoja001");
		temp.Add(TypeURL.URL_UserPolicy.ToString(), 				"/terms/terms_list.php?id=26");
		temp.Add(TypeURL.URL_UserPolicy2.ToString(), 				"http://portal.example/terms/terms_list.php?id=26");
		temp.Add(TypeURL.URL_AdMob_au.ToString(), 					"/appi/game/admob_info_au.php");
		temp.Add(TypeURL.URL_UserPolicy1_au.ToString(), 			"/terms/terms_list.php?id=15");
		temp.Add(TypeURL.URL_UserPolicy2_au.ToString(), 			"http://portal.example/terms/terms_list.php?id=15");
		temp.Add(TypeURL.URL_StoreMyAppURL.ToString(), 				"/appi/game/dl_url.php");
		temp.Add(TypeURL.URL_ActOnSpecCommTrans.ToString(), 		"/terms/terms_list.php?id=27");
		temp.Add(TypeURL.URL_Support.ToString(), 					"http://faq.example/contact/faq_list/1408");
		
		m_urlList = temp;
	}
	
	void Awake()
	{
		mInstance = this;
	}
	#endregion
}
