/*
 * Tracks tutorial stage progress that is stored in the profile's stat data, allowing at most one
 * started stage at a time. On construction every Started flag is cleared and partly completed
 * groups are reset. The tutorial then counts as completed only when every stage is completed and
 * none is started, or when the tutorial is switched off.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class Tutorial : ITutorial {
    private readonly Profile _profile;
    private readonly DataContext _context;
    private readonly Dictionary<TutorialStage, TutorialStat> _tutorials;

    public Tutorial(Profile profile, DataContext context) {
        _profile = profile;
        _context = context;
        
        // The dictionary holds the same stat objects as the profile list, so flags set through it
        // are visible in GameStatData.Tutorials.
        _tutorials = _profile.GameStatData.Tutorials.ToDictionary(p => p.Stage, p => p);
        foreach (var tutorial in _tutorials) {
            tutorial.Value.Started = false;
        }
        
        ProcessGroups();
        CheckCompleted();
    }

    public event Action<TutorialStage> StageCompleted;
    public event Action<TutorialStage> StageStarted;
    public event Action Completed;

    public bool IsCompleted { get; private set; }
    public bool IsInStage => CurrentStage.HasValue;
    public TutorialStage? CurrentStage {
        get {
            // The current stage is the first started stat in profile order.
            var curStat = _profile.GameStatData.Tutorials.FirstOrDefault(tutor => tutor.Started);
            return curStat?.Stage;
        }
    }

    public TutorialStat CurrentTutorial {
        get {
            var curStage = CurrentStage;
            return curStage.HasValue ? _tutorials[curStage.Value] : null;
        }
    }

    public void CompleteCurrentStage() {
        var curStageValue = CurrentStage;
        if (IsCompleted || !curStageValue.HasValue) { return; }
        
        _tutorials[curStageValue.Value].Started = false;
        _tutorials[curStageValue.Value].Completed = true;
        _profile.SaveGameStatData();
        StageCompleted?.Invoke(curStageValue.Value);
        // Runs after StageCompleted, so Completed fires after the last stage's own event.
        CheckCompleted();
    }

    public bool IsStageCompleted(TutorialStage stage) {
        if (IsCompleted) { return true; }
        
        return _tutorials[stage].Completed;
    }

    public void StartStage(TutorialStage stage) {
        // Refuses to start a stage while another is in progress or once the stage is done.
        if (IsCompleted || IsInStage || IsStageCompleted(stage)) { return; }
        
        _tutorials[stage].Started = true;
        _profile.SaveGameStatData();
        StageStarted?.Invoke(stage);
    }

    private void CheckCompleted() {
        // A switched-off tutorial is marked completed without raising Completed.
        if (_profile.GameStatData.TutorialOff) {
            IsCompleted = true;
            return;
        }

        var prevCompleted = IsCompleted;
        IsCompleted = _profile.GameStatData.Tutorials.All(tutorial => tutorial.Completed && (!tutorial.Started));

        if (prevCompleted != IsCompleted) {
            Completed?.Invoke();    
        }
    }

    /// <summary>
    /// Stats with GroupId -1 are ungrouped. Groups are all-or-nothing: in a group of three where
    /// only one stat is completed, all three are reset to not completed through the profile's
    /// saver.
    /// </summary>
    private void ProcessGroups() {
        var groupedTutorials = _profile.GameStatData.Tutorials.Where(tutorial => tutorial.GroupId != -1).ToList();
        var distinctGroups = groupedTutorials.Select(tutorial => tutorial.GroupId).Distinct();

        foreach (var group in distinctGroups) {
            var tutorialsInGroup = groupedTutorials.Where(stat => stat.GroupId == group).ToList();
            var anyCompleted = tutorialsInGroup.Any(stat => stat.Completed);
            var allCompleted = tutorialsInGroup.All(stat => stat.Completed);

            if (anyCompleted && (!allCompleted)) {
                using (var saver = _profile.GetSaver()) {
                    tutorialsInGroup.ForEach(stat => saver.Set(ref stat.Completed, false));
                }
            }
        }
    }
}
