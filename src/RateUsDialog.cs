/*
 * Tracks whether the player has been asked to rate the app, and asks by showing the rate-us panel
 * of PopUpUI.
 */
using UnityEngine;

public class RateUsDialog {
    private Profile _profile;
    public RateUsDialog(Profile profile) {
        _profile = profile;
    }

    public bool ShouldRate() {
        return !_profile.GameStatData.AppIsRated;
    }

    /// <summary>
    /// Stores the country name in game stats inside a saver scope.
    /// </summary>
    public void RateOnCountryOpen(string country) {
        using(var saver = _profile.GetSaver()) {
            saver.Set(ref _profile.GameStatData.RateOnCountryOpen, country);
        }
    }

    /// <summary>
    /// The rated flag is set as soon as the panel shows, whatever the player chooses, so ShouldRate
    /// returns false from then on.
    /// </summary>
    public void RequestRating() {
        RequestRatingAndroid();
		
		using(var saver = _profile.GetSaver()) {
            saver.Set(ref _profile.GameStatData.AppIsRated, true);
        }
    }    
    
    private void RequestRatingAndroid() {        
        var popUp = ViewManager.View<PopUpUI>();
        popUp.showRateUsPopUp();
    }        
}
