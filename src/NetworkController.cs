/*
 * Talks to the portal over WWW from one object that Awake stores as the instance and keeps across
 * levels. Each request is made by Post or a plain WWW, and its answer first goes through IsError,
 * which also puts up the service-unavailable notice on HTTP 503. The text is then parsed inside
 * try blocks, so a malformed answer becomes null, -1 or false and is handled like a failed
 * request. Flags are saved only after a success. Results reach the player through the record
 * screen's transmission popup or a MessageDialog prefab placed by LoadDialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;

//! ポータルとの通信を行うスクリプト（最初のレベルに置き、全レベルを通して残る）
/*!
URL・リクエスト・ヘッダ・レスポンス変換はNetworkUtilityを使い、通信はWWWで行う。
通信に失敗した場合（WWW.errorあり、または壊れた応答）はその旨を伝え、何も保存しない。
*/
public class NetworkController : MonoBehaviour
{
	// 定数定義
	#region ===CONST===
	//! メッセージダイアログ（MessageDialog、子に"label"(UILabel)と"ok"(ボタン)）
	private const string PREFAB_MESSAGE_DIALOG		= "Prefabs/Panels/MessageDialog";
	//! ポータルアプリ誘導ポップアップ（BrisanexAlreadyとStoreLink）
	private const string PREFAB_BRISANEX_DIALOG		= "Prefabs/Panels/BrisanexAlreadyDialog";
	//! サービス停止中のお知らせ（ServiceUnavailable）
	private const string PREFAB_SERVICE_UNAVAILABLE	= "Prefabs/Panels/ServiceUnavailable";

	//! ポップアップのオブジェクト名（PanelTitle・PanelMenuがこの名前で探す）
	private const string NAME_BRISANEX_DIALOG		= "BrisanexAlreadyDialog";
	//! 二度と表示しない設定（PanelGARRIREXLogoが起動毎に0に戻す）
	private const string PREFS_BRISANEX_ALREADY		= "BrisanexAlready";

	//! 広告ボタンの名前（ボタンは"button_AdMob"、パネルは"panel_AdMob"になる）
	private const string ADMOB_BUTTON_NAME			= "AdMob";
	//! 広告ボタンの位置（タイトルパネル内、画面下）
	private const float ADMOB_POS_X					= 0.0f;
	/// <summary>
	/// Local position of the ad button under the parent given to CreateAdMobButton.
	/// </summary>
	private const float ADMOB_POS_Y					= -280.0f;
	private const float ADMOB_POS_Z					= -1.0f;

	//! サービス停止中を示すHTTPステータス
	private const int ERROR_SERVICE_UNAVAILABLE		= 503;

	//! トロフィーの数（Trophy01～Trophy16）
	private const int TROPHY_MAX					= 16;

	//! 送信ポップアップ（RecordControllerのTransmissionPanel）と、その中の文言ラベル
	private const string NAME_TRANSMISSION_PANEL	= "TransmissionPanel";
	private const string NAME_TRANSMISSION_LABEL	= "label";

	private const string MSG_SENDING				= "送信中…";
	private const string MSG_SCORE_SENT				= "ハイスコアを送信しました";
	private const string MSG_SCORE_FAILED			= "ハイスコアの送信に失敗しました";
	private const string MSG_TROPHY_SENT			= "トロフィーを送信しました";
	private const string MSG_TROPHY_FAILED			= "トロフィーの送信に失敗しました";
	private const string MSG_TROPHY_NONE			= "送信するトロフィーがありません";
	private const string MSG_STORE_FAILED			= "ストアのURLを取得できませんでした";
	#endregion

	// メンバ定義
	#region ===MEMBER===
	//! シングルトンインスタンス
	private static NetworkController mInstance = null;

	//! 広告情報（ボタン生成後に設定）
	private ResponseAdmobInfo m_admobInfo = null;
	//! 広告ボタンのパネル
	private GameObject m_admobPanel = null;
	//! 広告ボタンの表示指定（ボタンが出来る前に指定されても反映する）
	private bool m_admobShow = false;

