/*
 * Runs a last-chance prize wheel. setupRoulette opens the popup and prepares the sectors. A button
 * press then gets a free gift or a paid voice purchase, and a successful purchase picks a target
 * sector and starts a spin. Update eases the wheel image toward that sector over two seconds,
 * rotateFinished launches fly effects, and rewardFinished applies the reward and re-enables the
 * buttons. Start must run before setupRoulette, which uses the canvas it caches, and setupRoulette
 * must run before any spin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
public class Roulette : MonoBehaviour
{

    System.Action actionOnStop;


    public SectorType start;
    public SectorType stop;
  
    /// <summary>
    /// Origin point for the fly effects launched when a spin ends.
    /// </summary>
    GameObject RouletteFlyPosition = null;

    public float angleStart;
    public float angleStop;
    public float angleDelta;
    /// <summary>
    /// Eased angle at the last tick sound; reset to 0 per spin because angleStep also starts at 0.
    /// </summary>
    private float soundAngleStart;
    /// <summary>
    /// Four extra full turns in the negative direction added to every spin.
    /// </summary>
    private const float AdditionalAngle = -1440f;
    private float angleStep;
    private float startTime;
    private float durationTime;
    private const float Duration = 2f;
    public Image RouletteImage;
    private float progress;
    private Button rotateButton;
    private TMPro.TextMeshProUGUI rotateBtnText;
    private Button closeButton;
    private Canvas canvasLastChance;
    private string rotateBtnTextMask;

    /// <summary>
    /// SetupSectors links each sector to GameObjects[Number - 1] and gives the sector at list index
    /// i the type with numeric value i.
    /// </summary>
    List<RouletteSector> Sectors = new List<RouletteSector>
        { 
           new RouletteSector(){Number =1 },
           new RouletteSector(){Number =2 },
           new RouletteSector(){Number =3 },
           new RouletteSector(){Number =4 },
           new RouletteSector(){Number =5},
          new RouletteSector(){Number =6 },
        };
    public List<GameObject> GameObjects = new List<GameObject>();
    /// <summary>
    /// Voice price of each paid try, indexed by tryNumber; once the last entry is reached the price
    /// stays at 50.
    /// </summary>
    List<int> tryCosts = new List<int>{20,30,40,50};
    Vector3 nullAngle = new Vector3(0, 0, 0);
    private string rotateBtnTextMaskSimple;
    private Button hudButton;
    private int tryNumber;
    /// <summary>
    /// GameObjects must hold at least as many entries as the highest Number used, or the indexing
    /// throws.
    /// </summary>
    void SetupSectors()
    {
        for (int i = 0; i < RouletteSector.SectorCount; i++)
        {
            Sectors[i].SectorObject = GameObjects[Sectors[i].Number - 1];
            Sectors[i].Type = (SectorType)i;
        }
    }
    /// <summary>
    /// Single throws unless exactly one sector has the type, so SetupSectors must run first.
    /// Example: wheel at 30, target 200 gives angleDelta = 200 - 30 - 1440 = -1270; Update ends at
    /// -1240, which is 200 modulo 360. A nonzero angleDelta is what starts the animation in Update.
    /// </summary>
    public void Rotate(SectorType type, float time, System.Action action = null)
    {
        this.stop = type;
        var sector = this.Sectors.Single(sect => sect.Type == this.stop);
        this.angleStop = sector.getRandomAngle();
        this.soundAngleStart = 0;
        this.angleStart = RouletteImage.transform.eulerAngles.z;
        this.angleDelta = this.angleStop - this.angleStart;
        this.angleDelta += AdditionalAngle;
        this.startTime = Time.time;
        this.durationTime = Duration;
        this.actionOnStop = action;
        // Sector objects are held at zero world rotation here and every frame in Update while the
        // wheel turns.
        foreach (GameObject g in GameObjects)
        {
            g.transform.eulerAngles = nullAngle;
        }
    }
    void Start()
    {
        RouletteFlyPosition = GameObjectCache.Find("RouletteFlyPosition");
        rotateButton = GameObjectCache.Find("GameLastChanceAddVoiceButton").GetComponent<Button>();
        closeButton = GameObjectCache.Find("GameLastChanceCloseButton").GetComponent<Button>();
        rotateBtnText = GameObjectCache.Find("GameLastChanceAddVoiceText").GetComponent<TMPro.TextMeshProUGUI>();
         // The label is a format string: an empty argument gives the free-try text, and the copy
         // with a sprite tag is later formatted with the try price.
         rotateBtnTextMaskSimple = string.Format(rotateBtnText.text,string.Empty);
        rotateBtnTextMask = rotateBtnText.text + "<sprite=0>";
        if (!Game.instance._profile.LastChance.WasFirstLastChanceWin)
        {
            rotateBtnText.text = rotateBtnTextMaskSimple;
        }
        else
        {
            rotateBtnText.text = string.Format(rotateBtnTextMask, tryCosts[tryNumber]);
        }
        canvasLastChance = GameObjectCache.Find("GameLastChanceCanvas").GetComponent<Canvas>();
        hudButton = GameObjectCache.Find("MainCanvasHudForLastChance").GetComponent<Button>();

        // Closing moves the progress panel back under the game canvas, drawn last, and cancels the
        // reward.
        Action onClose = () =>
        {
            GameObjectCache.Find("GameCanvasCandidateProgress").transform.SetParent(GameObjectCache.Find("GameCanvasTransform").transform, false);
            GameObjectCache.Find("GameCanvasCandidateProgress").transform.SetAsLastSibling();
            Reward.Cancel();
        };
        var closeBtn = HelperUI.Find(canvasLastChance.gameObject, "GameLastChanceCloseButton").GetComponent<Button>();
        // Clearing listeners first keeps a repeated Start from stacking click handlers.
        closeBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.AddGameListener(() => onClose());

        var btn = HelperUI.Find(canvasLastChance.gameObject, "GameLastChanceAddVoiceButton").GetComponent<Button>();
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(() =>
        {
            tryPurchase();
        });

    }
 
    /// <summary>
    /// Before the first last-chance win the try is a zero-cost present; after it the try costs
    /// tryCosts[tryNumber] voices and, if unaffordable, the buttons return at once. onPurchased is
    /// subscribed before each store call so a result raised during that call is still caught.
    /// </summary>
    public void tryPurchase()
    {
        DisableAllUi();
        ItemPack price;
        if (!Game.instance._profile.LastChance.WasFirstLastChanceWin)
        {
            price = ItemPackFactory.LastChanceVoicePack(0);
            Game.instance._profile.Store.Purchased += onPurchased;
            Game.instance._profile.Store.MakePresent(price,false);
            return;
        }
        else
        {
             price = ItemPackFactory.LastChanceVoicePack(tryCosts[tryNumber]);
                
        }
         
        if (Game.instance._profile.Store.CanBeBoughtByVoices(price))
        {
            Game.instance._profile.Store.Purchased += onPurchased;
            Game.instance._profile.Store.BuyInVoices(price);

        }
        else
        {
            EnableAllUi();
        }
    }
    void DisableAllUi()
    {
        rotateButton.enabled = false;
        closeButton.enabled = false;
        hudButton.enabled = false;
       
    }
    /// <summary>
    /// Refreshes the label first so it shows the price of the next try.
    /// </summary>
    void EnableAllUi()
    {
        if (!Game.instance._profile.LastChance.WasFirstLastChanceWin)
        {
            rotateBtnText.text = rotateBtnTextMaskSimple;
        }
        else
        {
            rotateBtnText.text = string.Format(rotateBtnTextMask, tryCosts[tryNumber]);
        }
        rotateButton.enabled = true;
        closeButton.enabled = true;
        hudButton.enabled = true;
       
    }
    /// <summary>
    /// Called by the last fly effect. Before the first last-chance win the reward is an instant win
    /// whatever sector was shown.
    /// </summary>
    void rewardFinished()
    {
        EnableAllUi();
        if (!Game.instance._profile.LastChance.WasFirstLastChanceWin)
        {
            Reward.ApplyItem (LastChanceItem.InstantWin);
        }
        else
        {
            // The cast goes through int, so SectorType and LastChanceItem are matched by numeric
            // value.
            Reward.ApplyItem((LastChanceItem)(int)stop);
        }
        var progressBar = GameObjectCache.Find("GameCanvasProgressFilledImage").GetComponent<Image>();
        var progressText = GameObjectCache.Find("GameCanvasProgressFilledText").GetComponent<TMPro.TextMeshProUGUI>();
        progressText.text = Reward.Score +"/" + Session.ChosenLevel.Level.Level.WinVotersCount;
        // The float cast avoids integer division: 12 of 20 fills 0.6 of the bar instead of 0.
        progressBar.fillAmount = (float)Reward.Score / Session.ChosenLevel.Level.Level.WinVotersCount;
        if (Reward.ScoreToWin<=0)
        {
            GameObjectCache.Find("GameCanvasCandidateProgress").transform.SetParent(GameObjectCache.Find("GameCanvasTransform").transform, false);
            GameObjectCache.Find("GameCanvasCandidateProgress").transform.SetAsLastSibling();
        }
    }
    /// <summary>
    /// Before the first last-chance win, above 8 remaining the target stays VoicesWin, and smaller
    /// remaining scores lower the smallest value drawn. Int Random.Range excludes its upper bound,
    /// so (4, 6) yields 4 or 5; 0 or less leaves VoicesWin.
    /// </summary>
    void StartRotateRoulette()
    {
        if (!Game.instance._profile.LastChance.WasFirstLastChanceWin)
        {
            var type = SectorType.VoicesWin;
            var scoreToWin = Reward.ScoreToWin;
            if (scoreToWin>8)
            {
                type = SectorType.VoicesWin;
            } else if (scoreToWin > 5)
            {
                type = (SectorType) UnityEngine.Random.Range(4, 6);
            }
            else if (scoreToWin > 3)
            {
                type = (SectorType)UnityEngine.Random.Range(3, 6);
            }
            else if (scoreToWin > 2)
            {
                type = (SectorType)UnityEngine.Random.Range(2, 6);
            }
            else if (scoreToWin > 1)
            {
                type = (SectorType) UnityEngine.Random.Range(1, 6);
            }
            else  if (scoreToWin == 1)
            {
                type = (SectorType) UnityEngine.Random.Range(0, 6);
            }
            var item = Reward.GetItem();
            Rotate(type, Duration, null);
            Debug.Log("Type = " + type.ToString());
            Debug.Log("count= " +scoreToWin.ToString());
        } else
        {
            var item = Reward.GetItem();
            // The item's numeric value must match a sector type, or Rotate's lookup throws.
            Rotate((SectorType)item, Duration, null);
        }

    }
    /// <summary>
    /// Unsubscribes first so it handles one result per attempt. On success tryNumber advances
    /// before the spin, so after a 20-voice try the label will show 30; buttons stay off until
    /// rewardFinished. Failure or a missing session or reward restores them.
    /// </summary>
    void onPurchased(ItemPack pack, PurchaseResult result, Currency currency)
    {
        Game.instance._profile.Store.Purchased -= onPurchased;

        if (result == PurchaseResult.Success && Session != null && Reward != null)
        {
            Game.instance._profile.SoundManager.PlaySound(SoundType.RoulettePressButton);
            if (tryNumber< tryCosts.Count-1)
            {
                tryNumber++;
            }
            
            StartRotateRoulette();
        }
        else
        {
            EnableAllUi();
        }
    }
    ISession Session;
    ILastChanceReward Reward;
    /// <summary>
    /// Puts the progress panel above the popup's black backdrop until close or a win moves it back,
    /// and resets the price to the first tryCosts entry.
    /// </summary>
    public void setupRoulette(ISession session, ILastChanceReward reward)
    {
        
        HelperUI.ShowPopUp(canvasLastChance.gameObject);
        GameObjectCache.Find("GameCanvasCandidateProgress").transform.SetParent(GameObjectCache.Find("GameLastChanceBlackImage").transform, false);
        GameObjectCache.Find("GameCanvasCandidateProgress").transform.SetAsLastSibling();
        tryNumber = 0;
        if (!Game.instance._profile.LastChance.WasFirstLastChanceWin)
        {
            rotateBtnText.text = rotateBtnTextMaskSimple;
        }
        else
        {
            rotateBtnText.text = string.Format(rotateBtnTextMask, tryCosts[tryNumber]);
        }
        Session = session;
        Reward = reward;
        SetupSectors();
        EnableAllUi();
    }

    /// <summary>
    /// Returns c * sin(t / d * pi / 2) + b: b at t = 0, b + c at t = d, and about 71 percent of c
    /// halfway, so the wheel slows near the target.
    /// </summary>
    public static float SineEaseOut(float t, float b, float c, float d)
    {
        return c * (float)Math.Sin(t / d *  ((float)Math.PI/ 2f)) + b;
    }
    /// <summary>
    /// Stop sectors map to 1, 2, 3, 5, 8 or 20 effects, delayed from 1 second in 0.075-second
    /// steps; only the last calls rewardFinished. Count 3 gives delays 1, 1.075 and 1.15. A type
    /// outside the switch leaves Count 0, the loop is skipped and one effect still fires.
    /// </summary>
    void rotateFinished()
    {
        var Effects = ViewManager.View<EffectUI>();
        var Name = Game.instance._profile.LevelManager.GetLastChosenLevel().Candidate.Name;
        int Count = 0;
        switch (stop)
        {
            case SectorType.Voices1:
                Count = 1;
                break;
            case SectorType.Voices2:
                Count = 2;
                break;
            case SectorType.Voices3:
                Count = 3;
                break;
            case SectorType.Voices5:
                Count = 5;
                break;
            case SectorType.Voices8:
                Count = 8;
                break;
            case SectorType.VoicesWin:
                Count = 20;
                break;
        }
         if (stop == SectorType.VoicesWin)
         {
             Game.instance._profile.SoundManager.PlaySound(SoundType.RouletteInstantWin);
         }
         else
        Game.instance._profile.SoundManager.PlaySound(SoundType.RouletteGetVotes);

          float tDelay = 1f;
          for (int i = 0; i < Count-1; i++)
          {
             
              Effects.FlyGameCandidateEffect(Name,RouletteFlyPosition,1, null,null, tDelay);
              tDelay += 0.075f;
          }
          Effects.FlyGameCandidateEffect(Name, RouletteFlyPosition, 1, null, rewardFinished, tDelay);
    }

    void Update()
    {
        if (angleDelta != 0f)
        {
            this.progress = (Time.time - this.startTime) / this.durationTime;
            if (this.progress > 1f)
            {
                this.progress = 1f;
            }
            // The clamped progress is used, so on the last frame the angle lands on the target.
            this.angleStep = SineEaseOut(this.progress * this.durationTime, 0, this.angleDelta, this.durationTime);

            this.RouletteImage.transform.eulerAngles = new Vector3(0f, 0f, this.angleStart + this.angleStep);
            // angleStep moves toward the negative delta, so each further 60 degrees since the last
            // tick plays one: ticks at -61, then below -121.
            if (this.angleStep - this.soundAngleStart < -60f)
            {
                this.soundAngleStart = this.angleStep;
                Game.instance._profile.SoundManager.PlaySound(SoundType.RouletteTic);
            }
            else
                if (this.angleStop - this.angleStep >= -60f)
            {
                if (soundAngleStart > this.angleStop)
                {
                    this.soundAngleStart = this.angleStop;
                    Game.instance._profile.SoundManager.PlaySound(SoundType.RouletteTic);
                    Debug.Log("RouletteTic");
                }

            }
            foreach (GameObject g in GameObjects)
            {
                g.transform.eulerAngles = nullAngle;
            }
            if (this.progress >= 1f)
            {
                // Cleared before rotateFinished so the next frame does not finish the spin again.
                this.angleDelta = 0;

                rotateFinished();
                Game.instance._profile.SoundManager.PlaySound(SoundType.Booster);
            }
        }
    }

}
