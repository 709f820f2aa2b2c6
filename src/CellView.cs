/*
 * Drives the on-screen look of one grid cell. It finds the cell's GameObject by the cell's name,
 * shows the current voter's candidate sprite or a mystery box sprite, and animates that image in
 * and out over the content's lifetime. It listens to the cell's ContentAppeared and
 * ContentDisapeared events and, while a voter is shown, to that voter's candidate changes and
 * vote-value changes. A pointer press resolves the content: a voter gets ShootOnce and a mystery
 * box gets Apply, each followed by particles, a flying effect, a sound and a game progress update.
 * Tutorial stages can freeze the image in place so the player can press it.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CellView
{
    private readonly EffectUI _effectui;
    private readonly Game _ingame;
    private Vector2 _localPosition = new Vector2(0, 0);
    /// <summary>
    /// The constructor replaces this value with the cell's rect size, which sets how far the image
    /// slides.
    /// </summary>
    private Vector2 _contentSize = new Vector2(9, 0);
    /// <summary>
    /// These are the fractions of the lifetime spent sliding in at the start (_showDelta) and
    /// sliding out at the end (_hideDelta).
    /// </summary>
    private readonly float _showDelta = 0.15f;
    private readonly float _hideDelta = 0.1f;
    /// <summary>
    /// CellContentScale reuses this vector and copies y into x; its early tutorial return leaves x
    /// unchanged.
    /// </summary>
    private Vector3 scaleSize = new Vector3(1, 1, 1);

    protected GameObject CellObject;
    protected TextMeshProUGUI ContentCountText;
    protected Image ContentImage;
    protected ICell Cell;

    public CellView(ICell cell)
    {
        _effectui = ViewManager.View<EffectUI>();
        _ingame = SingletonBehaviour<Game>.instance;

        Cell = cell;
        CellObject = GameObjectCache.Find(Cell.Name);
        // Single throws unless exactly one child Image is named ContentImage; the same rule holds
        // for the count text below.
        ContentImage = CellObject.GetComponentsInChildren<Image>()
            .Single(child => child.name == "ContentImage");
        ContentCountText = CellObject.GetComponentsInChildren<TextMeshProUGUI>()
            .Single(child => child.name == "ContentCountText");
        // The count stays hidden until a voter sets Text.
        ContentCountText.enabled = false;

        SetupEvents();

        _contentSize.x = CellObject.GetComponent<RectTransform>().rect.width;
        _contentSize.y = CellObject.GetComponent<RectTransform>().rect.height;

        _localPosition.x = 0;
        // The image starts one cell height above its rest position at y = 0.
        _localPosition.y = _contentSize.y;
        ContentImage.transform.localPosition = _localPosition;
    }

    public string Text
    {
        get { return ContentCountText.text; }
        set
        {
            ContentCountText.text = value;
            // int.Parse throws on non-numeric text. The count is shown only for values above 1, so
            // a single vote shows just the sprite.
            ContentCountText.enabled = int.Parse(value) > 1;
        }
    }

    /// <summary>
    /// Removes only the cell event handlers; the pointer trigger entry and any voter handlers stay
    /// attached.
    /// </summary>
    public void Dispose()
    {
        Cell.ContentAppeared -= ContentAppeared;
        Cell.ContentDisapeared -= ContentDissapeared;
    }

    public void CellContentMove(int lifeTime, int spendTime)
    {
        // While the first-candidate tutorial is pending, a cell that holds content is pinned at
        // rest so the player can press it.
        if (!_ingame._profile.Tutorial.IsStageCompleted(TutorialStage.PressFirstCandidateInGame) &&
            Cell.HasContent)
        {
            _localPosition.y = 0;
            ContentImage.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

            return;
        }

        if (!_ingame._profile.Tutorial.IsStageCompleted(TutorialStage.PressFirstBoostInGame))
        {
            var stage = _ingame._profile.Tutorial.CurrentStage;

            // The boost tutorial stage pins content the same way on wave 4, and the mystery box
            // stage does so on wave 5.
            if (stage == TutorialStage.PressFirstBoostInGame &&
                _ingame._session.Wave.CurrentWaveId == 4 &&
                Cell.HasContent)
            {
                _localPosition.y = 0;
                ContentImage.transform.localPosition = _localPosition;

                return;
            }
        }

        if (!_ingame._profile.Tutorial.IsStageCompleted(TutorialStage.PressFirstMysteryBoxInGame))
        {
            var stage = _ingame._profile.Tutorial.CurrentStage;

            if (stage == TutorialStage.PressFirstMysteryBoxInGame &&
                _ingame._session.Wave.CurrentWaveId == 5 &&
                Cell.HasContent)
            {
                _localPosition.y = 0;
                ContentImage.transform.localPosition = _localPosition;

                return;
            }
        }

        // Example with lifeTime 1000 and height 100: up to spendTime 150 the image rises from -100
        // to 0, it rests at 0 until 900, and then it sinks back to -100 by 1000.
        if (spendTime >= lifeTime * (1 - _hideDelta))
        {
            _localPosition.y = (spendTime - lifeTime * (1 - _hideDelta)) / (lifeTime * _hideDelta) * -_contentSize.y;
        }
        else if (spendTime <= lifeTime * _showDelta)
        {
            _localPosition.y = -_contentSize.y - spendTime / (lifeTime * _showDelta) * -_contentSize.y;
        }
        else
        {
            _localPosition.y = 0;
        }

        // An empty cell always parks the image one height below rest, whatever the timing above
        // gives.
        if (!Cell.HasContent)
        {
            _localPosition.y = -_contentSize.y;
        }

        ContentImage.transform.localPosition = _localPosition;
    }

    public void CellContentMoveOut(int lifeTime, int spendTime)
    {
        if (spendTime >= lifeTime * (1 - _hideDelta))
        {
            // Unlike CellContentMove, this phase moves the image up: with lifeTime 1000 and height
            // 100, spendTime 950 gives +50 and 1000 gives +100.
            _localPosition.y = (spendTime - lifeTime * (1 - _hideDelta)) / (lifeTime * _hideDelta) * _contentSize.y;
        }
        else if (spendTime <= lifeTime * _showDelta)
        {
            _localPosition.y = -_contentSize.y - spendTime / (lifeTime * _showDelta) * -_contentSize.y;
        }
        else
        {
            _localPosition.y = 0;
        }

        if (!Cell.HasContent)
        {
            _localPosition.y = -_contentSize.y;
        }

        ContentImage.transform.localPosition = _localPosition;
    }

    /// <summary>
    /// Scales and fades the image in place instead of sliding it. One value drives the x scale, the
    /// y scale and the alpha, and an empty cell gets 0 for all three.
    /// </summary>
    public void CellContentScale(int lifeTime, int spendTime)
    {
        _localPosition.x = 0;
        _localPosition.y = 0;

        // While the first-candidate tutorial is pending, the y scale is held at 1 whether or not
        // the cell has content.
        if (!_ingame._profile.Tutorial.IsStageCompleted(TutorialStage.PressFirstCandidateInGame))
        {
            scaleSize.y = 1;
            ContentImage.transform.localScale = scaleSize;
            ContentImage.transform.localPosition = _localPosition;

            return;
        }

        if (spendTime >= lifeTime * (1 - _hideDelta))
        {
            scaleSize.y = (spendTime - lifeTime * (1 - _hideDelta)) / (lifeTime * _hideDelta) * 1;
        }
        else if (spendTime <= lifeTime * _showDelta)
        {
            scaleSize.y = 1 - spendTime / (lifeTime * _showDelta) * 1;
        }
        else
        {
            scaleSize.y = 1;
        }

        if (!Cell.HasContent)
        {
            scaleSize.y = 0;
        }

        scaleSize.x = scaleSize.y;
        var color = ContentImage.color;
        color.a = scaleSize.y;
        ContentImage.color = color;

        ContentImage.transform.localScale = scaleSize;
    }

    private void PlayParticles(ParticleType type)
    {
        // Particles are placed at the cell's local position.
        var pos = CellObject.transform.localPosition;
        StaticSingleton<ParticlePlayer>.Instance.PlayParticles(type, pos.x, pos.y);
    }

    /// <summary>
    /// SetupEvents binds this to PointerDown. An empty cell is ignored, a voter is checked before a
    /// mystery box, and any other content does nothing.
    /// </summary>
    protected void CellPressed()
    {
        if (!Cell.HasContent)
        {
            return;
        }

        if (Cell.Content is IVoter)
        {
            VoterPressed(Cell.Content as IVoter);
            return;
        }

        if (Cell.Content is IMysteryBox)
        {
            MysteryBoxPressed(Cell.Content as IMysteryBox);
        }
    }

    private void VoterPressed(IVoter voter)
    {
        // Candidates are matched by name, not by reference.
        bool IsOurCandidate = voter.Candidate.Name == _ingame._session.CikInfo.OurCandidate.Name;

        var voteSign = IsOurCandidate ? " + " : "-";
        voteSign = voteSign + voter.VoteValue;

        // This signed amount feeds the flying effect: positive for our candidate and negative for
        // any other.
        var voteValue = (int) (IsOurCandidate
            ? voter.VoteValue
            : -voter.VoteValue);

        PlayParticles(IsOurCandidate ? ParticleType.Positive : ParticleType.Negative);
        _ingame._profile.SoundManager.PlaySound(IsOurCandidate ? SoundType.MeGood : SoundType.MeBad);

        _effectui.FlyGameCandidateEffect(voter.Candidate.Name, CellObject, voteValue);

        ViewManager.View<TutorialUI>().TryCompleteTutor(TutorialStage.PressFirstCandidateInGame);
        
        // Progress is updated after ShootOnce, so it reads the state after this vote.
        voter.ShootOnce();
        _ingame.UpdateGameProgress();
    }

    private void MysteryBoxPressed(IMysteryBox mysteryBox)
    {
        // The mystery box tutorial is completed here only when the boost tutorial is done and the
        // mystery box stage is current.
        if (_ingame._profile.Tutorial.IsStageCompleted(TutorialStage.PressFirstBoostInGame))
        {
            var currentStage = _ingame._profile.Tutorial.CurrentStage;
            if (currentStage == TutorialStage.PressFirstMysteryBoxInGame)
            {
                ViewManager.View<TutorialUI>().TryCompleteTutor(TutorialStage.PressFirstMysteryBoxInGame);
            }
        }

        string titleText = mysteryBox.Definition.Name;
        // This is replaced with a signed value only in the voice cases; the boost cases leave it
        // unused.
        string description = $"MysteryBox.{mysteryBox.Definition.Name}";

        switch (mysteryBox.Definition.Content)
        {
            case MysteryBoxContent.AddVoice:
                PlayParticles(ParticleType.Voice);
                description = " +" + mysteryBox.Definition.Value;
                _effectui.FlyGameVoiceEffect(titleText, description, CellObject.transform.localPosition);
                break;
            // DecVoice plays no particles and passes false to the voice effect.
            case MysteryBoxContent.DecVoice:
                description = " -" + mysteryBox.Definition.Value;
                _effectui.FlyGameVoiceEffect(titleText, description, CellObject.transform.localPosition, false);
                break;
            // Both candidate cases show our candidate's name. OwnCandidate flies the positive
            // value and EnemyCandidate flies the negated value.
            case MysteryBoxContent.OwnCandidate:
                PlayParticles(ParticleType.Positive);
                titleText = _ingame._session.CikInfo.OurCandidate.Name;
                
                _effectui.FlyGameCandidateEffect(titleText, CellObject, mysteryBox.Definition.Value);
                break;
            case MysteryBoxContent.EnemyCandidate:
                PlayParticles(ParticleType.Negative);
                titleText = _ingame._session.CikInfo.OurCandidate.Name;

                _effectui.FlyGameCandidateEffect(titleText, CellObject, -mysteryBox.Definition.Value);
                break;
            case MysteryBoxContent.SpeedUpTimeBoost:
                PlayParticles(ParticleType.SpeedUp);
                _effectui.FlyGameBoostEffect(titleText, CellObject);
                break;
            case MysteryBoxContent.SpeedDownTimeBoost:
                PlayParticles(ParticleType.SpeedDown);
                _effectui.FlyGameBoostEffect(titleText, CellObject);
                break;
            case MysteryBoxContent.OwnCandidateBoost:
                _effectui.FlyGameBoostEffect(titleText, CellObject);
                break;
            case MysteryBoxContent.EnemyCandidateBoost:
                _effectui.FlyGameBoostEffect(titleText, CellObject);
                break;
        }

        // The box is applied after the visuals. Progress is then refreshed, and the sound depends
        // on whether the box is good.
        mysteryBox.Apply();
        _ingame.UpdateGameProgress();
        SoundType soundType = mysteryBox.Definition.IsGood ? SoundType.BoostPick : SoundType.DebuffPick;
        _ingame._profile.SoundManager.PlaySound(soundType);
    }

    /// <summary>
    /// Content arrives as an object and is dispatched by its type; anything that is neither a voter
    /// nor a mystery box is ignored.
    /// </summary>
    protected void ContentAppeared(object content)
    {
        if (content is IVoter)
        {
            VoterAppeared(content as IVoter);
            return;
        }

        if (content is IMysteryBox)
        {
            MisteryBoxAppeared(content as IMysteryBox);
        }
    }

    protected void ContentDissapeared(object content)
    {
        if (content is IVoter)
        {
            VoterDissapeared(content as IVoter);
            return;
        }

        if (content is IMysteryBox)
        {
            MisteryBoxDisapeared(content as IMysteryBox);
        }
    }

    protected void VoterAppeared(IVoter voter)
    {
        ContentImage.PutSpriteToImage(voter.Candidate.Name);

        // These subscriptions let the sprite and the count follow later changes. VoterDissapeared
        // removes them; without that, an old voter would keep redrawing this cell.
        voter.CandidateChanged += CandidateChanged;
        Text = voter.VoteValue.ToString();
        voter.VoteValueChanged += VoteValueChanged;
    }

    protected void VoterDissapeared(IVoter voter)
    {
        voter.CandidateChanged -= CandidateChanged;
        voter.VoteValueChanged -= VoteValueChanged;
        ClearCell();
    }

    /// <summary>
    /// Returns the image to its empty state: one height below rest, with no sprite and the count
    /// hidden.
    /// </summary>
    protected void ClearCell()
    {
        _localPosition.y = -_contentSize.y;
        ContentImage.transform.localPosition = _localPosition;
        ContentImage.sprite = null;
        ContentCountText.enabled = false;
    }

    /// <summary>
    /// Compares the name of the shown sprite with name. A cleared cell has no sprite, so it returns
    /// false.
    /// </summary>
    public bool IsCellHasValue(string name)
    {
        if (ContentImage.sprite != null)
        {
            return ContentImage.sprite.name == name;
        }

        return false;
    }

    protected void MisteryBoxAppeared(IMysteryBox mysteryBox)
    {
        ContentImage.PutSpriteToImage("mistery_box");
    }

    protected void MisteryBoxDisapeared(IMysteryBox mysteryBox)
    {
        ClearCell();
    }

    public GameObject GetCellObject()
    {
        return CellObject;
    }

    private void SetupEvents()
    {
        EventTrigger trigger = CellObject.GetComponent<EventTrigger>();
        // The press handler is added only when the cell object has an EventTrigger, but the cell
        // events are subscribed either way.
        if (trigger != null)
        {
            EventTrigger.Entry entry = new EventTrigger.Entry
            {
                eventID = EventTriggerType.PointerDown
            };

            entry.callback.AddListener((data) => { CellPressed(); });
            trigger.triggers.Add(entry);
        }

        Cell.ContentAppeared += ContentAppeared;
        Cell.ContentDisapeared += ContentDissapeared;
    }

    private void CandidateChanged(IVoter voter, ICandidate candidate)
    {
        ContentImage.PutSpriteToImage(candidate.Name);
    }

    private void VoteValueChanged(uint newVoteValue)
    {
        Text = newVoteValue.ToString();
    }
}