	//! 表示中のポップアップ類
	private GameObject m_brisanexDialog = null;
	/// <summary>
	/// Only one message dialog exists at a time: ShowMessage destroys the previous one before
	/// making the next.
	/// </summary>
	private GameObject m_messageDialog = null;
	/// <summary>
	/// Kept while shown, so repeated 503 answers make no second notice; clearServiceUnavailable
	/// removes it.
	/// </summary>
	private GameObject m_serviceUnavailable = null;
	#endregion

	// プロパティ定義
	#region ===PROPERTY===
	//! シングルトンインスタンスを参照するプロパティ
	static public NetworkController Instance {
		// Null until the controller's Awake has run.
		get { return mInstance; }
	}
	#endregion

	#region ===AdMob===
	//! 広告リストと画像を取得し、広告ボタンをparentの下に作る（ChangeAdmobButton(true)まで非表示）
	public void CreateAdMobButton(Transform parent)
	{
		// StopCoroutine with a name only stops coroutines started with that name, which is why
		// LoadAdMobButton is also started by string; a second call thus drops a load that is still
		// waiting, along with its old button.
		StopCoroutine("LoadAdMobButton");
		if(m_admobPanel != null)
		{
			Destroy(m_admobPanel);
		}
		// Cleared so a click before the new load finishes opens nothing, and the button stays
		// hidden until ChangeAdmobButton(true) is called again.
		m_admobPanel = null;
		m_admobInfo = null;
		m_admobShow = false;

		StartCoroutine("LoadAdMobButton", parent);
	}

	//! 広告ボタンの表示切替
	public void ChangeAdmobButton(bool show)
	{
		// Remembered so a button that appears later takes this visibility too.
		m_admobShow = show;
		if(m_admobPanel != null)
		{
			m_admobPanel.SetActive(show);
		}
	}

	//! 広告のURLを開く
	public void ClickAdmobButton()
	{
		if(m_admobInfo == null)
		{
			return;
		}
		Application.OpenURL(m_admobInfo.url);
	}

	private IEnumerator LoadAdMobButton(Transform parent)
	{
		// 広告リスト
		WWW www = new WWW(NetworkUtility.GetURL(NetworkUtility.TypeURL.URL_AdMob));
		yield return www;
		// A failed list or image request leaves no button and no info, so ClickAdmobButton does
		// nothing.
		if(IsError(www, parent))
		{
			yield break;
		}
		ResponseAdmobInfo info = ReadAdmobInfo(www.text);
		if(info == null)
		{
			Debug.Log("NetworkController: AdMob list is malformed: " + www.text);
			yield break;
		}

		// 広告画像
		WWW image = new WWW(info.imageUrl);
		yield return image;
		if(IsError(image, parent))
		{
			yield break;
		}

		// 待っている間にタイトルが無くなった
		if(parent == null)
		{
			yield break;
		}

		// タップはパネル内の他のボタンと同じ受け手（onButtonTapped）へ送る
		UIButtonMessage[] others = parent.GetComponentsInChildren<UIButtonMessage>(true);

		GameObject panel;
		UIButtonMessage msg = NetworkUtility.CreateNguiButton<UIButtonMessage>(parent, ADMOB_BUTTON_NAME, image.texture,
																	ADMOB_POS_X, ADMOB_POS_Y, ADMOB_POS_Z, out panel);
		// Copies the target and function from the first UIButtonMessage found under the parent,
		// hidden ones included; with none, the button keeps what CreateNguiButton gave it.
		if(others.Length > 0)
		{
			msg.target = others[0].target;
			msg.functionName = others[0].functionName;
		}

		// Set only here, once both requests have succeeded.
		m_admobInfo = info;
		m_admobPanel = panel;
		m_admobPanel.SetActive(m_admobShow);
	}

