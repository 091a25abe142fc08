/*
 * Rate prompt whose visibility depends on dates and flags kept through PrefManager. It shows only
 * after a minimum delay since the first check, then again only after a minimum interval since the
 * last showing, and never once the user has rated or declined. ConfigRate must be called before
 * Show. Several private getters write prefs while being read, so evaluating IsCanShow changes
 * stored state. ResetPrefrence wipes PlayerPrefs but keeps these rate keys and the mute settings.
 */
using UnityEngine;
using System;

public class RateManager : BaseUIManager{
	public UILabel rateContent;
	
	private long minDayUntilNextPrompInMilisecond, minDayToPrompInMilisecond;
	private string ratePackageName;
	
	private bool configed;
	
	public RateManager ConfigRate(
	    float minDayToPrompRate
	    , float minDayUntilNextPromp
	    , string packageName
	    , string content
	){
		// Only the first call takes effect; later calls return this unchanged. Days become
		// milliseconds, so 1.5 days gives 1.5 × DayInMiliSeconds.
		if(!configed){
			configed = true;
			
			ratePackageName = packageName;
			
			if(!string.IsNullOrEmpty(content)){
				rateContent.text = content;
			}
			
			minDayToPrompInMilisecond = (long)(minDayToPrompRate * DateUtils.DayInMiliSeconds);
			minDayUntilNextPrompInMilisecond = (long)(minDayUntilNextPromp * DateUtils.DayInMiliSeconds);
		}
		
		return this;
	}
	
	public override void Show (System.Action callbackWhenFinish){
		if(!configed){
			Debug.LogError("ConfigRate is not configed!");
		}
		else {
			// When the prompt is not due, the object is deactivated instead of shown, and the
			// callback is never run.
			if(IsCanShow)
				base.Show(callbackWhenFinish);
			else
				this.gameObject.SetActive(false);
		}
	}
	
	public bool IsCanShow {
		get{
			// TimePassed is evaluated first, so its pref writes happen even when the user has
			// already rated or declined.
			if(TimePassed
			    && !IsRated
			    && !IsNeverRate){
			   	return true;
			}
			
			return false;
		}
	}
	
	public void OnRateClick(){
		base.Hide(() =>{
			Application.OpenURL("market://details?id=com.example.platformer");
		
			PrefManager.SetInt(PrefKey.RateClicked, 1);
		
			DispatchTweenForButtonFinishEvent(ButtonName.RateNow);
		});
	}
	
	public void OnRemindLaterClick(){
		PrefManager.SetDate(PrefKey.RateLastShow, DateTime.UtcNow);
		
		base.Hide(() =>{
			DispatchTweenForButtonFinishEvent(ButtonName.RateLater);
		});
	}
	
	public void OnNoClick(){
		PrefManager.SetInt(PrefKey.RateNeverShow, 1);
		
		base.Hide(() =>{
			DispatchTweenForButtonFinishEvent(ButtonName.No);
		});
	}
	
	
	//Private logic
	private bool IsNeverRate{
		get{
			return PrefManager.GetInt(PrefKey.RateNeverShow, 0) == 1  ? true : false;
		}
	}
	
	private bool IsRated{
		get{
			return PrefManager.GetInt(PrefKey.RateClicked, 0) == 1  ? true : false;
		}
	}
	
	private bool TimePassed{
		get{
			
			// The first check stores now as the start date and returns false unless the initial
			// delay is zero; with a zero delay it falls through, so the first launch can prompt at
			// once.
			if(IsFirtCheck){
				 if(minDayToPrompInMilisecond != 0){
				   	return false;
				 }
			}
			
			if(MinDayPrompPassed){
				// The first due showing clears the first-launch flag and skips the repeat-interval
				// test.
				if(IsFirtLauch){
					PrefManager.SetInt(PrefKey.RateFistLaunch, 0);
					return true;
				}
				else if(MinDayUtilNextPrompPassed){
					return true;
				}
			}
			
			return false;
		}
	}
	
	private bool IsFirtLauch{
		get{
			return PrefManager.GetInt(PrefKey.RateFistLaunch, 1) == 1 ? true : false;
		}
	}
	
	private bool MinDayUtilNextPrompPassed{
		get{
			// Reading this stamps the last-show date with now when it returns true, so the next
			// showing waits a full interval.
			if(DateUtils.DateTimeToMillis(PrefManager.GetDate(PrefKey.RateLastShow)) 
			   + minDayUntilNextPrompInMilisecond < DateUtils.CurrentTimeMilliseconds){
				
				PrefManager.SetDate(PrefKey.RateLastShow, DateTime.UtcNow);
				
				return true;
			}
			
			return false;
		}
	}
	
	private bool MinDayPrompPassed{
		get{
			if(DateUtils.DateTimeToMillis(PrefManager.GetDate(PrefKey.RateFirstCheck)) 
				+ minDayToPrompInMilisecond
				> DateUtils.CurrentTimeMilliseconds){
								
				return false;
			}
			
			return true;
		}
	}
	
	private bool IsFirtCheck{
		get{
			// A stored first-check date equal to DateUtils.Jan1St1970 means no check has been
			// recorded yet; reading this records now.
			if(PrefManager.GetDate(PrefKey.RateFirstCheck) == DateUtils.Jan1St1970){
				PrefManager.SetDate(PrefKey.RateFirstCheck, DateTime.UtcNow);
				
				return true;
			}
			
			return false;
		}
	}
	
	
	//Rate config
	public static DateTime FirtDayRateCheck{
		get{
			return PrefManager.GetDate(PrefKey.RateFirstCheck);
		}
	}
	
	public static int FirtRateLaunch{
		get{
			return PrefManager.GetInt(PrefKey.RateFistLaunch, 1);
		}
	}
	
	public static DateTime DateLastShow{
		get{
			return PrefManager.GetDate(PrefKey.RateLastShow);
		}
	}
	
	public static void ResetPrefrence(){
		// Taken before DeleteAll and restored right after it, so only these rate keys and the
		// three mute flags survive.
		DateTime firtDayRateCheck = FirtDayRateCheck;
		DateTime dateLastShow = DateLastShow;
		int firtRateLaunch = FirtRateLaunch;
		int neverShow = PrefManager.GetInt(PrefKey.RateNeverShow, 0);
		int rateClicked = PrefManager.GetInt(PrefKey.RateClicked, 0);
		
		int muteSound = PlayerPrefs.GetInt("mute_sound", 0);
        int muteMusic = PlayerPrefs.GetInt("mute_music", 0);
        int muteAll = PlayerPrefs.GetInt("mute_all", 0);
		
		PlayerPrefs.DeleteAll();
		
		//Save rate
		PrefManager.SetDate(PrefKey.RateFirstCheck, firtDayRateCheck);
		PrefManager.SetDate(PrefKey.RateLastShow, dateLastShow);
		PrefManager.SetInt(PrefKey.RateFistLaunch, firtRateLaunch);
		PrefManager.SetInt(PrefKey.RateNeverShow, neverShow);
		PrefManager.SetInt(PrefKey.RateClicked, rateClicked);
		
        PlayerPrefs.SetInt("mute_sound", muteSound);
        PlayerPrefs.SetInt("mute_music", muteMusic);
        PlayerPrefs.SetInt("mute_all", muteAll);
	}
}
