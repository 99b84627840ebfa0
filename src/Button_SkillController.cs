/*
 * Drives one character's skill button: a cooldown gauge that refills over time, an HP gauge, a
 * down state with a lives counter, and the click that starts a skill cut-in. Update drains
 * intervaltimelimit toward zero while not stopped. The button fires only once the limit reaches
 * zero, the character is not down and the game has not ended. ChangeHPSlider(float) takes HP
 * changes and switches between the alive and down layouts through ChangeHPSlider(bool), which
 * reports a down to QuizController.PlayerDown outside endless mode.
 */
using UnityEngine;
using System.Collections;

public class Button_SkillController : MonoBehaviour
{
    int intervaltime;            //スキルのインターバルタイム
    float intervaltimelimit;     //スキルのインターバルのリミット
    bool stopflag=false;               //スキルボタンの停止
    UISlider hpslider;                 //ボスとプレイヤーの体力ゲージ
    UISlider skillslider;              //スキルの経過時間を表すゲージ
    GameObject charasprite;            //下のbutton_charaimage
    GameObject iconHP;
    GameObject iconSkill;
    GameObject iconAlive;
    QuizController quiz;               //クイズの情報
    bool endressMode;

    private void Start()
    {
        _Time.StartDeltaTime();
        quiz = DataTable.Instance.GetQuizScript();           //クイズの情報を受け取る
        endressMode = DataTable.Instance.GetEndressMode();
        skillslider = ((Component)gameObject.transform.Find("Slider_Skill")).GetComponent<UISlider>();         //Slider_Skillを受け取る

        skillslider.sliderValue = 0.0f;
        // Whichever of this line and SetSkillData runs last decides. Here the gauge starts on a
        // full cooldown of intervaltime seconds, while SetSkillData resets the limit to 0 so the
        // skill is ready at once.
        intervaltimelimit = intervaltime;

        charasprite = ((Component)gameObject.transform.Find("iconDown")).gameObject;                //iconDownを受け取る
        charasprite.SetActive(false);
        iconHP = ((Component)gameObject.transform.Find("Slider_HP")).gameObject;                    //Slider_HpみHPのアイコンを受け取る
        hpslider = iconHP.GetComponent<UISlider>();                                                 //Slider_HPを受け取る
        iconSkill = ((Component)gameObject.transform.Find("iconSkill")).gameObject;                 //iconSkillを受け取る
        iconAlive = ((Component)gameObject.transform.Find("iconAlive")).gameObject;                 //IconAliveを受け取る
        ChangeHPSlider(true);
    }

    private void Update()                                                                           //毎フレーム実行
    {
        if (stopflag) return;                                                                       //もし、スキルボタンが停止していたら、戻す
        if (intervaltimelimit > 0.0f)                                                               //スキルが使える残り時間があれば
        {
            ChangeSkillIntervalSlider();                                        //ゲージを溜める
        }
    }

    public void SetSkillData(int characternumber, int cooltime)
    {
        intervaltime = cooltime;                                    //intervaltimeに変数の値(クールタイムを格納)


            intervaltimelimit = 0f;                                 //スキルが使える時間
    }

    /// <summary>
    /// Called each frame while cooling down. While the down sprite is showing the cooldown does not
    /// advance, so after revival it resumes where it stopped.
    /// </summary>
    private void ChangeSkillIntervalSlider()
    {
        if (charasprite.activeSelf)                                 //ボタンが1つのpngになってるとき
        {
            return;
        }
        // Time.deltaTime is 0 while timeScale is 0, so the cooldown also stalls during pause and
        // during the skill cut-in.
        intervaltimelimit -= Time.deltaTime;                        //intervaltimelimitを減らす

        if (intervaltimelimit > 0.0f)                               //数値が0以下になるまで
        {
            // intervaltime is an int but intervaltimelimit is a float, so this is float division:
            // with a 10 second cooldown and 4 seconds left, the gauge shows 0.6.
            skillslider.sliderValue = 1.0f - intervaltimelimit / intervaltime;   //残り時間の割合からゲージを溜める
            iconSkill.SetActive(false);                             //雲のような説明を出さない
        }
        else                                                        //100%(次のスキルが使える状態)になったら
        {
            intervaltimelimit = 0.0f;                               //intervaltimeを0にする
            skillslider.sliderValue = 1.0f;                         //つまりゲージを100%にする．
            iconSkill.SetActive(true);                              //雲を出す．
            // Reached only on the frame the cooldown ends, because the limit is set to 0 here and
            // Update stops calling this method while the limit is not above 0.
            StartCoroutine(SkillIconEffect());
        }
    }

    /// <summary>
    /// Plays the ready effect: the cloud icon fades from 0 to 1 and shrinks from 300 to 74 over
    /// half a second, with a command sound. The tweens are reset first so the effect replays from
    /// the start. The coroutine ends after one frame and leaves the tweens running.
    /// </summary>
    private IEnumerator SkillIconEffect()
    {

        GameObject obj = ((Component)iconSkill.transform.Find("icon")).gameObject;      //iconを受け取る(雲)
        TweenAlpha alpha = obj.GetComponent<TweenAlpha>();                              //TweenAlphaを受け取る
        TweenScale scale = obj.GetComponent<TweenScale>();                              //TweenScaleを受け取る

        alpha.duration = 0.5f;                                                          //アルファ所要時間
        alpha.from = 0;                                                                 //アルファ始点
        alpha.to = 1;                                                                   //アルファ終点
        scale.duration = 0.5f;                                                          //アニメーションにかかる時間
        scale.from = new Vector3(300, 300, 1f);                                         //iconの大きさ
        scale.to = new Vector3(74, 74, 1f);                                             //iconの大きさ

        alpha.Reset();                                                                  //アルファの値を始めにする
        scale.Reset();                                                                  //大きさを始めにする
        alpha.Play(true);                                                               //与えられた大きさをiconに反映する
        scale.Play(true);                                                               //上に同じ

        StartCoroutine(AudioManager.instance.oneshotSEPlay(AudioManager.SETYPE.SE_07_Command));

        yield return 0;
    }