	//! 広告リストの先頭（壊れた応答ならnull）
	private ResponseAdmobInfo ReadAdmobInfo(string text)
	{
		try {
			ResponseAdmobInfo[] list = NetworkUtility.ConvertResponseToAdmobInfo(text);
			// Only the first entry is used, and it must have both a link and an image address; a
			// parse exception is logged and counts as malformed.
			if(list != null && list.Length > 0 &&
				!string.IsNullOrEmpty(list[0].url) && !string.IsNullOrEmpty(list[0].imageUrl))
			{
				return list[0];
			}
		} catch(Exception e) {
			Debug.Log("NetworkController: " + e.Message);
		}
		return null;
	}
	#endregion

	#region ===LINK===
	//! ポータルアプリへの誘導（二度と表示しない設定ならストアを直接開く）
	public IEnumerator Example_ClickLinkBrisanex()
	{
		// GetInt gives 0 for an unset key, so the popup shows until the setting is stored as 1.
		if(PlayerPrefs.GetInt(PREFS_BRISANEX_ALREADY) == 1)
		{
			Application.OpenURL(NetworkUtility.GetURL(NetworkUtility.TypeURL.URL_StorePortalApp));
			yield break;
		}

		// 表示中なら何もしない
		if(GameObject.Find(NAME_BRISANEX_DIALOG) != null)
		{
			yield break;
		}
		// cancelで隠されたものは作り直す
		if(m_brisanexDialog != null)
		{
			Destroy(m_brisanexDialog);
		}

		// The popup goes under the first object named Anchor, or stays at the scene root if there
		// is none.
		GameObject anchor = GameObject.Find("Anchor");
		m_brisanexDialog = LoadDialog(PREFAB_BRISANEX_DIALOG, anchor != null ? anchor.transform : null);
		if(m_brisanexDialog != null)
		{
			// Renamed so the Find above sees it next time; GameObject.Find only finds active
			// objects, so a hidden popup is rebuilt instead.
			m_brisanexDialog.name = NAME_BRISANEX_DIALOG;
		}
		yield break;
	}

	//! 利用規約を開く（parentはメッセージ用、リンクを開くだけなので使わない）
	public IEnumerator Example_ClickLinkUserPolicy(Transform parent)
	{
		Application.OpenURL(NetworkUtility.GetURL(NetworkUtility.TypeURL.URL_UserPolicy));
		yield break;
	}

	//! 特定商取引法に基づく表記を開く（parentは同上）
	public IEnumerator Example_ClickLinkActOnSpecCommTrans(Transform parent)
	{
		Application.OpenURL(NetworkUtility.GetURL(NetworkUtility.TypeURL.URL_ActOnSpecCommTrans));
		yield break;
	}

	//! 自アプリのストアURLをポータルから取得して開く（失敗したらparentの下にメッセージ）
	public IEnumerator Example_LinkStore(Transform parent)
	{
		WWW www = Post(NetworkUtility.TypeURL.URL_StoreMyAppURL, NetworkUtility.ConvertRequestToDLURL());
		yield return www;

		// A failed request and an unreadable answer give the same message; a 503 also puts up the
		// notice under the same parent.
		string url = IsError(www, parent) ? null : ReadDownloadURL(www.text);
		if(url == null)
		{
			ShowMessage(parent, MSG_STORE_FAILED);
			yield break;
		}
		Application.OpenURL(url);
	}

	//! ストアURL（壊れた応答ならnull）
	private string ReadDownloadURL(string text)
	{
		try {
			ResponseDownloadURLInfo info = NetworkUtility.ConvertResponseToDlURLInfo(text);
			if(info != null && !string.IsNullOrEmpty(info.downloadURL))
			{
				return info.downloadURL;
			}
		} catch(Exception e) {
			Debug.Log("NetworkController: " + e.Message);
		}
		return null;
	}
	#endregion

	#region ===RECORD===
	//! ハイスコア送信（成功したら送信済みにする）
	/*!
	@param score 送信するスコア
	@param parent RecordControllerのある記録画面（送信ポップアップで結果を伝える）
	*/
	public IEnumerator Example_SendScore(int score, Transform parent)
	{
		ShowTransmission(parent, MSG_SENDING);

		WWW www = Post(NetworkUtility.TypeURL.URL_GameScoreSend, NetworkUtility.ConvertRequestToScoreSend(score));
		yield return www;

		// The answer only has to parse as a JSON object; anything else counts as failure and the
		// sent flag stays unset.
		if(IsError(www, parent) || new JSONObject(www.text).type != JSONObject.Type.OBJECT)
		{
			ShowTransmission(parent, MSG_SCORE_FAILED);
			yield break;
		}

		GlobalGameData.SaveScoreRankingTransmissionActive(true);
		RecordController record = GetRecord(parent);
		if(record != null)
		{
			record.StatusScoreUpdate();
		}
		ShowTransmission(parent, MSG_SCORE_SENT);
	}

