/*
 * Shows a start screen that preloads the clips in listAC one after another through the RhythmTool,
 * fills a progress bar as they finish, and waits for a tap before loading the Main scene. Start
 * preloads the first clip, and each OnReadyToPlay call preloads the next one. Update moves the bar
 * toward the share of clips done. Login retries Play Games sign-in in the background.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class PageStart : UIMgr
{
    public Text		textLoading;
    public Text		textWarning;
    
    public RhythmTool	rt;
	public AudioClip[]	listAC;
	public Image	imgFill;
	
	int			nPos = 0;
	
	bool	bComplete = false;
	float	fRate = 0;
	
	float fGPGS = 0;

    protected override void Awake()
    {
        base.Awake();
        
        LeanTween.textAlpha(textLoading.rectTransform, 0f, 0.5f).setLoopPingPong(-1);

        Vungle.init("YOUR_VUNGLE_APP_ID", string.Empty, string.Empty);
        
        AdColony.Configure ("version:1.0,store:google",
                        "YOUR_ADCOLONY_APP_ID",            // Replace with the app ID you received from adcolony.com
                        "YOUR_ADCOLONY_ZONE_ID"              // Replace with the zone ID(s) you received from adcolony.com
        );

        Info.strADCZoneID = "YOUR_ADCOLONY_ZONE_ID";
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        GPGSMgr.single.InitializeGPGS();

        AdColony.OnV4VCResult += UIMgr.OnV4VCResult;

        textWarning.text    = BData.GetString("UI0157");
        
        if ( listAC.Length > 0 )
		{
		    textLoading.text = "LOADING";
			rt.PreLoad( listAC[nPos] );
		}
		
		StartCoroutine( Login() );
    }

    private void initVungle()
    {
        //Register for events
        Vungle.onAdStartedEvent += () =>
        {
            Debug.Log( "Ad event is starting!  Pause your game  animation or sound here." );
        };

        Vungle.onAdFinishedEvent += ( args ) =>
        {
            Debug.Log( "Ad finished - watched time:" + args.TimeWatched + ", total duration:" + args.TotalDuration + ", was call to action clicked:" + args.WasCallToActionClicked + ", is completed view:" + args.IsCompletedView );
        };

        Vungle.adPlayableEvent += ( adPlayable ) =>
        {
            Debug.Log( "Ad's playable state has been changed! Now: " + adPlayable );
        };

        Vungle.onLogEvent += ( log ) =>
        {
            Debug.Log( "Log: " + log );
        };
    }
    
    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

		float oldRate = fRate;
		// The target is the share of clips done, so 2 of 4 clips gives 0.5, and the bar never
		// passes it.
		float fTarget = Mathf.Clamp(( float )nPos / listAC.Length, 0, 1 );
		
		float fAdd = 1f;
		// Without sign-in the bar grows 0.35 per second instead of 1, so it takes about 2.9
		// seconds to fill instead of 1.
		if ( !GPGSMgr.single.bLogin )
		    fAdd = 0.35f;
		
		fRate = Mathf.Clamp( fRate + Time.deltaTime * fAdd, 0, fTarget );
		
		imgFill.fillAmount	= fRate;
		
		// Comparing with oldRate adds the language popup only on the frame the bar reaches full.
		if ( oldRate < 1 && fRate >= 1 && !Info.save.bLang )
		    UIMgr.AddPage("PopupLang" );
		
		if ( imgFill.fillAmount == 1 )
		{
		    textLoading.text = "PRESS ANY SCREEN!";
			bComplete = true;
		}
		
		// A tap counts only when a language is saved, this page has focus, data and resources are
		// loaded, and the bar is full.
		if ( !Info.save.bLang )
		    return;
		
		if ( UIMgr.focused != this )
			return;
			
		if ( BData.bLoaded == false || RSMgr.loaded == false )
			return;
		
		if ( bComplete == false )
		    return;

   	    if ( Input.GetMouseButtonDown( 0 ) )
   	    {
       	    SaveManager.Load();
   	        SceneManager.LoadScene("Main");
   	    }
    }

    private IEnumerator Login()
    {
        // Tries at most five times, one second apart, and stops early once signed in.
        while(fGPGS < 5f && GPGSMgr.single.bLogin == false)
        {
            GPGSMgr.single.LoginGPGS();
            yield return new WaitForSeconds(1f);
            fGPGS += 1f;
        }
    }

    public void OnReadyToPlay()
	{
        nPos++;
		
		// When nPos reaches listAC.Length no more clips are preloaded, and the target in Update
		// becomes 1.
		if ( listAC.Length > nPos )
			rt.PreLoad( listAC[nPos] );
	}
}
