/*
 * Builds the title screen from a panel prefab, finds its icon, tap-start sprite and one button by
 * object name, and after the screen fade ends starts every slide and alpha tween at once. Taps
 * reach onButtonTapped, which dispatches on the sender's name; a tap while the tap-start slide
 * still plays only jumps all slides to their end. Escape toggles a quit dialog. The other
 * coroutines ramp the icon's position and the buttons' alpha over DURATION, and setTapStartAlpha
 * blinks the tap-start label by swapping direction every DURATION seconds.
 */
using UnityEngine;
using System.Collections;

public class PanelTitle : PanelBase
{
	//  ボタンが表示されるまでのディレイタイマ
	private const int DELAY_TIMER=0;
	//  タイトルアイコンの表示アニメーションタイマ
	private float m_animShowTitleIconStartTime;
	private float m_animShowTitleButtonsStartTime;
	private float m_animShowTapStartTime;

	private UIButton m_titleBtnBrisanex;
	private UISprite m_titleSprtIcon;      //  ゲーム名アイコンスプライト
	private UISprite m_titleSprtTapstart;
	/// <summary>
	/// True while setTapStartAlpha ramps alpha from 1 down to 0.
	/// </summary>
	private bool     m_toFadeOut; // 透明度操作の切り替えフラグ
	/// <summary>
	/// True once the current blink half has its start time recorded.
	/// </summary>
	private bool     m_fadding;   // フェードフラグ

	private GameObject QuitDialog;

	public void Start()
	{
		//  フェードインを実行。
		Debug.Log("Screen.currentResolution = " + Screen.currentResolution);

		StartCoroutine(Fade.Instance.startOut());
		// Input.enabled stays false while the panel is built and returns to true at the end of
		// Start.
		Input.enabled = false;

		//  パネルアセットを読み込み生成。
		loadPanel();
		//  フェード中フラグをOFF。
		m_toFadeOut = false;

		NetworkController.Instance.CreateAdMobButton(m_curPanelGameObject.transform);

		//  ゲーム名アイコンスプライトを取得。
		UISprite[] sprites = m_curPanelGameObject.GetComponentsInChildren<UISprite>();
		// Matched by exact object name; a name not found leaves its field null.
		foreach (UISprite sprite in sprites)
		{
			if("titleSprtIcon".Equals(sprite.name))
			{
				m_titleSprtIcon = sprite;
			}
			else if("titleSprtTapStart".Equals(sprite.name))
			{
				m_titleSprtTapstart = sprite;
			}
		}

		//  各ボタンのスプライトを取得。
		UIButton[] buttons = m_curPanelGameObject.GetComponentsInChildren<UIButton>();
		foreach (UIButton button in buttons)
		{
			if("titleBtnBrisanex".Equals(button.name))
			{
				m_titleBtnBrisanex    = button;
			}
		}

		//  スライドイン完了を待ち、ボタンをタップ可能にするタイマ。
		StartCoroutine("titleStartTimer");
		//  フェード中フラグをONに設定。
		m_toFadeOut = true;
		m_fadding   = false;

		// GameObject.Find returns only active objects, so the dialog is found before being hidden;
		// Update and QuitCancel use the stored reference.
		QuitDialog = GameObject.Find("QuitDialog");
		QuitDialog.SetActive(false);

		Input.enabled = true;

		//  BGM再生。
		StartCoroutine(AudioManager.instance.LoopPointBGMPlay(AudioManager.BGMTYPE.BGM_00_Title_Intro,AudioManager.BGMTYPE.BGM_00_Title_Loop));
	}