	//! 獲得済みトロフィー送信（トロフィー情報のパズルに登録し、成功したら送信済みにする）
	/*!
	@param showResult 送信ポップアップで結果を伝えるか
	@param parent RecordControllerのある記録画面
	*/
	public IEnumerator Example_RegistTrophy(bool showResult, Transform parent)
	{
		List<int> achieveIDs = new List<int>();
		// Trophy keys are zero-padded and the ID is the number: i = 7 reads "Trophy07" and sends
		// ID 7.
		for(int i = 1; i <= TROPHY_MAX; i++)
		{
			if(GlobalGameData.LoadTrophy("Trophy" + i.ToString("00")))
			{
				achieveIDs.Add(i);
			}
		}
		// With no trophy, no request is made.
		if(achieveIDs.Count == 0)
		{
			if(showResult) ShowTransmission(parent, MSG_TROPHY_NONE);
			yield break;
		}

		// showResult false only silences these messages; a 503 still puts up the notice through
		// IsError.
		if(showResult) ShowTransmission(parent, MSG_SENDING);

		// 登録先のパズル
		WWW info = Post(NetworkUtility.TypeURL.URL_TrophyInfo, NetworkUtility.ConvertRequestToTrophyInfo());
		yield return info;
		// The puzzle ID comes first because the registration body needs it.
		int puzzleID = IsError(info, parent) ? -1 : ReadPuzzleID(info.text);
		if(puzzleID < 0)
		{
			if(showResult) ShowTransmission(parent, MSG_TROPHY_FAILED);
			yield break;
		}

		// 登録
		WWW regist = Post(NetworkUtility.TypeURL.URL_TrophyAchieveRegist,
							NetworkUtility.ConvertRequestToTrophyRegist(puzzleID, achieveIDs.ToArray()));
		yield return regist;
		// Registration counts only if its answer converts to a non-null achievement result.
		if(IsError(regist, parent) || !IsTrophyAchieve(regist.text))
		{
			if(showResult) ShowTransmission(parent, MSG_TROPHY_FAILED);
			yield break;
		}

		GlobalGameData.SaveTrophyRankingTransmissionActive(true);
		RecordController record = GetRecord(parent);
		if(record != null)
		{
			record.StatusTrophyUpdate();
		}
		if(showResult) ShowTransmission(parent, MSG_TROPHY_SENT);
	}

	//! トロフィー情報の先頭パズルのID（壊れた応答なら-1）
	private int ReadPuzzleID(string text)
	{
		try {
			ResponseTrophyInfo info = NetworkUtility.ConvertResponseToTrophyInfo(text);
			if(info != null && info.puzzleList != null && info.puzzleList.Length > 0)
			{
				return info.puzzleList[0].puzzleID;
			}
		} catch(Exception e) {
			Debug.Log("NetworkController: " + e.Message);
		}
		return -1;
	}

	//! 登録の応答（達成状況）が読めるか
	private bool IsTrophyAchieve(string text)
	{
		try {
			return NetworkUtility.ConvertResponseToTrophyAchieve(text) != null;
		} catch(Exception e) {
			Debug.Log("NetworkController: " + e.Message);
		}
		return false;
	}

	private RecordController GetRecord(Transform parent)
	{
		// The RecordController must sit on parent itself, not on a child; a null parent gives
		// null.
		return parent != null ? parent.GetComponent<RecordController>() : null;
	}

