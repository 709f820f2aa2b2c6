/*
 * Lets the game show video ads through the ad backends it registers. Each request gets a new
 * VideoAdController tied to the backend picked for that ad type, and ShowAdVideo attaches the
 * caller's callbacks to that controller before showing the ad.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AdManager : IAdManager
{
    #region Fields
    private readonly List<IAdBackend> _backends = new List<IAdBackend>();

    #endregion

    public AdManager(Profile profile)
    {
        _backends.Add(new UnityAdsBackend());
        // Each backend is given the profile's persistent data before any controller can be created
        // for it.
        _backends.ForEach(backend => backend.Initialize(profile.PersistentData));
    }

    #region IAdManager

    public IVideoAdController CreateAdVideoController(AdVideoType type)
    {
      
       return  new VideoAdController(ChooseBackend(type), type);
    }

    public void ShowAdVideo(AdVideoType type, Action onSuccess, Action onFail)
    {
        var ad = CreateAdVideoController(type);
        ad.AdVideoSucceed += onSuccess;
        
        if (onFail != null)
            ad.AdVideoFailed += onFail;
        
        ad.Show();
    }

    #endregion

    private IAdBackend ChooseBackend(AdVideoType type)
    {
        var supportedBackend = _backends.Where(backend => backend.IsAdTypeSupported(type));
        
        var availableBackend = supportedBackend.Where(backend => backend.IsAdAvailable(type));
        
        // Picks the first backend, in registration order, that supports the type and has an ad
        // ready. If none has one ready, it picks the first backend that supports the type, and
        // First throws if no backend supports it.
        return availableBackend.Any() ? availableBackend.First() : supportedBackend.First();
    }
}