	public void Update()
	{
		if(Input.GetKeyUp(KeyCode.Escape) == true)
		{
			// Escape is ignored while a BrisanexAlreadyDialog object exists; otherwise it flips
			// the quit dialog with the same sound either way.
			if(GameObject.Find ("BrisanexAlreadyDialog") != null)
			{
				return;
			}

			if(QuitDialog.activeSelf == false)
			{
				// SE再生。
				StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_01_Common01));
				QuitDialog.SetActive (true);
			}
			else
			{
				// SE再生。
				StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_01_Common01));
				QuitDialog.SetActive (false);
			}
		}
	}

	//  パネルアセットの読み込み処理。
	public override void loadPanel()
	{
		initPanel("Prefabs/Panels/PanelTitle");
	}

	//  各ボタンタップ時の処理。
	IEnumerator onButtonTapped(GameObject sender)
	{
		//  移動アニメーション中にタップされたら、遷移前に表示位置を指定座標に補正。
		if(((TweenPosition)m_titleSprtTapstart.gameObject.GetComponent ("TweenPosition")).enabled)
		{
			//  各ボタン、ロゴの移動アニメーションを強制全停止。
			TweenPosition[] poses = m_curPanelGameObject.GetComponentsInChildren<TweenPosition>();
			// The tap is used up here: each slide stops with its object at its end point, the
			// blink starts, and the button's own action does not run.
			foreach (TweenPosition pos in poses)
			{
				pos.enabled = false;
				pos.transform.localPosition = pos.to;
			}
			((TweenAlpha)m_titleSprtTapstart.gameObject.GetComponent("TweenAlpha")).enabled = true;
		}
		else
		{
			switch (sender.name)
			{
				case "titleBtnTap":
					NetworkController.Instance.ChangeAdmobButton(false);

					//  SE再生。
					StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));

					//  フェードを実行。
					yield return StartCoroutine(Fade.Instance.startIn());
					// The scene loads only after the fade-in coroutine completes, through the
					// yield on it.
					Application.LoadLevel ("MainScene");
					break;
				case "titleBtnBrisanex":

					//  SE再生。
					StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));

					StartCoroutine(NetworkController.Instance.Example_ClickLinkBrisanex());
					break;
				case "button_AdMob":

					//  SE再生。
					StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));

					NetworkController.Instance.ClickAdmobButton();
					break;
				case "titleBtnSupport":

					//  SE再生。
					StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));

					Application.OpenURL(NetworkUtility.GetURL(NetworkUtility.TypeURL.URL_Support));
					break;
				case "titleBtnPolicy":

					//  SE再生。
					StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));

					StartCoroutine(NetworkController.Instance.Example_ClickLinkUserPolicy(this.transform));
					break;
				case "QuitApp":

					//  SE再生。
					StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_00_Common00));
					Application.Quit();
					break;
				case "QuitCancel":

					//  SE再生。
					StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_01_Common01));
					QuitDialog.SetActive(false);
					break;
				default:
					// Unknown sender names are only logged.
					Debug.Log("Not.ObjectName : " + sender.name);
					break;
			}
		}
	}

	//  ゲーム名アイコンスライドインボタンアニメーション開始サポート。
	IEnumerator showTitleIcon()
	{
		//  ゲーム名アイコンのスライドイン開始。
		m_animShowTitleIconStartTime=Time.time;

		//  次のframeへ移動。
		yield return 0;
	}

	//  ゲーム名アイコンスライドインボタンアニメーション。
	IEnumerator showTitleIconAnim()
	{
		// Moves the icon's world y from 1 + h / 2 (h its relative height) to 0 over DURATION, so
		// halfway y is (1 + h / 2) / 2; a final snap covers a last frame that stops short, then
		// the buttons' reveal starts.
		while(Time.time-m_animShowTitleIconStartTime<=DURATION)
		{
			//ゲーム名アイコンを移動。
			m_titleSprtIcon.transform.position=new Vector3(0,Mathf.Lerp(1+m_titleSprtIcon.relativeSize.y/2,0,(Time.time-m_animShowTitleIconStartTime)/DURATION),0);

			//  次のframeへ移動。
			yield return 0;
		}

		//ゲーム名アイコンを強制移動。
		if(m_titleSprtIcon.transform.position.x !=0 || m_titleSprtIcon.transform.position.y !=0)
		{
			m_titleSprtIcon.transform.position=new Vector3(0,0,0);
		}

		//  ゲーム名アイコンスライドインボタンアニメーション終了後、再生ボタンのスライドイン処理。
		yield return StartCoroutine(showTitleButtons());
	}

	//  再生ボタンスライドインボタンアニメーション開始サポート。
	IEnumerator showTitleButtons()
	{
		// Activates both objects and records the start time showTitleButtonsAnim measures from.
		m_titleBtnBrisanex.gameObject.SetActive(true);
		m_titleSprtTapstart.gameObject.SetActive(true);

		//  再生ボタンのスライドイン開始。
		m_animShowTitleButtonsStartTime = Time.time;

		yield return 0;
	}

	//  再生ボタンスライドインボタンアニメーション。
	IEnumerator showTitleButtonsAnim()
	{
		UISprite sprite = (UISprite)m_titleBtnBrisanex.tweenTarget.GetComponent<UISprite>();

		int count = 0;
		Vector3 btnBrisanexPos   = m_titleBtnBrisanex.transform.position;

		// The first frame jumps the button to y = 1000 and the next restores it; count stays 1
		// after that, so each later frame resets the saved position while both alphas ramp from 0
		// to 1.
		while (Time.time - m_animShowTitleButtonsStartTime <= DURATION)
		{
            if (count == 0)
            {
                //  誘導ボタンを強制移動。
                m_titleBtnBrisanex.transform.position = new Vector3(btnBrisanexPos.x, 1000, 0);
				count++;
				yield return 0;
            }
            else if (count == 1)
            {
				//  誘導ボタンを元の座標に戻す。
				m_titleBtnBrisanex.transform.position = btnBrisanexPos;
            }


            float alpha = Mathf.Lerp(0, 1, (Time.time - m_animShowTitleButtonsStartTime) / DURATION);
            sprite.alpha = alpha;
            m_titleSprtTapstart.alpha = alpha;

            //  次のframeへ移動。
            yield return 0;
        }

		//  再生ボタンを強制表示。
		sprite.alpha = 1;
		// Forces full alpha in case the last frame ended before DURATION.
		m_titleSprtTapstart.alpha = 1;
	}

	//  タップスタート表示の点滅処理。
	private void setTapStartAlpha()
	{
		// Each call advances one blink half: the first call after a flip records the start, alpha
		// ramps over DURATION, then the direction flips and m_fadding clears for a fresh half.
		// With DURATION 1, alpha goes 1 to 0 in a second, then back.
		if(!m_fadding)
		{
			m_fadding = true;
			m_animShowTapStartTime = Time.time;
		}


		//経過時間
		float nowTiem = Time.time - m_animShowTapStartTime;

		//フェードアウト中なら，透明度を下げる
		if(m_toFadeOut)
		{
			//現在のタイムが許容の範囲内なら
			if(nowTiem <= DURATION)
			{
				//アンファの透明度を１から０へ．
				m_titleSprtTapstart.alpha = Mathf.Lerp(1, 0, (nowTiem) / DURATION);
			}
			//現在のTimerが許容の範囲を超えたら
			else
			{
				m_toFadeOut = !m_toFadeOut;
				m_fadding = false;
			}
		}
		//フェードアウト中でない場合１に
		else
		{
			//現在のタイムが許容の範囲内なら
			if(nowTiem <= DURATION)
			{
				//アンファの透明度を０から１へ・
				m_titleSprtTapstart.alpha = Mathf.Lerp(0, 1, (nowTiem) / DURATION);
			}
			else
			{
				m_toFadeOut =!m_toFadeOut;
				m_fadding = false;
			}
		}
	}

	private void onTweenFinish()
	{
		StartCoroutine (showTitleButtons ());
		Debug.Log("onTweenFinish()");
	}



	//  スライドイン完了を待ち、ボタンをタップ可能にするタイマ。
	IEnumerator titleStartTimer() {

		Fade fadeAnime = GameObject.Find("PanelFade").GetComponent<Fade>();

		// Gathered before the wait, so exactly these tweens start below.
		TweenPosition[] poses = m_curPanelGameObject.GetComponentsInChildren<TweenPosition>();	// ボタン類のTweenPositionを取得。

		// Waits frame by frame until the Fade on PanelFade stops animating, then yields once more.
		while(fadeAnime.m_isAnimating){
			yield return null;
		}

		yield return new WaitForSeconds (0);

		//  各ボタン、ロゴの移動アニメーションを一斉開始。
		foreach (TweenPosition pos in poses)
		{
			pos.enabled = true;
		}

		//  透過アニメーションも開始。
		((TweenAlpha)m_titleSprtTapstart.gameObject.GetComponent ("TweenAlpha")).enabled = true;

		// AdMob
		NetworkController.Instance.ChangeAdmobButton(true);
	}
}
