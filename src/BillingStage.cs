using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 課金処理（PanelBillingオブジェクトに付ける）
/// Sits on the PanelBilling object of the stage-select panel and of the character-select screen. It asks the
/// billing plugin to buy an item, saves the items the plugin answers as paid, lets the screen redraw its locks
/// and tells the player the result through the MessageDialog child of PanelBilling.
/// </summary>
public class BillingStage : MonoBehaviour
{
	/// <summary>
	/// 購入するステージ名（"stage2"～"stage8"、全ステージは"AllStageCharge"）
	/// </summary>
	public string stage;

	// Purchase flags are saved only after the plugin answers paid; nothing else (key, setting, date or start)
	// passes this check.

	//ステージ名と課金アイテムの対応
	private static readonly Dictionary<string, string> chargeItems = new Dictionary<string, string>()
	{
		{"stage2", GlobalGameData.PREFS_CHARGE_EPISODE02},
		{"stage3", GlobalGameData.PREFS_CHARGE_EPISODE03},
		{"stage4", GlobalGameData.PREFS_CHARGE_EPISODE04},
		{"stage5", GlobalGameData.PREFS_CHARGE_EPISODE05},
		{"stage6", GlobalGameData.PREFS_CHARGE_EPISODE06},
		{"stage7", GlobalGameData.PREFS_CHARGE_EPISODE07},
		{"stage8", GlobalGameData.PREFS_CHARGE_EPISODE08},
		{"AllStageCharge", GlobalGameData.PREFS_CHARGE_EPISODEPACK01},
	};

	/// <summary>
	/// The seven episode items that the bundle stands for.
	/// </summary>
	private static readonly string[] packItems = new string[]
	{
		GlobalGameData.PREFS_CHARGE_EPISODE02,
		GlobalGameData.PREFS_CHARGE_EPISODE03,
		GlobalGameData.PREFS_CHARGE_EPISODE04,
		GlobalGameData.PREFS_CHARGE_EPISODE05,
		GlobalGameData.PREFS_CHARGE_EPISODE06,
		GlobalGameData.PREFS_CHARGE_EPISODE07,
		GlobalGameData.PREFS_CHARGE_EPISODE08,
	};

	//メッセージ
	const string MESSAGE_CHARGE_WAIT = "購入処理中です…";
	const string MESSAGE_CHARGE_OK = "購入が完了しました！";
	const string MESSAGE_CHARGE_NG = "購入できませんでした。";
	const string MESSAGE_RESTORE_WAIT = "購入情報を復元しています…";
	const string MESSAGE_RESTORE_OK = "購入情報を復元しました！";
	const string MESSAGE_RESTORE_NONE = "復元できる購入情報がありませんでした。";

	#region 購入
	/// <summary>
	/// 課金開始（ステージ名で指定）
	/// </summary>
	public IEnumerator StartCharge(string stageName)
	{
		string item;
		if(stageName == null || !chargeItems.TryGetValue(stageName, out item))
		{
			// Not a purchase item (e.g. "stage1"): nothing is asked and nothing is saved.
			Debug.LogError("BillingStage: no purchase item for " + stageName);
			ShowMessage(MESSAGE_CHARGE_NG, true);
			yield break;
		}

		ShowMessage(MESSAGE_CHARGE_WAIT, false);

		// The plugin answers through the callback, maybe on a later frame, so this waits for it.
		bool answered = false;
		bool paid = false;
		BillingPlugin.Purchase(item, delegate(bool result)
		{
			paid = result;
			answered = true;
		});
		while(!answered)
		{
			yield return null;
		}

		if(!paid)
		{
			//未購入：何も保存しない
			ShowMessage(MESSAGE_CHARGE_NG, true);
			yield break;
		}

		SaveItem(item);
		UpdateScreen();
		ShowMessage(MESSAGE_CHARGE_OK, true);
	}
	#endregion

	#region リストア
	/// <summary>
	/// 購入情報の復元（プラグインが購入済みとして持つアイテムを全て保存）
	/// </summary>
	public IEnumerator Restore()
	{
		ShowMessage(MESSAGE_RESTORE_WAIT, false);

		bool answered = false;
		string[] owned = null;
		BillingPlugin.RestorePurchases(delegate(string[] items)
		{
			owned = items;
			answered = true;
		});
		while(!answered)
		{
			yield return null;
		}

		// Only ids that are purchase items count; anything else the store lists is ignored.
		int restored = 0;
		if(owned != null)
		{
			foreach(string item in owned)
			{
				if(item != null && chargeItems.ContainsValue(item))
				{
					SaveItem(item);
					restored++;
				}
			}
		}

		if(restored > 0)
		{
			UpdateScreen();
			ShowMessage(MESSAGE_RESTORE_OK, true);
		}
		else
		{
			ShowMessage(MESSAGE_RESTORE_NONE, true);
		}
	}
	#endregion

	/// <summary>
	/// 購入済みアイテムの保存
	/// </summary>
	private void SaveItem(string item)
	{
		GlobalGameData.SaveChargeGame(item, true);

		bool episode8 = false;
		if(item == GlobalGameData.PREFS_CHARGE_EPISODEPACK01)
		{
			// The bundle stands for all seven episodes.
			foreach(string packItem in packItems)
			{
				GlobalGameData.SaveChargeGame(packItem, true);
			}
			episode8 = true;
		}
		else if(item == GlobalGameData.PREFS_CHARGE_EPISODE08)
		{
			episode8 = true;
		}

		// Episode 8 is also unlocked by the book connection, so a purchase of it goes through the normal-charge
		// flag, and BookConnectUpdate then sets its item from both flags.
		if(episode8)
		{
			GlobalGameData.SaveNormalCharge(true);
			GlobalGameData.BookConnectUpdate();
		}
	}

	/// <summary>
	/// 画面のロック表示を更新（PanelBillingの親の画面）
	/// </summary>
	private void UpdateScreen()
	{
		// PanelBilling is a child of the screen's panel; with no such screen above it there is nothing to redraw.
		for(Transform t = transform; t != null; t = t.parent)
		{
			EpisodeSelect episodeSelect = t.GetComponent<EpisodeSelect>();
			if(episodeSelect != null)
			{
				episodeSelect.CheckChargeItem();
				return;
			}
			CharaSelectController charaSelect = t.GetComponent<CharaSelectController>();
			if(charaSelect != null)
			{
				charaSelect.StartCoroutine(charaSelect.SetSelectPanel());
				return;
			}
		}
	}

	/// <summary>
	/// メッセージ表示（PanelBillingの子のMessageDialog）
	/// </summary>
	private void ShowMessage(string message, bool showButton)
	{
		Debug.Log("BillingStage: " + message);

		// Transform.Find also sees the dialog while it is hidden.
		Transform dialogTransform = transform.Find("MessageDialog");
		if(dialogTransform == null)
		{
			return;
		}
		MessageDialog dialog = dialogTransform.GetComponent<MessageDialog>();
		if(dialog == null)
		{
			return;
		}
		dialog.StartDialog(true, message);
		dialog.ButtonFlag(showButton);
	}
}
