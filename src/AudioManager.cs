/*
 * Plays background music and sound effects through one persistent instance that other code reaches
 * via AudioManager.instance. Awake builds clip lookups from the Inspector arrays and adds the
 * AudioSources, and Start then applies the saved volumes, so playback calls work only after both
 * have run. Music uses two sources, one for a non-looping intro and one for a looping body, and
 * each sound effect type owns its own source. The playback methods are coroutines whose work runs
 * only when the enumerator is advanced, for example by StartCoroutine. When the app is paused, the
 * music positions are saved and playback stops; on resume, music restarts if the scene has not
 * changed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    private static AudioManager instance_;
    public static AudioManager instance
    {
        get
        {
            return instance_;
        }
        protected set
        {
            instance_ = value;
        }
    }

    /// <summary>
    /// Awake sets index 0 to play once and index 1 to loop; the LoopType values pick which source a
    /// call uses.
    /// </summary>
    private AudioSource[] BGMSource = new AudioSource[2];

    /// <summary>
    /// There is one source per SETYPE value, indexed by the enum, so different effects can overlap,
    /// while replaying the same effect restarts it.
    /// </summary>
    private AudioSource[] SESource = new AudioSource[(int)SETYPE.Max];

    public enum BGMTYPE
    {
        BGM_00_Title_Intro = 0,
        BGM_00_Title_Loop,
        BGM_01_Rookie_Intro,
        BGM_01_Rookie_Loop,
        BGM_02_NewWorld_Intro,
        BGM_02_NewWorld_Loop,
        BGM_03_Endress_Intro,
        BGM_03_Endress_Loop,
        BGM_04_OneOnOne_Intro,
        BGM_04_OneOnOne_Loop,
        BGM_05_GameClear_Intro,
        BGM_05_GameClear_Loop,
        BGM_06_GameOver_Intro,
        BGM_06_GameOver_Loop,
        Max
    };
    [System.Serializable]
    public class BGMPram
    {
        [SerializeField]
        public BGMTYPE bgmType;

        [SerializeField]
        public AudioClip clip;
    }
    [SerializeField]
    public BGMPram[] BGM_Parameter;

    private Dictionary<BGMTYPE, AudioClip> BGMDic = new Dictionary<BGMTYPE, AudioClip>();

    public enum SETYPE
    {
        SE_00_Common00 = 0,
        SE_01_Common01,
        SE_02_Damage,
        SE_03_Blow,
        SE_04_Correct,
        SE_05_Incorrect,
        SE_06_StartButtle,
        SE_07_Command,
        SE_08_Skill,
        SE_09_Window,
        SE_10_Power,
        Max
    };
    [System.Serializable]
    public class SEPram
    {
        [SerializeField]
        public SETYPE seType;

        [SerializeField]
        public AudioClip clip;
    }
    [SerializeField]
    public SEPram[] SE_Parameter;

    private Dictionary<SETYPE, AudioClip> SEDic = new Dictionary<SETYPE, AudioClip>();

    /// <summary> BGMの音量 </summary>
    public float BGMVolume;

    /// <summary> SEの音量 </summary>
    public float SEVolume;

    //　アプリがPause、Resumeした時に情報を保存するために使用
    private string sceneName;

    void Awake() {

        // The first instance keeps itself in instance_ and survives scene loads; any later copy
        // destroys its own GameObject.
        if ( instance_ == null ) {
            instance_ = this;
            DontDestroyOnLoad( this );
        }
        else {
            Destroy( gameObject );
        }
        
        // Duplicate types in the Inspector arrays overwrite each other, and the last entry wins.
        foreach( var param in BGM_Parameter ) {
            BGMDic[param.bgmType] = param.clip;
        }

        foreach( var param in SE_Parameter ) {
            SEDic[param.seType] = param.clip;
        }

        for( int i=0; i<BGMSource.Length; ++i ) {
            BGMSource[i] = this.gameObject.AddComponent<AudioSource>();
            BGMSource[i].playOnAwake = false;
        }

        BGMSource[0].loop = false;
        BGMSource[1].loop = true;

        // Every SETYPE below Max needs an entry in SE_Parameter, otherwise this lookup throws
        // KeyNotFoundException.
        for( int i=0; i<SESource.Length; ++i ) {
            SESource[i] = this.gameObject.AddComponent<AudioSource>();
            SESource[i].clip = SEDic[(SETYPE)i];
        }

    }

    /// <summary>
    /// This runs after Awake, so the BGM sources exist when LoadBGMVolume writes their volumes.
    /// </summary>
    void Start () {

        LoadBGMVolume();
        LoadSEVolume();
    }
    
    /* ---------------------------------------- */
    /* BGM                                      */
    /* ---------------------------------------- */
    // ループポイントを使用しないBGMを流す
    public IEnumerator BGMPlay(BGMTYPE type)
    {
        // A request for the track already on the loop source returns without restarting it, so a
        // scene can ask for its music again without a skip in playback.
        if ( BGMDic[type] == BGMSource[(int)LoopType.Loop].clip ) {
            yield break;
        }
       
        // A loop-point intro still playing is stopped and cleared, so it neither sounds over this
        // track nor makes a later request for it look already playing.
        BGMSource[(int)LoopType.Intro].Stop();
        BGMSource[(int)LoopType.Intro].clip = null;
        BGMSource[(int)LoopType.Loop].clip = BGMDic[type];
        BGMSource[(int)LoopType.Loop].volume = BGMVolume;
        BGMSource[(int)LoopType.Loop].Play();
        yield return 0;
    }

    // ループポイントを使用したBGMを流す
    // introがイントロ部分、loopが繰り返し部分
    public IEnumerator LoopPointBGMPlay(BGMTYPE intro, BGMTYPE loop)
    {
        // This is the same skip check, keyed on the intro clip; after BGMPlay or BGMStop the intro
        // clip is null, so the pair starts again.
        if ( BGMDic[intro] == BGMSource[(int)LoopType.Intro].clip ) {
            yield break;
        }

        BGMSource[(int)LoopType.Intro].clip = BGMDic[intro];
        BGMSource[(int)LoopType.Loop].clip = BGMDic[loop];
        BGMSource[(int)LoopType.Intro].volume = BGMVolume;
        BGMSource[(int)LoopType.Loop].volume = BGMVolume;
        BGMSource[(int)LoopType.Intro].Play();
        // The loop body starts from its beginning once the intro's full length has passed; for an
        // 8.5 second intro, PlayDelayed(8.5f) starts it 8.5 seconds after the intro begins.
        BGMSource[(int)LoopType.Loop].time = 0;
        BGMSource[(int)LoopType.Loop].PlayDelayed( BGMSource[(int)LoopType.Intro].clip.length );
        yield return 0;
    }

    /// <summary>
    /// Clearing both clips lets the next request for the same track pass the already-playing checks
    /// in BGMPlay and LoopPointBGMPlay.
    /// </summary>
    public IEnumerator BGMStop()
    {
        for( int i = 0; i<BGMSource.Length; i++ ) {
            BGMSource[i].Stop();
            BGMSource[i].clip = null;
        }
        
        yield return 0;
    }
    
    // データに保存されているBGMの音量をロード
    public void LoadBGMVolume() {
        BGMVolume = GlobalGameData.LoadBGMVolume();
        // The volume is pushed into both sources at once, so music that is already playing changes
        // level immediately.
        for ( int i=0; i<BGMSource.Length; i++ ) {
            BGMSource[i].volume = BGMVolume;
        }
    }
    
    /* ---------------------------------------- */
    /* SE                                       */
    /* ---------------------------------------- */
    // ループさせないSEを鳴らす
    public IEnumerator oneshotSEPlay( SETYPE type )
    {
        // SEVolume is read at each play, so a value loaded by LoadSEVolume applies to the next
        // effect, not to one already sounding.
        SESource[(int)type].clip = SEDic[type];
        SESource[(int)type].loop = false;
        SESource[(int)type].volume = SEVolume;
        SESource[(int)type].Play();
        yield return 0;
    }

    // ループさせるSEを鳴らす
    public IEnumerator startLoopSEPlay( SETYPE type )
    {
        SESource[(int)type].clip = SEDic[type];
        // The effect repeats until stopLoopSEPlay is called for the same type.
        SESource[(int)type].loop = true;
        SESource[(int)type].volume = SEVolume;
        SESource[(int)type].Play();
        yield return 0;
    }
   
    // ループしているSEを止める
    public IEnumerator stopLoopSEPlay( SETYPE type )
    {
        SESource[(int)type].Stop();
        yield return 0;
    }

    // SEが鳴っているかどうか判定
    public bool isSEPlaying( SETYPE type )
    {
        return SESource[(int)type].isPlaying;
    }
    
    // データに保存されている効果音の音量をロード
    public void LoadSEVolume() {
        // This only stores the value; the SE sources pick it up the next time an effect is played.
        SEVolume = GlobalGameData.LoadSEVolume();
    }
    private void OnApplicationPause(bool bPause){
        if(bPause){
            // Both playback positions are saved before stopping, because StartBGM reads them back
            // on resume.
            GlobalGameData.SaveIntroBGMTime(BGMSource[(int)LoopType.Intro].time);
            BGMSource[(int)LoopType.Intro].Stop();
            GlobalGameData.SaveLoopBGMTime(BGMSource[(int)LoopType.Loop].time);
            BGMSource[(int)LoopType.Loop].Stop();
            sceneName = Application.loadedLevelName;
        }else{
            // Resume does not restart music directly; StartBGM waits one second and checks the
            // scene first.
            StartCoroutine(StartBGM());
        }
    }

    private IEnumerator StartBGM()
    {
        yield return new WaitForSeconds(1);
        // Pause時とResume時のシーン名が違った場合、音楽を再生しない
        if( Application.loadedLevelName != sceneName ){
            yield break;
        }
        float introTime = GlobalGameData.LoadIntroBGMTime();
        // A nonzero saved intro time means a loop-point track was in its intro, so the intro
        // source plays again and the body is rescheduled after the intro's full length; otherwise
        // the loop source resumes from its saved loop time.
        if(introTime != 0f){
            BGMSource[(int)LoopType.Intro].Play();
            BGMSource[(int)LoopType.Loop].time = 0;
            BGMSource[(int)LoopType.Loop].PlayDelayed( BGMSource[(int)LoopType.Intro].clip.length );
        }else{
            BGMSource[(int)LoopType.Loop].Play();
            BGMSource[(int)LoopType.Loop].time = GlobalGameData.LoadLoopBGMTime();
        }
        
        yield return 0;
    }
}