	//! 記録画面の送信ポップアップに文言を出す（記録画面でなければメッセージダイアログ）
	private void ShowTransmission(Transform parent, string message)
	{
		RecordController record = GetRecord(parent);
		if(record == null)
		{
			ShowMessage(parent, message);
			return;
		}

		Debug.Log("NetworkController: " + message);
		// The popup is opened by the record screen's coroutine, then its label is found by the
		// panel's name anywhere in the scene; the text is set only if both are found at this
		// moment.
		record.StartCoroutine(record.openTransMission());
		GameObject panel = GameObject.Find(NAME_TRANSMISSION_PANEL);
		Transform label = panel != null ? panel.transform.Find(NAME_TRANSMISSION_LABEL) : null;
		if(label != null && label.GetComponent<UILabel>() != null)
		{
			label.GetComponent<UILabel>().text = message;
		}
	}
	#endregion

	#region ===SERVICE_UNAVAILABLE===
	//! サービス停止中のお知らせを閉じる
	public IEnumerator clearServiceUnavailable()
	{
		// Does nothing when no notice is shown.
		if(m_serviceUnavailable != null)
		{
			Destroy(m_serviceUnavailable);
		}
		m_serviceUnavailable = null;
		yield break;
	}

	private void ShowServiceUnavailable(Transform parent)
	{
		if(m_serviceUnavailable != null)
		{
			return;
		}
		m_serviceUnavailable = LoadDialog(PREFAB_SERVICE_UNAVAILABLE, parent);
	}
	#endregion

	#region ===METHOD_BASE===
	//! JSONを本文にしたPOST（ヘッダはNetworkUtilityで生成）
	private WWW Post(NetworkUtility.TypeURL type, string json)
	{
		byte[] data = NetworkUtility.StringToBytes(json);
		// The header is built for the byte length of the body, not its character count.
		return new WWW(NetworkUtility.GetURL(type), data, NetworkUtility.CreateRequestHeader(data.Length));
	}

	//! 通信エラーならtrue（サービス停止中ならお知らせを出す）
	private bool IsError(WWW www, Transform parent)
	{
		int code = NetworkUtility.ConvertErrorCode(www.error);
		if(code == 0)
		{
			return false;
		}

		Debug.Log("NetworkController: " + www.url + " : " + www.error);
		if(code == ERROR_SERVICE_UNAVAILABLE)
		{
			ShowServiceUnavailable(parent);
		}
		return true;
	}

	//! メッセージダイアログを出す
	private void ShowMessage(Transform parent, string message)
	{
		Debug.Log("NetworkController: " + message);

		if(m_messageDialog != null)
		{
			Destroy(m_messageDialog);
		}
		m_messageDialog = LoadDialog(PREFAB_MESSAGE_DIALOG, parent);
		if(m_messageDialog == null)
		{
			return;
		}

		MessageDialog dialog = m_messageDialog.GetComponent<MessageDialog>();
		dialog.StartDialog(true, message);
		dialog.ButtonFlag(true);
	}

	//! prefabを生成してparentの下に置く（prefabの位置・大きさはそのまま、名前はprefabと同じ）
	private GameObject LoadDialog(string path, Transform parent)
	{
		GameObject prefab = Resources.Load(path) as GameObject;
		if(prefab == null)
		{
			Debug.LogError("NetworkController: no prefab " + path);
			return null;
		}

		GameObject obj = Instantiate(prefab) as GameObject;
		// Named after the prefab, without the (Clone) suffix Instantiate adds, so lookups by name
		// find it.
		obj.name = prefab.name;
		if(parent != null)
		{
			// Setting transform.parent keeps the world position, so the prefab's local position
			// and scale are read first and put back after.
			Vector3 pos = obj.transform.localPosition;
			Vector3 scale = obj.transform.localScale;
			obj.transform.parent = parent;
			obj.transform.localPosition = pos;
			obj.transform.localScale = scale;
		}
		return obj;
	}
	#endregion

	// メソッド
	#region ===METHOD_ORIGINAL===
	void Awake()
	{
		// The last one to wake becomes the instance; DontDestroyOnLoad keeps it through level
		// loads.
		mInstance = this;
		DontDestroyOnLoad(gameObject);
	}
	#endregion
}
