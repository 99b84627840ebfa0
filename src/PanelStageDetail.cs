/*
 * Drives an episode-select screen of three side-by-side panels (Left, Center, Right), each with an
 * episode logo and easy, normal and hard stage buttons. ChangeLogo maps an episode number to a
 * page over the unlocked episodes, fills the logos and sets centerPage. ChangeRank then loads
 * saved ranks through GlobalGameData and enables buttons from them, so it must run after
 * ChangeLogo. Paging by arrow key or flick plays a slide tween, snaps the panels back, moves page
 * and redraws through the same two calls. The enable table, page, pageMax and centerPage are
 * shared by all of these.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelStageDetail : MonoBehaviour
{
	// スタックの名前とファイル名が違うのでここで変換テーブルを作る
	private Dictionary<string, string> Ranks = new Dictionary<string, string>(){
		{ "None", "_notyet" },
		{ "Bronze", "_copper" },
		{ "Silver", "_silver" },
		{ "Gold", "_gold" }
	};

	// UIPanel
	private GameObject Left;
	private GameObject Center;
	private GameObject Right;

	private GameObject leftEasy;
	private GameObject leftNormal;
	private GameObject leftHard;

	private GameObject centerEasy;
	private GameObject centerNormal;
	private GameObject centerHard;

	private GameObject rightEasy;
	private GameObject rightNormal;
	private GameObject rightHard;

	private GameObject rightArrow;
	private GameObject leftArrow;

	// UIPanelのX幅
	private int panelWidth = 1200;

	// FlickStage
	// エピソードステージ一覧
	private string[] m_stageName = { "name_ep01", "name_ep02", "name_ep03", "name_ep04",
									 "name_ep05", "name_ep06", "name_ep07", "name_ep08" };

	/// <summary>
	/// Unlock state per episode, index 0 being episode 1; only episode 1 starts unlocked, and
	/// stageEnabled fills the rest.
	/// </summary>
	private bool[] stageEnable = { true, false, false, false, false, false, false, false };
	// 現在のページ
	private int page;
	// ページのMin
	private int pageMin;
	// ページのMax
	private int pageMax = 8;
	// 有効なステージ一覧
	private int[] enable = new int[8];
	// 次のステージが解放可能かのチェック
	private bool[] hardFlag = new bool[8];
	/// <summary>
	/// Scratch flags per button, rewritten by each of ChangeRank's three passes: index i says
	/// whether stage i + 1 has any easy or normal rank (nextStageFlag) or a gold normal rank
	/// (hardFlag).
	/// </summary>
	private bool[] nextStageFlag = new bool[8];

	// スタージ情報Dialog
	public GameObject Dialog;

	/// <summary>
	/// Zero-based index of the episode in Center, set by ChangeLogo (episode 3 gives 2); ChangeRank
	/// loads Center from centerPage + 1 and Right from centerPage + 2.
	/// </summary>
	private int centerPage;

	private void Awake()
	{
		// GameObjectの取得
		Left   = this.transform.Find("Left").gameObject;
		Center = this.transform.Find("Center").gameObject;
		Right  = this.transform.Find("Right").gameObject;

		// Each side's panelScroll holds easy, normal and hard groups; Awake resolves them by name
		// once, so later methods assume this hierarchy.
		GameObject tmp  = Left.transform.Find("panelScroll").gameObject;

		leftEasy   = tmp.transform.Find("easy").gameObject;
		leftNormal = tmp.transform.Find("normal").gameObject;
		leftHard   = tmp.transform.Find("hard").gameObject;

		tmp = Center.transform.Find("panelScroll").gameObject;

		centerEasy   = tmp.transform.Find("easy").gameObject;
		centerNormal = tmp.transform.Find("normal").gameObject;
		centerHard   = tmp.transform.Find("hard").gameObject;

		tmp = Right.transform.Find("panelScroll").gameObject;

		rightEasy   = tmp.transform.Find("easy").gameObject;
		rightNormal = tmp.transform.Find("normal").gameObject;
		rightHard   = tmp.transform.Find("hard").gameObject;

		rightArrow = Center.transform.Find("stageSprtRightArrow").gameObject;
		leftArrow  = Center.transform.Find("stageSprtLeftArrow").gameObject;
	}

	private void Start()
	{
		// Parks Left one panel width left of Center and Right one width right, at x = -1200 and
		// 1200.
		Left.transform.localPosition  = new Vector3(-panelWidth, Left.transform.localPosition.y, Left.transform.localPosition.z);
		Right.transform.localPosition = new Vector3(panelWidth, Left.transform.localPosition.y, Left.transform.localPosition.z);
	}

	private void Update()
	{
		// 矢印キー
		if (Input.GetKeyDown(KeyCode.RightArrow) && (page + 1 < pageMax)) {
			// page + 1 < pageMax keeps paging within the unlocked episodes; pageMax counts
			// unlocked episodes once ChangeLogo or StartFlick has run.
			StartCoroutine(NextPage());
		}

		if (Input.GetKeyDown(KeyCode.LeftArrow) && (page > pageMin)) {
			StartCoroutine(PrevPage());
		}
	}

	/// <summary>
	/// Rebuilds the unlocked-episode table, then watches up to 0.3 s for the mouse release; a
	/// release in that window hands press and release points to EndFlick, a longer hold ends
	/// without paging.
	/// </summary>
	private IEnumerator StartFlick()
	{
		Vector2 inputPoint = Input.mousePosition;

		// Stage解放済みチェック
		int num = 0;
		// enable[k] becomes the 1-based number of the k-th unlocked episode; e.g. stageEnable =
		// {true, false, true, ...} gives enable = {1, 3, ...} and pageMax = 2. The num <= 7 test
		// keeps writes inside the 8 slots.
		for (int i = 1; i <= stageEnable.Length; i++) {
			if (stageEnable[i - 1] && num <= (8 - 1)) {
				num++;
				enable[num - 1] = i;
			}
		}

		pageMax = num;

		float timer = 0.3f;
		while (0 <= timer) {
			timer -= Time.deltaTime;

			if (Input.GetMouseButtonUp(0)) {
				StartCoroutine(EndFlick(inputPoint, Input.mousePosition));

				yield break;
			}

			yield return null;
		}

		yield return 0;
	}

	/// <summary>
	/// Needs over 100 pixels of horizontal travel: press at x = 500 and release at 350 gives 500
	/// &gt; 450, a left flick to the next page, while release at 450 logs None.
	/// </summary>
	private IEnumerator EndFlick(Vector2 input, Vector2 output)
	{
		if (input.x > (output.x + 100) && (page + 1 < pageMax)) {
			// 左フリック
			Debug.Log("Left Flick.");
			StartCoroutine(NextPage());
		} else if (input.x < (output.x - 100) && (page > pageMin)) {
			// 右フリック
			Debug.Log("Right Flick.");
			StartCoroutine(PrevPage());
		} else {
			Debug.Log("None.");
		}

		yield return 0;
	}

	/// <summary>
	/// Slides Center 1000 units left while Right plays its own tween, waits for both, then snaps
	/// both back so the same panels are reused; only then does page advance and the panels redraw
	/// for enable[page].
	/// </summary>
	private IEnumerator NextPage()
	{
		// 一旦入力を切る
		Input.enabled = false;

		TweenPosition nextTween = Right.GetComponent<TweenPosition>();
		TweenPosition cenTween  = Center.GetComponent<TweenPosition>();

		cenTween.from = Vector3.zero;
		cenTween.to   = Vector3.left * 1000;

		cenTween.Reset();
		nextTween.Reset();

		cenTween.Play(true);
		nextTween.Play(true);

		while (cenTween.enabled) {
			yield return null;
		}

		while (nextTween.enabled) {
			yield return null;
		}

		// The loops above treat enabled turning false as the end of each slide; restoring the
		// start points makes the slide look finished without moving any panel for good.
		Right.transform.localPosition  = nextTween.from;
		Center.transform.localPosition = cenTween.from;

		page++;

		// ChangeLogo must come first, as ChangeRank reads the centerPage it sets.
		ChangeLogo(enable[page]);
		ChangeRank(enable[page]);
		GlobalGameData.SaveEpisodeNum(enable[page]);

		Input.enabled = true;

		yield return 0;
	}

	/// <summary>
	/// Mirror of NextPage: Center slides 1000 units right with Left's tween, both snap back, and
	/// page steps down before the redraw.
	/// </summary>
	private IEnumerator PrevPage()
	{
		// 一旦入力を切る
		Input.enabled = false;

		TweenPosition prevTween = Left.GetComponent<TweenPosition>();
		TweenPosition cenTween  = Center.GetComponent<TweenPosition>();

		cenTween.from = Vector3.zero;
		cenTween.to   = Vector3.right * 1000;

		cenTween.Reset();
		prevTween.Reset();

		cenTween.Play(true);
		prevTween.Play(true);

		while (cenTween.enabled) {
			yield return null;
		}

		while (prevTween.enabled) {
			yield return null;
		}

		Left.transform.localPosition   = prevTween.from;
		Center.transform.localPosition = cenTween.from;

		page--;

		ChangeLogo(enable[page]);
		ChangeRank(enable[page]);
		GlobalGameData.SaveEpisodeNum(enable[page]);

		Input.enabled = true;

		yield return 0;
	}

	// 引数から、エピソード名を取得する
	private string GetEpisodeName(int num, string mode)
	{
		// Builds the save key, e.g. (3, "Hard") gives "Stage3Hard".
		return "Stage" + num.ToString() + mode;
	}

	// エピソードのランクを取得する
	private GlobalGameData.stars GetStageRank(string episode, GlobalGameData.stars star)
	{
		// The loaded value packs every stage's rank for one episode and difficulty, four bits per
		// stage, as SetRank decodes it.
		return (GlobalGameData.stars)GlobalGameData.LoadStageRank(episode);
	}


	// スタージランク情報を使用して、ランクデータを表示に反映させる
	public void ChangeRank(int num)
	{
		// ランク情報
		GlobalGameData.stars SLranks = 0;
		GlobalGameData.stars SNranks = 0;
		GlobalGameData.stars SHranks = 0;

		// Of Left
		UISprite[] leftSLranks = leftEasy.transform.GetComponentsInChildren<UISprite>();
		// These arrays hold the sprite components themselves, so the spriteName reads below see
		// what SetRank writes afterwards.
		UISprite[] leftSNranks = leftNormal.transform.GetComponentsInChildren<UISprite>();
		UISprite[] leftSHranks = leftHard.transform.GetComponentsInChildren<UISprite>();

		int cnt_1 = 0;
		int cnt_2 = 0;

		// Left is refreshed only when an unlocked episode precedes the current page, showing
		// episode enable[page - 1].
		if (0 < page) {
			// Left
			SLranks = GetStageRank(GetEpisodeName(enable[page - 1], "Easy"), SLranks);
			SNranks = GetStageRank(GetEpisodeName(enable[page - 1], "Normal"), SNranks);
			SHranks = GetStageRank(GetEpisodeName(enable[page - 1], "Hard"), SHranks);
			SetRank(leftEasy, SLranks, "easy");
			SetRank(leftNormal, SNranks, "nomal");
			SetRank(leftHard, SHranks, "hard");

			// Element i of each array is taken as stage i + 1 on all three difficulties. Easy and
			// normal button i follow nextStageFlag[i - 1], hard button i - 1 follows hardFlag[i -
			// 1]; e.g. with stages 1 to 3 ranked, buttons 1 to 3 enable and button 4 turns off.
			for (int i = 0; i < leftSLranks.Length; i++) {
				// 次のステージを開放するフラグ
				if ((leftSLranks[i].spriteName != "easy_notyet") ||
					(leftSNranks[i].spriteName != "nomal_notyet")) {
					nextStageFlag[i] = true;
				} else {
					nextStageFlag[i] = false;
				}

				// 最後のボタンを開放するフラグ
				if (leftSNranks[i].spriteName == "nomal_gold") {
					hardFlag[i] = true;
				} else {
					hardFlag[i] = false;
				}

				// With eight buttons, i < 6 limits this to buttons 1 to 5; the seventh and eighth
				// are left to the counters below after SetRank disabled them.
				if ((i <= leftSLranks.Length) && (0 < i)) {
					if (i < (leftSLranks.Length - 2)) {
						leftSLranks[i].GetComponent<UIButton>().isEnabled = nextStageFlag[(i - 1)];
						leftSNranks[i].GetComponent<UIButton>().isEnabled = nextStageFlag[(i - 1)];
					}

					leftSHranks[(i - 1)].GetComponent<UIButton>().isEnabled = hardFlag[(i - 1)];
				}

				// cnt_1 counts ranked normal stages and reaches 6 no earlier than i = 5; the
				// seventh easy and normal buttons then follow the previous stage's flag.
				if (leftSNranks[i].spriteName != "nomal_notyet") {
					cnt_1 += 1;

					if (cnt_1 == 6) {
						leftSLranks[6].GetComponent<UIButton>().isEnabled = nextStageFlag[i - 1];
						leftSNranks[6].GetComponent<UIButton>().isEnabled = nextStageFlag[i - 1];
					}
				}


				// Six ranked hard stages likewise open the eighth button on all three
				// difficulties.
				if (leftSHranks[i].spriteName != "hard_notyet") {
					cnt_2 += 1;

					if (cnt_2 == 6) {
						leftSLranks[7].GetComponent<UIButton>().isEnabled = nextStageFlag[i - 1];
						leftSNranks[7].GetComponent<UIButton>().isEnabled = nextStageFlag[i - 1];
						leftSHranks[7].GetComponent<UIButton>().isEnabled = hardFlag[i - 1];
					}
				}
			}
		}

		// Center
		SLranks = GetStageRank(GetEpisodeName(centerPage + 1, "Easy"), SLranks);
		SNranks = GetStageRank(GetEpisodeName(centerPage + 1, "Normal"), SNranks);
		SHranks = GetStageRank(GetEpisodeName(centerPage + 1, "Hard"), SHranks);
		SetRank(centerEasy, SLranks, "easy");
		SetRank(centerNormal, SNranks, "nomal");
		SetRank(centerHard, SHranks, "hard");

		// Of Center
		UISprite[] centerSLranks = centerEasy.transform.GetComponentsInChildren<UISprite>();
		UISprite[] centerSNranks = centerNormal.transform.GetComponentsInChildren<UISprite>();
		UISprite[] centerSHranks = centerHard.transform.GetComponentsInChildren<UISprite>();

		cnt_1 = 0;
		cnt_2 = 0;

		// Same rules as the Left pass, rewriting the shared flags for Center's episode.
		for (int i = 0; i < centerSLranks.Length; i++) {
			// 次のステージを開放するフラグ
			if ((centerSLranks[i].spriteName != "easy_notyet") ||
				(centerSNranks[i].spriteName != "nomal_notyet")) {
				nextStageFlag[i] = true;
			} else {
				nextStageFlag[i] = false;
			}

			// 最後のボタンを開放するフラグ
			if (centerSNranks[i].spriteName == "nomal_gold") {
				hardFlag[i] = true;
			} else {
				hardFlag[i] = false;
			}

			if ((i <= centerSLranks.Length) && (0 < i)) {
				if (i < (centerSLranks.Length - 2)) {
					centerSLranks[i].GetComponent<UIButton>().isEnabled = nextStageFlag[(i - 1)];
					centerSNranks[i].GetComponent<UIButton>().isEnabled = nextStageFlag[(i - 1)];
				}

				centerSHranks[(i - 1)].GetComponent<UIButton>().isEnabled = hardFlag[(i - 1)];
			}

			if (centerSNranks[i].spriteName != "nomal_notyet") {
				cnt_1 += 1;

				if (cnt_1 == 6) {
					centerSLranks[6].GetComponent<UIButton>().isEnabled = nextStageFlag[i - 1];
					centerSNranks[6].GetComponent<UIButton>().isEnabled = nextStageFlag[i - 1];
				}
			}


			if (centerSHranks[i].spriteName != "hard_notyet") {
				cnt_2 += 1;

				if (cnt_2 == 6) {
					centerSLranks[7].GetComponent<UIButton>().isEnabled = nextStageFlag[i - 1];
					centerSNranks[7].GetComponent<UIButton>().isEnabled = nextStageFlag[i - 1];
					centerSHranks[7].GetComponent<UIButton>().isEnabled = hardFlag[i - 1];
				}
			}
		}

		// Of Right
		UISprite[] rightSLranks = rightEasy.transform.GetComponentsInChildren<UISprite>();
		UISprite[] rightSNranks = rightNormal.transform.GetComponentsInChildren<UISprite>();
		UISprite[] rightSHranks = rightHard.transform.GetComponentsInChildren<UISprite>();

		// Right shows the episode after Center's, as ChangeLogo's right logo does, and is only
		// refreshed while another episode follows; otherwise it keeps its previous sprites.
		if (centerPage + 1 < m_stageName.Length) {
			// Right
			SLranks = GetStageRank(GetEpisodeName(centerPage + 2, "Easy"), SLranks);
			SNranks = GetStageRank(GetEpisodeName(centerPage + 2, "Normal"), SNranks);
			SHranks = GetStageRank(GetEpisodeName(centerPage + 2, "Hard"), SHranks);
			SetRank(rightEasy, SLranks, "easy");
			SetRank(rightNormal, SNranks, "nomal");
			SetRank(rightHard, SHranks, "hard");

			cnt_1 = 0;
			cnt_2 = 0;

			// Same rules again; the shared flags end holding Right's values.
			for (int i = 0; i < rightSLranks.Length; i++) {
				// 次のステージを開放するフラグ
				if ((rightSLranks[i].spriteName != "easy_notyet") ||
					(rightSNranks[i].spriteName != "nomal_notyet")) {
					nextStageFlag[i] = true;
				} else {
					nextStageFlag[i] = false;
				}

				// 最後のボタンを開放するフラグ
				if (rightSNranks[i].spriteName == "nomal_gold") {
					hardFlag[i] = true;
				} else {
					hardFlag[i] = false;
				}

				if ((i <= rightSLranks.Length) && (0 < i)) {
					if (i < (rightSLranks.Length - 2)) {
						rightSLranks[i].GetComponent<UIButton>().isEnabled = nextStageFlag[(i - 1)];
						rightSNranks[i].GetComponent<UIButton>().isEnabled = nextStageFlag[(i - 1)];
					}

					rightSHranks[(i - 1)].GetComponent<UIButton>().isEnabled = hardFlag[(i - 1)];
				}

				if (rightSNranks[i].spriteName != "nomal_notyet") {
					cnt_1 += 1;

					if (cnt_1 == 6) {
						rightSLranks[6].GetComponent<UIButton>().isEnabled = nextStageFlag[i - 1];
						rightSNranks[6].GetComponent<UIButton>().isEnabled = nextStageFlag[i - 1];
					}
				}

				if (rightSHranks[i].spriteName != "hard_notyet") {
					cnt_2 += 1;

					if (cnt_2 == 6) {
						rightSLranks[7].GetComponent<UIButton>().isEnabled = nextStageFlag[i - 1];
						rightSNranks[7].GetComponent<UIButton>().isEnabled = nextStageFlag[i - 1];
						rightSHranks[7].GetComponent<UIButton>().isEnabled = hardFlag[i - 1];
					}
				}
			}
		}
	}

	// ランク情報の表示
	private void SetRank(GameObject obj, GlobalGameData.stars ranks, string mode)
	{
		// For stages 1 to 8 this reads the four bits at (i - 1) * 4 and takes the highest set: 4
		// gold, 2 silver, 1 bronze, else notyet. E.g. ranks = 0x21 with mode "easy" makes stage 1
		// easy_copper and stage 2 easy_silver.
		string ranksName = null;

		// ランク更新
		for (int i = 1; i <= 8; i++) {
			// スタックの名前とファイル名が違うのでここで変換する
			if (((int)ranks & (4 << (i - 1) * 4)) != 0) {
				ranksName = Ranks["Gold"];
			} else if (((int)ranks & (2 << (i - 1) * 4)) != 0) {
				ranksName = Ranks["Silver"];
			} else if (((int)ranks & (1 << (i - 1) * 4)) != 0) {
				ranksName = Ranks["Bronze"];
			} else {
				ranksName = Ranks["None"];
			}

			// Buttons are found as stage1Btn to stage8Btn; ChangeRank passes "nomal" and compares
			// against that same spelling.
			obj.transform.Find("stage" + i + "Btn").GetComponent<UISprite>().spriteName = mode + ranksName;

			// Every hard button and the seventh and eighth buttons start disabled; ChangeRank's
			// loops enable the ones their flags allow.
			if (mode == "hard" || i >= 7) {
				obj.transform.Find("stage" + i + "Btn").GetComponent<UIButton>().isEnabled = false;
			}
		}
	}

	/// <summary>
	/// Takes a 1-based episode number, rebuilds the unlocked table and page count, sets page to
	/// that episode's slot, then fills the logos and arrows. If num is locked, page keeps its old
	/// value.
	/// </summary>
	public void ChangeLogo(int num)
	{
		// Stage解放済みチェック
		int tPage = 0;
		int[] tStageID = new int[8];

		// スタージIDチェック
		StageDialog dialog = Dialog.GetComponent<StageDialog>();

		for (int i = 1; i <= stageEnable.Length; i++) {
			if (stageEnable[i - 1]) {
				tPage += 1;
				tStageID[tPage - 1] = i;

				// スタージIDが現在のページ番号かを判断する
				if (num == i) {
					// With episodes 1, 2 and 4 unlocked and num = 4, tStageID starts {1, 2, 4} and
					// page becomes 2.
					page = tPage - 1;
				}
			}
		}
		// The same table and page count as StartFlick's, so paging by arrow key keeps to the
		// unlocked episodes before any touch.
		enable = tStageID;
		pageMax = tPage;

		// Of Left
		if (0 < page) {
			// Left
			UISprite leftSprite = Left.transform.Find("StageLogo").GetComponent<UISprite>();
			// tStageID holds 1-based numbers, hence the - 1 into m_stageName.
			leftSprite.spriteName = m_stageName[tStageID[page - 1] - 1];
			leftSprite.MakePixelPerfect();
		}

		// Center
		// 文字ロゴ
		dialog.Epsode(m_stageName[tStageID[page] - 1]);

		// ステージロゴ
		UISprite centerSprite = Center.transform.Find("StageLogo").GetComponent<UISprite>();
		centerSprite.spriteName = m_stageName[tStageID[page] - 1];
		centerSprite.MakePixelPerfect();
		centerPage = tStageID[page] - 1;

		// Of Right
		if (num < m_stageName.Length) {
			// Right
			UISprite rightSprite = Right.transform.Find("StageLogo").GetComponent<UISprite>();
			// tStageID[page] is 1-based, so as an index it names the episode one higher: episode 3
			// shows name_ep04; num < 8 keeps it inside m_stageName.
			rightSprite.spriteName = m_stageName[tStageID[page]];
			rightSprite.MakePixelPerfect();
		}

		// Hides the left arrow on episode 1, where num - 1 = 0 equals pageMin, or when num is
		// locked.
		if (((num - 1) <= pageMin) || !stageEnable[num - 1]) {
			alphaChange(leftArrow.GetComponent<UISprite>(), false);
		} else {
			alphaChange(leftArrow.GetComponent<UISprite>(), true);
		}

		// e.g. with pageMax 3, page 1 shows the right arrow and page 2 hides it.
		if (page + 1 < pageMax) {
			alphaChange(rightArrow.GetComponent<UISprite>(), true);
		} else {
			alphaChange(rightArrow.GetComponent<UISprite>(), false);
		}
	}

	/// <summary>
	/// Shows or hides purely by alpha, setting 1 or 0 on a copy of the color and writing it back.
	/// </summary>
	private void alphaChange(UISprite target, bool draw)
	{
		Color color = target.color;

		if (draw) {
			color.a = 1f;
		} else {
			color.a = 0f;
		}

		target.color = color;
	}

	/// <summary>
	/// Shows or hides both side panels together.
	/// </summary>
	public void Hidden(bool flag)
	{
		// プレイによってステージが開放された時
		this.Left.SetActive(flag);
		this.Right.SetActive(flag);
	}

	public void FirstHidden(bool flag)
	{
		// ステージが開放された時のみ
		Debug.Log("AAAAAAAAA");
		this.Left.SetActive(flag);
	}

	/// <summary>
	/// Copies flags shifted by one: stage[k] sets episode k + 2 and episode 1 keeps true; stage
	/// needs at least seven entries, as i reaches 7.
	/// </summary>
	public void stageEnabled(bool[] stage)
	{
		for (int i = 1; i < stageEnable.Length; i++) {
			stageEnable[i] = stage[i - 1];
		}
	}
}