    public void ChangeHPSlider(float per)                                               //ゲージ増減(憑依用)
    {
        // The gauge is scaled by 0.94, so full HP (per 1.0) fills it to 0.94 and half HP to 0.47.
        hpslider.sliderValue = per * 0.94f;                                             //自分のHPのゲージを憑依で得た数分だけ変化させる
        if (per <= 0)                                                                   //HPが0以下になったら
        {
            charasprite.SetActive(true);                                                //上で作られているボタンを出す
            iconSkill.SetActive(false);                                                 //雲はないぞ
            ChangeHPSlider(false);                                                      //bool値で指定させる
            // A down restarts the full cooldown with an empty gauge. With the early return in
            // ChangeSkillIntervalSlider, the cooldown stays frozen until revival.
            intervaltimelimit = intervaltime;                                                    //クールタイムを始めにして
            skillslider.sliderValue = 0f;                                                 //ゲージを0にしておく
        }
        else if (per == 1.0f)                                                           //HPが最大になったら
        {
            charasprite.SetActive(false);                                               //ボタンを開放する
            ChangeHPSlider(true);                                                       //指定させる
        }
        else if (endressMode)
        {
            charasprite.SetActive(false);
            ChangeHPSlider(true);
        }
        // Outside endless mode, a down has just shown iconAlive with the 06 sprite, so this runs
        // at once and the counter reads 05. Later HP changes that arrive while iconAlive is still
        // shown decrement it again.
        if (iconAlive.activeSelf)                                                       //IconAliveが出力されていたら
        {
            AliveCount();                                                               //AliveCountを実行
        }
    }

    /// <summary>
    /// Switches layout. true shows the HP and skill gauges and hides the lives counter. false hides
    /// both gauges and, outside endless mode, shows the lives counter set to 06 and reports the
    /// down to QuizController.
    /// </summary>
    public void ChangeHPSlider(bool alaive)
    {
        if (alaive)
        {

            iconAlive.SetActive(false);                                                 //残機の数の画像を出力して(default)
            iconHP.SetActive(true);                                                     //HPを出力して
            skillslider.gameObject.SetActive(true);                                     //スキルゲージを表示する
        }
        else if (endressMode)
        {
            iconHP.SetActive(false);
            skillslider.gameObject.SetActive(false);
        }
        else
        {
            iconAlive.SetActive(true);                                                  //残機カウントのベースを設置し
            iconHP.SetActive(false);                                                    //ゲージを表示しない．
            skillslider.gameObject.SetActive(false);                                    //スキルの持続効果のゲージを表示しない
            ((Component)iconAlive.transform.Find("num")).GetComponent<UISprite>().spriteName = "frame_chara_power_06";
            quiz.PlayerDown();
        }
    }

    void AliveCount()                                                                   //1UPを減算する
    {
        UISprite spriteAlive = ((Component)iconAlive.transform.Find("num")).GetComponent<UISprite>();       //spriteを受け取り
        // The digits start at index 18, after frame_chara_power_, so frame_chara_power_06 parses
        // to 6 and becomes frame_chara_power_05.
        spriteAlive.spriteName = "frame_chara_power_0" + (int.Parse(spriteAlive.spriteName.Substring(18)) - 1).ToString();
    }

    private void OnClick()                                                              //ボタンがクリックされると
    {
        if (stopflag || intervaltimelimit > 0.0f)                                       //すでにストップしているか，クールタイム中にクリックされた場合
        {
            return;                                                                     //クリックを無視
        }
        if (charasprite.activeSelf)                                                     //もし，キャラがダウンしていたら
        {
            return;                                                                     //クリックを無視
        }
        if (DataTable.Instance.GetGameEnd())                                            //クリア判定がTrue
        {
            return;
        }

        Input.enabled = false;                                                          //コマンド入力を無効にして
        Time.timeScale = 0.0f;                                                          //stop!
        quiz.SendMessage("StopMotionAllCharacter", SendMessageOptions.DontRequireReceiver);     //表示を止める() SendMessageOptions.DontRequireReceiver受け取り手がいなくても平気な時
        // The skill number for MakeCutin is parsed from this object's name starting at index 12,
        // so the name must have digits there or Substring or int.Parse throws.
        quiz.SendMessage("MakeCutin", int.Parse((gameObject.name).Substring(12)), SendMessageOptions.DontRequireReceiver);                              //カットインを作成する

        GlobalGameData.SaveUseSkill(true);                                              //スキルを使用したことを保存する

        intervaltimelimit = intervaltime;
    }

    /// <summary>
    /// Setting stopflag both freezes the cooldown in Update and blocks OnClick until ReStartTimer
    /// clears it.
    /// </summary>
    public void StopTimer()                                                             //スキル表示を一時停止
    {
        stopflag = true;
    }

    public void ReStartTimer()
    {
        stopflag = false;
    }
}
