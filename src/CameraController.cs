/*
 * Controls the orthographic Camera_Player: pinch zoom, single-finger horizontal drag, automatic
 * following of a given x position, and a vertical shake. Zoom is kept as zoomRate from 0 to 1. The
 * orthographic size, the y position and the allowed x range all derive from it, so any zoom change
 * must also re-clamp x, as SetCamZoom does. Touches are read only while GlobalGameData.pauseFlag
 * is true, and the shake blocks x moves through cameramoveflag.
 */
using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour
{
    const float TOUCH_RECT_BOTTOM = -124.0f;
    const float SCROLL_SPEED = 1.0f;
    const float ZOOM_SPEED = 0.002f;
    const float AUTO_CAMERA_MOVE_MAX = 300.0f;

    [SerializeField]
    private float m_zoomRateValue;
    Camera camera_main;
    Camera camera_player;
    float ToBaseScreenScaleWidth = 1f;
    float ToBaseScreenScaleHeight = 1f;

    float scale_pinch_x_old;
    float scale_pinch_y_old;
    bool automoveflag = true;
    bool cameramoveflag = true;

    /// <summary>
    /// The setter clamps to 0..1. The serialized field is not clamped until a value passes through
    /// here, which Start does by way of SetCamZoom.
    /// </summary>
    private float zoomRate
    {
        get
        {
            return m_zoomRateValue;
        }
        set
        {
            m_zoomRateValue = value;
            if (m_zoomRateValue < 0.0f) m_zoomRateValue = 0.0f;
            if (m_zoomRateValue > 1.0f) m_zoomRateValue = 1.0f;
        }
    }

    /// <summary>
    /// A higher zoomRate narrows the allowed x range. The limit is ±450 x (1 - zoomRate), so at 0.5
    /// a request for 300 becomes 225, and at 1.0 x is held at 0.
    /// </summary>
    private float CalcCamPosX(float posx)
    {
        if (posx < 0)
        {
            float limitx = -450.0f * (1.0f - zoomRate);
            if (posx < limitx)
            {
                posx = limitx;
            }
        }
        else
        {
            float limitx = 450.0f * (1.0f - zoomRate);
            if (posx > limitx)
            {
                posx = limitx;
            }
        }
        return posx;
    }

    /// <summary>
    /// Maps zoomRate 0 to y 40 and 1 to 97.5; for example, 0.5 gives 68.75.
    /// </summary>
    private float CalcCamPosY()
    {
        return Mathf.Clamp(57.5f * zoomRate + 40.0f, 40.0f, 97.5f);            //y軸に対してズームインしたときに下への移動の制限を設ける．
    }

    /// <summary>
    /// Maps zoomRate 0 to size 1 and 1 to 1.75, so a larger zoomRate shows more of the scene.
    /// </summary>
    private float CalcCamSize()
    {
        return Mathf.Clamp(0.75f * zoomRate + 1.0f, 1.0f, 1.75f);        //Sizeに対しズームアウトするときに制限を設ける
    }

    public void SetCamPosX(float posX)
    {
        // Ignored while CameraOscillation runs, so neither dragging nor auto-follow moves x during
        // a shake.
        if (!cameramoveflag) return; 		

        camera_player.transform.localPosition = new Vector3(CalcCamPosX(posX),camera_player.transform.localPosition.y,camera_player.transform.localPosition.z);
    }

    private float GetCamPosX()
    {
        return camera_player.transform.localPosition.x; 
    }

    private void SetCamZoom(float zoomOutRate)
    {
        // Rounds to two decimals, e.g. 0.379 becomes 0.38 and 0.371 becomes 0.37, alike both ways.
        zoomOutRate = Mathf.Round(zoomOutRate * 100) / 100f;                //カメラズームがどこまで動けるか
        zoomRate = zoomOutRate;
        camera_player.orthographicSize = CalcCamSize();                 //CalcCamSizeに値渡し

        // x is re-clamped because the allowed range shrinks as zoomRate grows.
        camera_player.transform.localPosition = new Vector3(CalcCamPosX(camera_player.transform.localPosition.x), CalcCamPosY(), camera_player.transform.localPosition.z);     //CalcCamPoseYに値渡し
    }

    private void Start()
    {
        ToBaseScreenScaleWidth = 960f / (float)Screen.width;            //基準の幅÷現在の画面の幅
        ToBaseScreenScaleHeight = 480f / (float)Screen.height;          //基準の高さ÷現在の画面の高さ
        camera_player = GameObject.Find("Camera_Player").GetComponent<Camera>();    //Camera_Playerの情報を受け取る
        camera_main = GameObject.Find("Camera").GetComponent<Camera>();             //Cameraの情報を受け取る

        // Applies the inspector value of m_zoomRateValue at startup, clamped and rounded.
        SetCamZoom(zoomRate);
    }

    private void Update()
    {
        if (GlobalGameData.pauseFlag)                                 //ポーズ画面でないときのみ有効
        {
            PinchMoved();
            ScrollCameraPos();
        }
    }

    /// <summary>
    /// Moves x toward playerfrontposX by at most 300 x deltaTime either way; with deltaTime 0.02, a
    /// target 50 units away is approached 6 units per call. Skipped while automoveflag is false,
    /// which ScrollCameraPos sets during a drag.
    /// </summary>
    public void AutoChangeCameraPosX(float playerfrontposX, float deltaTime)
    {
        if (automoveflag)
        {
            float camdw = playerfrontposX - GetCamPosX();
            camdw = Mathf.Clamp(camdw, -300 * deltaTime, AUTO_CAMERA_MOVE_MAX * deltaTime);
            SetCamPosX(GetCamPosX() + camdw);
        }
    }

    private void PinchMoved()                           //ズームインズームアウト
    {
        if (Input.touchCount <= 1)                      //指の位置が1以下だった場合
        {
            return;
        }

        Touch t0 = Input.GetTouch(0);                   //1本目の指
        Touch t1 = Input.GetTouch(1);                   //2本目の指

        Vector3 t0_to_world_pos = camera_main.ScreenToWorldPoint(new Vector3(t0.position.x, t0.position.y, 0));    //camera_mainの画面上のt0の座標をワールド座標に変換する
        Vector3 t0_local_pos = camera_main.transform.InverseTransformPoint(t0_to_world_pos);                        //camera_mainの空間を中心としたt0のローカル座標に変える

        t0_to_world_pos = camera_main.ScreenToWorldPoint(new Vector3(t1.position.x, t1.position.y, 0));
        Vector3 t1_local_pos = camera_main.transform.InverseTransformPoint(t0_to_world_pos);

        float deff_abs_x = Mathf.Abs(t0_local_pos.x - t1_local_pos.x);
        float deff_abs_y = Mathf.Abs(t0_local_pos.y - t1_local_pos.y);                                              //指でつかんだかまで変換してdiff(差) abs(絶対値)

        // At least one finger must be moving. The Began frame only records the spans below, so a
        // new pinch is measured from where the fingers landed.
        if (t0.phase == TouchPhase.Moved && t1.phase == TouchPhase.Moved ||             //左右の指の情報がMovedだった場合
            t0.phase == TouchPhase.Stationary && t1.phase == TouchPhase.Moved ||        //1本目が静止2本目がMovedだった場合
            t0.phase == TouchPhase.Moved &&  t1.phase == TouchPhase.Stationary)         //1本目がMoved2本目が静止だった場合
        {
            // Spreading the fingers gives a positive change, which lowers zoomRate and zooms in.
            // With a 50-unit widening in x, none in y, scale 1 and zoomRate 0, zoomRate drops by
            // 50 x 0.002 = 0.1.
            float scale_dif_x = (deff_abs_x - scale_pinch_x_old) * ToBaseScreenScaleWidth * ((1.0f + zoomRate) * ZOOM_SPEED);           //指の間隔の変化量×画面の倍率×現在のズーム×定数の量で動くカメラの値

            float scale_dif_y = (deff_abs_y - scale_pinch_y_old) * ToBaseScreenScaleHeight * ((1.0f + zoomRate) * ZOOM_SPEED);
            SetCamZoom(zoomRate - (scale_dif_y + scale_dif_x));                 //上でできだ値を，現在のズーム値でひいてSetCamZoomメソッドに送る．
        }

        scale_pinch_x_old = deff_abs_x;                                         //t0とt1の値を更新する
        scale_pinch_y_old = deff_abs_y;
    }

    private void ScrollCameraPos()
    {
        // Auto-follow is re-enabled on every call and turned off below only while a finger is
        // actually dragging.
        automoveflag = true;
        if (Input.touchCount != 1)                                              //touch指が1本でない場合
        {
            return;
        }

        Touch t = Input.GetTouch(0);                                            //一番左側にある指

        Vector3 t_to_world_pos = camera_main.ScreenToWorldPoint(new Vector3(t.position.x, t.position.y, 0));        //指を画面上から見たカメラの位置

        Vector3 t_local_pos = camera_main.transform.InverseTransformPoint(t_to_world_pos);                          //カメラを除いた場合の座標

        if (t_local_pos.y < TOUCH_RECT_BOTTOM)              
        {
            return;             //タッチ範囲より下ならば
        }

        if (t.phase == TouchPhase.Moved)               //タッチし続けてる場合
        {
            automoveflag = false;
            // The camera moves against the finger, scaled by screen ratio and (1 + zoomRate). A 10
            // pixel rightward drag at scale 1 and zoomRate 0 moves x by -10, and SetCamPosX then
            // clamps it.
            SetCamPosX(GetCamPosX() - t.deltaPosition.x * ToBaseScreenScaleWidth * ((1.0f + zoomRate) * SCROLL_SPEED));//この座標に変える
        }
    }

    /// <summary>
    /// Alternates y between camY - width and camY + width each frame, by the sign of
    /// sin(frameCount), for time seconds of scaled time. It then restores y and re-enables x
    /// movement. timer uses Time.deltaTime, so the shake does not progress while timeScale is 0.
    /// </summary>
    public IEnumerator CameraOscillation(float time, float width)                   //カメラを振動させるコルーチン
    {
        float camY = camera_player.transform.localPosition.y;
        float timer = 0.0f;

        StopCameraMove();

        while (time > timer)                                                        //timerが時間より経過した
        {
            timer += Time.deltaTime;
            if (Mathf.Sign(Mathf.Sin(Time.frameCount)) == -1)
            {
                camera_player.transform.SetLocalPositionY(camY - width);
            }
            else
            {
                camera_player.transform.SetLocalPositionY(camY + width);
            }
            yield return null;  
        }
        StartCameraMove();
        camera_player.transform.SetLocalPositionY(camY);
        yield return 0;
    }

    void StopCameraMove()//カメラの移動を停止する
    {
        cameramoveflag = false;
    }

    void StartCameraMove()//カメラの移動を再開する
    {
        cameramoveflag = true;
    }
}
