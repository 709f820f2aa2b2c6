/*
 * Builds a centred row of toggle tiles, one for each boost in the profile's stats. Each tile is
 * bound two ways: pressing it chooses or resets that boost through the profile's BoostManager, and
 * every BoostManager event redraws the tile. The unsubscribe actions collected during setup are
 * run on destroy and before any repeat setup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BoostsViewScript : MonoBehaviour
{

    public GameObject BoostsPanel;
    public GameObject BoostPrefab;
    [UnityEngine.Range(0,300)]
    public float Offset;

    GameObject[] BoostObjects;
    Profile _profile;
    ResourceManager _resourceManager;

    /// <summary>
    /// Holds one action per tile; each action detaches that tile's four BoostManager handlers.
    /// </summary>
    List<Action> UnSubscribe=new List<Action>();

    public void BoostSetup(Profile profile)
    {
        // Handlers of an earlier setup are removed first.
        OnDestroy();
        _profile=profile;
        var stats=_profile.GameStatData.Boosts;
        BoostObjects=new GameObject[stats.Count];
        Vector2 offset=new Vector2(0,0);
        float boostWidth=BoostPrefab.GetComponent<RectTransform>().sizeDelta.x;
        // Centres the row. For example, with 3 boosts of width 100 and Offset 20, the row is
        // 3*100+2*20=340 wide. Halved and negated that gives -170, and adding half a tile gives
        // -120, so the tiles sit at -120, 0 and 120.
        offset.x=stats.Count*boostWidth+(stats.Count-1)*Offset;
        offset.x/=-2;
        offset.x+=boostWidth/2;
        foreach(var stat in stats) 
        {
            var boost=Instantiate(BoostPrefab);
            boost.transform.SetParent(BoostsPanel.transform,false);

            boost.transform.localPosition=offset;
            
            setupBoostStat(boost,stat,_profile);
            offset.x+=boostWidth+Offset;
        }
    }

    public void setupBoostStat(GameObject obj,BoostStat stat,Profile _profile)
    {
        var toggle=obj.GetComponent<Toggle>();

        toggle.onValueChanged.AddListener(res=>
        {
            BoostPressed(obj,stat.Name,_profile);
        });


        // Every tile listens to every boost event, so these handlers pass the tile's own name
        // along, and updateBoostStat ignores stats for other boosts.
        Action<BoostStat> changed=(BoostStat stats)=>updateBoostStat(obj,stats,stat.Name,_profile);
        Action<BoostStat,int> supplied=(BoostStat stats,int count)=>updateBoostStat(obj,stats,stat.Name,_profile);
        _profile.BoostManager.BoostChosen+=changed;
        _profile.BoostManager.BoostUnChosen+=changed;
        _profile.BoostManager.BoostEnded+=changed;
        _profile.BoostManager.BoostSupplied+=supplied;
        UnSubscribe.Add(()=>
        {
            _profile.BoostManager.BoostChosen-=changed;
            _profile.BoostManager.BoostUnChosen-=changed;
            _profile.BoostManager.BoostEnded-=changed;
            _profile.BoostManager.BoostSupplied-=supplied;
        });
        // Draws the tile's starting state without waiting for an event.
        updateBoostStat(obj,stat,stat.Name,_profile);
    }

    void updateBoostStat(GameObject obj,BoostStat stat,string name,Profile _profile)
    {
        // Skips events about other boosts. Every tile gets every BoostManager event.
        if(name!=stat.Name)
            return;

        var toggle=obj.GetComponent<Toggle>();

        // Assigning isOn fires onValueChanged when the value changes, which calls BoostPressed.
        toggle.isOn=stat.IsChosen;

        var checks=toggle.GetComponentsInChildren<Image>();
        foreach(var check in checks)
        {
            if(check.name=="Checkmark")
                check.enabled=toggle.isOn;
        }
        
        var texts=toggle.GetComponentsInChildren<Text>();
        foreach(var text in texts)
        {
            if(text.name=="BoostName")
                text.text=stat.Name;
            if(text.name=="BoostCount")
                text.text=stat.Count.ToString();
        }

        // A boost with a count of zero shows the "BoostEmpty" sprite instead of its own.
        var boostName=stat.Count.IntValue==0?"BoostEmpty":stat.Name;
        // _resourceManager is set in Start, so Start must run before any tile is drawn.
        _resourceManager.PutSpriteToAction(boostName,sprite=>{toggle.image.sprite=sprite;});
    }

    static void BoostPressed(GameObject obj,string name,Profile _profile)
    {
        
        var toggle=obj.GetComponent<Toggle>();
        // The toggle has already flipped by the time this runs. Unchecked means the player
        // released the boost.
        if(!toggle.isOn)
        {    
            _profile.BoostManager.ResetBoost(name);
            return;
        }
        if(_profile.BoostManager.CanChooseBoost())
        {
            _profile.BoostManager.ChooseBoost(name);
        }
        else
            toggle.isOn=false;

    }

    void Start()
    {
        _resourceManager=StaticSingleton<ResourceManager>.Instance;
    }

    void OnDestroy()
    {
        UnSubscribe.ForEach(unSubscribe=>unSubscribe());
        UnSubscribe.Clear();
    }

    
}
